// Stand-in for SpriteStudio's Library_SpriteStudio namespaces: a part's control and an animation's data.
using UnityEngine;

namespace Library_SpriteStudio.Control
{
    public class Parts
    {
        public Transform InstanceTransform;
        public Vector3 Scaling = Vector3.one;
    }
}

namespace Library_SpriteStudio.Data
{
    public class Animation
    {
        public int CountFrame;
    }
}
