/*
 * Runs a capturable structure that is always in one of three states (Base, BaseInfected,
 * BaseWreck), and that state decides its model, glass tint, status effects, minimap look, shield,
 * damage rules and AI targeting. Each frame OnUpdate runs the visual controllers first and then,
 * unless the game is paused or finished, the shield timer, hacking detection and the hologram and
 * marker updates. A player whose weapon builder targets this object becomes the hacker candidate.
 * OnHackInit, OnHackCancel and OnHackSuccess handle the start, cancel and success of a hack, and
 * success turns the object into a Base. A Base whose life reaches zero becomes a BaseWreck. While
 * infected, guardians built by CreateContent respawn only inside a time window that opens when
 * hacking starts, while a Base revives players through RessurectPlayers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using Engine.ObjectSystem;
using Engine.Graphics;
using Engine.Math;
using Engine.Framework;
using Engine.Imaging;
using Engine.Physics;

using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.PowerUps;

namespace GartaLix.ObjectSystem
{
	/// <summary>
	/// Holds the editor-facing respawn, guardian and power-up settings, and keeps ObjType as the
	/// one state field that nearly every member branches on.
	/// </summary>
	[GameObjectComponent]
	public class Cocon : InventoryOwner
	{
		//------------------------------------------------------------

		public enum ObjectType
		{
			/// <summary>
			/// Enemy-held state: shielded depending on the enemy manager, hackable once the shield
			/// is down, and the only state in which guardians respawn.
			/// </summary>
			BaseInfected,
			/// <summary>
			/// Player-held state: only zombie weapons damage it, it is a valid AI target, it shows
			/// its label and it can revive players.
			/// </summary>
			Base,
			/// <summary>
			/// Destroyed state: uses the wreck model, has its mesh removed from all render layers,
			/// and ignores weapon damage and further zero-life events.
			/// </summary>
			BaseWreck
		}

		//------------------------------------------------------------
		// Global constants

		static readonly string MATERIAL_NAME_GLASS = "special";

		/// <summary>
		/// Joints looked up in OnGameObjectModelChanged; a rig without one of them leaves the
		/// matching controller null, and every user checks for null.
		/// </summary>
		static readonly string JOINT_NAME_BASE_HIDE		= "grzybek_bone";
		static readonly string JOINT_NAME_PANEL_ROTATION= "Locator_2_bone";
		static readonly string JOINT_NAME_RESPAWN		= "pipe1_bone";

		//------------------------------------------------------------
		// Properties

		internal override float RigidBodyRadius
		{
			get { return 2.0f; }
		}

		protected override float RigidBodyHeight
		{
			get { return 0.8f; }
		}

		protected override float RigidBodyMass
		{
			get { return 0.0f; }
		}

		public override float ImmunityForBlow
		{
			get { return 1.0f; }
		}

		internal override bool RigidBodyShapeCapsule
		{
			get { return false; }
		}

		/// <summary>
		/// While true, an infected object reports its shield as up whatever the enemy manager says;
		/// in the other two states it has no effect.
		/// </summary>
		public bool IsShieldEnabledForTutorial
		{
			get { return this.isShieldEnabledForTutorial_; }
			set { this.isShieldEnabledForTutorial_ = value; }
		}

		internal override bool IsSteerable()
		{
			return false;
		}

		/// <summary>
		/// Returns the player currently hacking this object, or null; only UpdateHackerCandidate
		/// sets or clears it.
		/// </summary>
		internal NPCController GetHackerCandidate()
		{
			return this.hackerCandidate_;
		}

		//------------------------------------------------------------
		// Variables

		private ObjectType	objectType_ = ObjectType.Base;
		private	bool		respawnEnabled_ = true;
		/// <summary>
		/// Number of guardians revived per interval tick; SelectEnemiesToRessurect returns nothing
		/// unless at least this many guardians are ready.
		/// </summary>
		private	int			respawnGroupCount_ = 1;
		private	float		respawnLifeThreshold_ = 0.7f;
		/// <summary>
		/// Length in seconds of the RessurectionAllowed one-time action opened when hacking starts;
		/// a value of 0 or less opens no window, so guardians never respawn.
		/// </summary>
		private	float		respawnStateTimer_ = 4.0f;
		/// <summary>
		/// Period of the repeating resurrection check registered in InitializeLate; a value of 0 or
		/// less registers no check at all.
		/// </summary>
		private	float		respawnInterspace_ = 3.0f;
		private	string		respawnOneKindPatternName_ = "";
		/// <summary>
		/// How many guardian NPCs CreateContent builds from the pattern name.
		/// </summary>
		private	int			numOfGuardians_ = 5;

		private PowerUpEntry[]	powerUpEntries_ = null;
		private bool			canSwapLocation_ = false;

		/// <summary>
		/// Pool of guardians created in ReadyToReuse state; these are the only candidates for enemy
		/// resurrection.
		/// </summary>
		List<NPCController>	guardians_ = new List<NPCController>();

		/// <summary>
		/// Makes sure TriggerWavesGroup fires only on the first successful hack of this object.
		/// </summary>
		bool	waveTriggered_ = false;

		/// <summary>
		/// Holograms shown only while this object is the level's player resurrector: Cye while
		/// Player1 is dead, otherwise Chrome.
		/// </summary>
		GfxPart hologramCye_ = null;
		GfxPart hologramChrome_ = null;

		/// <summary>
		/// Shield state last applied to the hide joint; UpdateShieldGfx compares against it so the
		/// spring target is set only on a change.
		/// </summary>
		bool	shieldEnabled_ = false;
		bool	shieldEnabledByTimer_ = false;
		/// <summary>
		/// Seconds left until shieldEnabledByTimer_ flips; starts at a random 0–10 in
		/// InitializeLate.
		/// </summary>
		float	shieldTimer_ = 0.0f;

		// GFX
		Joint	bodyHideJoint_ = null;
		Joint	panelRotationJoint_ = null;
		Joint	respawnJoint_ = null;

		MaterialController glassMaterialCtrl_ = null;

		TransformationController hideCtrl_ = null;
		TransformationController panelRotCtrl_ = null;
		
		/// <summary>
		/// Plays the open_hack animation by progress: 1 while a hacker candidate exists, 0
		/// otherwise.
		/// </summary>
		ManualAnimationController panelAnimCtrl_ = null;

		NPCController	hackerCandidate_ = null;

		/// <summary>
		/// Target dissolve of the player-respawn marker: 0 shows it fully and 1 hides it.
		/// UpdateMarkerVisibleDynamic advances it each frame.
		/// </summary>
		DynamicFloat	markerDissolve_ = DynamicFloat.Zero;

		/// <summary>
		/// Handles of looped status effects; null means no effect is playing, which is how
		/// EnableDisableVfx decides whether to start or stop one.
		/// </summary>
		VfxInstance		vfxStatusEnemy_ = null;
		VfxInstance		vfxStatusTaken_ = null;

		bool isShieldEnabledForTutorial_ = false;

		//------------------------------------------------------------

		internal override float LabelHpBarOffsetY
		{
			get
			{
				return GlobalConfig.COCON_LABEL_OFFSET_Y;
			}
		}

		protected override bool IsUsingHpBar()
		{
			return true;
		}

		//------------------------------------------------------------

		public override string ModelName
		{
			get
			{
				// Falls back to the base name until config is loaded. After that only the wreck
				// state gets the wreck model, and Base and BaseInfected share the default model.
				if (GameModel.ConfigRaw == null)
					return base.ModelName;

				if(this.ObjType == ObjectType.BaseWreck)
				{
					return GameModel.ConfigRaw.GetModelsSettings().ModelReactorWreck;
				}
				else
				{
					return GameModel.ConfigRaw.GetModelsSettings().ModelReactorDefault;
				}
			}
		}

		public override string ParticleEffectName
		{
			get { return null; }
		}

		//------------------------------------------------------------
		// RESPAWN REASON
		//------------------------------------------------------------

		[Category( "Respawn enemies" )]
		[DisplayName( "Enabled" )]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool RespawnEnabled
		{
			get { return this.respawnEnabled_; }
			set { this.respawnEnabled_ = value; }
		}

		[Category( "Respawn enemies" ), ValueRange(0.0f, 1.0f)]
		[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DisplayName( "Life threshold" )]
		public float RespawnLifeThreshold
		{
			get { return this.respawnLifeThreshold_; }
			set { this.respawnLifeThreshold_ = value; }
		}

		[Category( "Respawn enemies" ), ValueRange(0.0f, 30.0f)]
		[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DisplayName( "Respawn state timer" )]
		public float RespawnStateTimer
		{
			get { return this.respawnStateTimer_; }
			set { this.respawnStateTimer_ = value; }
		}

		[Category( "Respawn enemies" ), ValueRange(0.0f, 10.0f)]
		[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DisplayName( "Respawn interspace" )]
		public float RespawnInterspace
		{
			get { return this.respawnInterspace_; }
			set { this.respawnInterspace_ = value; }
		}

		[Category( "Respawn enemies" )]
		[DisplayName( "Guardians pattern name" )]
		public string RespawnOneKindPatternName
		{
			get { return this.respawnOneKindPatternName_; }
			set { this.respawnOneKindPatternName_ = value; }
		}

		[Category( "Respawn enemies" )]
		[DisplayName( "Number of guardians" )]
		public int NumOfGuardians
		{
			get { return this.numOfGuardians_; }
			set { this.numOfGuardians_ = value; }
		}

		//------------------------------------------------------------

		[Category("Gameplay")]
		[DisplayName("Object type")]
		public ObjectType ObjType
		{
			get { return this.objectType_; }
			// Every assignment, even of the same value, refreshes gfx and status effects and
			// raises the end-level check. This is how the state changes in OnHackSuccess and
			// OnLifePointsReachesZero reach the level's end condition.
			set {

				this.objectType_ = value;
				UpdateGfx();

				RiseCheckEndLevelEvent();
			}
		}

		[Category( "Content" )]
		[DisplayName( "PowerUp entries" )]
		public PowerUpEntry[] PowerUpEntries
		{
			get { return this.powerUpEntries_; }
			set { this.powerUpEntries_ = value; }
		}

		//------------------------------------------------------------

		[Browsable(false)]
		[NonSerializable]
		public override bool IsZombie
		{
			set {}
			get
			{
				// Only a Base counts as non-zombie; both infected and wrecked objects report true.
				if (ObjType == ObjectType.Base)
					return false;
				
				return true;
			}
		}

		//------------------------------------------------------------
		// Minimap

		public override bool IsUsingMinimap()
		{
			return true;
		}

		override internal MiniMapUser.IndicatorType MiniMapUserType
		{
			get { return MiniMapUser.IndicatorType.EnergySource; }
		}

		//------------------------------------------------------------
		// Utilities

		internal override string GetDebugLabel()
		{
			string output = "";

			output += base.GetDebugLabel();

			// Adds the state and the hacker's object name only in the basic debug category; "-"
			// means no hacker.
			if (Debug.Category == GlobalConfig.DEBUG_CATEGORY_BASIC)
			{
				output += "\nObjectType: " + ObjType;
				output += "\nHacker candidate: " + ((hackerCandidate_ != null)? hackerCandidate_.GameObject.Name : "-");
			}

			return output;
		}

		//------------------------------------------------------------
		// Initialization

		override protected void InitializeEarly(LoadEventArgs e)
		{
			base.InitializeEarly(e);

			InitSound("base_captured",				"sounds\\player\\base_captured.wav",	10.0f, 1.0f);
			InitSound("base_lost",					"sounds\\player\\base_lost.wav",		10.0f, 1.0f);
			InitSound("player_respawn",				"sounds\\player\\player_respawn.wav",	15.0f, 1.0f);
			InitSound("reactor_hacking_complete",	"sounds\\voices\\reactor_hacking_complete.wav", 10.0f, 1.0f);

			// The voice line plays without positional attenuation.
			SetIsPositionalForSound("reactor_hacking_complete", false);

			//------------------------------------------------------------
			// Marker Dissolve

			this.markerDissolve_ = new DynamicFloat();
			this.markerDissolve_.InitializeLinear(4.0f, true);
		}

		override protected void InitializeLate()
		{
			base.InitializeLate();

			string gameObjName = this.GameObject.Name;

			// Holo target

			this.hologramCye_ = new GfxPart();
			// Hologram part names are built from the game object name, so every instance gets
			// distinct part names.
			this.hologramCye_.Initialize( GameObject, gameObjName + "_hologramCye", GameModel.ConfigRaw.GetModelsSettings().ModelReactorHologramCye );

			this.hologramChrome_ = new GfxPart();
			this.hologramChrome_.Initialize( GameObject, gameObjName + "_hologramChrome", GameModel.ConfigRaw.GetModelsSettings().ModelReactorHologramChrome );

			// A random start of 0–10 s keeps the shield timers of several infected objects from
			// flipping in step.
			this.shieldTimer_ = RndManager.GetRandomSingle(RndManager.GenType.Common, 0.0f, 10.0f);

			// force applies the hide-joint position for the starting state even when it equals the
			// cached shieldEnabled_ default.
			UpdateShieldGfx(force: true);
			UpdateStatusVfxs();

			this.AnimationsEnabled = true;

			RegisterEndLevelEvent();

			this.UseRigidBody = true;

			// Guardian polling exists only when enemy resurrection is switched on globally. It
			// runs for the object's whole life, and OnIntervalRessurectEnemies filters by state
			// and by the RessurectionAllowed window.
			if (GlobalConfig.USE_ENEMIES_RESSURECTION == true)
			{
				if (this.respawnInterspace_ > 0.0f)
				{
					IntervalActionsMgr.RegisterContinuousAction(
						this.respawnInterspace_,
						0.0f,
						new IntervalActionEventHandler(OnIntervalRessurectEnemies),
						param0: null);
				}
			}

			InitMarker(MarkersOwner.MarkerType.PlayerRespawn, advancedDisplayMode: true);
			SetMarkerSize(MarkersOwner.MarkerType.PlayerRespawn, GameModel.ConfigRaw.GetVariousSettings().PlayerRespawnDistanceOuter, immediately: false);
			SetMarkerVisible(MarkersOwner.MarkerType.PlayerRespawn, visible: true);

			// Starts with the respawn marker fully dissolved; UpdateRespawnPlayerGfx sets the
			// target to visible only for the resurrector.
			this.markerDissolve_.SetValue(1.0f);
			this.markerDissolve_.Reset();

			InitSound("base_hacking_start",	"sounds\\ingame\\base_hacking_start.wav",	10.0f, 1.0f);
			InitSound("base_hacking_stop",	"sounds\\ingame\\base_hacking_stop.wav",	10.0f, 1.0f);
			InitSound("base_hacking_loop",	"sounds\\ingame\\base_hacking_loop.wav",	10.0f, 1.0f, true);
		}

		protected override void OnGameObjectModelChanged(EventArgs e)
		{
			// Drops every joint, material and animation controller first so nothing stays bound to
			// the previous rig. Each one is rebuilt only if the new rig has the matching joint,
			// material or animation.
			base.OnGameObjectModelChanged(e);

			this.bodyHideJoint_ = null;
			this.panelRotationJoint_ = null;
			this.respawnJoint_ = null;
	
			this.glassMaterialCtrl_ = null;
	
			this.hideCtrl_ = null;
			this.panelRotCtrl_ = null;
			
			this.panelAnimCtrl_ = null;

			if (this.GameObject == null) {
				return;
			}

			if (this.GameObject.RiggedObject == null) {
				return;
			}

			//------------------------------------------------------------
			// Evaluate bodyHideJoint

			this.bodyHideJoint_ = this.GameObject.RiggedObject.Joints.FindByName( JOINT_NAME_BASE_HIDE );
			if (null != this.bodyHideJoint_) {

				this.hideCtrl_ = new TransformationController();
				this.hideCtrl_.Initialize( this.bodyHideJoint_ );

				this.hideCtrl_.SetSpringyParams(TransformFlags.PosY, 20.0f, 6.0f, 0.6f, true);

				this.hideCtrl_.EnableSpringyPosition = true;
			}

			//------------------------------------------------------------
			// Evaluate panelRotationJoint

			this.panelRotationJoint_ = this.GameObject.RiggedObject.Joints.FindByName( JOINT_NAME_PANEL_ROTATION );
			if (null != this.panelRotationJoint_) {
			
				this.panelRotCtrl_ = new TransformationController();
				this.panelRotCtrl_.Initialize( this.panelRotationJoint_ );
				
				this.panelRotCtrl_.SetSpringyParams(TransformFlags.RotY, 10.0f, 9.0f, 0.8f, true);
				this.panelRotCtrl_.EnableSpringyRotation = true;

				this.panelRotCtrl_.CycleRotations = true;
			}

			//------------------------------------------------------------

			this.respawnJoint_ = this.GameObject.RiggedObject.Joints.FindByName( JOINT_NAME_RESPAWN );

			//------------------------------------------------------------
			// Find glass material

			Material	matGlass = this.GameObject.RiggedObject.Materials.FindByName( MATERIAL_NAME_GLASS );
			if (null != matGlass) {

				// Initialize material controller with new material
				
				this.glassMaterialCtrl_ = new MaterialController();
				// Starting glass pulse: offset 0.7, amplitude 0.3, frequency 1. OnUpdate sets new
				// values for each state every frame.
				this.glassMaterialCtrl_.Initialize( matGlass, velocity: 0.3f );

				this.glassMaterialCtrl_.EnabledDiffuse = true;
				this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.Enabled = true;
				this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset.SetValue(0.7f);
				this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude.SetValue(0.3f);
				this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency.SetValue(1.0f);

				this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset	.InitializeLinear(0.5f, true);
				this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude		.InitializeLinear(0.5f, true);
				this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency		.InitializeLinear(1.0f, true);
			}

			//------------------------------------------------------------

			Animation anim = AnimationHelpers.FindAnimation("open_hack", this.GameObject, registerInTimeMgr: true);
			// Without an open_hack animation the panel does not animate during hacking.
			if (anim != null)
				this.panelAnimCtrl_ = new ManualAnimationController(this.GameWorld, anim, 0.2f);
		}

		//------------------------------------------------------------
		// Label display

		[NonSerializable]
		[Browsable(false)]
		public override bool ShouldDisplayLabel
		{
			get
			{
				// Only a Base shows its label; the shield check can only matter for an infected
				// object, which has already returned false here.
				if (this.ObjType != Cocon.ObjectType.Base)
					return false;

				if(IsShieldEnabled())
					return false;

				return true;
			}
		}

		//------------------------------------------------------------
		// Content initialization

		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DisplayName("Can swap location")]
		[Category("Gameplay")]
		public bool CanSwapLocation
		{
			get
			{
				return this.canSwapLocation_;
			}
			set
			{
				this.canSwapLocation_	 = value;
			}
		}


		//------------------------------------------------------------
		// Transition

		protected override void OnUpdate(UpdateEventArgs e)
		{
			// Runs before the pause check, so the shield hide/show spring keeps moving while the
			// game is paused.
			if (this.hideCtrl_ != null)
				this.hideCtrl_.Update(e);

			//------------------------------------------------------------
			// Skip the rest of code on pause

			if (IsGamePaused)
				return;

			if (this.GameObject == null)
				return;

			if (LevelMgr == null)
				return;

			//------------------------------------------------------------
			// Controllers

			if (glassMaterialCtrl_ != null)
				glassMaterialCtrl_.Update(e);

			// Drives the panel fully open while someone is hacking and fully closed otherwise.
			if (panelAnimCtrl_ != null)
			{
				panelAnimCtrl_.SetTimeProgress01(hackerCandidate_ != null? 1.0f : 0.0f);
				panelAnimCtrl_.Update(e);
			}

			//------------------------------------------------------------

			// This can alter LayerMask
			UpdateLayerMask();

			// Once the game is finished, the base update, shield timer, hacking and hologram
			// updates all stop.
			if (LevelMgr.IsGameFinished())
				return;

			//------------------------------------------------------------

			base.OnUpdate(e);

			UpdateShieldTimer(e);

			//------------------------------------------------------------
			// Update hacking

			UpdateHacking(e);

			//------------------------------------------------------------
			// Update respawn beacon and GFX

			this.hologramCye_.Update( e );
			this.hologramChrome_.Update( e );

			//------------------------------------------------------------
			// Update gfx

			if (glassMaterialCtrl_ != null)
			{
				// The glass tint, pulse and minimap state follow the object state. For example, an
				// infected object pulses at frequency 3.5 against 0.3 for a Base, and a wreck
				// stops its oscillator.
				if (this.ObjType == Cocon.ObjectType.Base)
				{
					this.miniMapUserState_ = MiniMapUser.MarkerState.Normal;

					glassMaterialCtrl_.SetDiffuse(GameModel.ConfigRaw.GetColorsSettings().ReactorOwnedByPlayer, false);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset.SetValue(0.8f);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude.SetValue(0.2f);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency.SetValue(0.3f);
				}
				else if(this.ObjType == ObjectType.BaseInfected)
				{
					this.miniMapUserState_ = MiniMapUser.MarkerState.Warning;

					glassMaterialCtrl_.SetDiffuse(GameModel.ConfigRaw.GetColorsSettings().ReactorOwnedByEnemy, false);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset.SetValue(1.0f);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude.SetValue(0.2f);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency.SetValue(3.5f);
				}
				else if(this.ObjType == Cocon.ObjectType.BaseWreck)
				{
					this.miniMapUserState_ = MiniMapUser.MarkerState.Critical;

					glassMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset.SetValue(0.0f);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude.SetValue(0.0f);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency.SetValue(0.1f);
					glassMaterialCtrl_.CtrlDiffuse.Oscilator.Enabled = false;
				}
			}

			if (this.objectType_ == ObjectType.BaseInfected)
			{
				// Re-evaluated every frame because the shield depends on the enemy manager: the
				// enemy status effect is stopped while the shield is up and restarted when it
				// drops.
				EnableDisableVfx(ref this.vfxStatusEnemy_, IsShieldEnabled()? null : "BaseEnemy");
			}

			UpdateShieldGfx(force: false);
			UpdateRespawnPlayerGfx(e);
		}

		//------------------------------------------------------------

		public bool IsHackingInProgress()
		{
			// True only while the level manager's active hack target is this object.
			return (this.LevelMgr.GetHackTarget() == this);
		}

		private void UpdateHacking(UpdateEventArgs e)
		{
			UpdateHackerCandidate();

			if (hackerCandidate_ != null)
			{
				miniMapUserBehavior_ = MiniMapUser.BehaviorType.Glowing;

				if (panelRotCtrl_ != null)
				{
					// Turns the panel toward the hacker. The yaw of the horizontal direction to
					// the hacker, minus the object's own yaw, gives a relative yaw; for example,
					// own yaw 0.5 and hacker-direction yaw 2.0 give a target of 1.5.
					YawPitchRoll	selfGoYPR = YawPitchRoll.FromMatrix(GameObject.Orientation);
					Vector3			targetDir = hackerCandidate_.GameObject.Position - GameObject.Position;
					targetDir.Y = 0.0f;

					YawPitchRoll	targetYPR = YawPitchRoll.FromForward(targetDir);

					float targetYawRel = targetYPR.Yaw - selfGoYPR.Yaw;

					panelRotCtrl_.SetSpringyRotation(TransformFlags.RotY, targetYawRel, delay: 0.0f);
				}
			}
			else
			{
				miniMapUserBehavior_ = MiniMapUser.BehaviorType.Static;
			}

			// Updated every frame, even with no hacker, so the spring settles at its last target.
			if (panelRotCtrl_ != null)
				panelRotCtrl_.Update(e);
		}

		/// <summary>
		/// Keeps the current candidate only while its weapon builder still targets this object.
		/// With no candidate, Player1 is checked before Player2, so if both target this object,
		/// Player1 wins.
		/// </summary>
		private void UpdateHackerCandidate()
		{
			// Keep hacker
			if (hackerCandidate_ != null)
			{
				// Update potential HackTarget owner when hackerCandidate_ is locked
				LevelMgr.SetPotentialHackTarget(this, hackerCandidate_);

				// Check if he is still hacking this base
				if(this != hackerCandidate_.GetWeaponBuilder().GetHackTarget())
				{
					// Clears the potential-hack link before dropping the candidate, because the
					// level manager still holds the old pairing.
					LevelMgr.SetPotentialHackTarget(null, hackerCandidate_);
					hackerCandidate_ = null;

					PlaySound("base_hacking_stop");
				}
			}

			if (hackerCandidate_ == null)
			{
				if(this == LevelMgr.Player1.GetWeaponBuilder().GetHackTarget())
				{
					this.hackerCandidate_ = LevelMgr.Player1;

					PlaySound("base_hacking_start");

					// The Reactors hint is requested each time a new candidate is found;
					// TryToAddHint decides whether it actually shows.
					LevelMgr.TryToAddHint(GameFeatureInfo.Reactors);
				}
				else if(this == LevelMgr.Player2.GetWeaponBuilder().GetHackTarget())
				{
					this.hackerCandidate_ = LevelMgr.Player2;

					PlaySound("base_hacking_start");

					LevelMgr.TryToAddHint(GameFeatureInfo.Reactors);
				}
			}
		}

		//------------------------------------------------------------

		private void UpdateShieldGfx(bool force)
		{
			// A wreck keeps whatever hide position it had; shield changes no longer move it.
			if(this.objectType_ == ObjectType.BaseWreck)
				return;

			bool shieldEnabled = IsShieldEnabled();

			if(force || this.shieldEnabled_ != shieldEnabled)
			{
				this.shieldEnabled_ = shieldEnabled;

				if(shieldEnabled == true)
				{
					// Shield up sinks the body 4 units down along Y, and shield down springs it
					// back to its rest position.
					if (this.hideCtrl_ != null)
						this.hideCtrl_.SetSpringyPosition(-4.0f*Vector3.UnitY, delay: 0.0f);
				}
				else
				{
					if (this.hideCtrl_ != null)
						this.hideCtrl_.SetSpringyPosition(Vector3.Zero, delay: 0.0f);
				}
			}
		}

		private void UpdateRespawnPlayerGfx(UpdateEventArgs e)
		{
			// Rotation stuff

			var orient = Matrix3.Identity;
			// The angle grows with e.Time, so both holograms spin steadily around Y and stay in
			// sync.
			orient.Rotate(Axis.Y, 1.0f * e.Time);

			this.hologramChrome_.GfxObject.Orientation = orient;
			this.hologramCye_.GfxObject.Orientation = orient;

			//------------------------------------------------------------

			this.hologramChrome_.GfxObject.MeshRenderer.Visible = false;
			this.hologramCye_.GfxObject.MeshRenderer.Visible = false;
			
			if (this.LevelMgr.PlayerRessurector == this)
			{
				if (this.LevelMgr.Player1.IsDead) {
					this.hologramCye_.GfxObject.MeshRenderer.Visible = true;
				} else {
					this.hologramChrome_.GfxObject.MeshRenderer.Visible = true;
				}

				SetMarkerVisibleDynamic(true);
			}
			else
			{
				SetMarkerVisibleDynamic(false);
			}

			UpdateMarkerVisibleDynamic(e);
		}

		override protected void OnLifePointsReachesZero(GameplayStatusEventArgs e)
		{
			// Zero-life events count only in the default gameplay state, and never for a wreck, so
			// a destroyed object cannot be destroyed twice.
			if(GetGameplayState() != GameplayStatesUser.GameplayStates.Default)
				return;
			
			if(ObjType == Cocon.ObjectType.BaseWreck)
				return;

			base.OnLifePointsReachesZero(e);

			// Only a Base turns into a wreck. An infected object reaching zero runs the base
			// handler and then only refreshes the HUD and raises the end check.
			if (this.ObjType == Cocon.ObjectType.Base)
			{
				this.ObjType = Cocon.ObjectType.BaseWreck;

				this.LevelMgr.VfxMgr.PlayOnPosition("BaseWreck", this.GameObject.Position, false);

				this.LevelMgr.DoCameraShake();

				if (this.GameObject.RiggedObject != null)
				{
					Animation	anim = AnimationHelpers.FindAnimation("wreck", this.GameObject, registerInTimeMgr: true);
					if (anim != null)
					{
						anim.Weight = 1.0f;
						// A negative current-time offset makes the wreck animation play from its
						// start at this moment.
						anim.TimeOffset = -this.GameWorld.Time;
					}

					Material	matGlass = this.GameObject.RiggedObject.Materials.FindByName( MATERIAL_NAME_GLASS );
					if (null != matGlass) {

						this.glassMaterialCtrl_.CtrlDiffuse.Oscilator.Enabled = false;

						// Initialize material controller with new material
						this.glassMaterialCtrl_.SetMaterial(matGlass, false);

						this.glassMaterialCtrl_.SetDiffuse(GameModel.ConfigRaw.GetColorsSettings().ReactorOwnedByPlayer, immediately: true);
					}
				}

				// Records the spot 2 units above the object as where the game was lost.
				LevelMgr.GameLostPosition = GameObject.Position + 2.0f*Vector3.UnitY;

				var osd = this.GameWorld.Components.TryGetItemOfType<OnScreenDisplay>();
				if (osd != null)
					osd.SetMessage(OnScreenDisplay.MessageType.BaseInfected, this);

				if(LevelMgr.GsLogger != null)
					LevelMgr.GsLogger.LogDefendStructEvent(this, GameplaySessionLogger.GSActionDefendStructEvent.ActionType.Lost);

				PlaySound("base_lost");
			}

			LevelMgr.UiWrapper.Hud.RefreshBasesInfo();

			RiseCheckEndLevelEvent();
		}

		override protected void OnLifePointsChanged(GameplayStatusEventArgs e)
		{
			base.OnLifePointsChanged(e);
		}

		private void TryToSpawnGuardians()
		{
			// Called from OnHackInit. It opens the RessurectionAllowed window for
			// respawnStateTimer_ seconds, and only inside that window can the interval check
			// revive guardians.
			if(!respawnEnabled_)
				return;
			
			if (this.ObjType == ObjectType.BaseInfected)
			{
				if(respawnStateTimer_ > 0f)
				{
					IntervalActionsMgr.RegisterOneTimeAction(	IntervalActionId.RessurectionAllowed,
															 	respawnStateTimer_,
															 	0.0f,
																reset: true,
																param0: null,
																param1: null);
				}
			}
		}

		private void SpawnReward()
		{
			// Called only from OnHackSuccess as the capture reward.
			ReleaseCoconByType<PowerUpMoney>();
		}
		
		//------------------------------------------------------------
		// IDamageable

		override internal bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage)
		{
			// This works only for player base or...
			if (this.ObjType != ObjectType.Base)
				return false;
			
			// If shield is enabled or player is not able to touch it...
			if(IsShieldEnabled() || !weapon.Pattern.AffectsCocons)
				return false;
			
			// is it allowed by category?

			if(weapon.IsZombie && this.ObjType != ObjectType.Base)
				return false;

			if(!weapon.IsZombie && this.ObjType == ObjectType.Base)
				return false;
		
			// Display message
			if(weapon.IsZombie && this.ObjType == ObjectType.Base)
			{
				var osd = this.GameWorld.Components.TryGetItemOfType<OnScreenDisplay>();
				if (osd != null)
					osd.SetMessage(OnScreenDisplay.MessageType.BaseUnderAttack, this);
			}
			
			// The base damage handler's result is passed on unchanged.
			bool alive = base.OnDamageByWeapon(weapon, damage, isPowerShot, isElementalDamage);
			
			return alive;
		}

		//------------------------------------------------------------

		private void UpdateShieldTimer(UpdateEventArgs e)
		{
			// The countdown pauses while the object is not infected, while a hack is running, or
			// while the enemy manager is not waiting for a trigger.
			if (this.objectType_ != ObjectType.BaseInfected)
				return;
			
			if (IsHackingInProgress())
				return;

			if (LevelMgr.EnemiesMgr.GetCurrentState() != EnemiesManager.ManagerState.WaitForTrigger)
				return;

			shieldTimer_ -= e.TimeStep;

			// Each expiry picks the next phase length and then flips the flag. For example, with
			// the flag true, the timer picks 6–10 s and becomes false, so the off phase lasts 6–10
			// s and the on phase 3–6 s.
			if (shieldTimer_ <= 0.0f)
			{
				if (shieldEnabledByTimer_)
				{
					shieldTimer_ = RndManager.GetRandomSingle(RndManager.GenType.Common, 6.0f, 10.0f);
				}
				else
				{
					shieldTimer_ = RndManager.GetRandomSingle(RndManager.GenType.Common, 3.0f, 6.0f);
				}

				shieldEnabledByTimer_ = !shieldEnabledByTimer_;
			}
		}

		// Shield is enabled for infected bases, it is also controlled by LevelMgr.EnemiesMgr
		public bool IsShieldEnabled()
		{
			// Checks in order: only infected objects can be shielded, the tutorial flag forces the
			// shield on, and otherwise the shield is down only while the manager waits for a
			// trigger with every enemy of its current group dead.
			if (this.objectType_ != ObjectType.BaseInfected)
				return false;

			if(IsShieldEnabledForTutorial == true)
				return true;

			if(LevelMgr.EnemiesMgr.GetCurrentState() == EnemiesManager.ManagerState.WaitForTrigger &&
				LevelMgr.EnemiesMgr.CheckCurrentGroupAllEnemiesAreDead())
			{
				// Make base hackable right away
				return false;
			}

			return true;
		}

		//------------------------------------------------------------
		// IDamagable

		override internal bool IsValidAsTarget(WeaponOwner source)
		{
			// Only a Base is a target; pattern-driven attackers also need AiTargetDefendStructs
			// set in their pattern.
			if (this.ObjType != ObjectType.Base)
				return false;

			PatternOwner patOwner = source as PatternOwner;
			if (patOwner != null)
			{
				if (patOwner.Pattern.AiTargetDefendStructs == false)
					return false;
			}

			return base.IsValidAsTarget(source);
		}
		
		//------------------------------------------------------------

		public void CreateContent()
		{
			// Power-up rewards are named "<entryIndex>_<i>", so a second entry with Count 3 gives
			// 1_0, 1_1 and 1_2.
			if(powerUpEntries_ != null)
			{
				int entryIndex = 0;
				foreach (PowerUpEntry entry in powerUpEntries_)
				{
					CreatePowerUpEntry(entry, entryIndex);
					entryIndex ++;
				}
			}

			if (string.IsNullOrEmpty(respawnOneKindPatternName_) == false)
			{
				// Create all characters
				PCharacter pattern = GameModel.GetCharacterPattern(this.respawnOneKindPatternName_, emptyOnError: false) as PCharacter;
				// An unknown pattern or an empty pattern name creates no guardians, so enemy
				// resurrection never finds candidates.
				if (pattern != null)
				{
					for (int i = 0; i < this.numOfGuardians_; i++)
					{
						// Names such as guardianNpc_<object name>_0 keep guardians of different
						// objects apart.
						string	characterName = "guardianNpc_" + this.GameObject.Name + "_" + i;

						var npcController = LevelManager.InitNpc(this.GameWorld, pattern, characterName);
						if (npcController != null)
						{
							// Guardians start parked in ReadyToReuse and wait in the pool until
							// RespawnCharacters revives them.
							npcController.SetGameplayState(GameplayStatesUser.GameplayStates.ReadyToReuse);
							guardians_.Add(npcController);
						}
					}
				}
			}
		}

		private void CreatePowerUpEntry(PowerUpEntry entry, int entryIndex)
		{
			for(int i = 0; i < entry.Count; i++)
			{
				InitInternalReward(entryIndex.ToString() + "_" + i.ToString(), entry.PackType);
			}
		}

		//------------------------------------------------------------

		internal void OnIntervalRessurectEnemies(IntervalActionEventArgs e)
		{
			// Acts only when respawn is enabled, the object is infected and the post-hack window
			// is still open. If too few guardians are ready, nothing is revived.
			if(!respawnEnabled_)
				return;

			if (this.ObjType != ObjectType.BaseInfected)
				return;

			if(!IntervalActionsMgr.HasOneTimeAction(IntervalActionId.RessurectionAllowed))
				return;
			
			List<NPCController> targets = SelectEnemiesToRessurect(this.GameObject.GameWorld, this.respawnGroupCount_, this.respawnOneKindPatternName_);
			if (targets.Count == 0)
				return;

			RespawnCharacters(targets);
		}

		//------------------------------------------------------------

		internal void RessurectPlayers()
		{
			// Only a Base revives players; the respawn sound plays only when at least one player
			// is ready.
			if (this.ObjType != ObjectType.Base)
				return;

			List<NPCController> players = SelectPlayersToRessurect(this.GameObject.GameWorld);
			if (players.Count == 0)
				return;

			PlaySound("player_respawn");

			RespawnCharacters(players);
		}

		private void RespawnCharacters(List<NPCController> targets)
		{
			for (int i = 0; i < targets.Count; i++)
			{
				NPCController target = targets[i];

				Vector3	respawnPos = Vector3.Zero;
				Vector3	respawnDir = this.GameObject.Forward;

				
				if (respawnJoint_ == null)
				{
					// Without a respawn joint, each target is placed 3 units along the object's Up
					// axis, with the offset rotated around Y by 2π·i/count; for example, two
					// targets get angles 0 and π.
					Vector3 offset = 0.0f*this.GameObject.Forward + 3.0f*this.GameObject.Up;

					float angle = (2.0f * (float)Math.PI) * i / (float)targets.Count;

					offset.Rotate(Axis.Y, angle);

					respawnPos = this.GameObject.Position + offset;
				}
				else
				{
					// respawnPos (world)

					respawnPos = this.respawnJoint_.WorldPosition;
					
					// respawnDir (world)

					Euler jointEuler = Euler.FromMatrix(this.respawnJoint_.WorldOrientation, EulerOrder.YXZ);

					respawnDir = Vector3.UnitX;
					respawnDir.Rotate(Axis.Y, jointEuler.Y);
				}
				
				target.DoRessurection(respawnPos, respawnDir, this);
			}
		}

		private List<NPCController> SelectEnemiesToRessurect(GameWorld world, int count, string oneKindPatternName)
		{
			// Returns an empty list unless at least count guardians are ready. Each pick is
			// removed from the ready list, so the same guardian is never chosen twice.
			List<NPCController>	result = new List<NPCController>();

			List<NPCController>	readyChars = new List<NPCController>();

			foreach (var ch in this.guardians_)
			{
				if (ch.IsReadyForRessurect(this))
				{
					readyChars.Add(ch);
				}
			}

			if (readyChars.Count < count)
				return result;

			for (int i = 0; i < count; i++)
			{
				int rndIndex = Functions.Random(0, readyChars.Count-1);

				NPCController randChar = readyChars[rndIndex];

				result.Add(randChar);

				readyChars.Remove(randChar);
			}

			return result;
		}

		private List<NPCController> SelectPlayersToRessurect(GameWorld world)
		{
			// Player1 is added before Player2, and each is added only if it is ready to be revived
			// here.
			List<NPCController> result = new List<NPCController>();

			if (LevelMgr.Player1.IsReadyForRessurect(this))
				result.Add(LevelMgr.Player1);

			if (LevelMgr.Player2.IsReadyForRessurect(this))
				result.Add(LevelMgr.Player2);

			return result;
		}

		//------------------------------------------------------------

		protected override bool IsUsingPotentialAi()
		{
			return true;
		}

		internal override bool HasRelationTo (AiUserBase userTarget)
		{
			return false;
		}

		//------------------------------------------------------------

		internal override bool IsAbleToInteract() // because of baseHacking
		{
			// Hackable only when infected, with the shield down, and while no other hack runs
			// anywhere in the level.
			if(this.objectType_ != ObjectType.BaseInfected)
				return false;
			
			if(IsShieldEnabled() == true)
				return false;
			
			if(this.LevelMgr.GetHackTarget() != null)
				return false;

			return true;
		}

		//------------------------------------------------------------

		internal void OnHackInit()
		{
			TryToSpawnGuardians();

			PlaySound("base_hacking_loop");

			LevelMgr.UiWrapper.Hud.StartBaseHackInfo();
		}

		internal void OnHackCancel()
		{
			StopSound("base_hacking_loop");

			LevelMgr.UiWrapper.Hud.CancelBaseHackInfo();
		}

		internal void OnHackSuccess()
		{
			StopSound("base_hacking_loop");

			PlaySound("reactor_hacking_complete");

			// The state switch comes first, so the gfx and end-level check see the captured state
			// before life is refilled and the reward spawns.
			ObjType = ObjectType.Base;

			SetFullLifePoints();

			SpawnReward();

			//------------------------------------------------------------

			if (!this.waveTriggered_)
			{
				this.waveTriggered_ = true;
				this.LevelMgr.EnemiesMgr.TriggerWavesGroup(this);
			}
			
			//------------------------------------------------------------

			if (LevelMgr.GsLogger != null)
				LevelMgr.GsLogger.LogDefendStructEvent(this, GameplaySessionLogger.GSActionDefendStructEvent.ActionType.Captured);
			
			//------------------------------------------------------------

			PlaySound("base_captured");
			
			// Only a player candidate earns the score, and the score popup is placed at this
			// object.
			if(hackerCandidate_ != null && hackerCandidate_.IsPlayer == true)
			{
				hackerCandidate_.AddScore(
					GameModel.ConfigRaw.GetScoreSystemSettings().BaseHackReward,
					positionComponent: this);
			}

			//------------------------------------------------------------

			LevelMgr.UiWrapper.Hud.RefreshBasesInfo();
		}

		//------------------------------------------------------------

		internal void SetMarkerVisibleDynamic(bool visible)
		{
			// Sets only the dissolve target; UpdateMarkerVisibleDynamic moves the value there over
			// time.
			this.markerDissolve_.SetValue(visible ? 0.0f : 1.0f);
		}

		internal void UpdateMarkerVisibleDynamic(UpdateEventArgs e)
		{
			markerDissolve_.Update(e.TimeStep);

			float dissolveAmount = markerDissolve_.GetValue();

			SetMarkerDissolve(MarkersOwner.MarkerType.PlayerRespawn, dissolveAmount);

			// Opacity is 1 minus dissolve, and the marker counts as visible only above
			// MIN_OPACITY; for example, a dissolve of 0.97 gives an opacity of 0.03.
			float	opacity = 1.0f - dissolveAmount;

			bool visible = opacity > GlobalConfig.MIN_OPACITY;

			SetMarkerVisible(MarkersOwner.MarkerType.PlayerRespawn, visible);
		}


		//------------------------------------------------------------

		protected override void OnDrawHelper(DebugDrawEventArgs e)
		{
			base.OnDrawHelper(e);

			if (this.respawnJoint_ != null)
			{
				// Draws a white 10-unit line along the respawn joint's full X axis from its world
				// position.
				Vector3 pos = respawnJoint_.WorldPosition;
				Vector3 dir = Vector3.UnitX;
				dir.Rotate(Quaternion.FromMatrix(respawnJoint_.WorldOrientation));

				e.DebugDrawer.DrawLine(pos, pos + 10.0f*dir, new Color3(1.0f, 1.0f, 1.0f));
			}
		}


		//------------------------------------------------------------

		protected override void UpdateGfx()
		{
			// Each gfx refresh also re-syncs the status effects with the current state.
			base.UpdateGfx();

			UpdateStatusVfxs();
		}

		//------------------------------------------------------------

		private void UpdateStatusVfxs()
		{
			if (this.GameObject == null)
				return;
				
			if (this.GameObject.SpatialObject == null)
				return;
				
			if (this.LevelMgr == null)
				return;

			// Each state keeps at most one looped status effect: BaseTaken for a Base, BaseEnemy
			// when infected, and none for a wreck.
			if (this.ObjType == ObjectType.Base)
			{
				EnableDisableVfx(ref this.vfxStatusEnemy_, null);
				EnableDisableVfx(ref this.vfxStatusTaken_, "BaseTaken");
			}
			else if (this.objectType_ == ObjectType.BaseInfected)
			{
				EnableDisableVfx(ref this.vfxStatusEnemy_, "BaseEnemy");
				EnableDisableVfx(ref this.vfxStatusTaken_, null);
			}
			else if (this.ObjType == ObjectType.BaseWreck)
			{
				EnableDisableVfx(ref this.vfxStatusEnemy_, null);
				EnableDisableVfx(ref this.vfxStatusTaken_, null);
			}
		}

		private void EnableDisableVfx(ref VfxInstance vfx, string effectName)
		{
			// A null or empty name stops and forgets the effect. A name starts one only if none is
			// playing, so repeated calls are harmless and a playing effect is never swapped.
			bool wantToEnable = (string.IsNullOrEmpty(effectName) == false);

			if(wantToEnable)
			{
				if (vfx == null)
				{
					vfx = this.LevelMgr.VfxMgr.PlayOnPosition(effectName, this.GameObject.Position, looped: true);
				}
			}
			else
			{
				if (vfx != null)
				{
					vfx.SetStopRequest(true);
					vfx = null;
				}
			}
		}

		//------------------------------------------------------------

		internal override void ShowDangerMarker(bool show)
		{
			// Objects without a HUD entry are skipped silently instead of throwing.
			if (!this.LevelMgr.UiWrapper.Hud.DangerMarkers.ContainsKey(this))
				return;
			this.LevelMgr.UiWrapper.Hud.DangerMarkers[this].ShowBorderMarker(show ? this : null);
		}

		internal void ShowHackMarker(bool show)
		{
			if (!this.LevelMgr.UiWrapper.Hud.HackMarkers.ContainsKey(this))
				return;
			this.LevelMgr.UiWrapper.Hud.HackMarkers[this].ShowBorderMarker(show ? this : null);
		}

		internal void ShowSaveMarker(bool show)
		{
			if (!this.LevelMgr.UiWrapper.Hud.SaveMarkers.ContainsKey(this))
				return;
			this.LevelMgr.UiWrapper.Hud.SaveMarkers[this].ShowBorderMarker(show ? this : null);
		}

		//------------------------------------------------------------

		internal void UpdateLayerMask()
		{
			if (this.GameObject == null)
				return;
				
			if (this.GameObject.MeshRenderer == null)
				return;
			
			if (this.LevelMgr == null)
				return;

			// The mesh is drawn on the main, decal and shadow layers only when the object is not a
			// wreck, its shield is down, the game is still running and at least one player is
			// dying or dead; in every other case it gets no layers.
			if (ObjType == Cocon.ObjectType.BaseWreck)
			{
				this.GameObject.MeshRenderer.LayerMask = RenderLayers.None;
			}
			else if (IsShieldEnabled())
			{
				this.GameObject.MeshRenderer.LayerMask = RenderLayers.None;
			}
			else
			{
				if (this.LevelMgr.IsGameFinished())
				{
					this.GameObject.MeshRenderer.LayerMask = RenderLayers.None;
				}
				else
				{
					bool isPlayerDeadOrDying = LevelMgr.Player1.IsDyingOrDead || LevelMgr.Player2.IsDyingOrDead;

					if (isPlayerDeadOrDying == true)
					{
						this.GameObject.MeshRenderer.LayerMask = (RenderLayers.Main_Bit | RenderLayers.Decal_Bit | RenderLayers.Shadow_Bit | RenderLayers.NO_VisibilityOutOfFogGameplay_OmniCam_Bit);
					}
					else
					{
						this.GameObject.MeshRenderer.LayerMask = RenderLayers.None;
					}
				}
			}
		}
	}
}
