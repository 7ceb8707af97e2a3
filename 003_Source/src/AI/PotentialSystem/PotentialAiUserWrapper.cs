/*
 * Connects a gameplay-state-driven object to the potential AI system. Late initialization picks an
 * AI profile from an NPC controller's pattern name or player identity and creates the AI user. It
 * then registers or unregisters that user with the level's AI manager, and the same check runs
 * again on every real gameplay state change. Derived classes opt in by overriding
 * IsUsingPotentialAi, and may supply their own AI user and relation objects.
 */
using Engine;
using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;
using System.ComponentModel;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
	public abstract class PotentialAiUserWrapper : GameplayStatesUser
	{
		/// <summary>
		/// Starts as Default, so objects that are not NPC controllers keep this profile.
		/// </summary>
		AiProfile aiProfile_ = AiProfile.Default;
		AiUserBase aiUser_;

		[NonSerializable][Browsable( false )]
		public AiUserBase AiUser { get { return aiUser_; } }

		[NonSerializable][Browsable( false )]
		public AiProfile AiProfile { get { return aiProfile_; } }

		// inherited classes should override this to take part in the potential AI system
		protected virtual bool IsUsingPotentialAi()
		{
			return false;
		}

		protected override void InitializeLate()
		{
			base.InitializeLate();

			// The profile is chosen before the AI user is created, and the user must exist before
			// the binding step, which hands it to the AI manager.
			AssignAiProfile();
			aiUser_ = CreateAiUserInstance();
			UpdatePotentialAiBinding();
		}

		private void AssignAiProfile()
		{
			// Pattern names are checked before the player checks, so an NPC with a matching
			// pattern gets that profile even if it is also player 1 or 2. The four Guardian names
			// all map to Guardian, and anything unmatched falls back to Default.
			NPCController controller = this as NPCController;
			if ( controller == null )
				return;
			if ( controller.Pattern.PatternName == "Guardian" )
			{
				aiProfile_ = AiProfile.Guardian;
				return;
			}
			if ( controller.Pattern.PatternName == "GuardianLab" )
			{
				aiProfile_ = AiProfile.Guardian;
				return;
			}
			if ( controller.Pattern.PatternName == "GuardianMine" )
			{
				aiProfile_ = AiProfile.Guardian;
				return;
			}
			if ( controller.Pattern.PatternName == "GuardianWorkshop" )
			{
				aiProfile_ = AiProfile.Guardian;
				return;
			}
			if ( controller.Pattern.PatternName == "Basic" )
			{
				aiProfile_ = AiProfile.Basic;
				return;
			}
			if ( controller.Pattern.PatternName == "Artillery" )
			{
				aiProfile_ = AiProfile.Artillery;
				return;
			}
			if ( controller.Pattern.PatternName == "Shooter" )
			{
				aiProfile_ = AiProfile.Shooter;
				return;
			}
			if ( controller.Pattern.PatternName == "Tank" )
			{
				aiProfile_ = AiProfile.Tank;
				return;
			}
			if ( controller.Pattern.PatternName == "Shaman" )
			{
				aiProfile_ = AiProfile.Shaman;
				return;
			}
			if ( controller.IsPlayer1() )
			{
				aiProfile_ = AiProfile.PlayerCy;
				return;
			}
			if ( controller.IsPlayer2() )
			{
				aiProfile_ = AiProfile.PlayerChrome;
				return;
			}
			aiProfile_ = AiProfile.Default;
		}

		protected virtual AiUserComponent CreateAiUserInstance()
		{
			return new AiUserComponent( this );
		}

		protected override void OnChangeGameplayState( GameplayStates prevState, GameplayStates newState )
		{
			base.OnChangeGameplayState( prevState, newState );

			// Skips the rebinding when there is no level manager or when the state was set to the
			// value it already had.
			if ( LevelMgr == null )
				return;
			if ( prevState == newState )
				return;

			UpdatePotentialAiBinding();
		}

		private void UpdatePotentialAiBinding()
		{
			if ( !IsUsingPotentialAi() )
				return;

			// Active, living objects are registered, while passive states (not spawned, ready to
			// reuse, in inventory) and dying or dead objects are removed. For example, Default
			// adds the user and Dying removes it.
			if ( !CheckIfStateIsPassive( GetGameplayState() ) && !IsDyingOrDead )
				LevelMgr.AiMgr.AddUser( aiUser_ );
			else
				LevelMgr.AiMgr.RemoveUser( aiUser_ );
		}

		internal virtual bool HasRelationTo( AiUserBase userTarget )
		{
			return false;
		}

		internal virtual AiRelationBase CreateAiRelationInstance( AiUserBase source, AiUserBase target, PotentialAiLink link )
		{
			return null;
		}

		internal override string GetDebugLabel()
		{
			string txt = base.GetDebugLabel();
			if ( !IsUsingPotentialAi() )
				return txt;
			if ( Debug.Category == GlobalConfig.DEBUG_CATEGORY_AI_REL_SYS )
			{
				txt += "\nRelations: " + aiUser_.Relations.Count;
				AiUserComponent concrUser = aiUser_ as AiUserComponent;
				if ( concrUser != null )
					txt += "\nTargets: " + concrUser.WeaponTargets.Count;
			}
			return txt;
		}

		/// <summary>
		/// Returns null until the AI user has been created in late initialization.
		/// </summary>
		internal ResultPath GetCurrentPath()
		{
			if ( aiUser_ == null )
				return null;
			return aiUser_.GetCurrentPath();
		}
	}
}
