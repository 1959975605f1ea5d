/*
 * Empty MonoBehaviour base class with no members of its own.
 */
using UnityEngine;


namespace Lorderix
{
    public class AbstractView : MonoBehaviour
    {
    }
}
