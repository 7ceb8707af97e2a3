// Stand-in for the absent engine: a font that types nothing and measures text by a plain estimate.
using System;
using System.Text;
using Engine.Imaging;

namespace Engine.Graphics
{
    public class RenderableFont : IDisposable
    {
        // Average glyph width and line height, relative to the font size.
        private const float GlyphWidthFactor = 0.5f;
        private const float LineHeightFactor = 1.2f;

        private readonly float size_;

        public RenderableFont(string path, float size)
        {
            size_ = size;
        }

        public FontCoordSystem CoordSystem { get; set; }

        public FontEffects FontEffects { get; set; }

        public bool SubpixelAccuracy { get; set; }

        public Color3 OutlineColor { get; set; }

        public float OutlineOpacity { get; set; }

        public float OutlineWidth { get; set; }

        public float OutlineBlurRadius { get; set; }

        public Color3 ShadowColor { get; set; }

        public float ShadowOpacity { get; set; }

        public float ShadowOffsetX { get; set; }

        public float ShadowOffsetY { get; set; }

        public float LineHeight
        {
            get { return size_ * LineHeightFactor; }
        }

        public float GetTextWidth(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0.0f;
            }

            int longest = 0;
            foreach (string line in SplitLines(text))
            {
                longest = System.Math.Max(longest, line.Length);
            }

            return longest * size_ * GlyphWidthFactor;
        }

        public float GetTextHeight(string text)
        {
            if (text == null)
            {
                return 0.0f;
            }

            return SplitLines(text).Length * LineHeight;
        }

        public string BreakText(string text, float width)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            int maxChars = System.Math.Max(1, (int)(width / (size_ * GlyphWidthFactor)));
            StringBuilder result = new StringBuilder();
            string[] lines = SplitLines(text);
            for (int i = 0; i < lines.Length; ++i)
            {
                if (i > 0)
                {
                    result.Append('\n');
                }

                int lineLength = 0;
                foreach (string word in lines[i].Split(' '))
                {
                    if (lineLength > 0 && lineLength + 1 + word.Length > maxChars)
                    {
                        result.Append('\n');
                        lineLength = 0;
                    }
                    else if (lineLength > 0)
                    {
                        result.Append(' ');
                        ++lineLength;
                    }

                    result.Append(word);
                    lineLength += word.Length;
                }
            }

            return result.ToString();
        }

        public void Type(string text, float x, float y, TextAlignment alignment, Color3 color, float opacity = 1.0f)
        {
        }

        public void Type(string text, float x, float y, TextAlignment alignment, Color4 color)
        {
        }

        public void Type(string text, float x, float y, float width, float height, TextAlignment alignment, Color3 color, float opacity = 1.0f)
        {
        }

        public void Dispose()
        {
        }

        private static string[] SplitLines(string text)
        {
            return text.Replace("\r\n", "\n").Split('\n');
        }
    }
}
