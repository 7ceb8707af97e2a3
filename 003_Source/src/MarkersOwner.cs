/*
 * Creates floor markers for a game object and keeps them moving with it. Each marker type is a
 * separate spinning mesh object that is added to the level world and stored by type, and a later
 * init of the same type replaces the stored entry. The SetMarker methods look the marker up and
 * silently do nothing for a type that was never initialised. On each unpaused update, every
 * marker's scale spring is advanced first. All markers are then moved to the owner's position at
 * floor level plus 0.5, unless the owner is passive, and each is shifted along the owner's
 * horizontal forward by its own offset.
 */
using Engine;
using Engine.Graphics;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Imaging;
using Engine.Physics;

using System.Collections.Generic;

using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Fx;

namespace GartaLix.ObjectSystem
{
	[GameObjectComponent]
	public abstract class MarkersOwner : MiniMapUser
	{
		public abstract class MarkerAbstract
		{
			/// <summary>
			/// Holds the marker scale. SetScale sets it, and Update advances it by the frame time
			/// step.
			/// </summary>
			protected DynamicFloat scale_ = new DynamicFloat();
			protected float offsetForward_ = 0.0f;


			internal abstract void	SetDissolve(float dissolve);
			internal abstract void	SetVisible(bool visible);
			internal abstract void	SetPosition(Vector3 position, Vector3 forwardFlat);
			internal abstract void	SetColor(Color3 color);


			internal void	EnableSmoothRange()
			{
				// Gives the scale spring behaviour with fixed parameters. InitMarker enables this
				// only for the weapon range types, so their size changes play out over several
				// updates.
				scale_.InitializeSpring(10.0f, 7.0f, 1.0f, false);
			}

			
			internal void	SetScale(float scale, bool immediately)
			{
				// Reset follows SetValue only when immediately is true; otherwise the change is
				// left for Update to carry through over time steps.
				scale_.SetValue(scale);

				if (immediately)
				{
					scale_.Reset();
				}
			}


			internal void	SetOffsetForward(float offsetForward)
			{
				offsetForward_ = offsetForward;
			}


			internal virtual void	Update(UpdateEventArgs e)
			{
				scale_.Update(e.TimeStep);
			}
		}

		public class MarkerSimple : MarkerAbstract
		{
			private GameObject markerGfx_;

			public	MarkerSimple(GameObject markerGfx)
			{
				markerGfx_ = markerGfx;
			}

			internal override void	Update(UpdateEventArgs e)
			{
				base.Update(e);

				// The scale is uniform. SetMarkerSize passes twice the radius, so a radius of 5
				// gives a local scale of 10 on every axis.
				markerGfx_.LocalScale = scale_.GetValue() * new Vector3(1.0f, 1.0f, 1.0f);
			}

			internal override void	SetDissolve(float dissolve)
			{
				markerGfx_.MeshRenderer.Dissolve = dissolve;
			}

			internal override void	SetVisible(bool visible)
			{
				markerGfx_.MeshRenderer.Visible = visible;
			}

			internal override void	SetPosition(Vector3 position, Vector3 forwardFlat)
			{
				// An offset of 2 with a flat forward of (0,0,1) places the marker 2 units along Z
				// from the given position.
				markerGfx_.Position = position + offsetForward_ * forwardFlat;
			}

			internal override void	SetColor(Color3 color)
			{
				markerGfx_.MeshRenderer.MaterialMixer.SetAmbientColor(color);
				markerGfx_.MeshRenderer.MaterialMixer.SetDiffuseColor(color);
			}
		}

		public class MarkerAdvanced : MarkerAbstract
		{
			private MarkerElement markerElement_;


			/// <summary>
			/// The element gets a fixed range texture, radius 10 and intensity 1. SetPosition moves
			/// its Center, and GetElement exposes it.
			/// </summary>
			public	MarkerAdvanced()
			{
				markerElement_ = new MarkerElement();
				markerElement_.ColorMapPath	= @"models\misc\marker_weapon_range\marker_weapon_range.png";
				markerElement_.Radius		= 10.0f;
				markerElement_.Intensity	= 1.0f;
			}

			internal override void	SetDissolve(float dissolve)
			{

			}

			internal override void	SetVisible(bool visible)
			{

			}

			internal override void	SetPosition(Vector3 position, Vector3 forwardFlat)
			{
				markerElement_.Center = position + offsetForward_ * forwardFlat;
			}

			internal override void	SetColor(Color3 color)
			{

			}


			internal MarkerElement	GetElement()
			{
				return markerElement_;
			}
		}


		public enum MarkerType
		{
			BuildRange,
			WeaponMinRange,
			WeaponRange,
			WeaponTarget,
			PlayerIndicator,
			PlayerRespawn
		}

		/// <summary>
		/// Holds at most one marker per type, because InitMarker assigns through the indexer.
		/// </summary>
		private Dictionary<MarkerType, MarkerAbstract>	markers_ = new Dictionary<MarkerType, MarkerAbstract>();


		/// <summary>
		/// Each type takes its model from config and a spin speed of 0.8 for build, indicator and
		/// respawn or 0.4 for the weapon types. Every type starts hidden except PlayerRespawn. The
		/// weapon types also take a configured color, and the two range types get a smoothed scale.
		/// </summary>
		protected void	InitMarker(MarkerType type, bool advancedDisplayMode)
		{
			if (type == MarkerType.BuildRange)
			{
				MarkerAbstract markerBR = InitMarkerGameObject(LevelMgr, advancedDisplayMode, GameObject.Name + "_markerBuildRange", GameModel.ConfigRaw.GetModelsSettings().ModelMarkerBuild, 0.8f);
				markers_[MarkerType.BuildRange] = markerBR;

				SetMarkerVisible(MarkerType.BuildRange, false);
				return;
			}
			
			if (type == MarkerType.WeaponMinRange)
			{
				MarkerAbstract markerWR = InitMarkerGameObject(LevelMgr, advancedDisplayMode, GameObject.Name + "_markerWeaponMinRange", GameModel.ConfigRaw.GetModelsSettings().ModelMarkerWeaponRange, 0.4f);
				markers_[MarkerType.WeaponMinRange] = markerWR;

				SetMarkerVisible(MarkerType.WeaponMinRange, false);
				SetMarkerColor(MarkerType.WeaponMinRange, GameModel.ConfigRaw.GetColorsSettings().MarkerWeaponMinRange);

				markerWR.EnableSmoothRange();
				return;
			}

			if (type == MarkerType.WeaponRange)
			{
				MarkerAbstract markerWR = InitMarkerGameObject(LevelMgr, advancedDisplayMode, GameObject.Name + "_markerWeaponRange", GameModel.ConfigRaw.GetModelsSettings().ModelMarkerWeaponRange, 0.4f);
				markers_[MarkerType.WeaponRange] = markerWR;

				SetMarkerVisible(MarkerType.WeaponRange, false);
				SetMarkerColor(MarkerType.WeaponRange, GameModel.ConfigRaw.GetColorsSettings().MarkerWeaponRange);

				markerWR.EnableSmoothRange();
				return;
			}
			
			if (type == MarkerType.WeaponTarget)
			{
				MarkerAbstract markerWR = InitMarkerGameObject(LevelMgr, advancedDisplayMode, GameObject.Name + "_markerWeaponTarget", GameModel.ConfigRaw.GetModelsSettings().ModelMarkerWeaponTarget, 0.4f);
				markers_[MarkerType.WeaponTarget] = markerWR;

				SetMarkerVisible(MarkerType.WeaponTarget, false);
				SetMarkerColor(MarkerType.WeaponTarget, GameModel.ConfigRaw.GetColorsSettings().MarkerWeaponTarget);
				return;
			}

			if (type == MarkerType.PlayerIndicator)
			{
				MarkerAbstract markerWR = InitMarkerGameObject(LevelMgr, advancedDisplayMode, GameObject.Name + "_markerPlayerIndicator", GameModel.ConfigRaw.GetModelsSettings().ModelMarkerPlayerIndicator, 0.8f);
				markers_[MarkerType.PlayerIndicator] = markerWR;

				SetMarkerVisible(MarkerType.PlayerIndicator, false);
				return;
			}

			if (type == MarkerType.PlayerRespawn)
			{
				MarkerAbstract markerBR = InitMarkerGameObject(LevelMgr, advancedDisplayMode, GameObject.Name + "_markerBuildRange", GameModel.ConfigRaw.GetModelsSettings().ModelMarkerRespawn, 0.8f);
				markers_[MarkerType.PlayerRespawn] = markerBR;

				// This is the only type shown at creation, and the global markers-hidden setting
				// in SetMarkerVisible can still override it.
				SetMarkerVisible(MarkerType.PlayerRespawn, true);
				return;
			}
		}

		internal MarkerAbstract	GetMarkerByType(MarkerType type)
		{
			if (!markers_.ContainsKey(type)) return null;
			return markers_[type];
		}

		internal void	SetMarkerVisible(MarkerType type, bool visible)
		{
			// The level's global hide overrides any request to show, while requests to hide always
			// go through.
			if (visible && LevelMgr.GetMarkersHidden()) visible = false;

			MarkerAbstract marker = GetMarkerByType(type);
			if (marker == null) return;

			marker.SetVisible(visible);
		}

		internal void	SetMarkerDissolve(MarkerType type, float dissolve)
		{
			MarkerAbstract marker = GetMarkerByType(type);
			if (marker == null) return;

			marker.SetDissolve(dissolve);
		}

		internal void	SetMarkerOffsetForward(MarkerType type, float offsetForward)
		{
			MarkerAbstract marker = GetMarkerByType(type);
			if (marker == null) return;

			marker.SetOffsetForward(offsetForward);
		}

		internal void	SetMarkerSize(MarkerType type, float radius, bool immediately)
		{
			MarkerAbstract marker = GetMarkerByType(type);
			if (marker == null) return;
			// A radius of zero or below is ignored, so the marker keeps its previous size.
			if (radius <= 0.0f) return;

			marker.SetScale(2.0f * radius, immediately);
		}

		internal void	SetMarkerColor(MarkerType type, Color3 color)
		{
			MarkerAbstract marker = GetMarkerByType(type);
			if (marker == null) return;

			marker.SetColor(color);
		}

		/// <summary>
		/// The renderer ignores fog. The SineComponent has position animation off and linear Y
		/// rotation at rotationSpeed, with no rotation on X or Z. The object is added to the world
		/// and counted in DebugNumOfMarkers before being wrapped in a MarkerSimple.
		/// </summary>
		internal static MarkerAbstract	InitMarkerGameObject(LevelManager levelMgr, bool advancedDisplayMode, string gameObjectName, string modelName, float rotationSpeed)
		{
			MeshRenderer mr = new Engine.ObjectSystem.MeshRenderer(modelName);
			mr.AffectedByFog = false;

			SineComponent sc = new SineComponent();
			sc.PosAnimEnabled = false;

			sc.RotAnimEnabled = true;
			sc.RotAnimLinearY = true;

			sc.RotAmplitudeX = 0;
			sc.RotAmplitudeY = 0;
			sc.RotAmplitudeZ = 0;
			
			sc.RotSpeedX = 0;
			sc.RotSpeedY = rotationSpeed;
			sc.RotSpeedZ = 0;

			GameObject markerGfx = new GameObject(gameObjectName, mr, sc);
			levelMgr.GameWorld.GameObjects.Add(markerGfx);

			levelMgr.DebugNumOfMarkers++;
			return new MarkerSimple(markerGfx);
		}

		protected override void	OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);

			// While paused, markers neither rescale nor follow the owner.
			if (IsGamePaused) return;

			foreach (KeyValuePair<MarkerType, MarkerAbstract> entry in markers_)
			{
				MarkerAbstract marker = entry.Value;

				if (marker != null)
				{
					marker.Update(e);
				}
			}

			SetMarkersPosition(GameObject.Position);
		}

		protected void	SetMarkersPosition(Vector3 pos)
		{
			if (GameObject == null) return;

			float floorLevel = 0.0f;
			// Without a level manager, the floor level stays at 0.
			if (LevelMgr != null) floorLevel = LevelMgr.FloorLevel + 0.5f;

			Vector3 forwardFlat = GameObject.Forward;
			// Y is zeroed before normalizing so that forward offsets stay horizontal.
			forwardFlat.Y = 0;
			forwardFlat.Normalize();
			
			foreach (KeyValuePair<MarkerType, MarkerAbstract> entry in markers_)
			{
				MarkerAbstract marker = entry.Value;

				if (marker != null)
				{
					// Passive owners keep the Y of the position passed in, and all other owners
					// put their markers on the floor.
					if (!IsPassive)
					{
						pos.Y = floorLevel;
					}
					marker.SetPosition(pos, forwardFlat);
				}
			}
		}
	}
}
