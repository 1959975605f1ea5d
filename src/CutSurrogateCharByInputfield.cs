/*
 * Removes every UTF-16 surrogate code unit from an InputField's text whenever its value changes,
 * so characters outside the Basic Multilingual Plane, such as many emoji, are dropped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    /// <summary>
    /// サロゲートペアを使った文字を削除するスクリプト
    /// </summary>
    [RequireComponent(typeof(InputField))]
    public class CutSurrogateCharByInputfield : MonoBehaviour
    {
        InputField _inputField;
        InputField InputField { get { return this._inputField ?? (this._inputField = this.GetComponent<InputField>()); } }

        void Start()
        {
            this.InputField.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(string input)
        {
            string afterText = string.Empty;
            foreach (char c in input)
            {
                if (!char.IsSurrogate(c))
                {
                    afterText += c;
                }
            }
            // Assigning text may raise onValueChanged again; that pass finds nothing left to
            // strip.
            this.InputField.text = afterText;
        }
    }
}
