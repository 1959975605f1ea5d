// Stand-in of UnityEngine.Canvas, CanvasGroup and TextAnchor: held values; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private Camera _worldCamera;

        public int sortingOrder { get; set; }

        // The scenes' canvases render through a camera; a placeholder canvas gets a "Camera" child holding one.
        public Camera worldCamera
        {
            get { return _worldCamera != null ? _worldCamera : (_worldCamera = UI.UIParts.Find<Camera>(this, "Camera")); }
            set { _worldCamera = value; }
        }

        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
    }

    public enum TextAnchor
    {
        UpperLeft, MiddleLeft
    }
}
