using UnityEngine;

using Lorderix.Views.Parts;

namespace Lorderix
{
    /// <summary>
    /// Empty base type for views.
    /// </summary>
    public class AbstractView : MonoBehaviour
    {
    }
}
