/*
 * Provides the base for on-screen UI stages. Each stage loads a layered geometry file, builds a
 * tree of display clips over it, and updates, renders and disposes that tree. OnLoad calls Build:
 * subclasses add clips in InitDisplayClips, then the geometry is loaded with every layer hidden.
 * Next the clip tree is attached and finalized, and OnCreationCompleted runs. Each update advances
 * two full-screen dimmers, feeds input to the clip tree and then updates clips and transforms.
 * Painting draws the back dimmer, then the geometry and texts, then the front dimmer.
 */
using System;
using System.IO;
using System.ComponentModel;
using MathUtils = Engine.Math.Functions;
using Vector2 = Engine.Math.Vector2;
using Vector3 = Engine.Math.Vector3;
using AffineTransform = Engine.Math.AffineTransform;
using Vector4 = Engine.Math.Vector4;
using RectangularBox = Engine.Math.RectangularBox;
using Quaternion = Engine.Math.Quaternion;
using Matrix4 = Engine.Math.Matrix4;

using Color3 = Engine.Imaging.Color3;
using Color4 = Engine.Imaging.Color4;
using BlendMode = Engine.Imaging.BlendMode;

using Model = GartaLix.ObjectSystem.Model.GameModel;

using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.SoltaNia.Sound;

namespace GartaLix.ObjectSystem.UI.Generic.Stages
{
    public abstract class DisplayStage
        : OsdAbstract
    {
        #region Private/Protected Fields
        InputHandlerUi inputMgr_ = new InputHandlerUi();

        LayeredGeometry osdGeometry_;
        DisplayClip rootClip_;
        /// <summary>
        /// The back dimmer stays at the default DynamicFloat.Zero setup until SetBackDimmerSpeed
        /// gives it a linear speed, while the front dimmer is set up in the constructor.
        /// </summary>
        DynamicFloat backDimmerOpacity_ = DynamicFloat.Zero;
        DynamicFloat frontDimmerOpacity_ = DynamicFloat.Zero;
        float frontDimmerSpeed_ = 1f;

        // defaults to false to prevent OSD stages
        // from receiving input events while they are
        // initialized and/or animated into view!
        bool inputEnabled_ = false;

        VoicesContainer voicesContainer_ = null;
        #endregion

        #region Public API
        public DisplayStage()
        {
            frontDimmerOpacity_.InitializeLinear(frontDimmerSpeed_, true);
        }

        public string DebugName
        {
            get { return ImagePath; }
        }

        public LayeredGeometry OsdGeometry
        {
            get { return osdGeometry_; }
        }

        public DisplayClip RootClip
        {
            get { return rootClip_; }
        }

        [NonSerializable]
        [Browsable(false)]
        public Vector2 AspectRatio
        {
            get
            {
                // Returns zero before Build has loaded geometry. Otherwise it returns the geometry
                // size divided by the reference screen size per axis, so geometry half the
                // reference width gives X = 0.5.
                if (osdGeometry_ == null) return Vector2.Zero;

                return new Vector2()
                {
                    X = (float)osdGeometry_.Width / (float)GlobalConfig.REFERENCE_SCREEN_SIZE_X,
                    Y = (float)osdGeometry_.Height / (float)GlobalConfig.REFERENCE_SCREEN_SIZE_Y
                };
            }
        }

        public Matrix4 ProjectionMatrix
        {
            // This is usable only after Build, because osdGeometry_ is read without a null check.
            get { return osdGeometry_.ProjectionMatrix; }
        }

        public InputHandlerUi InputMgr
        {
            get { return inputMgr_; }
        }

        public void SetBackDimmerSpeed(float speed)
        {
            // Re-initializing replaces the earlier linear setup, with the second argument false
            // here and true in the constructor.
            backDimmerOpacity_.InitializeLinear(speed, false);
        }

        public void SetBackDimmerOpacity(float opacity)
        {
            backDimmerOpacity_.SetValue(opacity);
        }

        public void SetFrontDimmerSpeed(float speed)
        {
            frontDimmerOpacity_.InitializeLinear(speed, false);
        }

        public void SetFrontDimmerOpacity(float opacity)
        {
            frontDimmerOpacity_.SetValue(opacity);
        }

        public void BindVoicesContainer(VoicesContainer voicesContainer)
        {
            voicesContainer_ = voicesContainer;
        }

        public bool PlaySound(string voiceKey)
        {
            // Returns false when no container is bound; otherwise it returns the container's own
            // result for the key.
            if (voicesContainer_ == null) return false;
            return voicesContainer_.Play(voiceKey);
        }
        #endregion

        #region Virtual/Abstract Methods/Properties
        protected abstract string ImagePath                   { get; }
        protected abstract RenderLayers RenderLayer           { get; }

        [NonSerializable]
        [Browsable(false)]
        public virtual bool InputEnabled
        {
            get
            {
                // An active overlay reported by AppSession blocks input whatever value was set.
                // With no session, only the stored flag counts.
                AppSession app = AppSession.Instance;
                bool isSteamOpen = ((app != null) && (app.IsSteamOverlayActive));
                return ((isSteamOpen == false) && (inputEnabled_));
            }

            set
            {
                // reset input states when stage is (re)activated
                // a) fix for keyboard ups not being sent if key
                // was down while stage went inactive
                inputEnabled_ = value;
                // The input handler is reset only when input is enabled, not when it is disabled.
                if (inputEnabled_)
                {
                    inputMgr_.Reset();
                }
            }
        }
        #endregion

        #region Abstract/Virtual Implementation
        public override void OnStart()
        {
        }

        public override void OnLoad(LoadEventArgs e)
        {
            bool designMode = false;
            // A null argument is treated as runtime, not design mode, so the stage is built.
            if (e != null) designMode = e.DesignMode;

            if (designMode == false)
            {
                Build(ImagePath);
            }
        }

        public override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (osdGeometry_ != null)
                {
                    // Each layer is disposed first, then the geometry itself. The copy into tmp
                    // exists because a foreach variable cannot be passed by ref.
                    foreach (GeometryLayer layer in osdGeometry_.Layers)
                    {
                        GeometryLayer tmp = layer;
                        Helpers.SafeDispose(ref tmp);
                    }
                }
                Helpers.SafeDispose(ref osdGeometry_);
            }
        }

        public override void OnRenderLayer(RenderEventArgs e)
        {
            if (e.Layer == RenderLayer)
            {
                PaintOsd(e.Renderer);
            }
        }

        public override void PaintOsd(Renderer renderer)
        {
            if (osdGeometry_ == null) return;

            // Dimmers are skipped entirely at or below MIN_OPACITY. The back dimmer is drawn
            // before the geometry, so it darkens whatever lies behind the stage.
            if (backDimmerOpacity_.GetValue() > GlobalConfig.MIN_OPACITY)
            {
                RenderableQuad bgDimmer = RenderableQuad.Fullscreen;
                bgDimmer.Render(renderer, Color3.Black,
                        backDimmerOpacity_.GetValue(),
                        BlendMode.Alpha);
            }

            if (osdGeometry_ != null) osdGeometry_.Render(renderer);
            // Texts are painted after the geometry, so they sit above the layers but under the
            // front dimmer.
            rootClip_.RecursivelyPaintTexts();

            if (frontDimmerOpacity_.GetValue() > GlobalConfig.MIN_OPACITY)
            {
                RenderableQuad fgDimmer = RenderableQuad.Fullscreen;
                fgDimmer.Render(renderer, Color3.Black,
                        frontDimmerOpacity_.GetValue(),
                        BlendMode.Alpha);
            }
        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            // Nothing runs before Build has created the root clip and geometry.
            if (rootClip_ == null) return;
            if (osdGeometry_ == null) return;

            backDimmerOpacity_.Update(e.TimeStep);
            frontDimmerOpacity_.Update(e.TimeStep);

            // Input is processed before the clips update, so handlers see this frame's input when
            // the tree updates.
            inputMgr_.Update(e, this.InputEnabled, rootClip_);

            if (osdGeometry_ == null) return;
            rootClip_.RecursivelyUpdate(e);
            rootClip_.RecursivelyUpdateTransforms();
        }
        #endregion

        #region Non-Public Functionality
        private void Build(string imagePath)
        {
            // Clips must exist before the geometry is loaded, so subclasses build their tree in
            // InitDisplayClips without geometry information.
            rootClip_ = new DisplayClip(this);
            InitDisplayClips(rootClip_);

            osdGeometry_ = AssetLoader.LoadLayeredGeometry(imagePath);

            // hide geom layers first, turn on as ui elements are visited
            foreach (GeometryLayer layer in osdGeometry_.Layers)
            {
                layer.Visible = false;
            }

            // Geometry layers become visible only as this pass visits the matching clips, so
            // unmatched layers stay hidden.
            rootClip_.RecursivelyAddToStage(osdGeometry_);
            rootClip_.RecursivelyInitAfterApply();

            // Subclass setup that needs geometry sizes belongs in OnCreationCompleted, which runs
            // after clips are attached to the geometry.
            OnCreationCompleted();
            DumpTexturesForDebug(osdGeometry_);
        }

        protected virtual void InitDisplayClips(DisplayClip rootClip)
        {
            // nothing to do here
        }

        protected virtual void OnCreationCompleted()
        {
            rootClip_.RecursivelyOnCreationCompleted();
        }

        private static void DumpTexturesForDebug(LayeredGeometry geometry)
        {
            if (GlobalConfig.DEBUG_DUMP_UI_TEXTURES == false) return;

            if (geometry == null) return;
            if (geometry.ColorMap == null) return;
            if (geometry.ColorMap.TextureImage == null) return;
            if (geometry.ColorMap.TextureImage.BaseImage == null) return;

            // hierarchical layer names (with /) need some directory magic
            int sepPos = geometry.ColorMap.Name.LastIndexOf(Path.DirectorySeparatorChar);
            string pngDir = "";
            string pngFile = geometry.ColorMap.Name;

            if (sepPos != -1)
            {
                pngDir = geometry.ColorMap.Name.Substring(0, sepPos);
                pngFile = geometry.ColorMap.Name.Substring(sepPos+1);
            }

            geometry.ColorMap.TextureImage.BaseImage.Save(
                DebugTexturesStoragePath(pngFile + ".png", pngDir, true));
        }

        public static string DebugTexturesStoragePath(string fname, string additioanalDir, bool createDir)
        {
            const string STORAGE_DIR = "Example Studio";
            const string SUB_DIR_NAME = "ELRELIN";
            string subDir;
            string fullPath;

            // The path is built under the user's ApplicationData folder from the two fixed folder
            // names, then "debug", then additioanalDir.
            subDir = Path.Combine(System.Environment.GetFolderPath(
                        System.Environment.SpecialFolder.ApplicationData), STORAGE_DIR);

            subDir = Path.Combine(subDir, SUB_DIR_NAME);
            subDir = Path.Combine(subDir, "debug");
            subDir = Path.Combine(subDir, additioanalDir);

            if (createDir) Directory.CreateDirectory(subDir);
            // An empty or null fname returns the directory itself instead of a file path.
            fullPath = (String.IsNullOrEmpty(fname) == false)
                ? Path.Combine(subDir, fname)
                : subDir;

            return fullPath;
        }
        #endregion
    }
}
