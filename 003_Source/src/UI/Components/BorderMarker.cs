/*
 * HUD arrow that points from the midpoint between the players toward a target for a limited time.
 * ShowBorderMarker stores the target and starts a countdown. Each Update projects the midpoint, a
 * point just short of the target and the target itself to the screen. It places the clip at the
 * middle point, rotates both icon layers along the on-screen direction and fades by world
 * distance. When the countdown runs out, the target is cleared and the marker stays at zero
 * opacity.
 */
using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Math;
using Engine.Framework;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.UI.Generic;
using GartaLix.ObjectSystem.UI.Generic.Stages;
using GartaLix.ObjectSystem.UI.Generic.Components;

namespace GartaLix.ObjectSystem.UI.Components
{
	public class BorderMarker : DisplayClip
	{

		LevelManager levelMgr_ = null;
    	
		BaseComponent borderMarkerTarget_ = null;

        DisplayClip icon_ = null;

        DisplayClip iconBlink_ = null;


        float PULSING_FREQUENCY = 0.8f;

        float timeCnt_ = 0f;

        public BorderMarker(DisplayStage stage, LevelManager levelMgr, string layerName, string layerNameBlink)
			: base(stage)
		{
            levelMgr_ = levelMgr;
            icon_ = CreateChild(layerName, true);
            iconBlink_ = CreateChild(layerNameBlink, true);
        }

		protected override void OnCreationCompleted()
		{
			base.OnCreationCompleted();

            icon_.SetVerticalAlign(VerticalAlign.Bottom);
            iconBlink_.SetVerticalAlign(VerticalAlign.Bottom);

            DynaOpacity.InitializeLinear(2f, true);

            iconBlink_.EnableOpacityPulsing = true;
            // The blink layer pulses at twice the base frequency, 1.6 with the 0.8 base, with a
            // phase shift of 0.8.
            iconBlink_.OpacityPulsingPhaseOffset = 1f * PULSING_FREQUENCY;
            iconBlink_.OpacityPulsingFrequency = 2f * PULSING_FREQUENCY;
            iconBlink_.OpacityPulsingAmplitude = 1f;
        }

        protected override void Update(UpdateEventArgs e)
        {
            base.Update(e);

            // Opacity is cleared first on every frame, so the marker vanishes as soon as there is
            // no target; UpdateBorderMarkerLayer sets it again otherwise.
            Opacity = 0f;
            if (borderMarkerTarget_ == null) return;

            Vector3 targetPos = borderMarkerTarget_.GameObject.Position;

            Vector3 playerPos = levelMgr_.CalculatePosBetweenPlayers();

            float offsetLength2d = 0.03f;

            // Oscillates between 0.001 and 0.001 - 0.03 = -0.029 as |sin(2π·0.8·time)|; it is
            // passed as the 2D offset, so the arrow bobs along its screen direction.
            float offsetLength3d = 0.001f - offsetLength2d * Functions.Abs(Functions.Sin(Functions.TWO_PI * PULSING_FREQUENCY * e.Time));

            UpdateBorderMarkerLayer(playerPos, targetPos, 1.3f, offsetLength3d);

            // The countdown runs after drawing, so the frame on which the timer expires still
            // shows the target.
            timeCnt_ -= e.TimeStep;

            if(timeCnt_ <= 0f)
                   borderMarkerTarget_ = null;

        }

        private void UpdateBorderMarkerLayer(Vector3 startPos, Vector3 targetPos, float offsetLength, float offsetLength2d)
        {
            Vector3 v = targetPos - startPos;

            float len = v.Length;

            v.Normalize();

            // Steps back offsetLength (1.3 from Update) world units from the target toward the
            // players, so the arrow sits just short of the target.
            v *= offsetLength;

            Vector3 pos = targetPos - v;

            float posZOut = 0f;

            bool outOfScreen = false;

            Vector2 calculatedPosClip = new Vector2(0.55f, 0.75f);
            
            Vector2 loc = Helpers.ComputePointerLocation(levelMgr_.GameWorld.Camera, startPos, calculatedPosClip, true, out outOfScreen, out posZOut);
            Vector2 loc2 = Helpers.ComputePointerLocation(levelMgr_.GameWorld.Camera, pos, calculatedPosClip, true, out outOfScreen, out posZOut);
            Vector2 loc3 = Helpers.ComputePointerLocation(levelMgr_.GameWorld.Camera, targetPos, calculatedPosClip, false, out outOfScreen, out posZOut);

            // Screen direction from the projected midpoint to the projected target; loc2 is then
            // nudged along it by the pulsing offset.
            Vector2 dir = loc3 - loc;
            dir.Normalize();
            loc2 += dir * offsetLength2d;

            // Atan2 with Y negated gives the angle in screen orientation, shifted by a quarter
            // turn for the icon rotation.
            float angle = -Functions.HalfPi + Functions.Atan2(-dir.Y, dir.X);

            // Converts projected -1..1 to reference pixels relative to the screen centre: loc2.X =
            // 0.5 gives a quarter of the reference width, and Y is negated so positive projected Y
            // moves up.
            float locx = GlobalConfig.REFERENCE_SCREEN_SIZE_X * (0.5f + 0.5f * loc2.X);
            float locy = GlobalConfig.REFERENCE_SCREEN_SIZE_Y * (0.5f - 0.5f * loc2.Y);
            locx -= 0.5f * GlobalConfig.REFERENCE_SCREEN_SIZE_X;
            locy -= 0.5f * GlobalConfig.REFERENCE_SCREEN_SIZE_Y;
            PosX = locx;
            PosY = locy;
            icon_.Rotation = angle;
            iconBlink_.Rotation = angle;
            Opacity = Helpers.EasyFade(len, 5f, 17f, 0f, 1f);

        }

        public void ShowBorderMarker(InventoryOwner targetObject)
        {
            borderMarkerTarget_ = targetObject;
            timeCnt_ = GlobalConfig.BORDER_MARKER_TIMER;
        }
    }
}
