// Stand-in for Unity's value types: rects, vectors, colours, offsets.
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where setting xMin moves the left edge and keeps
        /// the right one.
        /// </summary>
        public float xMin { get { return x; } }

        /// <summary>Moves the top edge and keeps the bottom one.</summary>
        public float yMin
        {
            get { return y; }
            set { height += y - value; y = value; }
        }

        public float yMax
        {
            get { return y + height; }
            set { height = value - y; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }

        public static Color operator *(Color p, Color q)
        {
            return new Color(p.r * q.r, p.g * q.g, p.b * q.b, p.a * q.a);
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}
