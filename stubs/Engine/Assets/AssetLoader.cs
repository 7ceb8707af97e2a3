// Stand-in for the absent engine: asset loading; no art file is read, every asset is a blank placeholder.
using Engine.Graphics;

namespace Engine.Framework
{
    public static class AssetLoader
    {
        public static bool ModelCacheEnabled { get; set; }

        public static LayeredGeometry LoadLayeredGeometry(string path)
        {
            return new LayeredGeometry();
        }

        public static SpatialObject LoadModel(string path)
        {
            return new RiggedObject();
        }
    }

    public static class AssetBuilder
    {
        public static Texture BuildTexture(string path)
        {
            return (path != null) ? new Texture(path) : null;
        }
    }
}
