using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// A camera with its canvas, under which UI views and popups are placed.
    /// </summary>
    public class CameraCanvasLayer : Layer
    {
        [SerializeField]
        private Canvas _canvas;

        public Canvas Canvas
        {
            get
            {
                return _canvas;
            }
        }
    }
}
