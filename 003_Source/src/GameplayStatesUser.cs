/*
 * Tracks a gameplay state for a bullet-robot object and uses it to decide whether the object is
 * passive, visible, collidable and usable by weapons. SetGameplayState is the single place the
 * state changes. It stores the state, toggles passive mode, mesh visibility and collider
 * detection, rebuilds the rigid body, parks passive objects at a fixed inactive position, then
 * calls the OnChangeGameplayState hook. Entering Dying starts a dissolve value that OnUpdate
 * advances on each unpaused frame. When that value reaches 1, the object switches itself to
 * ReadyToReuse.
 */
using System;
using System.ComponentModel;
using Engine;
using Engine.Math;
using Engine.Physics;
using Engine.Framework;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;


namespace GartaLix.ObjectSystem
{
	public abstract class GameplayStatesUser : BulletRobot
	{
		/// <summary>
		/// Starts in Default, and in this class only SetGameplayState assigns it.
		/// </summary>
		GameplayStates gameplayState_ = GameplayStates.Default;

		/// <summary>
		/// Dissolve progress while dying; a value of 1 or more ends the Dying state.
		/// </summary>
		DynamicFloat characterDissolve_ = new DynamicFloat();

		[Browsable( false )][NonSerializable]
		protected virtual float DyingDissolveSpeed
		{
			get { return 0.75F; }
		}

		OpacityPulser opacityPulser_ = new OpacityPulser();

		[Browsable( false )][NonSerializable]
		protected OpacityPulser OpacityPulser
		{
			get { return opacityPulser_; }
		}

		protected override void InitializeLate()
		{
			base.InitializeLate();
			// Sets up linear motion at DyingDissolveSpeed and pins the value at 0, so nothing
			// dissolves until the Dying state restarts it.
			characterDissolve_.InitializeLinear( DyingDissolveSpeed, true );
			characterDissolve_.SetValue( 0.00F );
			characterDissolve_.Reset();
		}

		protected override bool IsYawControllerEnabled
		{
			get
			{
				if ( IsPassive )
					return false;
				if ( IsDyingOrDead )
					return false;
				return base.IsYawControllerEnabled;
			}
		}

		[Browsable( false )][NonSerializable]
		internal bool IsDead
		{
			// Only ReadyToReuse counts as dead; an object still in Dying is not dead yet.
			get { return gameplayState_ == GameplayStates.ReadyToReuse; }
		}

		[Browsable( false )][NonSerializable]
		internal bool IsDyingOrDead
		{
			get { return gameplayState_ == GameplayStates.Dying || gameplayState_ == GameplayStates.ReadyToReuse; }
		}

		protected static bool CheckIfStateIsPassive( GameplayStates state )
		{
			// These three states hide the object, switch on passive mode and move it to the
			// inactive position.
			if ( state == GameplayStates.NotSpawned || state == GameplayStates.ReadyToReuse || state == GameplayStates.InInventory )
				return true;
			return false;
		}

		bool CheckIfStateEnableCollisions( GameplayStates state )
		{
			if ( state == GameplayStates.Default || state == GameplayStates.Arming )
				return true; // ONLY Arming and Default: all others states mustn't have collider, to ensure no collision with them (inventory, dying, armed...)
			return false;
		}

		protected override bool ShouldUseCollision()
		{
			return CheckIfStateEnableCollisions( gameplayState_ );
		}

		public GameplayStates GetGameplayState()
		{
			return gameplayState_;
		}

		public enum GameplayStates
		{
			NotSpawned,
			ReadyToReuse,
			InInventory,
			InHand,
			Default,
			Arming,
			Dying,
			Paused,
		}

		public void SetGameplayState( GameplayStates newState )
		{
			// Only a repeated Dying request is rejected, which keeps the dissolve from restarting;
			// any other repeated state is applied again in full.
			if ( gameplayState_ == newState && gameplayState_ == GameplayStates.Dying )
			{
				Console.WriteLine( "ERROR: Dying called more than once! " + GameObject.Name );
				return;
			}

			GameplayStates prevState = gameplayState_;
			gameplayState_ = newState;

			bool isPassive = CheckIfStateIsPassive( newState );
			SetPassiveMode( isPassive );

			if ( GameObject != null )
			{
				if ( GameObject.MeshRenderer != null )
				{
					// Visible exactly when not passive, so InHand and Paused stay visible even
					// though their colliders are off.
					GameObject.MeshRenderer.Visible = isPassive ? false : true;
					UpdateGfx();
				}

				if ( GameObject.Collider != null )
				{
					bool enableCollisions = CheckIfStateEnableCollisions( newState );
					GameObject.Collider.CollisionDetection = enableCollisions;
				}

				// The rigid body is rebuilt on every call, even for the same state. Passive
				// objects are moved to the inactive position only after the rebuild.
				RecreateRigidBody();
				if ( CheckIfStateIsPassive( gameplayState_ ) )
					SetPhysicsPosition( GlobalConfig.INACTIVE_OBJECTS_POS );
			}

			// call after new state has been assigned correctly
			OnChangeGameplayState( prevState, newState );
		}

		protected virtual void OnChangeGameplayState( GameplayStates prevState, GameplayStates newState )
		{
			if ( newState == GameplayStates.Dying )
			{
				// Restarts the dissolve at 0 with 1 as its target, and clears the freeze timer.
				characterDissolve_.SetValue( 0.0F );
				characterDissolve_.Reset();
				characterDissolve_.SetValueWithDelay( 1.0F, 0.0F );
				ClearFreezeTimer();
			}
			else if ( newState == GameplayStates.ReadyToReuse )
				RiseCheckEndLevelEvent();
		}

		private void UpdateDissolveCharacter( float timeStep )
		{
			if ( gameplayState_ != GameplayStates.Dying )
				return;
			characterDissolve_.Update( timeStep );
			// Switching from inside the update means the ReadyToReuse transition and its end-level
			// check happen in the same frame the dissolve finishes.
			if ( characterDissolve_.GetValue() >= 1.0F )
				SetGameplayState( GameplayStates.ReadyToReuse );
		}

		protected override void OnUpdate( UpdateEventArgs e )
		{
			base.OnUpdate( e );

			// The base update has already run, but a paused game stops both the pulse and the
			// dissolve.
			if ( IsGamePaused )
				return;

			opacityPulser_.Update( e );

			UpdateDissolveCharacter( e.TimeStep );
		}

		internal override string GetDebugLabel()
		{
			string txt = "";
			txt += base.GetDebugLabel();
			if ( Debug.Category == GlobalConfig.DEBUG_CATEGORY_BASIC )
			{
				txt += "\nGameplayState: " + gameplayState_;
			}
			return txt;
		}

		/// <summary>
		/// True when paused, never spawned or dead; InInventory is passive but is not included
		/// here.
		/// </summary>
		protected bool UseStrongStateOptimisation()
		{
			if ( IsGamePaused )
				return true; // in frozen mode

			if ( gameplayState_ == GameplayStates.NotSpawned )
				return true;

			if ( gameplayState_ == GameplayStates.ReadyToReuse )
				return true;

			return false;
		}

		internal override bool IsEnabledForWeapons()
		{
			// Only Default qualifies, so Arming objects collide but are not enabled for weapons.
			if ( GetGameplayState() != GameplayStates.Default )
				return false;
			return base.IsEnabledForWeapons();
		}
	}
}
