/*
 * A world component that draws one image across the whole screen. The texture is built once in
 * OnLoad from ImagePath, and each render pass draws it on Layer1 only. An empty path leaves
 * nothing to draw, so rendering returns early.
 */
using System;
using Engine.Graphics;
using System.ComponentModel;
using Engine.ObjectSystem;
using Engine.FileSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Fx
{
    [GameWorldComponent]
    public class BackdropImage : Engine.ObjectSystem.Component
    {
        string imagePath_ = "";
        Map map_ = null;

        [DisplayName("Image path")]
        [ImagePath]
        [Editor(@"Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string ImagePath
        {
            get
            {
                return imagePath_;
            }
            set
            {
                // Changing the path after load has no visible effect until the next load, because
                // the map is built only in OnLoad.
                imagePath_ = value;
            }
        }

        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);

            // With a null or empty path, map_ stays null and the component draws nothing.
            if (!string.IsNullOrEmpty(imagePath_))
            {
                Texture tmp = AssetBuilder.BuildTexture(imagePath_);
                map_ = new Map(tmp);
            }
        }

        protected override void OnRenderLayer(RenderEventArgs e)
        {
            base.OnRenderLayer(e);

            // Either no image was configured or OnLoad has not run yet.
            if (map_ == null)
            {
                return;
            }

            // Any other layer draws nothing, so the image is drawn once per frame.
            if (e.Layer == RenderLayers.Layer1)
            {
                RenderableQuad fs = RenderableQuad.Fullscreen;
                fs.Render(Engine.Imaging.Color4.White, map_);
            }
        }
    }
}
