// Stand-in for the absent engine: the mouse cursor image, which paints nothing.
namespace Engine.Graphics
{
    public class Cursor : System.IDisposable
    {
        public string TextureAtlasPath { get; set; }

        public int ImageIndex { get; set; }

        public int HotspotX { get; set; }

        public int HotspotY { get; set; }

        public bool Visible { get; set; }

        public void Paint(Renderer renderer)
        {
        }

        public void Dispose()
        {
        }
    }
}
