// Stand-in for the absent engine: RGB colour with float channels (0..1).
namespace Engine.Imaging
{
    public struct Color3
    {
        public float R;
        public float G;
        public float B;

        public static readonly Color3 Black = new Color3(0.0f, 0.0f, 0.0f);
        public static readonly Color3 White = new Color3(1.0f, 1.0f, 1.0f);

        public Color3(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
        }

        public static Color3 operator *(float s, Color3 c)
        {
            return new Color3(c.R * s, c.G * s, c.B * s);
        }

        public static bool operator ==(Color3 a, Color3 b)
        {
            return a.R == b.R && a.G == b.G && a.B == b.B;
        }

        public static bool operator !=(Color3 a, Color3 b)
        {
            return !(a == b);
        }

        public static explicit operator Color4(Color3 c)
        {
            return new Color4(c, 1.0f);
        }

        public override bool Equals(object obj)
        {
            return obj is Color3 && this == (Color3)obj;
        }

        public override int GetHashCode()
        {
            return R.GetHashCode() ^ (G.GetHashCode() << 2) ^ (B.GetHashCode() >> 2);
        }
    }
}
