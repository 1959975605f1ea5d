/*
 * Exposes three age-range buttons through read-only properties, so other code can attach the
 * handlers for the age check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Purchases
{
  public class VerifyAgeView : MonoBehaviour{
    /// <summary>
    /// 16歳未満ボタン
    /// </summary>
    [SerializeField] Button _u16Button;

    public Button U16Button {
      get {
        return _u16Button;
      }
    }
    /// <summary>
    /// 17歳以上20歳未満
    /// </summary>
    [SerializeField] Button _u20Button;

    public Button U20Button {
      get {
        return _u20Button;
      }
    }

    /// <summary>
    /// Serialized like the other two buttons; its summary sits on the property below.
    /// </summary>
    [SerializeField] Button _o20Button;
    /// <summary>
    /// 20歳以上
    /// </summary>
    public Button O20Button {
      get {
        return _o20Button;
      }
    }
  }
}
