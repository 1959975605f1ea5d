/*
 * Fills one achievement row from a ViewAchievement: name, description, a reward label with its
 * amount, the achieved mark, a capped progress percentage and the reward image request.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lorderix.Structures;

namespace Lorderix.Achievements
{
    [AddComponentMenu("Scripts/Lorderix.Achievements/Achievements.AchievementListItem")]
	public class AchievementListItem : MonoBehaviour                                             
    {

        [SerializeField] private Text _achievementName;
        [SerializeField] private Text _description;
        [SerializeField] private Text _reward;
        [SerializeField] private Text _rateValue;
        [SerializeField] private Slider _rateSlider;
        [SerializeField] private GameObject _achievedMark;
        [SerializeField] private AsyncTextureLoader _rewardImage;

        public void Set(ViewAchievement achievement)
        {
            _achievementName.text = achievement.Achievement.Name;
            _description.text = achievement.Achievement.Description;
            _reward.text = achievement.Content.DisplayName + " × " + achievement.Content.Amount;
            _achievedMark.SetActive(achievement.Cleared);
            // The float cast keeps the division from truncating: 3 of 4 gives 0.75, and 7 of 5
            // gives 1.4, which is capped to 1.
            SetProgress(System.Math.Min(1, (float) achievement.ProgressValue / achievement.ConditionValue));
            _rewardImage.RequestedAsset = achievement.Content.ImageAsset;
        }
        
        private void SetProgress(float rate)
        {
            // The label floors the percentage, so 0.999 shows 99% and only a full 1 shows 100%.
            _rateValue.text = Mathf.FloorToInt(rate * 100) + "%";
            _rateSlider.value = rate;
        }
    }
}
