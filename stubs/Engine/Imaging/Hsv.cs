// Stand-in for the absent engine: hue, saturation, value colour (all 0..1).
namespace Engine.Imaging
{
    public struct Hsv
    {
        public float H;
        public float S;
        public float V;

        public Hsv(float h, float s, float v)
        {
            H = h;
            S = s;
            V = v;
        }

        public static Hsv FromColor3(Color3 c)
        {
            float max = System.Math.Max(c.R, System.Math.Max(c.G, c.B));
            float min = System.Math.Min(c.R, System.Math.Min(c.G, c.B));
            float delta = max - min;
            float h = 0.0f;
            if (delta > 0.0f)
            {
                if (max == c.R)
                {
                    h = (c.G - c.B) / delta;
                }
                else if (max == c.G)
                {
                    h = 2.0f + (c.B - c.R) / delta;
                }
                else
                {
                    h = 4.0f + (c.R - c.G) / delta;
                }
                h /= 6.0f;
                if (h < 0.0f)
                {
                    h += 1.0f;
                }
            }
            return new Hsv(h, max > 0.0f ? delta / max : 0.0f, max);
        }

        public Color3 ToColor3()
        {
            float h = (H - (float)System.Math.Floor(H)) * 6.0f;
            int sector = (int)h % 6;
            float f = h - (float)System.Math.Floor(h);
            float p = V * (1.0f - S);
            float q = V * (1.0f - S * f);
            float t = V * (1.0f - S * (1.0f - f));
            switch (sector)
            {
                case 0: return new Color3(V, t, p);
                case 1: return new Color3(q, V, p);
                case 2: return new Color3(p, V, t);
                case 3: return new Color3(p, q, V);
                case 4: return new Color3(t, p, V);
                default: return new Color3(V, p, q);
            }
        }
    }
}
