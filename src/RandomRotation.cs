/*
 * Gives the object a uniformly random rotation once, when it wakes.
 */
using UnityEngine;

namespace Lorderix
{
    public class RandomRotation : MonoBehaviour
    {
        void Awake()
        {
            this.transform.rotation = Random.rotation;
        }
    }
}
