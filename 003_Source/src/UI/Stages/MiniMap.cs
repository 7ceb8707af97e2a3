/*
 * Shows a HUD minimap stage. It picks the image for the active map and places markers for tracked
 * game objects onto it. The constructor takes the world size and pivot from a MiniMapBoundingBox
 * component, falling back to a FloorCollider object's bounds. InitDisplayClips creates one clip
 * per unlocked map and an indicator for each opted-in MiniMapUser. Every update maps each
 * indicator's world X/Z position through the pivot, the box rotation and the world scale into map
 * pixel coordinates. SetActiveMap shows one map clip and shifts the shared base so that clip lands
 * at a fixed screen offset.
 */
using System;
using System.Collections.Generic;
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

using Model = GartaLix.ObjectSystem.Model.GameModel;

using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Components;

using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Colliders;



namespace GartaLix.ObjectSystem.UI.Stages
{
    public class MiniMapPage
        : DisplayStage
    {
        #region Private/Protected Fields
        /// <summary>
        /// These are the screen point, as fractions of the reference screen size, where the active
        /// map clip's position is placed.
        /// </summary>
        private static readonly float minimapXOffset_ = 0.86f * GlobalConfig.REFERENCE_SCREEN_SIZE_X;
        private static readonly float minimapYOffset_ = 0.82f * GlobalConfig.REFERENCE_SCREEN_SIZE_Y;

        DisplayClip miniMapBase_;
        Dictionary<string, DisplayClip> miniMaps_;
        DisplayClip miniMapGfx_;

        GameWorld currentWorld_;
        /// <summary>
        /// Indicators are children of miniMapBase_, so they move with the base when SetActiveMap
        /// shifts it.
        /// </summary>
        List<MiniMapIndicator> indicators_ = new List<MiniMapIndicator>();

        LevelManager lvlMgr_;

        Vector2 worldSize_ = Vector2.Zero;
        Vector2 mapSize_ = Vector2.Zero;
        Vector3 worldPivot_ = Vector3.Zero;
        Vector2 worldScale_ = Vector2.Zero;

        MiniMapBoundingBox mapBoundingBox_ = null;
        GameObject terrainObj_ = null;
        #endregion

        #region Public API
        public MiniMapPage(LevelManager lvlMgr)
        {
            lvlMgr_ = lvlMgr;
            currentWorld_ = lvlMgr.GameWorld;

            GameObject obj = currentWorld_.GameObjects.FindByComponentType<MiniMapBoundingBox>();

            if (obj != null)
                mapBoundingBox_ = obj.Components.TryGetItemOfType<MiniMapBoundingBox>();

            terrainObj_ = currentWorld_.GameObjects.FindByComponentType<FloorCollider>();

            // The bounding box takes priority, using its width and height and its center as pivot.
            // The terrain fallback uses its X/Z extents and its position instead.
            if (mapBoundingBox_ == null)
            {
                if (terrainObj_ != null)
                {
                    SetWorldSize(new Vector2(terrainObj_.BoundingBox.Dimensions.X,
                                              terrainObj_.BoundingBox.Dimensions.Z));
                    worldPivot_ = terrainObj_.Position;
                }
            }
            else
            {
                SetWorldSize(new Vector2(mapBoundingBox_.Width, mapBoundingBox_.Height));
                worldPivot_ = mapBoundingBox_.MathBox.Center;
            }

            miniMaps_ = new Dictionary<string, DisplayClip>();

            // The error is logged when either object is missing, even though one is enough for
            // sizing. OnUpdate also needs both before it positions anything.
            if (terrainObj_ == null || mapBoundingBox_ == null)
            {
                Console.WriteLine("MINIMAP ERROR: No FloorCollider or MapBoundingBox");
            }
        }

        protected void AddMarkersOfType(MiniMapUser.IndicatorType type)
        {
            foreach (GameObject go in currentWorld_.GameObjects)
            {
                MiniMapUser user = go.Components.TryGetItemOfType<MiniMapUser>();

                // Only users of the requested type that currently report minimap use get an
                // indicator, and they are checked once here, not again later.
                if (user != null && user.MiniMapUserType == type && user.IsUsingMinimap())
                {
                    SetMapIndicator(user);
                }
            }
        }
        #endregion

        #region Abstract/Virtual Implementation
        protected override string ImagePath                   { get { return GlobalConfig.UI_FILE_HUD_MINIMAP; } }
        protected override RenderLayers RenderLayer           { get { return GlobalConfig.RENDER_LAYER_FOR_UI; } }

        protected override void InitDisplayClips(DisplayClip rootClip)
        {
            base.InitDisplayClips(rootClip);

            miniMapBase_ = rootClip.CreateChild(null, false);

            PlayerProfile profile = null;
            if (AppSession.Instance != null && AppSession.Instance.ActiveProfile != null)
                profile = AppSession.Instance.ActiveProfile;

            foreach (Model.MapDefinition mapDef in Model.GameModel.ConfigRaw.GetAllMaps())
            {
                // Without an active profile every map gets a clip. A repeated GfxLayerName would
                // make Dictionary.Add throw.
                if (profile == null || profile.IsLevelLocked(mapDef.Index) == false)
                {
                    DisplayClip clip = miniMapBase_.CreateChild("minimap_" + mapDef.GfxLayerName, false);
                    miniMaps_.Add(mapDef.GfxLayerName, clip);
                }
            }

            miniMapGfx_ = miniMapBase_.CreateChild("minimap_layer", false);
            miniMapGfx_.Opacity = 0f;

            // Markers are added one type at a time in this fixed order, which also sets their
            // order in indicators_.
            AddMarkersOfType(MiniMapUser.IndicatorType.EnemySpawner);
            AddMarkersOfType(MiniMapUser.IndicatorType.TurretSlot);
            AddMarkersOfType(MiniMapUser.IndicatorType.EnergySource);
            AddMarkersOfType(MiniMapUser.IndicatorType.Enemy);
            AddMarkersOfType(MiniMapUser.IndicatorType.Turret);
            AddMarkersOfType(MiniMapUser.IndicatorType.Player_Cy);
            AddMarkersOfType(MiniMapUser.IndicatorType.Player_Chrome);
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            this.RootClip.Opacity = 0f;
            // The stage starts invisible and fades linearly at speed 4 whenever Show changes its
            // target.
            this.RootClip.DynaOpacity.InitializeLinear(4.0f, true);
            // This needs the minimap_layer clip to have a geometry layer; its size is what world
            // fractions are scaled into.
            mapSize_ = new Vector2(miniMapGfx_.GeomLayer.Width, miniMapGfx_.GeomLayer.Height);

            if (AppSession.Instance != null && AppSession.Instance.ActiveProfile != null)
                SetActiveMap(AppSession.Instance.ActiveProfile.ActiveMap.Name);
        }

        public override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (terrainObj_ == null || mapBoundingBox_ == null) return;

            foreach (MiniMapIndicator indi in indicators_)
            {
                // Hidden objects keep their last position and are just made transparent.
                if (indi.BindedObject.IsVisibleOnMinimap() == false)
                {
                    indi.Opacity = 0f;
                    continue;
                }
                else
                {
                    indi.Opacity = 1f;
                }

                Vector3 pos = indi.BindedObject.GameObject.Position;
                pos.X -= worldPivot_.X;
                // X is measured from the pivot, while Z is flipped to pivot minus position so that
                // screen Y grows the right way.
                pos.Z = worldPivot_.Z - pos.Z;

                Vector3 newPos = pos;
                AffineTransform AT = mapBoundingBox_.Transformation;
                // The offset is rotated by the bounding box's basis, so a rotated box still maps
                // onto an upright map image.
                newPos = Vector3.Rotate(newPos, Quaternion.FromMatrix(AT.Basis));

                Vector2 world = new Vector2(newPos.X * worldScale_.X, newPos.Z * worldScale_.Y);
                Vector2 pixel = new Vector2(world.X * mapSize_.X, world.Y * mapSize_.Y);

                // Example: a world of 200×100 and a map of 256×128, with offsets 50 and 25 and no
                // rotation, give fractions of 0.25 and 0.25. That is 64 and 32 pixels, so the
                // final position is 192 and 96, and the pivot itself lands at the map center.
                indi.PosX = pixel.X + (mapSize_.X * 0.5f);
                indi.PosY = pixel.Y + (mapSize_.Y * 0.5f);
            }
        }


        public void Show(bool show)
        {
            if (show)
            {
                // Fading in waits 0.4 before starting, while fading out starts at once.
                this.RootClip.DynaOpacity.SetValueWithDelay(1f, 0.4f);
            }
            else
            {
                this.RootClip.DynaOpacity.SetValueWithDelay(0f, 0f);
            }
        }

        public void SetActiveMap(string mapName)
        {
            foreach (KeyValuePair<string, DisplayClip> clipPair in miniMaps_)
            {
                clipPair.Value.Opacity = 0f;
            }

            // The map is shown only if its clip exists, meaning it was unlocked at build time, and
            // has geometry. Otherwise the whole base, markers included, is hidden immediately.
            if (miniMaps_.ContainsKey(mapName) && miniMaps_[mapName].GeomLayer != null)
            {
                miniMapBase_.Opacity = 1;
                miniMaps_[mapName].Opacity = 1f;

                // Example: if the map clip sits at PosX 500, the base moves to offset − 500, so
                // the clip's position ends up exactly at the offset.
                miniMapBase_.PosX = minimapXOffset_ - miniMaps_[mapName].PosX;
                miniMapBase_.PosY = minimapYOffset_ - miniMaps_[mapName].PosY;
            }
            else
            {
                miniMapBase_.Opacity = 0f;
                miniMapBase_.DynaOpacity.Reset();
            }
        }

        public void SetMapSize(Vector2 size)
        {
            mapSize_ = size;
        }

        public void SetWorldSize(Vector2 size)
        {
            worldSize_ = size;
            // Scale is the reciprocal of each size, so positions become fractions of the world. A
            // zero dimension gives an infinite scale under float division.
            worldScale_ = new Vector2(1f / worldSize_.X, 1f / worldSize_.Y);
        }

        public void SetMapIndicator(MiniMapUser objectToBind)
        {
            indicators_.Add(new MiniMapIndicator(objectToBind, this, miniMapBase_));
        }

        public MiniMapIndicator GetMapIndicator(MiniMapUser objectToGet)
        {
            foreach (MiniMapIndicator indi in indicators_)
            {
                // This is a linear search by reference that returns the first match, or null when
                // the user has no indicator.
                if (indi.BindedObject == objectToGet) return indi;
            }

            return null;
        }
        #endregion
    }
}
