// Stand-in for the absent engine: RGBA colour with float channels (0..1).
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
    }
}
