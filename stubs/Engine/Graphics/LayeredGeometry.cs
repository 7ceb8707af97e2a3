// Stand-in for the absent engine: layered (PSD) screen geometry; a loaded one has no layers.
using System;
using Engine.Imaging;
using Engine.Math;

namespace Engine.Graphics
{
    public class LayeredGeometry : IDisposable
    {
        private readonly NamedCollection<GeometryLayer> layers_;

        /// <summary>
        /// The art is not shipped: every layer the UI asks for is a blank placeholder of no size.
        /// </summary>
        public LayeredGeometry()
        {
            layers_ = new NamedCollection<GeometryLayer>(
                layer => layer.Name,
                (layer, added) => layer.Owner = added ? this : null,
                name => new GeometryLayer { Name = name });
        }

        public NamedCollection<GeometryLayer> Layers
        {
            get { return layers_; }
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public Map ColorMap { get; set; }

        public Matrix4 ProjectionMatrix { get; set; }

        public void Render(Renderer renderer)
        {
        }

        public void Dispose()
        {
            layers_.Clear();
        }
    }

    public class GeometryLayer : IDisposable
    {
        private int x_;
        private int y_;
        private int width_;
        private int height_;
        private AxisAlignedRectangle textureBounds_;
        private bool textureRotated_;

        public GeometryLayer()
        {
            Opacity = 1.0f;
        }

        public string Name { get; set; }

        public LayeredGeometry Owner { get; internal set; }

        public bool Visible { get; set; }

        public float Opacity { get; set; }

        public Color3 Color { get; set; }

        public AffineTransform Transformation { get; set; }

        public int X
        {
            get { return x_; }
        }

        public int Y
        {
            get { return y_; }
        }

        public int Width
        {
            get { return width_; }
        }

        public int Height
        {
            get { return height_; }
        }

        public int Left
        {
            get { return x_; }
        }

        public int Top
        {
            get { return y_; }
        }

        public int Right
        {
            get { return x_ + width_; }
        }

        public int Bottom
        {
            get { return y_ + height_; }
        }

        public AxisAlignedRectangle TextureBounds
        {
            get { return textureBounds_; }
        }

        public bool TextureRotated
        {
            get { return textureRotated_; }
        }

        public void SetLocation(int x, int y)
        {
            x_ = x;
            y_ = y;
        }

        public void SetSize(int width, int height)
        {
            width_ = width;
            height_ = height;
        }

        public void SetBounds(int x, int y, int width, int height)
        {
            SetLocation(x, y);
            SetSize(width, height);
        }

        public void SetTextureBounds(AxisAlignedRectangle bounds, bool rotated)
        {
            textureBounds_ = bounds;
            textureRotated_ = rotated;
        }

        public object Clone()
        {
            GeometryLayer clone = (GeometryLayer)MemberwiseClone();
            clone.Owner = null;
            return clone;
        }

        /// <summary>
        /// A layer holds no device resources; it stays in its geometry, which its users dispose layer by layer.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
