/*
 * Fills a caption row with the start score and interval of a repeating reward, so the rows below
 * it read as one series.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventAchievedScoreRewards {
    public class RepeatCaptionItem : MonoBehaviour {
        [SerializeField]
        private Text _title;

        public void Show(int repeatStartScorePt, int repeatIntervalScorePt) {
            this._title.text = repeatStartScorePt + "pt以降 " + repeatIntervalScorePt + "ptごとに";
        }
    }
}
