/*
 * Game-world component that drives on-screen wave messages and object labels. OnStart looks up the
 * LevelManager, and without one, updating and painting do nothing. Each unpaused update turns the
 * time to the next enemy spawn into whole seconds and, inside the warning window, beeps and shows
 * countdown, final-wave and new-wave messages once per changed second. On the OSD render layer it
 * walks every game object with a DestroyableComponent, projects a point above it to the screen and
 * paints debug labels where debug settings allow. The fields remember the last second announced,
 * whether the final-wave banner was shown, and the last message type.
 */
using System;
using Engine;
using Engine.Graphics;
using Engine.Imaging;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.UI
{
	[GameWorldComponent]
	public class OnScreenDisplay : Component
	{
		/// <summary>
		/// Display time passed with every countdown number shown on the HUD counter.
		/// </summary>
		public static readonly float osdMsgTime_ = 2.0f;

		/// <summary>
		/// Last whole-second countdown value seen; the countdown logic acts only when this changes.
		/// </summary>
		private int timeToCoconBlow_;
		/// <summary>
		/// Limits the final-wave banner to one showing per start.
		/// </summary>
		private bool finalWaveShown_;
		private LevelManager levelManager_;
		private MessageType messageType_;

		/// <summary>
		/// Passed to SetMessage. None shows nothing; it only records the type.
		/// </summary>
		public enum MessageType
		{
			None,
			NewWaveCounting,
			FinalWaveCounting,
			NewWaveDefend,
			BaseUnderAttack,
			BaseInfected,
		}

		/// <summary>
		/// Both data sources return null until OnStart has found a LevelManager.
		/// </summary>
		public ZombieController DataSource1
		{
			get
			{
				if (levelManager_ == null)
				{
					return (null);
				}
				return (levelManager_.Player1);
			}
		}
		
		public ZombieController DataSource2
		{
			get
			{
				if (levelManager_ == null)
				{
					return (null);
				}
				return (levelManager_.Player2);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region Update related functionality

		protected override void OnStart(StartEventArgs e)
		{
			base.OnStart(e);
			// When this lookup fails, OnUpdate and PaintOsd both see the null manager and return,
			// so the component stays inert.
			levelManager_ = GameWorld.Components.TryGetItemOfType<LevelManager>();
			if (levelManager_ == null)
			{
				Console.WriteLine("WARNING: LevelManager not found.");
				return;
			}
			// Reset on each start, so the final-wave banner can appear again.
			finalWaveShown_ = false;
		}

		protected override void OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);

			if (levelManager_ == null)
			{
				return;
			}
			// While the game is paused the countdown messages do not advance.
			if (levelManager_.IsGamePaused)
			{
				return;
			}
			UpdateMessages(e.TimeStep);
		}

		#endregion

		#region Render related functinality

		protected override void OnRenderLayer(RenderEventArgs e)
		{
			base.OnRenderLayer(e);

			// Labels are drawn only on the OSD layer; other layers only reach the base class.
			if (e.Layer == RenderLayers.OnScreenDisplay)
			{
				PaintOsd(e.Renderer);
			}
		}

		/// <summary>
		/// Skips painting when there is no Player1 or level manager, or when the game is paused or
		/// finished.
		/// </summary>
		private void PaintOsd(Renderer renderer)
		{
			if (DataSource1 == null)
			{
				return;
			}
			if (levelManager_ == null)
			{
				return;
			}
			if (levelManager_.IsGamePaused)
			{
				return;
			}
			if (levelManager_.IsGameFinished())
			{
				return;
			}

			PaintLabels(renderer);
		}

		private void PaintLabels(Renderer renderer)
		{
			foreach (GameObject go in GameWorld.GameObjects)
			{
				var dc = go.Components.TryGetItemOfType<DestroyableComponent>();
				if (dc == null)							continue;
				// An object whose label is hidden is still processed when Debug.Category is above
				// 0, so debug labels can reach every destroyable object.
				if (dc.ShouldDisplayLabel == false &&
					Debug.Category <= 0)				continue;
				
				// Get world 2d position
				float posZOut = 0;
				bool bPosIsValid = false;
				// The projected point is raised by LabelHpBarOffsetY above the object's origin.
				Vector3 posToProject = go.Position + new Vector3(0, dc.LabelHpBarOffsetY, 0);
				Vector2 vPos2d = Helpers.ComputePointerLocation(
					GameWorld.Camera, posToProject, 
					GlobalConfig.OSD_LABELS_SCREEN_AREA_2D, true, out bPosIsValid, out posZOut);
				
				// Abort for positions behind player
                if (bPosIsValid == true) continue;

                // Calculate alpha and paint debug info
				CalculateLabelAlpha(dc, vPos2d, posZOut, true);
				PaintLabelDebug(dc, vPos2d);

				// Vertical offset for the label for spray weapon which shows time fuel bar
                var npc = dc as NPCController;
                if (npc != null)
                {
                    var spray = npc.WeaponSlotPrimary.GetActiveWeapon() as Weapons.WeaponSpray;
                    if (spray != null && spray.IsUsingTimeFuel)
                    {
                        vPos2d.Y += 0.03f;
                    }
                }
			}
		}

		/// <summary>
		/// Builds a label opacity as the product of four factors: horizontal and vertical screen
		/// distance (each offset divided by the label area size, then faded by Helpers.FadeValue),
		/// camera depth between the near and far label ranges, and object dissolve. A factor of 0
		/// hides the label. For example, a dissolve of 0.25 gives a dissolve factor of 0.75.
		/// </summary>
		private float CalculateLabelAlpha(DestroyableComponent component, 
										  Vector2 vPos2d, float posZOut, 
										  bool useObjDissolve)
		{
			Vector2 vCentreScreenPos = new Vector2(0, 0);
			float distX = System.Math.Abs((vPos2d.X - vCentreScreenPos.X) / GlobalConfig.OSD_LABELS_SCREEN_AREA_2D.X);
			float distY = System.Math.Abs((vPos2d.Y - vCentreScreenPos.Y) / GlobalConfig.OSD_LABELS_SCREEN_AREA_2D.Y);
			float alphaX = Helpers.FadeValue(distX, 1.0f, 0.7f, 1.0f);
			float alphaY = Helpers.FadeValue(distY, 1.0f, 0.7f, 1.0f);
            float alphaZ = Helpers.FadeValue(posZOut, 1f, GlobalConfig.OSD_LABELS_RANGE_NEAR, GlobalConfig.OSD_LABELS_RANGE_FAR);
			float alphaDissolve = useObjDissolve ? (1.0f - component.GameObject.MeshRenderer.Dissolve) : 1.0f;
			float alpha = alphaZ * alphaX * alphaY * alphaDissolve;

			return alpha;
		}

		private void PaintLabelDebug(DestroyableComponent component, Vector2 vPos2d)
		{
			// Two gates apply: the level manager must allow this object's debug label, and
			// Debug.Category must lie within the inclusive range MIN to MAX.
			if (levelManager_.IsObjectsDebugLabelVisible(component) == false)
			{
				return;
			}
			if (Debug.Category < GlobalConfig.DEBUG_LABELS_CATEGORY_MIN ||
				Debug.Category > GlobalConfig.DEBUG_LABELS_CATEGORY_MAX)
			{
				return;
			}

			// Converts projected coordinates into reference-screen pixels. Y is given the reversed
			// range 1 to -1, which flips the axis the same way PaintLabelBar does with (1 - y).
			vPos2d.X = Helpers.MapValue(vPos2d.X, -1.0f, 1.0f, 0, GlobalConfig.REFERENCE_SCREEN_SIZE_X);
			vPos2d.Y = Helpers.MapValue(vPos2d.Y, 1.0f, -1.0f, 0, GlobalConfig.REFERENCE_SCREEN_SIZE_Y);

			string debugText = component.GetDebugLabel();
			RenderableFont font = levelManager_.UiWrapper.GetFont(FontType.HudInfoDescription);
			font.Type(debugText, vPos2d.X, vPos2d.Y, TextAlignment.Left, Color4.White);
		}

		/// <summary>
		/// Draws a white frame and then a coloured bar filled from the left by value01. The full
		/// width is maxValue * OSD_LABEL_PIXEL_WIDTH pixels. For example, with a width of 50, the
		/// frame's half-width is round(25 + 1) = 26, leaving a 1-pixel border, and value01 0.4
		/// fills 20 pixels.
		/// </summary>
		private void PaintLabelBar(DestroyableComponent component, float value01, float maxValue, Vector2 vPos2d, Color4 color)
		{
			if (component.ShouldDisplayLabel == false)
			{
				return;
			}

			Matrix4 proj = levelManager_.UiWrapper.Hud.ProjectionMatrix;

			// Maps -1..1 to whole reference pixels with Y flipped. For example, x = 0 lands at
			// half the screen width and y = 1 at the top row.
			Vector3 vScreenPos = new Vector3(
				Functions.Round((vPos2d.X + 1.0f) * 0.5f * GlobalConfig.REFERENCE_SCREEN_SIZE_X),
				Functions.Round((1.0f - vPos2d.Y) * 0.5f * GlobalConfig.REFERENCE_SCREEN_SIZE_Y),
				0);
			Vector3 offsetX = Vector3.UnitX * Functions.Round(maxValue * GlobalConfig.OSD_LABEL_PIXEL_WIDTH * 0.5f + 1);
			Vector3 offsetY = Vector3.UnitY * Functions.Round(GlobalConfig.OSD_LABEL_HEIGHT * 0.5f + 1);

			// Paint the surrounding boundary of the life value
			RenderableQuad boundaryQuad = new RenderableQuad(
				vScreenPos - offsetX - offsetY,
				vScreenPos + offsetX - offsetY,
				vScreenPos + offsetX + offsetY,
				vScreenPos - offsetX + offsetY);
			boundaryQuad.Transform(proj);
			// The frame is always white but takes its alpha from the bar colour.
			boundaryQuad.Render(new Color4(Color3.White, color.A), BlendMode.Alpha);

			// Paint the life value bar
			Vector3 offsetLeftX = Vector3.UnitX * Functions.Round(maxValue * GlobalConfig.OSD_LABEL_PIXEL_WIDTH * 0.5f);
			Vector3 offsetRightX = Vector3.UnitX * Functions.Round(value01 * maxValue * GlobalConfig.OSD_LABEL_PIXEL_WIDTH);
			offsetY = Vector3.UnitY * Functions.Round(GlobalConfig.OSD_LABEL_HEIGHT * 0.5f);
			RenderableQuad hpQuad = new RenderableQuad(
				vScreenPos - offsetLeftX - offsetY,
				vScreenPos - offsetLeftX + offsetRightX - offsetY,
				vScreenPos - offsetLeftX + offsetRightX + offsetY,
				vScreenPos - offsetLeftX + offsetY);
			hpQuad.Transform(proj);
			hpQuad.Render(color, BlendMode.Alpha);
		}

		#endregion

		#region Message labels related functionality

		/// <summary>
		/// If either HUD message clip is missing, nothing happens. When both have finished showing,
		/// the type resets to None.
		/// </summary>
		private void UpdateMessages(float timeStep)
		{
			if (levelManager_.UiWrapper.Hud.MsgLarge == null)                       return;
			if (levelManager_.UiWrapper.Hud.MsgCounter == null)                     return;
			if (levelManager_.UiWrapper.Hud.MsgLarge.Visible() == false &&
				levelManager_.UiWrapper.Hud.MsgCounter.IsVisible() == false)
			{
				SetMessage(MessageType.None, null);
			}
			EnemySpawner closestSpawner = levelManager_.FindSpawnerNearestInTime();
			// Ceiling turns 2.3 into 3, so the value changes on crossing each whole second. Any
			// time in (-1, 0] yields 0.
			int timeToCoconBlow = (int)System.Math.Ceiling(levelManager_.EnemiesMgr.GetTimeToSpawn());
			// Returns unless the whole-second value changed, so the beep and messages fire once
			// per second.
			if (timeToCoconBlow_ == timeToCoconBlow)                        return;
			timeToCoconBlow_ = timeToCoconBlow;
			// Only values at or below COCON_BLOW_WARNING_TIME are announced, and negative values
			// are skipped below.
			if (timeToCoconBlow_ > GlobalConfig.COCON_BLOW_WARNING_TIME)    return;

			if (timeToCoconBlow_ >= 0)
			{
				DataSource1.PlaySound("message_time_beep");
				if (levelManager_.EnemiesMgr.IsFinalWaveComing())
				{
					SetMessage(MessageType.FinalWaveCounting, closestSpawner);
				}
				else
				{
					SetMessage(MessageType.NewWaveCounting, closestSpawner);
				}
				// At 0 the counting message is shown first and NewWaveDefend follows, so
				// messageType_ ends as NewWaveDefend.
				if (timeToCoconBlow_ == 0)
				{
					SetMessage(MessageType.NewWaveDefend, closestSpawner);
				}
			}
		}

		/// <summary>
		/// Records the type and then dispatches on it. UpdateMessages never raises BaseUnderAttack
		/// or BaseInfected, so those come only from callers of this internal method.
		/// </summary>
		internal void SetMessage(MessageType type, InventoryOwner targetObject)
		{
			messageType_ = type;
			switch (type)
			{
				case MessageType.None:                  ShowBorderMarker(null);                     break;
				case MessageType.NewWaveCounting:       ShowMessageNewWaveCounting(targetObject);   break;
				case MessageType.FinalWaveCounting:     ShowMessageFinalWaveCounting(targetObject); break;
				case MessageType.NewWaveDefend:         ShowMessageNewWaveDefend(targetObject);     break;
				case MessageType.BaseUnderAttack:       ShowMessageBaseUnderAttack(targetObject);   break;
				case MessageType.BaseInfected:          ShowMessageBaseInfected(targetObject);      break;
			}
		}

		private void ShowMessageBaseUnderAttack(InventoryOwner targetObject)
		{
            levelManager_.UiWrapper.Hud.ShowBaseUnderAttack();
            ShowBorderMarker(targetObject);
		}

		private void ShowMessageBaseInfected(InventoryOwner targetObject)
		{
            levelManager_.UiWrapper.Hud.ShowBaseDestroyed();
            ShowBorderMarker(targetObject);
		}

		private void ShowMessageNewWaveCounting(InventoryOwner targetObject)
		{
            levelManager_.UiWrapper.Hud.MsgCounter.ShowMessage(timeToCoconBlow_.ToString(),
                                                               osdMsgTime_, Components.HudMessage.HudMsgEffect.ShakeOnce, false);
            ShowBorderMarker(targetObject);
		}

		private void ShowMessageFinalWaveCounting(InventoryOwner targetObject)
		{
			// The banner is skipped on boss levels and after the first showing, while the
			// countdown number appears every time.
			if (finalWaveShown_ == false &&
				levelManager_.BossLevel == false )
			{
				levelManager_.UiWrapper.Hud.ShowFinalWaveComing();
			}
            levelManager_.UiWrapper.Hud.MsgCounter.ShowMessage(timeToCoconBlow_.ToString(),
                                                               osdMsgTime_, Components.HudMessage.HudMsgEffect.ShakeOnce, false);
            ShowBorderMarker(targetObject);
			finalWaveShown_ = true;
		}

		/// <summary>
		/// Unlike the other messages, this one shows no border marker. It plays the new-wave sound,
		/// switches the music to Fight and shows the new-wave banner.
		/// </summary>
		private void ShowMessageNewWaveDefend(BaseComponent targetObject)
		{
			DataSource1.PlaySound("message_appear_new_wave");
			levelManager_.MusicMgr.SetMusicType(DynamicMusicManager.MusicType.Fight);
            levelManager_.UiWrapper.Hud.ShowNewWaveComing();
		}

		private void ShowBorderMarker(InventoryOwner targetObject)
		{
			// A null target is ignored, which is why MessageType.None shows no marker.
			if (targetObject == null)           return;
			targetObject.ShowDangerMarker(true);
		}

		#endregion
	}
}
