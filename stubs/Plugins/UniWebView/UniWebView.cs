// Stand-in for the UniWebView plug-in (UniWebView, UniWebViewEdgeInsets, UniWebViewMessage, UniWebViewHelper): no page is shown.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Load reports the load complete (success) on the next frame.
/// </summary>
public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets();
    public bool backButtonEnable = true;

    readonly List<string> _schemes = new List<string>();
    bool _loadPending;

    public void AddUrlScheme(string scheme)
    {
        if (!_schemes.Contains(scheme))
        {
            _schemes.Add(scheme);
        }
    }

    public void CleanCache()
    {
    }

    /// <summary>The address last loaded.</summary>
    public string url { get; private set; }

    public void Load(string address)
    {
        url = address;
        _loadPending = true;
    }

    /// <summary>
    /// A tap on a link of the shown page: a link in a scheme added by AddUrlScheme comes to OnReceivedMessage
    /// as its path and query arguments ("message://open_url?url=..."); any other link is loaded.
    /// </summary>
    public void TapLink(string link)
    {
        var uri = new System.Uri(link);
        if (!_schemes.Contains(uri.Scheme))
        {
            Load(link);
            return;
        }
        var message = new UniWebViewMessage { path = uri.Host };
        foreach (var pair in uri.Query.TrimStart('?').Split(new[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            var eq = pair.IndexOf('=');
            message.args[System.Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : System.Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
        if (OnReceivedMessage != null)
        {
            OnReceivedMessage(this, message);
        }
    }

    public void Hide(bool fade)
    {
    }

    void Update()
    {
        if (_loadPending)
        {
            _loadPending = false;
            if (OnLoadComplete != null)
            {
                OnLoadComplete(this, true, null);
            }
        }
    }
}

public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;
}

/// <summary>A "scheme://path?key=value" link the page asked for: its path and arguments.</summary>
public class UniWebViewMessage
{
    public string path;
    public Dictionary<string, string> args = new Dictionary<string, string>();
}

public static class UniWebViewHelper
{
    public static int screenWidth { get { return Screen.width; } }
    public static int screenHeight { get { return Screen.height; } }
}
