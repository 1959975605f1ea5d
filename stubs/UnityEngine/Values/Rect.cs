// Stand-in of UnityEngine.Rect (engine stand-in): x, y, width, height.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        // Setting one edge keeps the opposite edge where it is.
        public float xMin { get { return x; } set { var right = xMax; x = value; width = right - value; } }
        public float yMin { get { return y; } set { var top = yMax; y = value; height = top - value; } }
        public float xMax { get { return x + width; } set { width = value - x; } }
        public float yMax { get { return y + height; } set { height = value - y; } }
        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }
        public Vector2 size { get { return new Vector2(width, height); } }

        public void Set(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        // Left and bottom edges inside, right and top edges outside.
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point)
        {
            return Contains(new Vector2(point.x, point.y));
        }

        // Strict overlap of the two areas (touching edges do not overlap).
        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }

        // allowInverse: a rect of negative width or height is first turned the right way round.
        public bool Overlaps(Rect other, bool allowInverse)
        {
            return allowInverse ? Normalized(this).Overlaps(Normalized(other)) : Overlaps(other);
        }

        static Rect Normalized(Rect r)
        {
            return new Rect(Mathf.Min(r.xMin, r.xMax), Mathf.Min(r.yMin, r.yMax), Mathf.Abs(r.width), Mathf.Abs(r.height));
        }

        public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }
}
