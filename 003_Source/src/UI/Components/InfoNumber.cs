/*
 * Floating screen label, often numeric as DisplayedValue shows, bound to a destroyable object for
 * a set duration. BindComponent stores the object, text, offsets and duration. Each Update
 * projects the object's position plus a rising or scattering 3D offset to screen pixels and aligns
 * the active background icon with the text. It also combines a screen-edge, depth and dissolve
 * fade with an end-of-life fade. When the duration runs out, or an optional sum-up window expires,
 * Reset unbinds the object and hides the label; ResetSumUp restarts the duration with new text for
 * accumulating values.
 */
using System.Collections.Generic;
using Engine;
using Engine.Framework;
using Engine.Graphics;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Imaging;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Components;

namespace GartaLix.ObjectSystem.UI.Components
{
    public class InfoNumber : DisplayClip
    {
        public enum Behavior
        {
            Default,
            Scatter
        }

        public enum InfoSize
        {
            Small,
            Medium,
            Big,
        }

        public enum InfoBGType
        {
            Default,
            Cye,
            Chrome,
            Pwnage,
            Medical,
            Money,
        }

        /// <summary>
        /// Pixel offset added after projection.
        /// </summary>
        Vector2 offset2d_ = Vector2.Zero;
        bool follows_ = true;
        DestroyableComponent boundComponent_ = null;
        /// <summary>
        /// Stays true while any of the bound duration remains, even after a sum-up Reset has
        /// unbound the object.
        /// </summary>
        public bool Taken { get { return LabelBonusTimer01 > 0f; } }
        public DestroyableComponent BoundComponent { get { return boundComponent_; } }
        /// <summary>
        /// Last known world position of the bound object; it is refreshed every frame only when
        /// follows_ is set.
        /// </summary>
        Vector3 objectPos_ = Vector2.Zero;

        float labelBonusTimer_ = 0f;
        float labelBonusTimerMax_ = 0f;

        float offset3dUp_ = 0f;
        float offset3dUpAnim_ = 0f;

        GameWorld currentWorld_ = null;

        bool outOfScreen_ = false;

        Behavior behaviorType_ = Behavior.Default;
        public Behavior NumberBehavior { get { return behaviorType_; } }

        float scatteringAngle_ = 0f;

        float displayedValue_ = 0f;
        public float DisplayedValue { get { return displayedValue_; } }

        /// <summary>
        /// Counts down the sum-up window while SumUp is set; reaching zero resets the label early.
        /// </summary>
        float sumUpTimer_ = 0f;

        bool sumUp_ = false;
        public bool SumUp { get { return sumUp_; } set { sumUp_ = value; } }

        Vector2 gfxOffset_ = Vector2.Zero;
        
        TextClip textClip_ = null;

        Dictionary<InfoBGType, DisplayClip> bgClips_ = null;

        Dictionary<InfoSize, RenderableFont> fontSet_ = null;

        /// <summary>
        /// Remaining fraction of the duration, from 0 to 1; a non-positive maximum gives 0, so a
        /// never-bound label reads as not taken. For example, 0.6 left of 2 gives 0.3.
        /// </summary>
        internal float LabelBonusTimer01
        {
            get
            {
                if (labelBonusTimerMax_ <= 0f)
                    return 0f;

                return labelBonusTimer_ / labelBonusTimerMax_;
            }
        }

        /// <summary>
        /// Creates all six background icons by layer name and maps every size to the one font.
        /// </summary>
        public InfoNumber(DisplayStage stage, RenderableFont font)
            : base(stage)
        {
            bgClips_ = new Dictionary<InfoBGType, DisplayClip>();
            bgClips_.Add(InfoBGType.Default, CreateChild("point_bg", true));
            bgClips_.Add(InfoBGType.Cye, CreateChild("point_bg_cye", true));
            bgClips_.Add(InfoBGType.Chrome, CreateChild("point_bg_chrome", true));
            bgClips_.Add(InfoBGType.Pwnage, CreateChild("Killed_icon", true));
            bgClips_.Add(InfoBGType.Medical, CreateChild("Regeneration_icon", true));
            bgClips_.Add(InfoBGType.Money, CreateChild("Resources_icon", true));
           
            textClip_ = CreateTextChild(null, font, true);

            fontSet_ = new Dictionary<InfoSize, RenderableFont>()
                { 
                  {InfoSize.Small, font},
                  {InfoSize.Medium, font},
                  {InfoSize.Big, font}
                };
        }

        /// <summary>
        /// Creates the same icons, but fonts come from the given dictionary, stored by reference;
        /// sizes missing from it make SetFontSize and BindComponent throw.
        /// </summary>
        public InfoNumber(DisplayStage stage, RenderableFont defaultFont, Dictionary<InfoSize, RenderableFont> fonts)
            : base(stage)
        {
            bgClips_ = new Dictionary<InfoBGType, DisplayClip>();
            bgClips_.Add(InfoBGType.Default, CreateChild("point_bg", true));
            bgClips_.Add(InfoBGType.Cye, CreateChild("point_bg_cye", true));
            bgClips_.Add(InfoBGType.Chrome, CreateChild("point_bg_chrome", true));
            bgClips_.Add(InfoBGType.Pwnage, CreateChild("Killed_icon", true));
            bgClips_.Add(InfoBGType.Medical, CreateChild("Regeneration_icon", true));
            bgClips_.Add(InfoBGType.Money, CreateChild("Resources_icon", true));

            textClip_ = CreateTextChild(null, defaultFont, true);

            fontSet_ = fonts;
        }

        protected override void OnCreationCompleted()
        {
            base.OnCreationCompleted();
        }


        /// <summary>
        /// Unbinds the object and hides the label; the duration timer is left as is, so Update
        /// keeps counting it down but returns before positioning.
        /// </summary>
        internal void Reset()
        {
            sumUpTimer_ = GlobalConfig.OSD_INFO_NUMBER_SUMUP_TIME;
            boundComponent_ = null;
            outOfScreen_ = false;

            Opacity = 0f;
        }

        internal void ResetSumUp(string text)
        {
            // Restarts the full duration with new text and a new scatter direction; text that does
            // not parse as a float gives DisplayedValue 0.
            labelBonusTimer_ = labelBonusTimerMax_;
            sumUpTimer_ = GlobalConfig.OSD_INFO_NUMBER_SUMUP_TIME;
            textClip_.Text = text;

            scatteringAngle_ = behaviorType_ == Behavior.Scatter ? Functions.Random(0f, Functions.TWO_PI) : 0f;

            if(!float.TryParse(text, out displayedValue_))
                displayedValue_ = 0f;
        }

        protected void UpdateBonusTimer(float timeStep)
        {
            labelBonusTimer_ -= timeStep;
            // Clamped so LabelBonusTimer01 never goes below 0.
            if (labelBonusTimer_ < 0f) labelBonusTimer_ = 0f;
        }

        internal void SetPositionToFollow()
        {
            objectPos_ = boundComponent_.GameObject.Position;
        }

        public void SetFontSize(InfoSize size)
        {
            textClip_.Font = fontSet_[size];
        }

        /// <summary>
        /// Product of three Helpers.FadeValue factors: the horizontal and vertical distance from
        /// the screen centre, each divided by the OSD label area with bounds 0.7 and 1, and the
        /// depth posZOut between the near and far label ranges. With useObjDissolve, the result is
        /// also scaled by 1 minus the object's mesh dissolve, so a dissolve of 0.25 keeps three
        /// quarters.
        /// </summary>
        public static float CalculateLabelAlpha(DestroyableComponent component, Vector2 vPos2d, float posZOut, bool useObjDissolve)
        {
            Vector2 vMid = new Vector2(0, 0);

            float alphaX = Helpers.FadeValue(System.Math.Abs((vPos2d.X - vMid.X) / GlobalConfig.OSD_LABELS_SCREEN_AREA_2D.X), 1, 0.7f, 1);
            float alphaY = Helpers.FadeValue(System.Math.Abs((vPos2d.Y - vMid.Y) / GlobalConfig.OSD_LABELS_SCREEN_AREA_2D.Y), 1, 0.7f, 1);
            float alpha3D = Helpers.FadeValue(posZOut, 1, GlobalConfig.OSD_LABELS_RANGE_NEAR, GlobalConfig.OSD_LABELS_RANGE_FAR);

            float dissolve =  useObjDissolve ? (1f - component.GameObject.MeshRenderer.Dissolve) : 1f;

            float alpha = alpha3D * alphaX * alphaY * dissolve;

            return alpha;
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            // Nothing runs once the duration is spent; an unbound label still ticks its timer
            // down.
            if (!Taken) return;

            UpdateBonusTimer(e.TimeStep);

            if (boundComponent_ == null) return;

            if (follows_) SetPositionToFollow();

            if(sumUp_)
            {
                sumUpTimer_ -= e.TimeStep;
                if(sumUpTimer_ <= 0f)
                {
                    Reset();
                    return;
                }
            }
            
            outOfScreen_ = false;

            // The offset rises as the duration runs out: offset3dUp 1 and offset3dUpAnim 2 give 1
            // at the start, 2 at half time and 3 at the end.
            float upOffset = offset3dUp_ + offset3dUpAnim_ * (1f - LabelBonusTimer01);
            float posZOut;

            // Scatter moves the label sideways along X rotated by a random angle about Y, so each
            // label drifts in its own horizontal direction; Default moves it straight up.
            Vector3 offset3d = (behaviorType_ == Behavior.Scatter) ? new Vector3(upOffset, 0f, 0f) : new Vector3(0f, upOffset, 0f);
            if (behaviorType_ == Behavior.Scatter)
                offset3d.Rotate(Axis.Y, scatteringAngle_);
            Vector3 objectPosOffset = objectPos_ + offset3d;
            
            Vector2 loc = Helpers.ComputePointerLocation(currentWorld_.Camera, objectPosOffset, new Vector2(0.90f, 0.90f), true, out outOfScreen_, out posZOut);

            // Maps projected -1..1 to reference pixels with Y negated: loc (0, 0.5) gives x at
            // half the width and y at a quarter of the height.
            PosX = (0.5f * loc.X + 0.5f) * GlobalConfig.REFERENCE_SCREEN_SIZE_X;
            PosY = ((-0.5f) * loc.Y + 0.5f) * GlobalConfig.REFERENCE_SCREEN_SIZE_Y;

            PosX += offset2d_.X;
            PosY += offset2d_.Y;

            float inAlpha = CalculateLabelAlpha(boundComponent_, loc, posZOut, true);

            // Helpers.EasyFade on the elapsed fraction, with bounds 0.7 and 1 and outputs 1 and 0,
            // covers the last 30% of the duration.
            float outAlpha = Helpers.EasyFade(1f - LabelBonusTimer01, 0.7f, 1f, 1f, 0f);

            PosY -= outAlpha; 

            Opacity = outAlpha * inAlpha;

            // Background icons follow the text position plus the per-type offset set by ShowBG;
            // clips without a geometry layer are skipped.
            foreach(KeyValuePair<InfoBGType, DisplayClip> p in bgClips_)
            {
                if (p.Value.GeomLayer == null) continue;
                p.Value.PosX = textClip_.PosX + gfxOffset_.X;
                p.Value.PosY = textClip_.PosY + gfxOffset_.Y;
            }

            if (outOfScreen_) Opacity = 0f;
            // Unbinds once the duration is used up.
            if (LabelBonusTimer01 <= 0f) Reset();
        }

        public void ShowBG(bool show, InfoBGType type, bool showText)
        {
            // A type without a clip falls back to Default; only that one clip is opaque when show
            // is true, and show false hides all of them.
            InfoBGType activeType = type;
            if(!bgClips_.ContainsKey(type))
                activeType = InfoBGType.Default;

            foreach (KeyValuePair<InfoBGType, DisplayClip> p in bgClips_)
            {
                if (show && activeType == p.Key) p.Value.Opacity = 1f;
                else p.Value.Opacity = 0f;
            }

            // Icon offsets per type; Default gets none.
            if (type == InfoBGType.Cye || type == InfoBGType.Chrome)
                gfxOffset_ = GlobalConfig.HUD_ICON_OFFSET_XP;
            else if (type == InfoBGType.Pwnage)
            {
                gfxOffset_ = GlobalConfig.HUD_ICON_OFFSET_PWNAGE;
            }
            else if (type == InfoBGType.Medical)
            {
                gfxOffset_ = GlobalConfig.HUD_ICON_OFFSET_MEDICAL;
            }
            else if (type == InfoBGType.Money)
            {
                gfxOffset_ = GlobalConfig.HUD_ICON_OFFSET_MONEY;
            }
            else
                gfxOffset_ = new Vector2(0f,0f);

            textClip_.Opacity = showText ? 1f : 0f;
        }


        public void BindComponent(DestroyableComponent component, GameWorld world, string text, Color4 color, float duration, float offset3dUp, float offset3dUpAnim, Vector2 offset2d, bool follows)
        {
            InfoSize size = InfoSize.Small;
            // Leaves size at the last key enumerated from fontSet_, or Small if the set is empty.
            foreach (KeyValuePair<InfoSize, RenderableFont> p in fontSet_)
                size = p.Key;

            BindComponent(component, world, text, color, duration, offset3dUp, offset3dUpAnim, offset2d, follows, size, Behavior.Default);
        }

        public void BindComponent(DestroyableComponent component, GameWorld world, string text, Color4 color, float duration, float offset3dUp, float offset3dUpAnim, Vector2 offset2d, bool follows, InfoSize keySize, Behavior behaviorType)
        {
            currentWorld_ = world;
            boundComponent_ = component;

            textClip_.Text = text;
            textClip_.TextColor = new Color3(color.R, color.G, color.B);
            textClip_.TextAlignment = TextAlignment.Center;

            labelBonusTimer_ = duration;
            labelBonusTimerMax_ = duration;
            offset3dUp_ = offset3dUp;
            offset3dUpAnim_ = offset3dUpAnim;
            offset2d_ = offset2d;
            follows_ = follows;

            objectPos_ = boundComponent_.GameObject.Position;
            behaviorType_ = behaviorType;

            scatteringAngle_ = behaviorType_ == Behavior.Scatter ? Functions.Random(0f, Functions.TWO_PI) : 0f;

            // Throws if keySize has no font in fontSet_.
            textClip_.Font = fontSet_[keySize];

            sumUpTimer_ = GlobalConfig.OSD_INFO_NUMBER_SUMUP_TIME;

            if (!float.TryParse(text, out displayedValue_))
                displayedValue_ = 0f;
        }
    }
}
