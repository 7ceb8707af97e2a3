// Stand-in for the absent engine: RGBA colour with float channels (0..1).
using System.Globalization;

namespace Engine.Imaging
{
    public struct Color4
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public static readonly Color4 White = new Color4(1.0f, 1.0f, 1.0f, 1.0f);

        public Color4(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color4(Color3 rgb, float a)
        {
            R = rgb.R;
            G = rgb.G;
            B = rgb.B;
            A = a;
        }

        public static bool operator ==(Color4 a, Color4 b)
        {
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(Color4 a, Color4 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Color4 && this == (Color4)obj;
        }

        public override int GetHashCode()
        {
            return R.GetHashCode() ^ (G.GetHashCode() << 2) ^ (B.GetHashCode() >> 2) ^ (A.GetHashCode() << 4);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", R, G, B, A);
        }
    }
}
