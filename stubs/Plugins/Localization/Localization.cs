// Stand-in for NGUI's Localization (global string table lookup).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Setting language loads the table Resources/Localization/&lt;language&gt; (a JSON object of
/// key to text). Get returns the entry, or the key itself when there is none.
/// </summary>
public static class Localization
{
    static string _language;
    static Dictionary<string, string> _table = new Dictionary<string, string>();

    public static string language
    {
        get { return _language; }
        set
        {
            _language = value;
            _table = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + value);
            if (asset != null)
            {
                _table = JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
            }
        }
    }

    public static string Get(string key)
    {
        string value;
        if (key != null && _table.TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }
}
