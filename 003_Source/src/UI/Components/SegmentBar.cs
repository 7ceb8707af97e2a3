/*
 * Draws a screen-space bar that follows a bound DestroyableComponent, filled from either its label
 * factor or a spray weapon's time fuel, with markers dividing the bar into segments. One InitBar
 * overload must run first, since it creates the layer clips and every segment clip that RebuildBar
 * and Update use. Bars are reusable: BindComponent takes one, sets its mechanics and visuals, and
 * lays out segments through RebuildBar. Update then projects the target to the screen each frame
 * and sets the fill and opacity. FreeComponent resets the binding when the target is gone, is
 * passive, or runs out of fuel.
 */
using System.Collections.Generic;
using Engine.Framework;
using Engine.Input;
using Engine.Graphics;
using Engine.ObjectSystem;
using Engine.Physics;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.UI.Generic.Components;
using GartaLix.ObjectSystem.UI.Generic.Stages;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class SegmentBar : PushOverBar
    {

        public enum SegmentBarMechanics
        {
            Default,
            TimeFuel
        }

        public enum SegmentBarVisuals
        {
            Default,
            NoSegments
        }

        /// <summary>
        /// segmentsMaxQ_ is the number of segment clips InitBar creates. RebuildBar keeps
        /// segmentsCurQ_ between 1 and that maximum.
        /// </summary>
        int segmentsMaxQ_ = 10; //custom props for segments
        int segmentsCurQ_ = 10;

        public int SegmentsQuantity
        {
            get { return segmentsCurQ_; }
            set { segmentsCurQ_ = value; }
        }

        /// <summary>
        /// Holds one clip per possible segment. The clips are created once and afterwards only
        /// shown, hidden and moved.
        /// </summary>
        List<DisplayClip> segments_;
        DestroyableComponent boundComponent_; //bar is bound to a component (character) for which to show its brain's information
        public DestroyableComponent BoundComponent { get { return boundComponent_; } }
        bool taken_;
        public bool Taken { get { return taken_; } }
        GameWorld curWorld_;
        SegmentBarMechanics mechanicsType_;
        SegmentBarVisuals visualsType_;
        float posYOffset_;
        /// <summary>
        /// Reset to OSD_SEGMENT_BAR_OPACITY_DELAY on each bind and counted down in Update. The bar
        /// stays hidden until it reaches zero.
        /// </summary>
        float opacityDelay_; 
        /// <summary>
        /// Read each frame only in TimeFuel mode. SetWeaponForTimeFuel supplies it.
        /// </summary>
        WeaponSpray weapon_;

        /// <summary>
        /// Ctor!
        /// </summary>
        public SegmentBar(int segmentsMaxQuantity, DisplayStage stage, GameWorld world) : base(stage)
        {
            //custom props for segments                    
            curWorld_ = world;
            segmentsMaxQ_ = segmentsMaxQuantity;
            segmentsCurQ_ = segmentsMaxQuantity;
            //List luggage
            segments_ = new List<DisplayClip>();
        }

        //InitBar with segments
        public void InitBar(string backgroundClipName, string emptyClipName, string fullClipName, string glowClipName, string segmentClipName)
        {
            backgroundLayer_ = CreateChild(backgroundClipName);
            glowLayer_ = CreateChild(glowClipName);
            emptyLayer_ = CreateChild(emptyClipName);
            activeFullLayer_ = CreateChild(fullClipName);
            // The single full layer is registered under First, so CheckBarType and BindComponent
            // find it in fullLayers_.
            fullLayers_.Add(ActiveFullClip.First, activeFullLayer_);

            activeFullLayer_.EnableClipping = true;
            emptyLayer_.EnableClipping = true;
            glowLayer_.EnableClipping = true;

            //InitBar with segments
            for (int i = 0; i < segmentsMaxQ_; i++)
            {
                DisplayClip clip = CreateChild(segmentClipName);
                //PARTI AS SEGMENTS INVISIBLES:
                segments_.Add(clip);
                clip.Opacity = 0.0f;
            }

            // The bar starts hidden. Only a bound Update gives it opacity.
            Opacity = 0.0f;
        }

        //InitBar with segments
        public void InitBar(string backgroundClipName, string emptyClipName, Dictionary<ActiveFullClip, string> fullLayers, string glowClipName, string segmentClipName)
        {
            glowLayer_ = CreateChild(glowClipName);
            emptyLayer_ = CreateChild(emptyClipName);

            // Each entry gets its own clipped clip. When the loop ends, activeFullLayer_ refers to
            // the last one created.
            foreach (KeyValuePair<ActiveFullClip, string> pair in fullLayers)
            {
                DisplayClip clip = CreateChild(pair.Value);
                clip.EnableClipping = true;
                fullLayers_.Add(pair.Key, clip);
                activeFullLayer_ = clip;
            }            

            emptyLayer_.EnableClipping = true;
            glowLayer_.EnableClipping = true;

            //InitBar with segments
            for (int i = 0; i < segmentsMaxQ_; i++)
            {
                DisplayClip clip = CreateChild(segmentClipName);
                //PARTI AS SEGMENTS INVISIBLES:
                segments_.Add(clip);
                clip.Opacity = 0.0f;
            }

            backgroundLayer_ = CreateChild(backgroundClipName);
            Opacity = 0.0f;
        }

        //rebuilds the length and inner spacings of the bar to push over!
        public void RebuildBar(float valueToRepresent)
        {
            
            if (activeFullLayer_ == null)
                return;

            // With HEALTH_SEGMENT_VALUE at 25 and a value of 100, allSegments is 4. The result is
            // capped at segmentsMaxQ_, and the check below raises it to at least 1, so the spacing
            // division never divides by zero.
            int allSegments = (int)(valueToRepresent / GlobalConfig.HEALTH_SEGMENT_VALUE);
            segmentsCurQ_ = (allSegments < segmentsMaxQ_) ? allSegments : segmentsMaxQ_;

            if (segmentsCurQ_ <=0)
                segmentsCurQ_ = 1; //WTF, OBJECT MIGHT HAVE 0 or less health!? OMG preventin' splittin' by zero..            

            //very simple math!
            float spacing = fullBarWidth_ / segmentsCurQ_;            
            // Markers sit between sections, so segmentsCurQ_ - 1 are shown. With 4 sections and a
            // width of 200 the spacing is 50, and markers land at -50, 0 and 50 from the full
            // layer's X. Every other clip is hidden, so rebinding with fewer sections leaves no
            // old markers visible.
            for (int i = 0; i < segmentsMaxQ_; i++)
            {
                segments_[i].Opacity = 0.0f;
                if (visualsType_ != SegmentBarVisuals.NoSegments)
                {
                    if (i < segmentsCurQ_ - 1)
                    {
                        segments_[i].Opacity = 1.0f;
                        segments_[i].PosX = activeFullLayer_.PosX + (spacing * (i + 1)) - (fullBarWidth_ * 0.5f);
                        //RELATIVE TO BAR! NOT ABSOLUTELY
                        segments_[i].PosY = activeFullLayer_.PosY;
                    }
                }
            }
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();            
            DynaOpacity.InitializeLinear(6.0f, true);
        }     
        
        /// <summary>
        /// Clears the binding so the bar can be taken again. Taken becomes false, the bar is
        /// hidden, and mechanics and visuals revert to Default.
        /// </summary>
        internal void FreeComponent()
        {
            mechanicsType_ = SegmentBarMechanics.Default;
            visualsType_ = SegmentBarVisuals.Default;
            weapon_ = null;
            boundComponent_ = null;
            taken_ = false;
            Opacity = 0.0f;
            posYOffset_ = 0.0f;
        }

        protected override void Update(UpdateEventArgs e)
        {

            base.Update(e);

            // When no InitBar has run there is no full layer, so the bar stays released.
            if (activeFullLayer_ == null)
            {
                FreeComponent();
                return;
            }

            if (!Taken)
                return;

            if (boundComponent_ == null)
            {
                FreeComponent();
                return;
            }

            // A passive target releases the bar, just as a missing one does.
            if (boundComponent_.IsPassive == true)
            {
                FreeComponent();
                return;
            }

            // The delay counts down only while the bar is bound. The opacity check below waits for
            // it.
            opacityDelay_ -= e.TimeStep;

            switch (mechanicsType_)
            {
                case SegmentBarMechanics.Default:
                    {
                        SetValue(boundComponent_.LabelFactor01);
                        break;
                    }
                case SegmentBarMechanics.TimeFuel:
                    {
                        // TimeFuel mode relies on SetWeaponForTimeFuel having supplied a
                        // WeaponSpray. The bar is released as soon as the fuel reaches zero.
                        SetValue(weapon_.TimeFuel01);
                        if (weapon_.TimeFuel01 <= 0.0f)
                        {
                            FreeComponent();
                            return;
                        }
                        break;
                    }
                default:
                    break;
            }

            bool offScreen = false;
            float depth = 0.0f;
            // The anchor sits above the object by the component's label offset plus the per-bar
            // offset from SetBarOffsetY.
            Vector3 worldPos = boundComponent_.GameObject.Position + new Vector3(0.0f, boundComponent_.LabelHpBarOffsetY + posYOffset_, 0.0f);
            Vector2 clampedPos = Helpers.ComputePointerLocation(curWorld_.Camera, worldPos, new Vector2(0.9f, 0.9f), true, out offScreen, out depth);

            // Scaling by half the reference size turns projected coordinates into bar units. With
            // a reference width of 1280, X = 0.9 gives 576. Y is negated, so an upward projected
            // value becomes a negative PosY.
            PosX = 0.5f * clampedPos.X * GlobalConfig.REFERENCE_SCREEN_SIZE_X;
            PosY = -0.5f * clampedPos.Y * GlobalConfig.REFERENCE_SCREEN_SIZE_Y;

            float alpha = InfoNumber.CalculateLabelAlpha(boundComponent_, clampedPos, depth, true);
            // The bar is visible only when the component wants its label, the point is on screen,
            // and the bind delay has elapsed.
            Opacity = (boundComponent_.ShouldDisplayLabel && offScreen == false && opacityDelay_ <= 0.0f) ? alpha : 0.0f;
        }

        internal void CheckBarType()
        {
            // Zombie targets use the First full clip and all others use Second. The single-clip
            // InitBar registers only First.
            SetActiveFullClipLayer(boundComponent_.IsZombie ? ActiveFullClip.First : ActiveFullClip.Second);
        }

        public void BindComponent(DestroyableComponent component, bool isPlayer)
        {
            BindComponent(component, isPlayer, SegmentBarMechanics.Default, SegmentBarVisuals.Default, 0.0f);
        }

        /// <summary>
        /// maxValue is used only in TimeFuel mode, as the total that RebuildBar splits into
        /// segments. Default mode uses the component's MaxLifePoints instead.
        /// </summary>
        public void BindComponent(DestroyableComponent component, bool isPlayer, SegmentBarMechanics mechanics, SegmentBarVisuals visuals, float maxValue )
        {
            //just some healing/appearing delay to mimic a cool effect!
            opacityDelay_ = GlobalConfig.OSD_SEGMENT_BAR_OPACITY_DELAY;

            boundComponent_ = component;
            taken_ = true;
            
            mechanicsType_ = mechanics;
            visualsType_ = visuals;

            switch (mechanics)
            {
                case SegmentBarMechanics.Default:
                    RebuildBar(component.MaxLifePoints);
                    break;
                case SegmentBarMechanics.TimeFuel:
                    RebuildBar(maxValue);
                    break;
                default:
                    break;
            }
            // The background layer is shown only on the player's bar.
            backgroundLayer_.Opacity = (isPlayer) ? 1 : 0;

            // The loop leaves activeFullLayer_ on the last layer it enumerates from fullLayers_.
            foreach (KeyValuePair<ActiveFullClip, DisplayClip> pair in fullLayers_)
            {
                activeFullLayer_ = pair.Value;
            }
        }

        public void SetWeaponForTimeFuel(Weapon weapon)
        {
             // The as cast leaves weapon_ null for any weapon that is not a WeaponSpray.
             weapon_ = weapon as WeaponSpray;
        }

        public void SetBarOffsetY(float offset)
        {
            posYOffset_ = offset;
        }
    }
}
