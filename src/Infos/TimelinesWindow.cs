/*
 * Information window that switches between a scrollable headline list and a web view. Add fills
 * the list and records which ids the user has read. Clicking a headline sets the title, sends a
 * read request if needed, clears the row's new mark and asks the parent InfosController to show
 * the page. ShowTimeLine and ShowWebview toggle the same objects in opposite ways. The title reset
 * depends on Awake having saved the default text.
 */
using System;
using System.Linq;
using Lorderix.API.Infos;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Infos
{
    [RequireComponent(typeof(ScrollRect))]
    public class TimelinesWindow : MonoBehaviour
    {
        [SerializeField]
        GameObject _itemPrefab;

        [SerializeField]
        Text _title;

        [SerializeField]
        GameObject _viewport;

        [SerializeField]
        Text _notExistInformation;

        [SerializeField]
        GameObject _closeInfoWindowButton;

        [SerializeField]
        GameObject _closeWebviewButton;

        [SerializeField]
        Scrollbar _scrollBar;

        [SerializeField]
        WebViewController _webViewController;

        [SerializeField]
        GameObject _webViewBackground;

        string _defaultTitle;

        /// <summary>
        /// Ids the user has read. Add sets them, and successful read requests add to them, so Add
        /// must run before any headline click.
        /// </summary>
        HashSet<int> _readInfoIds;

        ScrollRect _scrollRect;

        /// <summary>
        /// Looked up once and cached. The controller below is cached the same way, searched on this
        /// object and its parents.
        /// </summary>
        ScrollRect ScrollRect
        {
            get
            {
                if (_scrollRect == null)
                {
                    _scrollRect = GetComponent<ScrollRect>();
                }

                return _scrollRect;
            }
        }

        InfosController _infosController;

        InfosController InfosController
        {
            get
            {
                if (_infosController == null)
                {
                    _infosController = GetComponentInParent<InfosController>();
                }

                return _infosController;
            }
        }

        void Awake()
        {
            _defaultTitle = _title.text;
        }

        public void Add(IEnumerable<Info> infos, List<int> userReadIds)
        {
            _readInfoIds = new HashSet<int>(userReadIds);

            // Null or empty input shows the no-information message and builds no rows. Count
            // enumerates infos once before the loop.
            if (infos == null || infos.Count() == 0)
            {
                _notExistInformation.gameObject.SetActive(true);
                return;
            }

            _notExistInformation.gameObject.SetActive(false);

            foreach (var info in infos)
            {
                var itemGo = Instantiate(_itemPrefab);
                var infoBox = itemGo.GetComponent<InfoTimelinesWindowItem>();

                infoBox.transform.SetParent(ScrollRect.content, false);
                // The lambda captures this row's infoBox so the clicked row is the one that loses
                // its new mark.
                infoBox.Show(info, a =>
                {
                    OnClickedHeadline(a, infoBox);
                });
                infoBox.ShowNewIcon(!_readInfoIds.Contains(info.Id));
            }
        }

        void OnClickedHeadline(Info info, InfoTimelinesWindowItem item)
        {
            _title.text = info.Title;

            // Only unread ids send a request. The id is recorded only when the response arrives,
            // so a second click before then sends another request.
            if (!_readInfoIds.Contains(info.Id))
            {
                SendReadRequest(info.Id);
            }

            // The mark is cleared at once, without waiting for the server.
            item.ShowNewIcon(false);
            InfosController.ShowWebView(info);
        }

        public void ShowTimeLine()
        {
            _title.text = _defaultTitle;
            _viewport.SetActive(true);
            _scrollBar.gameObject.SetActive(true);
            _closeInfoWindowButton.SetActive(true);
            _closeWebviewButton.SetActive(false);
            _webViewBackground.SetActive(false);
        }

        public void ShowWebview()
        {
            // The web view is sized to its own RectTransform before the list is hidden.
            var rectTransform = _webViewController.GetComponent<RectTransform>();
            _webViewController.Resize(rectTransform);
            _viewport.SetActive(false);
            _scrollBar.gameObject.SetActive(false);
            _closeInfoWindowButton.SetActive(false);
            _closeWebviewButton.SetActive(true);
            _webViewBackground.SetActive(true);
        }

        void SendReadRequest(int info_id)
        {
            var request = new ReadRequest(info_id);

            AppSceneController.CommunicateServer<ReadResponse>(request, response =>
            {
                _readInfoIds.Add(info_id);
            });
        }
    }
}
