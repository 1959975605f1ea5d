// Stand-in for the HyphenationJpn UI script (Japanese line breaking for a Text); it passes the text on unbroken.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class HyphenationJpn : MonoBehaviour
{
    string _text = "";

    /// <summary>Held here and shown by the Text beside it.</summary>
    public string Text
    {
        get { return _text; }
        set
        {
            _text = value ?? "";
            Text label = GetComponent<Text>();
            if (label != null)
            {
                label.text = _text;
            }
        }
    }
}
