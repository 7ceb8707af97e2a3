/*
 * Builds boss parts as world objects driven by character patterns. Each factory returns null for
 * empty names, a null world or an unknown pattern, logging to the console in the last case.
 * Otherwise it assembles a GameObject from a mesh renderer, a cylinder collider and the part
 * component, adds it to the world, marks the part as zombie and assigns the pattern name. A plain
 * part is steerable and not enabled for weapons. A destroyable part has an HP bar and potential AI
 * with no relations, and on zero life it enters the Dying state.
 */
using System;
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Tools;
using Engine.Physics;

namespace GartaLix.ObjectSystem.Bosses
{
	public class BossPart : PatternOwner
	{
		internal override bool IsSteerable()
		{
			return true;
		}

		internal override bool IsEnabledForWeapons()
		{
			return false;
		}

		protected override void InitializeLate()
		{
			base.InitializeLate();

			InitWeapons();
		}

		public static BossPart InitBossPart(GameWorld gameWorld, string patternName, string gameObjectName)
		{
			if (string.IsNullOrEmpty(patternName))
				return null;

			if (string.IsNullOrEmpty(gameObjectName))
				return null;

			if (gameWorld == null)
				return null;

			CharacterPattern pattern = GameModel.GetCharacterPattern(patternName);
			if (pattern == null)
			{
				Console.WriteLine("ERROR - NO PATTERN: " + patternName);
				return null;
			}



			BossPart bossPart = new BossPart();

			MeshRenderer meshRenderer = new MeshRenderer();
			// Left at its defaults, unlike the destroyable part's collider.
			CylinderCollider collider = new CylinderCollider();


			Component[] comps =
			{
				meshRenderer,
				collider,
				bossPart
			};

			GameObject gameObject = new GameObject(gameObjectName, comps);

			gameWorld.GameObjects.Add(gameObject);

			bossPart.IsZombie = true;
			// Taken from the looked-up pattern rather than the argument, so the part only receives
			// a pattern the model returned.
			bossPart.PatternName = pattern.PatternName;

			return bossPart;
		}

	}

	public class BossDestroyablePart : BossPart
	{
		#region members
		/// <summary>
		/// Both fields start false: a new destroyable part cannot be destroyed until CanBeDestroyed
		/// is set, and the factory sets steerability.
		/// </summary>
		bool canBeDestroyed_;
		bool isSteerable_;
		#endregion

		#region properties
		public bool CanBeDestroyed
		{
			get
			{
				return canBeDestroyed_;
			}

			set
			{
				canBeDestroyed_ = value;
			}
		}

		#endregion

		internal override bool IsSteerable()
		{
			return isSteerable_;
		}

		protected override bool IsUsingHpBar()
		{
			return true;
		}

		public override bool ShouldDisplayLabel
		{
			get
			{
				return CanBeDestroyed;
			}
		}

		internal override bool IsEnabledForWeapons()
		{
			// The same flag gates weapons, targeting and the label, so toggling CanBeDestroyed
			// switches all three together.
			return CanBeDestroyed;
		}

		protected override bool IsUsingPotentialAi()
		{
			return true;
		}

		internal override bool HasRelationTo(GartaLix.ObjectSystem.AI.PotentialSystem.Users.AiUserBase userTarget)
		{
			// No AI relations are created toward any target, even though potential AI is enabled.
			return false;
		}

		public void SetSteerable(bool steerable)
		{
			isSteerable_ = steerable;
		}

		#region lifecycle
		protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
		{
			base.OnLifePointsReachesZero(e);

			// Enters Dying and credits the frag to the owner of the weapon named in the event,
			// when there is one.
			SetGameplayState(GameplayStates.Dying);

			if (e.Weapon != null)
				e.Weapon.Owner.AddFrag();
		}
		#endregion lifecycle

		internal override bool IsValidAsTarget(WeaponOwner source)
		{
			if (!CanBeDestroyed)
				return false;

			return base.IsValidAsTarget(source);
		}

		public static BossDestroyablePart InitBossDestroyablePart(GameWorld gameWorld, string patternName, string gameObjectName, bool steerable)
		{
			if (string.IsNullOrEmpty(patternName))
				return null;

			if (string.IsNullOrEmpty(gameObjectName))
				return null;

			if (gameWorld == null)
				return null;

			CharacterPattern pattern = GameModel.GetCharacterPattern(patternName);
			if (pattern == null)
			{
				Console.WriteLine("ERROR - NO PATTERN: " + patternName);
				return null;
			}



			BossDestroyablePart bossPart = new BossDestroyablePart();
			bossPart.SetSteerable(steerable);

			MeshRenderer meshRenderer = new MeshRenderer();
			CylinderCollider collider = new CylinderCollider();
			// The collider detects overlaps without a physical response, as an NPC against
			// fighting living objects. Its radius is scaled up from the pattern's rigid body
			// radius, and it is centred at the gun offset height.
			collider.CollisionDetection = true;
			collider.CollisionResponse = false;
			collider.CollisionCategory = (CollisionCategories)ElrelinCollisionCategories.Npc;
			collider.CollisionMask = (CollisionCategories)ElrelinCollisionGroups.FightingLivingObjects;
			collider.Radius = GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * pattern.RigidBodyRadius;
			collider.Height = 2;

			collider.Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;

			Component[] comps =
			{
				meshRenderer,
				collider,
				bossPart
			};

			GameObject gameObject = new GameObject(gameObjectName, comps);

			gameWorld.GameObjects.Add(gameObject);

			bossPart.IsZombie = true;
			bossPart.PatternName = pattern.PatternName;

			return bossPart;
		}



	}
}
