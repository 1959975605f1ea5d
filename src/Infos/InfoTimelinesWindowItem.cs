/*
 * One headline row in the information timeline. It shows the title and the absolute and relative
 * publish times, and passes its Info to the click callback. ShowNewIcon toggles the new mark
 * separately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Infos
{
    public class InfoTimelinesWindowItem : MonoBehaviour
    {
        [SerializeField]
        Button _button;

        [SerializeField]
        Text _title;

        [SerializeField]
        Text _published;

        [SerializeField]
        Text _publishedRelative;

        [SerializeField]
        Image _newIcon;

        public void Show(Info info, Action<Info> click)
        {
            _title.text = info.Title;
            _published.text = info.PublishedAt.ToString("yyyy年MM月dd日 HH:mm");
            // The span is publish time minus now, so a past item gives a negative span.
            _publishedRelative.text = (info.PublishedAt - DateTime.Now).LocalizedApproximateTimeDifference().ToString();
            _button.onClick.RemoveAllListeners();
            // Clearing first keeps a single handler when the row is shown again.
            _button.onClick.AddListener(() => click(info));
        }

        public void ShowNewIcon(bool enable)
        {
            _newIcon.gameObject.SetActive(enable);
        }
    }
}
