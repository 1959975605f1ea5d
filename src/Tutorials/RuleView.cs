/*
 * Paged rule viewer for one tutorial type. Show rebuilds one position toggle per page, sets the
 * caption, and shows the first page. The forward and back buttons step a zero-based index that
 * wraps at both ends; each step loads that page's still image and turns on only the matching
 * toggle. Close runs the callback if one was given and otherwise hides the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;
namespace Lorderix.Tutorials
{
    /// <summary>
    ///  チュートリアル-ルール
    ///  ルール画像
    /// </summary>
    public class RuleView : MonoBehaviour
    {
        /// <summary>
        /// ルール用画像
        /// </summary>
        [SerializeField]
        private AsyncImageLoader _ruleImage;
        /// <summary>
        /// ルールトグルプレファブ
        /// </summary>
        [SerializeField]
        private GameObject _rulePositionImagePrefab;
        [SerializeField]
        private RectTransform _rulePositionParent;
        [SerializeField]
        private Text _captionText;
        private int _currentRuleIndex;
        private int _ruleImageCountMax;
        private Action _callback;
        private Tutorial.Type _type;
        public void Show(Tutorial.Type type, int page, Action callback = null)
        {
            _callback = callback;
            foreach (RectTransform content in _rulePositionParent)
            {
                Destroy(content.gameObject);
            }

            _currentRuleIndex = 0;
            // page must be at least 1, because the forward and back steps take the index modulo
            // this value.
            _ruleImageCountMax = page;
            _captionText.text = Tutorial.TitleName(type);

            for (var i = 0; i < _ruleImageCountMax; i++)
            {
                var go = Instantiate(_rulePositionImagePrefab);
                go.transform.SetParent(_rulePositionParent, false);
            }
            _type = type;
            ShowRuleImage(_type, _currentRuleIndex);
            gameObject.SetActive(true);
        }
        private void ShowRuleImage(Tutorial.Type type, int index)
        {
            // Image assets are numbered from 1, while the index starts at 0.
            var pageIndex = index + 1;
            _ruleImage.RequestedAsset = Tutorial.GetStillImageAsset(type, pageIndex);
            ChangeRulePositionImage(index);
        }
        private void ChangeRulePositionImage(int index)
        {
            foreach (RectTransform content in _rulePositionParent)
            {
                // Each child must have a Toggle; only the toggle whose sibling index equals the
                // page index is turned on.
                content.GetComponent<Toggle>().isOn = content.GetSiblingIndex() == index;
            }
        }
        public void OnClickedRuleForwardButton()
        {
            // With 3 pages, going forward from index 2 wraps to 0.
            _currentRuleIndex = (_currentRuleIndex + 1) % _ruleImageCountMax;
            ShowRuleImage(_type, _currentRuleIndex);
        }
        public void OnClickedRuleBackButton()
        {
            // Adding the page count keeps the value non-negative: with 3 pages, going back from 0
            // gives (0 - 1 + 3) % 3 = 2.
            _currentRuleIndex = (_currentRuleIndex - 1 + _ruleImageCountMax) % _ruleImageCountMax;
            ShowRuleImage(_type, _currentRuleIndex);
        }
        public void OnClickedCloseButton()
        {
            if (_callback != null)
            {
                _callback.Invoke();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
