/*
 * Draws one object's marker on a minimap and animates it each frame from the bound object's marker
 * state and behavior type. The constructor attaches the indicator to its parent clip and builds
 * one child clip per marker state, chosen by the object's indicator type. OnCreationCompleted
 * centres those clips and sets the baseline look through ResetState. Each Update then hides the
 * indicator if the object is off the minimap, otherwise shows the current state's clip, runs the
 * behavior animation (glow, pulse or radar on the Hover clip), and flips ScaleX by the sign of the
 * object's yaw.
 */
using System.Collections.Generic;

using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;

using GartaLix.ObjectSystem.Utils;

using Engine.Imaging;
using Engine.Math;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class MiniMapIndicator : DisplayClip
    {
        /// <summary>
        /// Object whose minimap state, behavior and orientation drive this indicator.
        /// </summary>
        MiniMapUser object_;
        DisplayClip parentClip_;

        /// <summary>
        /// One child clip per marker state; Hover is the overlay that the Pulsing and Radar
        /// behaviors animate, while Normal, Warning and Critical are shown one at a time by
        /// ShowMarker.
        /// </summary>
        Dictionary<MiniMapUser.MarkerState, DisplayClip> subMarkers_;

        /// <summary>
        /// Animation phase shared by the behaviors: |sin| brightness for Glowing, an accumulating 0
        /// to 2 ramp for Pulsing, |sin| for Radar.
        /// </summary>
        float indicatorDynamicValue_ = 1.0f;
        float scaleDynamicValue_ = 1.0f;
        float opacityDynamicValue_ = 0.5f;

        /// <summary>
        /// True while the baseline look is in place, so the Static behavior calls ResetState only
        /// once after an animated behavior has run.
        /// </summary>
        bool reseted = true;

        /// <summary>
        /// Floor added to the Radar scale so the Hover clip never shrinks below a quarter of its
        /// size.
        /// </summary>
        float indicatorMinScale = 0.25f;

        public Dictionary<MiniMapUser.MarkerState, DisplayClip> SubMarkers
        {
            get { return subMarkers_; }
        }

        public MiniMapUser BindedObject
        {
            get { return object_; }
        }

        /// <summary>
        /// The indicator joins the parent clip before its markers are created, and the marker set
        /// depends on obj.MiniMapUserType, so obj must not be null here.
        /// </summary>
        public MiniMapIndicator(MiniMapUser obj, DisplayStage rootStage, DisplayClip parentClip) : base(rootStage)
        {
            object_ = obj;
            subMarkers_ = new Dictionary<MiniMapUser.MarkerState, DisplayClip>();
            parentClip_ = parentClip;

            parentClip_.AddChild(this);
            AddMarkersFromType();
        }
        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();

            PosX = 0.0f;
            PosY = 0.0f;

            foreach (KeyValuePair<MiniMapUser.MarkerState, DisplayClip> kp in subMarkers_)
            {
                kp.Value.SetHorizontalAlign(DisplayClip.HorizontalAlign.Center);
                kp.Value.SetVerticalAlign(DisplayClip.VerticalAlign.Middle);
                
                kp.Value.PosX = 0.0f;
                kp.Value.PosY = 0.0f;
            }

            // The fading variant of HideMarker depends on DynaOpacity being set up here with a
            // linear rate of 0.5.
            DynaOpacity.InitializeLinear(0.5f, false);

            opacityDynamicValue_ = Opacity;
            scaleDynamicValue_ = ScaleX;

            // ResetState overwrites the opacity and scale read just above with the baseline of
            // scale 1 and opacity 0.5, and then the Normal clip is made the visible one.
            ResetState();
            ShowMarker(MiniMapUser.MarkerState.Normal);
        }

        /// <summary>
        /// Restores white marker colours, hides the Hover overlay and sets the whole indicator to
        /// scale 1 and opacity 0.5; both OnCreationCompleted and the Static behavior rely on it.
        /// </summary>
        private void ResetState()
        {
            reseted = true;
            indicatorDynamicValue_ = 1.0f;
            scaleDynamicValue_ = 1.0f;
            opacityDynamicValue_ = 0.5f;

            foreach (KeyValuePair<MiniMapUser.MarkerState, DisplayClip> kp in subMarkers_)
            {
                if (kp.Value.GeomLayer != null)
                    kp.Value.GeomLayer.Color = Color3.White;
            }
            if (subMarkers_.ContainsKey(MiniMapUser.MarkerState.Hover))
            {
                subMarkers_[MiniMapUser.MarkerState.Hover].Opacity = 0.0f;
            }

            ScaleX = scaleDynamicValue_;
            ScaleY = scaleDynamicValue_;
            Opacity = opacityDynamicValue_;
        }
        private void BehaviorUpdate(Engine.Framework.UpdateEventArgs e)
        {
            if (BindedObject == null)
            {
                return;
            }

            // The state's clip is shown every frame, so a change in the object's state takes
            // effect on the next update.
            ShowMarker(BindedObject.miniMapUserState_);

            Color3 ledColor;
            
            switch (BindedObject.miniMapUserBehavior_)
            {
                case MiniMapUser.BehaviorType.Static:
                    {
                        if(!reseted)
                            ResetState();
                    } break;

                // Tints every marker yellow, with red and green both equal to v = |sin(4 * time)|
                // and blue 0, so brightness cycles from 0 to 1 about every 0.79 seconds; the Hover
                // overlay stays hidden.
                case MiniMapUser.BehaviorType.Glowing:
                    {
                        reseted = false;

                        if (subMarkers_.ContainsKey(MiniMapUser.MarkerState.Hover))
                        {
                            subMarkers_[MiniMapUser.MarkerState.Hover].Opacity = 0.0f;
                        }
                        indicatorDynamicValue_ = Functions.Abs(Functions.Sin(e.Time * 4.0f)); // (0.0f, 1.0f);
                        ledColor = new Color3(indicatorDynamicValue_, indicatorDynamicValue_, 0.0f);
                        foreach (KeyValuePair<MiniMapUser.MarkerState, DisplayClip> kp in subMarkers_)
                        {
                            if (kp.Value.GeomLayer != null)
                                kp.Value.GeomLayer.Color = ledColor;
                        }
                    } break;

                // Grows the Hover overlay from scale 0 toward 2 while fading it, then restarts at
                // 0; without a Hover clip nothing is animated.
                case MiniMapUser.BehaviorType.Pulsing:
                    {
                        reseted = false;

                        if (!subMarkers_.ContainsKey(MiniMapUser.MarkerState.Hover))
                        {
                            break;
                        }

                        subMarkers_[MiniMapUser.MarkerState.Hover].Opacity = 1.0f;

                        float velocity = 2.0f;
                        float maxValue = 2.0f;
                        // The step depends on frame time, not total time: at a TimeStep of 0.016,
                        // sin is about 0.016, so the value rises by about 0.032 per frame and
                        // reaches 2 after roughly 63 frames.
                        indicatorDynamicValue_ += Functions.Abs(Functions.Sin(e.TimeStep) * velocity);
                        // The wrap to 0 makes the ring restart small instead of growing without
                        // bound.
                        if (indicatorDynamicValue_ >= maxValue || indicatorDynamicValue_ <= 0.0f)
                            indicatorDynamicValue_ = 0.0f;

                        scaleDynamicValue_ = indicatorDynamicValue_;
                        // Opacity falls as the scale grows: 1.5 at v = 0, 0.75 at v = 1 and 0 at v
                        // = 2.
                        opacityDynamicValue_ = (maxValue - indicatorDynamicValue_) * 0.75f;

                        // Keeping the overlay on the Normal clip's position keeps the ring centred
                        // on the base marker; this reads the Normal entry, so the Normal clip must
                        // exist.
                        subMarkers_[MiniMapUser.MarkerState.Hover].PosX = subMarkers_[MiniMapUser.MarkerState.Normal].PosX;
                        subMarkers_[MiniMapUser.MarkerState.Hover].PosY = subMarkers_[MiniMapUser.MarkerState.Normal].PosY;

                        subMarkers_[MiniMapUser.MarkerState.Hover].ScaleX = scaleDynamicValue_;
                        subMarkers_[MiniMapUser.MarkerState.Hover].ScaleY = scaleDynamicValue_;
                        subMarkers_[MiniMapUser.MarkerState.Hover].Opacity = opacityDynamicValue_;
                    } break;

                // Sweeps the Hover overlay scale with |sin(2 * time)|, keeping its opacity at 1.
                case MiniMapUser.BehaviorType.Radar:
                    {
                        reseted = false;

                        if (!subMarkers_.ContainsKey(MiniMapUser.MarkerState.Hover))
                        {
                            break;
                        }

                        subMarkers_[MiniMapUser.MarkerState.Hover].Opacity = 1.0f;

                        float velocity = 2.0f;
                        indicatorDynamicValue_ = Functions.Abs(Functions.Sin(e.Time * velocity) ) * 1.0f;

                        // Scale runs from 0.25 at sin = 0 to 1.25 at |sin| = 1.
                        scaleDynamicValue_ = indicatorDynamicValue_ + indicatorMinScale;

                        subMarkers_[MiniMapUser.MarkerState.Hover].PosX = subMarkers_[MiniMapUser.MarkerState.Normal].PosX;
                        subMarkers_[MiniMapUser.MarkerState.Hover].PosY = subMarkers_[MiniMapUser.MarkerState.Normal].PosY;

                        subMarkers_[MiniMapUser.MarkerState.Hover].ScaleX = scaleDynamicValue_;
                        subMarkers_[MiniMapUser.MarkerState.Hover].ScaleY = scaleDynamicValue_;
                    } break;

                default:
                    {
                        // Nothing to do
                    } break;
            }
        }
        protected override void Update(Engine.Framework.UpdateEventArgs e)
        {
            base.Update(e);

            // BindedObject is dereferenced here before any null check.
            if (!BindedObject.IsVisibleOnMinimap())
            {
                // Off the minimap only the opacity is zeroed, and the behavior animation is
                // skipped until the object becomes visible again.
                Opacity = 0.0f;
                return;
            }

            Opacity = 1.0f;

            BehaviorUpdate(e);

            // get yaw, pitch, roll
            if (object_ != null)
            {
                AffineTransform m = object_.GameObject.Transformation;
                YawPitchRoll ypr = YawPitchRoll.FromMatrix(object_.GameObject.Orientation);

                // Overrides the scale that ResetState set: a yaw of zero or more gives 1, a
                // negative yaw gives -1, which mirrors the indicator horizontally.
                ScaleX = Functions.Sign(ypr.Yaw) >= 0.0f ? 1 : -1;
            }
        }

        #region public methods

        /// <summary>
        /// Both branches target opacity 0; the non-fading branch also calls Reset on DynaOpacity.
        /// </summary>
        public void HideMarker(bool fading)
        {
            if (fading)
            {
                DynaOpacity.SetValue(0.0f);
            }
            else
            {
                DynaOpacity.SetValue(0.0f);
                DynaOpacity.Reset();
            }
        }
        public void HideMarker()
        {
            HideMarker(false);
        }
        /// <summary>
        /// An unknown state returns before anything is hidden, so the marker already shown stays
        /// visible.
        /// </summary>
        public void ShowMarker(MiniMapUser.MarkerState state)
        {
            if (!subMarkers_.ContainsKey(state))
            {
                return;
            }

            foreach (KeyValuePair<MiniMapUser.MarkerState, DisplayClip> kp in subMarkers_)
            {
                // Hover is left out on purpose, because its opacity belongs to the behavior
                // animation.
                if(kp.Key == MiniMapUser.MarkerState.Normal ||
                   kp.Key == MiniMapUser.MarkerState.Warning ||
                   kp.Key == MiniMapUser.MarkerState.Critical)
                    subMarkers_[kp.Key].Opacity = 0.0f;
            }

            subMarkers_[state].Opacity = 1.0f;
        }
        /// <summary>
        /// Dictionary.Add throws if the state already has a clip, so each state may be added only
        /// once per indicator.
        /// </summary>
        public void AddMarker(MiniMapUser.MarkerState state, string layerName, bool createCopy)
        {
            DisplayClip markerClip = CreateChild(layerName, createCopy);
            markerClip.PosX = 0;
            markerClip.PosY = 0;
            subMarkers_.Add(state, markerClip);
        }
        /// <summary>
        /// Picks the clip layers from the object's indicator type; a type with no matching case
        /// gets no markers, and ShowMarker then does nothing.
        /// </summary>
        public void AddMarkersFromType()
        {
            switch (object_.MiniMapUserType)
            {
                case MiniMapUser.IndicatorType.Player_Cy:
                    {
                        AddMarker(MiniMapUser.MarkerState.Normal, "cye_indicator", true);
                    } break;

                case MiniMapUser.IndicatorType.Player_Chrome:
                    {
                        AddMarker(MiniMapUser.MarkerState.Normal, "chrome_indicator", true);
                    } break;

                case MiniMapUser.IndicatorType.Enemy:
                    {
                        AddMarker(MiniMapUser.MarkerState.Normal, "enemies_indicator", true);
                    } break;

                case MiniMapUser.IndicatorType.EnemySpawner:
                    {
                        AddMarker(MiniMapUser.MarkerState.Hover, "spawners_indicator_hover", true);
                        AddMarker(MiniMapUser.MarkerState.Normal,  "spawners_indicator",       true);
                        AddMarker(MiniMapUser.MarkerState.Critical, "spawners_indicator_empty", true);
                    } break;

                case MiniMapUser.IndicatorType.TurretSlot:
                    {
                        AddMarker(MiniMapUser.MarkerState.Normal, "turret_sockets_indicator", true);
                        AddMarker(MiniMapUser.MarkerState.Critical, "turrets_indicator_enemy", true);
                    } break;

                case MiniMapUser.IndicatorType.Turret:
                    {
                        AddMarker(MiniMapUser.MarkerState.Normal, "turrets_indicator",    true);
                    } break;

                case MiniMapUser.IndicatorType.EnergySource:
                    {
                        // The Critical and Hover states use the same layer name, each as its own
                        // child clip because createCopy is true.
                        AddMarker( MiniMapUser.MarkerState.Critical,  "generators_indicator_inactive", true);
                        AddMarker(MiniMapUser.MarkerState.Hover,     "generators_indicator_inactive", true);
                        AddMarker(MiniMapUser.MarkerState.Normal,    "generators_indicator_base",     true);
                        AddMarker(MiniMapUser.MarkerState.Warning,       "generators_indicator",          true);
                    } break;

                default:
                    break;
            }
        }
        #endregion
    }
}
