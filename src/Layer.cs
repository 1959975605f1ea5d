using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// A drawing layer of a screen: a camera and what it shows.
    /// </summary>
    public abstract class Layer : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;

        public Camera Camera
        {
            get
            {
                return _camera;
            }
        }
    }
}
