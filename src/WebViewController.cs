/*
 * Sets up the UniWebView on the same object and handles messages its pages send through the
 * "message" URL scheme. Awake and Resize convert insets given for a 1136 by 640 layout into screen
 * pixels. The message handler either opens an external URL or switches the app to another
 * controller, passing the message's remaining arguments as parameters.
 */
using System;
using System.Text;
using System.Collections.Generic;
using GameKit;
using UnityEngine;

namespace Lorderix
{
    [RequireComponent(typeof(UniWebView))]
    [DisallowMultipleComponent]
    public class WebViewController : MonoBehaviour
    {
        private UniWebView _uniWebView;
        private UniWebView UniWebView { get { return _uniWebView ?? (_uniWebView = GetComponent<UniWebView>()); } }
        private void Awake()
        {
            // Integer arithmetic that truncates: a left inset of 100 on a 1920-wide screen becomes
            // 192000 / 1136 = 169.
            UniWebView.insets.left = UniWebView.insets.left * Screen.width / 1136;
            UniWebView.insets.right = UniWebView.insets.right * Screen.width / 1136;
            UniWebView.insets.bottom = UniWebView.insets.bottom * Screen.height / 640;
            UniWebView.insets.top = UniWebView.insets.top * Screen.height / 640;

            UniWebView.AddUrlScheme("message");
            UniWebView.OnReceivedMessage += OnClickedWebViewLink;
        }

        private void OnClickedWebViewLink(UniWebView webview, UniWebViewMessage mes)
        {
            if (mes.path == "open_url")
            {
                string urlstr = null;
                // A plain url argument takes precedence over the base64 one; if neither is
                // present, nothing opens.
                if (mes.args.ContainsKey("url"))
                {
                    urlstr = mes.args["url"];
                }
                else if (mes.args.ContainsKey("base64encoded_url"))
                {
                    var base64 = mes.args["base64encoded_url"];
                    // Pads to a multiple of 4 before decoding: a 6-character value gets two '=' to
                    // reach 8.
                    while (base64.Length % 4 != 0)
                    {
                        base64 += "=";
                    }
                    urlstr = Encoding.UTF8.GetString(Base64Util.UrlsafeDecode(base64));
                }

                if (!string.IsNullOrEmpty(urlstr))
                {
                    Application.OpenURL(urlstr);
                }
            }
            else if (mes.path == "switch_scene")
            {
                string controller_type_s = string.Empty;
                if (mes.args.TryGetValue("controller_type", out controller_type_s) &&
                    !string.IsNullOrEmpty(controller_type_s))
                {
                    // Removed so only the remaining arguments become controller parameters; this
                    // edits the message's own dictionary.
                    mes.args.Remove("controller_type");
                    SwitchController(Type.GetType(controller_type_s), mes.args);
                }
            }
        }

        public void Resize(RectTransform rectTransform)
        {
            // Insets are the gaps between the rect and a 1136 by 640 frame centered on the origin:
            // width 800 at x 50 gives left 336 × 0.5 + 50 = 218 and right 118.
            UniWebView.insets.left = (int)((1136 - rectTransform.rect.width) * 0.5f + rectTransform.localPosition.x);   
            UniWebView.insets.right = (int)((1136 - rectTransform.rect.width) * 0.5f - rectTransform.localPosition.x );
            UniWebView.insets.top = (int)((640 - rectTransform.rect.height) * 0.5f - rectTransform.localPosition.y );
            UniWebView.insets.bottom = (int)((640 - rectTransform.rect.height) * 0.5f + rectTransform.localPosition.y );

            // Then scaled to the web view's screen size with the same truncating division as
            // Awake.
            UniWebView.insets.left = UniWebView.insets.left * UniWebViewHelper.screenWidth / 1136;
            UniWebView.insets.right = UniWebView.insets.right * UniWebViewHelper.screenWidth / 1136;
            UniWebView.insets.bottom = UniWebView.insets.bottom * UniWebViewHelper.screenHeight / 640;
            UniWebView.insets.top = UniWebView.insets.top * UniWebViewHelper.screenHeight / 640;

            UniWebView.AddUrlScheme("message");
            // Unsubscribing first keeps the handler attached only once across repeated calls.
            UniWebView.OnReceivedMessage -= OnClickedWebViewLink;
            UniWebView.OnReceivedMessage += OnClickedWebViewLink;
        }

        private void SwitchController(Type controller, Dictionary<string, string> args)
        {
            ControllerParameter parameter = new ControllerParameter();
            foreach (string key in args.Keys)
            {
                parameter.Add(key, args[key]);
            }

            AppApplication.SwitchController(controller, parameter, null, null, Loading.LoadingViewType.FullScreen);
        }
    }
}
