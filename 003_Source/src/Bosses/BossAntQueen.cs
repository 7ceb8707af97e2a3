/*
 * Runs a two-phase boss whose attacks come from separate destroyable parts. An interval action
 * picks a target and starts an attack only while the current phase's working state machine is
 * idle. In phase one a leg slams the side nearer the target and stays pinned and destroyable for a
 * timed window, then retracts and spawns enemies; when both legs are dead a transition animation
 * leads to phase two. There the head either fires from an attack point and lands stuck, or the
 * parts fire ranged weapons, and head death leads through dying to dead. A shared stuck counter
 * and life snapshot link the boss methods to the nested state machines.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;
using Engine.Imaging;
using Engine.Math;
using Engine.Graphics;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.StateMachines;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.AnimationUtils;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.Bosses
{
	/// <summary>
	/// Setup order matters: InitBossAntQueen builds the object, InitLegs and InitHead create the
	/// parts, InitTimers starts the attack loop, and InitializeLate creates the FSM that every
	/// update and attack check waits for.
	/// </summary>
	public class BossAntQueen : Boss
	{
		/// <summary>
		/// Selects in UpdateBossRotation between yawing the whole object and its parts, or rotating
		/// only the rotation joint.
		/// </summary>
		private static readonly bool USES_GLOBAL_OBJECT_ROTATION = true;
		/// <summary>
		/// Distance bands from the boss to the flattened target point in AttackAtPoint: up to 25 is
		/// Near, up to 35 Mid, up to 50 Far, and beyond 50 no leg attack starts.
		/// </summary>
		private static readonly float closeDistance_ = 25f;
		private static readonly float midDistance_ = 35f;
		private static readonly float farDistance_ = 50f;
		/// <summary>
		/// Defaults until InitTimers overwrites them; stuck times are seconds counted down by
		/// TimeStep, and HP triggers are fractions of the 0..1 life value lost since the snapshot.
		/// </summary>
		private float legStuckTime_ = 2f;
		private float legHpTrigger_ = 0.1f;
		private float headStuckTime_ = 3f;
		private float headHpTrigger_ = 0.1f;
		private float attackDelay_ = 2f;
		/// <summary>
		/// Negative means not stuck; IsStuck treats any value &gt;= 0 as stuck, so resets use -1
		/// rather than 0.
		/// </summary>
		private float stuckTimeCnt_ = -1f;
		/// <summary>
		/// Life fraction (Value01) of the attacking leg or of the boss, captured when a stuck
		/// window starts; IsHurtEnough measures the drop from it.
		/// </summary>
		private float currentDamageCnt_;

		//Zbior Stanów, w których znajduje się boss
		private BossAntQueenAnimationsFsm fsm_;

		//Obecnie atakująca noga
		private BossDestroyablePart currentAttackingLeg_;
		/// <summary>
		/// Set by AttackAtPoint; phase-one states pick left or right animations from it, and
		/// CorrectLegPositionOnStuck uses it to choose which leg part to move.
		/// </summary>
		public LastLegUsed LastLeg;

		//Dystans do najblizszego gracza, do ustalenia rodzaju odpowiednio ciężkiego ataku
		private AttackDistanceType attackDistType_;

		//Lewa noga bossa.
		private BossDestroyablePart leftLeg_;
		/// <summary>
		/// Set once a leg's break animation has played, so the stuck state does not send the same
		/// leg into the leg-dead state again.
		/// </summary>
		public bool LeftLegDeathAnimated;
		private Joint leftLegJoint_;

		//Prawa noga bossa.
		private BossDestroyablePart rightLeg_;
		public bool RightLegDeathAnimated;
		private Joint rightLegJoint_;

		/// <summary>
		/// Created by InitHead; its death is what lets phase two move on to dying.
		/// </summary>
		private BossDestroyablePart head_;
		//Joint definiujący gdzie znajduje się głowa
		private Joint headJoint_;
		//Joint definiujący rotację bossa.
		private Joint rotationJoint_;

		/// <summary>
		/// Positions of the named level objects used to decide which leg attacks; they stay at the
		/// origin if the objects are missing.
		/// </summary>
		private Engine.Math.Vector3 leftLevelSide_ = Vector3.Zero;
		private Engine.Math.Vector3 rightLevelSide_ = Vector3.Zero;
		/// <summary>
		/// Read from the first BossAttack spawn point at init, then overwritten on every update
		/// with the head joint's world position.
		/// </summary>
		private Vector3 headAttackPoint_ = Vector3.Zero;
		/// <summary>
		/// The flattened target of the current leg attack; the boss keeps facing it while the
		/// phase-one working FSM is out of idle.
		/// </summary>
		private Vector3 pointToRotateOnStuck_ = Vector3.Zero;

		public static readonly float ANIMATION_CROSSFADE = 0.25f;
		/// <summary>
		/// Seconds after entering the leg-attack state before the leg weapon starts firing.
		/// </summary>
		public static readonly float ANIMATION_ATTACK_DELAY = 0.95f;

		/// <summary>
		/// Cap on active zombie NPCs, checked in SpawnWave before spawning; one wave can still push
		/// the count above it.
		/// </summary>
		public int EnemyLimit { get; set; }
		/// <summary>
		/// Upper bound for the random per-pattern count drawn in SpawnWave.
		/// </summary>
		public int SingleEnemySpawnLimit { get; set; }

		private static readonly string LEFT_LEG_JOINT_NAME = "Left_ground_destruction;fx:ground_destruction_fx1";
		private static readonly string RIGHT_LEG_JOINT_NAME = "Right_ground_destruction;fx:ground_destruction_fx1";
		private static readonly string HEAD_JOINT_NAME = "gun1";
		private static readonly string ROTATION_JOINT_NAME = "HipsRotation_bone";

		#region Karabkajace sie metody zamist szeroko pojetej pomocy
		//Metody wyciagajace zmienne prywatne oraz informacje o prywatnym stanie bosa.
		internal float LegStuckTime { get { return legStuckTime_; } }
		internal float HeadStuckTime { get { return headStuckTime_; } }
		internal float LegHpTrigger { get { return legHpTrigger_; } }
		internal float HeadHpTrigger { get { return headHpTrigger_; } }
		public override bool UseAiSteering { get { return false; } }
		/// <summary>
		/// Phase two ends on the head part's death, not on the boss body's own life points.
		/// </summary>
		internal bool CanDie() { return head_.IsDyingOrDead; }
		internal BossDestroyablePart LeftLeg { get { return leftLeg_; } }
		internal BossDestroyablePart RightLeg { get { return rightLeg_; } }
		internal BossDestroyablePart CurrentAttackingLeg { get { return currentAttackingLeg_; } }
		internal AttackDistanceType AttackDistType { get { return attackDistType_; } }
		internal float StuckTimeCnt { get { return stuckTimeCnt_; } set { stuckTimeCnt_ = value; } }
		//Override'y uniemozliwajace bossowi bycie atakowanym i atakowanie wlasne
		internal override bool IsSteerable() { return GetGameplayState() == GameplayStates.Default; }
		protected override bool IsUsingPotentialAi() { return true; }
		/// <summary>
		/// The body itself is excluded from targeting and weapon handling; phase progress is read
		/// from the parts' life points and, in IsHurtEnough, from LifePoints.
		/// </summary>
		internal override bool IsValidAsTarget(WeaponOwner source) { return false; }
		internal override bool IsEnabledForWeapons() { return false; }
		internal override bool CanAttack() { return false; }
		internal override bool CanBeAttacked() { return false; }
		public override bool ShouldDisplayLabel { get { return false; } }
		internal override bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage) { return false; }

		protected override AiUserComponent CreateAiUserInstance() { return new AiUserBoss(this); }
		#endregion

		//Zebranie w zmiennych informacji co stanie na odpowiednie pozycje (potencjalnie czasowe).
		internal void InitTimers(float legStuckTime, float legHpTrigger,
								float headStuckTime, float headHpTrigger,
								float attackDelay)
		{
			legStuckTime_ = legStuckTime;
			legHpTrigger_ = legHpTrigger;
			headStuckTime_ = headStuckTime;
			headHpTrigger_ = headHpTrigger;
			attackDelay_ = attackDelay;

			// Registers OnIntervalAttack as a continuous action timed by attackDelay_, which
			// drives the periodic attack attempts.
			IntervalActionsMgr.RegisterContinuousAction(attackDelay_, 0.5f, OnIntervalAttack, null);
		}

		//Aby FSM znajdujące sie w tej klasie mogło z nich korzystać.
		internal bool IsStuck() { return stuckTimeCnt_ >= 0f; }
		/// <summary>
		/// Starts the stuck window and snapshots the attacking leg's life fraction; it needs
		/// currentAttackingLeg_ set, as AttackAtPoint does just before the call.
		/// </summary>
		internal void SetLegStuck() { stuckTimeCnt_ = legStuckTime_; currentDamageCnt_ = currentAttackingLeg_.LifePoints.Value01; }
		/// <summary>
		/// Head stuck uses the boss's own life fraction as its baseline, which IsHurtEnough
		/// compares against in phase two.
		/// </summary>
		internal void SetHeadStuck() { stuckTimeCnt_ = headStuckTime_; currentDamageCnt_ = LifePoints.Value01; }

		/// <summary>
		/// True only when the outer FSM is in phase one or two and that phase's working FSM is
		/// idle, so a new attack never starts mid-sequence; false before InitializeLate creates the
		/// FSM.
		/// </summary>
		internal bool CanPerformAction()
		{
			//Pierwszy etap, czy mozna wykonac akcje w czasie.
			if (fsm_ == null) return false;
			if (fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne>())
			{
				BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne bsAnxFsm = fsm_.GetCurrentState() as BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne;
				BossAntQueenWorkingPhaseOneFsm bsWork1Fsm = bsAnxFsm.GetWorkingFsm();
				if (bsWork1Fsm.IsInState<BossAntQueenWorkingPhaseOneFsm.BSAntQueenPhaseOneIdle>())
					return true;
			}

			//Drugi etap, czy mozna wykonac akcje w czasie.
			if (fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo>())
			{
				BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo bsAnxFsm = fsm_.GetCurrentState() as BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo;
				BossAntQueenWorkingPhaseTwoFsm bsWork2Fsm = bsAnxFsm.GetWorkingFsm();
				if (bsWork2Fsm.IsInState<BossAntQueenWorkingPhaseTwoFsm.BSAntQueenPhaseTwoIdle>())
					return true;
			}

			return false;
		}

		/// <summary>
		/// True when the head exists and has a primary slot with an active weapon; callers check
		/// this before reaching into the head weapon.
		/// </summary>
		internal bool CanAttackWithHead()
		{
			if (head_ == null) return false;

			WeaponSlot slot = head_.WeaponSlotPrimary;
			if (slot == null) return false;

			Weapon weapon = slot.GetActiveWeapon();
			if (weapon == null) return false;

			return true;
		}

		//Ustalenie ile raz czas ataku bronia NA parta w radiusie gracza ma byc
		internal void OnIntervalAttack(IntervalActionEventArgs e)
		{
			// Each tick stops shooting first and restarts only if an action is allowed and both a
			// ranged slot and a target exist, so in phase two the part and head weapons stop
			// unless the conditions still hold.
			UpdateBestWeapon();
			OnInputActionStopShooting();

			if (CanPerformAction() && bestRangeWeaponSlot_ != null && bestTarget_ != null)
			{
				bestRangeWeaponSlot_.GetActiveWeapon().ShootingTargetPosition = bestTarget_.GameObject.Position;
				OnInputActionStartShooting();
			}
		}

		/// <summary>
		/// Phase one hands off to AttackAtPoint; phase two chooses between the head and the ranged
		/// parts by distance.
		/// </summary>
		protected override void OnInputActionStartShooting()
		{
			//Atakuj w pierwszym etapie.
			if (fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne>()) { AttackAtPoint(); }

			//Atak w drugim etapie.
			if (fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo>())
			{
				// Example: head weapon DamageRange 10 and target 12 from the head attack point
				// sends the attack to the parts; at 8 with a head weapon, the head moves to the
				// attack point and fires.
				float distToTarget = Vector3.Distance(bestTarget_.GameObject.Position, headAttackPoint_);

				if (!CanAttackWithHead() || distToTarget > head_.WeaponSlotPrimary.GetActiveWeapon().Pattern.DamageRange)
				{
					//Określenie, czy najlepszy cel jest wystarczajaco blisko bossa.
					float dist = Vector3.Distance(bestTarget_.GameObject.Position, GameObject.Position);

					//Zaczynanie strzelania.
					foreach (BossPart part in BossParts)
					{
						// Each part fires only if the target is within its weapon's range measured
						// from the boss's position, not from the part.
						if (dist <= part.WeaponSlotPrimary.GetActiveWeapon().Pattern.DamageRange)
						{
							part.WeaponSlotPrimary.GetActiveWeapon().ShootingTargetPosition = bestTarget_.GameObject.Position;
							part.StartShooting();
						}
					}
				}
				else
				{
					// UpdateHeadPosition keeps the head on this point for as long as the weapon is
					// shooting.
					head_.SetPhysicsPosition(headAttackPoint_);
					head_.WeaponSlotPrimary.GetActiveWeapon().ShootingTargetPosition = bestTarget_.GameObject.Position;
					head_.WeaponSlotPrimary.GetActiveWeapon().StartShooting();
				}
			}
		}

		/// <summary>
		/// Only phase two stops here; phase-one leg weapons are stopped by HideLeg when the leg
		/// retracts.
		/// </summary>
		protected override void OnInputActionStopShooting()
		{
			//Zakończ ogień w drugim etapie.
			if (fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo>())
			{
				foreach (BossPart part in BossParts)
				{
					part.StopShooting();
				}

				head_.WeaponSlotPrimary.GetActiveWeapon().StopShooting();
			}
		}

		/// <summary>
		/// Creates the animation FSM, which starts in phase one, and resolves the joints and level
		/// markers; OnUpdate does nothing until fsm_ exists.
		/// </summary>
		protected override void InitializeLate()
		{
			base.InitializeLate();

			AnimationsEnabled = true;
			AnimationHelpers.ClearAllAnimationsWeights(GameObject.SpatialObject);

			//Zainicjalizowanie FSM, które odpowiada za animowanie bosa.
			fsm_ = new BossAntQueenAnimationsFsm(this);
			stuckTimeCnt_ = -1f;

			//<JOINTS>
			//Uzyskanie jointsow od potworka.
			headJoint_ = GameObject.RiggedObject.Joints.FindByName(HEAD_JOINT_NAME);
			// Each joint is looked up by name on the rig; a missing rotation joint makes
			// UpdateBossRotation return at once.
			leftLegJoint_ = GameObject.RiggedObject.Joints.FindByName(LEFT_LEG_JOINT_NAME);
			rightLegJoint_ = GameObject.RiggedObject.Joints.FindByName(RIGHT_LEG_JOINT_NAME);
			rotationJoint_ = GameObject.RiggedObject.Joints.FindByName(ROTATION_JOINT_NAME);

			//Uzyskanie charakteru poziomu. Znajduja sie tu trzy z odpowiednia nazwa, czesc z nich moze byc nullami.
			List<SpawnPoint> spawneras = LevelMgr.FindAllSpawnPointsByType(SpawnPoint.SpawnerType.BossAttack);
			// Only the first BossAttack spawn point is used, and the value is replaced by the head
			// joint position on the first update.
			if (spawneras.Count > 0) headAttackPoint_ = spawneras[0].GameObject.Position;
			// The object named spawner_2 marks the left side and spawner_1 the right; either may
			// be absent, leaving that side at the origin.
			GameObject leftSide = GameWorld.GameObjects.TryGetNamedItem("spawner_2");
			if (leftSide != null) leftLevelSide_ = leftSide.Position;
			GameObject rightSide = GameWorld.GameObjects.TryGetNamedItem("spawner_1");
			if (rightSide != null) rightLevelSide_ = rightSide.Position;
		}

		/// <summary>
		/// Skips all logic once the boss is dying or dead; otherwise it steps the FSM and then
		/// applies part pausing and death handling for the state the FSM is in after that step.
		/// </summary>
		protected override void OnUpdate(UpdateEventArgs e)
		{
			base.OnUpdate(e);

			if (IsDyingOrDead) return;
			if (fsm_ == null) return;

			//Update fsm.
			fsm_.OnUpdate(e);

			//Unpause parts only in phase two.
			foreach (BossPart part in BossParts)
			{
				// Parts are paused in every state except phase two, so they stay inactive in phase
				// one, the transition and death.
				if (fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo>())
					part.SetGameplayState(GameplayStates.Default);
				else part.SetGameplayState(GameplayStates.Paused);
			}

			//Obsluga boss dying i dead.
			if (fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenDead>())
			{
				// In the Dead state the body takes twice its maximum life, so the damage exceeds
				// whatever remains; for example, a maximum of 500 gives 1000.
				DoDamageFromNowhere(LifePoints.MaxValue * 2f);
			}
			else
			{
				// Outside the Dead state the boss is forced back to the Default gameplay state on
				// every update.
				SetGameplayState(GameplayStates.Default);
			}

			// Keeps the head attack point following the animated head joint.
			headAttackPoint_ = headJoint_.WorldPosition;
		}

		/// <summary>
		/// Turns the boss toward what it should face; it is skipped while stuck so rotation never
		/// drags a pinned leg or head.
		/// </summary>
		internal void UpdateBossRotation()
		{
			if (rotationJoint_ == null) return;
			if (IsStuck()) return;

			Vector3 nextFacingDirection = Vector3.Zero;
			// During a phase-one attack sequence the boss keeps facing the point it attacked;
			// otherwise it faces the best target, or the position
			// LevelMgr.CalculatePosBetweenPlayers returns when there is none.
			if ((fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne>()) && !(fsm_.GetState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne>().
									GetWorkingFsm().IsInState<BossAntQueenWorkingPhaseOneFsm.BSAntQueenPhaseOneIdle>()))
			{
				nextFacingDirection = pointToRotateOnStuck_ - GameObject.Position;
			}
			else
			{
				if (BestTarget != null)
				{
					nextFacingDirection = BestTarget.GameObject.Position - GameObject.Position;
				}
				else
				{
					nextFacingDirection = LevelMgr.CalculatePosBetweenPlayers() - GameObject.Position;
				}
			}

			nextFacingDirection.Normalize();

			// Body yaw follows the facing direction, while the parts and head take the yaw of the
			// vector from the boss to the head joint, so they point where the animated head
			// points.
			if (USES_GLOBAL_OBJECT_ROTATION)
			{
				YawPitchRoll nextFacingDirYaw = YawPitchRoll.FromForward(nextFacingDirection);

				SetInputYaw(nextFacingDirYaw.Yaw);

				Vector3 headDir = headJoint_.WorldPosition - GameObject.Position;
				YawPitchRoll headYaw = YawPitchRoll.FromForward(headDir);
				foreach (BossPart part in BossParts)
					part.SetInputYaw(headYaw.Yaw);

				head_.SetInputYaw(headYaw.Yaw);
			}
			else
			{
				// This branch rotates only the rotation joint by the yaw difference between the
				// target direction and the current orientation, with pitch and roll zeroed; a
				// current yaw of 0.5 and a target yaw of 1.2 give a joint yaw of 0.7.
				YawPitchRoll currentYawPR = YawPitchRoll.FromMatrix(GameObject.Orientation);
				currentYawPR.Pitch = 0f;
				currentYawPR.Roll = 0f;

				YawPitchRoll nextFacingDirYaw = YawPitchRoll.FromForward(nextFacingDirection);
				nextFacingDirYaw.Pitch = 0f;
				nextFacingDirYaw.Roll = 0f;

				rotationJoint_.Orientation = Matrix3.FromYawPitchRoll(nextFacingDirYaw - currentYawPR);
			}
		}

		/// <summary>
		/// Starts a phase-one leg attack by choosing the leg, the distance band and the stuck
		/// window. Setting currentAttackingLeg_ is what moves the working FSM from idle to leg
		/// attack; the method returns early while stuck or while a leg is already attacking.
		/// </summary>
		internal void AttackAtPoint()
		{
			//Sejf.
			if (fsm_ == null) return;
			if (!fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne>()) return;
			if (IsStuck()) return;
			if (currentAttackingLeg_ != null) return;

			Vector3 pointToAttackAt = bestTarget_.GameObject.Position;
			// The target is flattened to ground height before both the side comparison and the
			// distance comparison.
			pointToAttackAt.Y = 0f;

			if (!leftLeg_.IsDyingOrDead && !rightLeg_.IsDyingOrDead)
			{
				float distToLeft = Vector3.Distance(pointToAttackAt, leftLevelSide_);
				float distToRight = Vector3.Distance(pointToAttackAt, rightLevelSide_);
				// The leg on the side whose level marker is nearer the target attacks; a tie goes
				// to the right leg.
				if (distToLeft < distToRight)
				{
					currentAttackingLeg_ = leftLeg_;
					LastLeg = LastLegUsed.Left;
				}
				else
				{
					currentAttackingLeg_ = rightLeg_;
					LastLeg = LastLegUsed.Right;
				}
			}
			else if (leftLeg_.IsDyingOrDead)
			{
				// With one leg dead, the surviving leg attacks whichever side the target is on.
				LastLeg = LastLegUsed.Right;
				currentAttackingLeg_ = rightLeg_;
			}
			else if (rightLeg_.IsDyingOrDead)
			{
				currentAttackingLeg_ = leftLeg_;
				LastLeg = LastLegUsed.Left;
			}

			// Distance runs from the boss's full position to the flattened point. For example, 40
			// falls in (35, 50] and gives Far, which selects the high attack animations; 20 gives
			// Near. Beyond 50 the chosen leg is cleared and no attack starts.
			float dist = Vector3.Distance(GameObject.Position, pointToAttackAt);
			if (dist > farDistance_)
			{
				currentAttackingLeg_ = null;
				return;
			}
			else if (dist > midDistance_) attackDistType_ = AttackDistanceType.Far;
			else if (dist > closeDistance_) attackDistType_ = AttackDistanceType.Mid;
			else attackDistType_ = AttackDistanceType.Near;

			// A leg without a slot or weapon cancels the attack before the stuck window starts, so
			// the FSM stays idle.
			if (currentAttackingLeg_.WeaponSlotPrimary == null ||
			   currentAttackingLeg_.WeaponSlotPrimary.GetActiveWeapon() == null)
			{
				Console.WriteLine("ERROR: No slot or weapon");
				currentAttackingLeg_ = null;
				return;
			}

			// The facing point and stuck timer are set only after every check has passed.
			pointToRotateOnStuck_ = pointToAttackAt;
			SetLegStuck();
		}

		/// <summary>
		/// Called by the leg-attack state after ANIMATION_ATTACK_DELAY: it snaps the leg part to
		/// the ground under its joint and starts the leg weapon.
		/// </summary>
		internal void CommenceAttack()
		{
			//Wykonaj atak.
			CorrectLegPositionOnStuck();
			currentAttackingLeg_.WeaponSlotPrimary.GetActiveWeapon().StartShooting();
		}

		/// <summary>
		/// In phase one this keeps the idle legs and the head on the boss's position, and leaves
		/// the attacking leg where CorrectLegPositionOnStuck places it.
		/// </summary>
		internal void UpdateLegPosition()
		{
			if (!fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne>()) return;

			//Sprawdz, czy nogi zostaly poprawnie zainicjalizowane.
			if (leftLeg_ == null || leftLegJoint_ == null) return;
			if (rightLeg_ == null || rightLegJoint_ == null) return;
			if (head_ == null) return;

			if (leftLeg_ != currentAttackingLeg_) leftLeg_.SetPhysicsPosition(GameObject.Position);
			if (rightLeg_ != currentAttackingLeg_) rightLeg_.SetPhysicsPosition(GameObject.Position);

			head_.SetPhysicsPosition(GameObject.Position);
		}

		/// <summary>
		/// Moves the last-used leg part to its ground joint's world position at floor height, so
		/// the destroyable part sits under the animated foot; the stuck state reapplies this on
		/// every update.
		/// </summary>
		internal void CorrectLegPositionOnStuck()
		{
			if (LastLeg == LastLegUsed.Left)
			{
				Vector3 pointOfStuck = leftLegJoint_.WorldPosition;
				pointOfStuck.Y = LevelMgr.FloorLevel;
				leftLeg_.SetPhysicsPosition(pointOfStuck);
			}
			else if (LastLeg == LastLegUsed.Right)
			{
				Vector3 pointOfStuck = rightLegJoint_.WorldPosition;
				pointOfStuck.Y = LevelMgr.FloorLevel;
				rightLeg_.SetPhysicsPosition(pointOfStuck);
			}
		}

		/// <summary>
		/// Phase two only: all parts follow the head joint, and the head part is placed in one of
		/// three ways. When stuck, it sits at the attack point and is destroyable. When shooting,
		/// it sits at the attack point but is not destroyable. Otherwise it returns to the boss and
		/// is not destroyable, so the head can only be destroyed during the stuck window.
		/// </summary>
		internal void UpdateHeadPosition()
		{
			if (!fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo>()) return;

			foreach (BossPart part in BossParts) part.GameObject.Position = headJoint_.WorldPosition;

			if (IsStuck())
			{
				head_.SetPhysicsPosition(headAttackPoint_);
				head_.CanBeDestroyed = true;
			}
			else if (CanAttackWithHead() && head_.WeaponSlotPrimary.GetActiveWeapon().IsShooting)
			{
				head_.SetPhysicsPosition(headAttackPoint_);
				head_.CanBeDestroyed = false;
			}
			else
			{
				head_.SetPhysicsPosition(GameObject.Position);
				head_.CanBeDestroyed = false;
			}
		}

		//Schowanie nogi.
		internal void HideLeg()
		{
			// Ends a leg attack by clearing the stuck counter, stopping the leg weapon, making the
			// leg indestructible again and clearing the attacking leg, which lets the next attack
			// start; it does nothing when no leg is attacking.
			if (currentAttackingLeg_ == null) return;

			stuckTimeCnt_ = -1f;
			currentAttackingLeg_.WeaponSlotPrimary.GetActiveWeapon().StopShooting();
			currentAttackingLeg_.CanBeDestroyed = false;
			currentAttackingLeg_ = null;
		}

		/// <summary>
		/// False while the legs are not yet created; true only when both are dying or dead, which
		/// is the trigger for phase two.
		/// </summary>
		internal bool BothLegsDead()
		{
			if (leftLeg_ == null || rightLeg_ == null) return false;
			if (leftLeg_.IsDyingOrDead && rightLeg_.IsDyingOrDead) return true;
			return false;
		}

		internal bool OneLegDead()
		{
			if (leftLeg_ == null || rightLeg_ == null) return false;
			if (leftLeg_.IsDyingOrDead || rightLeg_.IsDyingOrDead) return true;
			return false;
		}

		/// <summary>
		/// Measures the life fraction lost since the stuck snapshot. With a leg snapshot of 0.8 and
		/// legHpTrigger_ 0.1, this returns true once the leg drops to 0.7 or lower, and the leg
		/// retracts early. In phase two the same test uses the boss's LifePoints against
		/// headHpTrigger_.
		/// </summary>
		internal bool IsHurtEnough()
		{
			//Jeżeli aktualnie stoimy, dostaliśmy wystarczająco. Tylko kiedy się upewnić w stanie co jest aktualnie zaatakowane?...
			bool ret = false;

			if(fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseOne>() && currentAttackingLeg_ != null
				&& currentDamageCnt_ - currentAttackingLeg_.LifePoints.Value01 >= legHpTrigger_) ret = true;

			if(fsm_.IsInState<BossAntQueenAnimationsFsm.BossStateAntQueenPhaseTwo>()
				&& currentDamageCnt_ - LifePoints.Value01 >= headHpTrigger_) ret = true;

			return ret;
		}

		/// <summary>
		/// Counts active zombie NPCs and stops once EnemyLimit is reached; otherwise it picks one
		/// random spawner and spawns a random number of each distinct enemy pattern found in all
		/// wave groups there.
		/// </summary>
		internal void SpawnWave()
		{
			int zombieCnt = 0;
			List<NPCController> npcs = LevelMgr.GetAllNpcs();
			foreach (NPCController npc in npcs)
			{
				if (npc.GetGameplayState() != GameplayStates.Default)
					continue; //skip inactive enemies
				if (npc.IsZombie) { zombieCnt++; }
			}

			if (zombieCnt >= EnemyLimit) return;

			List<EnemySpawner> allSpawners = LevelMgr.GetAllSpawners();
			// All patterns of one wave spawn at this single randomly chosen spawner.
			int rndSpawner = RndManager.GetRandomInt(RndManager.GenType.Common, 0, allSpawners.Count - 1);

			Dictionary<string, int> spawnedWaveEnemy = new Dictionary<string, int>();

			foreach (WavesGroup group in LevelMgr.EnemiesMgr.Groups)
			{
				foreach (SingleWave wav in group.Waves)
				{
					foreach (WaveEntry entry in wav.WaveEntries)
					{
						// Only the first occurrence of a pattern name gets a count. For example,
						// entries A, B, A give two spawn calls, each with a count drawn between 0
						// and SingleEnemySpawnLimit.
						if (!spawnedWaveEnemy.ContainsKey(entry.PatternName))
						{
							spawnedWaveEnemy.Add(entry.PatternName, RndManager.GetRandomInt(RndManager.GenType.Common, 0, SingleEnemySpawnLimit));
						}
					}
				}
			}

			foreach (KeyValuePair<string, int> enemy in spawnedWaveEnemy)
			{
				ReusableObjectsManager.SpawnEnemiesOnDemand(LevelMgr, allSpawners[rndSpawner], enemy.Value, enemy.Key);
			}
		}


		/// <summary>
		/// Creates both leg parts from the same pattern with different object names; this must run
		/// before AttackAtPoint and OnDrawHelper, which dereference the legs.
		/// </summary>
		internal void InitLegs()
		{
			leftLeg_ = BossDestroyablePart.InitBossDestroyablePart(GameWorld, "BossAntQueenPhysicalPart", "BossAntQueenLeftLeg_GO", false);
			rightLeg_ = BossDestroyablePart.InitBossDestroyablePart(GameWorld, "BossAntQueenPhysicalPart", "BossAntQueenRightLeg_GO", false);
		}

		/// <summary>
		/// Creates the head part that phase two moves, fires from and needs dead to end the fight.
		/// </summary>
		internal void InitHead()
		{
			head_ = BossDestroyablePart.InitBossDestroyablePart(GameWorld, "BossAntQueenHead", "BossAntQueenHead_GO", false);
		}


		/// <summary>
		/// Validates the arguments and the boss pattern, returning null on any failure, then puts a
		/// renderer, a collider, this component and an fx binder into a new GameObject and adds it
		/// to the world.
		/// </summary>
		public static BossAntQueen InitBossAntQueen(GameWorld gameWorld, string patternName, string gameObjectName)
		{
			if (string.IsNullOrEmpty(patternName)) return null;
			if (string.IsNullOrEmpty(gameObjectName)) return null;
			if (gameWorld == null) return null;

			PBoss pActor = GameModel.GetCharacterPattern(patternName, false) as PBoss;
			if (pActor == null)
			{
				Console.WriteLine("ERROR - NO PATTERN: " + patternName);
				return null;
			}

			BossAntQueen actorClass = new BossAntQueen();

			RiggedMeshRenderer renderer = new RiggedMeshRenderer(actorClass.ModelName);
			Helpers.EnableShadowsForRenderer(renderer);

			// The collider detects overlaps but has no physical response; it sits in the enemies
			// category against NPC targets, with a radius scaled from the pattern's rigid-body
			// radius.
			CylinderCollider collider = new CylinderCollider();
			collider.CollisionDetection = true;
			collider.CollisionResponse = false;
			collider.CollisionCategory = ZPPhysicsCategories.ENEMIES;
			collider.CollisionMask = ZPPhysicsCategories.NPC_TARGETS;
			collider.Radius = GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * pActor.RigidBodyRadius;
			collider.Height = 2.0f;
			collider.Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;

			FxBinder fxBinder = new FxBinder();

			Component[] components = new Component[] { renderer, collider, actorClass, fxBinder };

			GameObject gameObject = new GameObject(gameObjectName, components);
			gameWorld.GameObjects.Add(gameObject);

			actorClass.IsZombie = true;
			actorClass.PatternName = pActor.PatternName;
			return actorClass;
		}

		/// <summary>
		/// Debug view marks the left leg with a red sphere and the right leg with a green one, both
		/// of radius 5.
		/// </summary>
		protected override void OnDrawHelper(DebugDrawEventArgs e)
		{
			base.OnDrawHelper(e);

			//Pozycje nóg.
			e.DebugDrawer.DrawSphere(new Sphere(leftLeg_.GameObject.Position, 5f), 8, 8, new Color3(1f, 0f, 0f));
			e.DebugDrawer.DrawSphere(new Sphere(rightLeg_.GameObject.Position, 5f), 8, 8, new Color3(0f, 1f, 0f));
		}

		public enum LastLegUsed
		{
			Left,
			Right
		}

		public enum AttackDistanceType
		{
			Near,
			Mid,
			Far,
		}

		#region Klasy FSM
		/// <summary>
		/// The outer FSM moves forward through phase one, transition, phase two, dying and dead;
		/// each phase state owns a working FSM that sequences the attacks inside it.
		/// </summary>
		public class BossAntQueenAnimationsFsm : BossAnimationsFsm
		{
			public BossAntQueenAnimationsFsm(BossAntQueen bossInstance)
			{
				AddState(new BossStateAntQueenPhaseOne(bossInstance));
				AddState(new BossStateAntQueenPhaseOneToTwo(bossInstance));
				AddState(new BossStateAntQueenPhaseTwo(bossInstance));
				AddState(new BossStateAntQueenDying(bossInstance));
				AddState(new BossStateAntQueenDead(bossInstance));

				PrepareConnections();

				SetState<BossStateAntQueenPhaseOne>(); //Initial state.
			}

			#region State definitions
			////////////////////////////
			// STATE: BossStateAntQueenPhaseOne
			public class BossStateAntQueenPhaseOne : BossState
			{
				//Dodatkowe zmienne.
				private BossAntQueenWorkingPhaseOneFsm workingFsm_;
				public BossAntQueenWorkingPhaseOneFsm GetWorkingFsm() { return workingFsm_; }
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }

				public BossStateAntQueenPhaseOne(BossAntQueen bossInstance) : base(bossInstance, "idle")
				{
					// Leaves phase one only when both legs are dying or dead.
					AddTransition<BossStateAntQueenPhaseOneToTwo>(new FsmTransition(
						new TransitionCondition(delegate
						{
							//Przejście do FSM'a bossa w drugim etapie.
							return bossInstance.BothLegsDead();
						})));

					//Instancja, która wyjasnia jak zachodzi logika missle.
					workingFsm_ = new BossAntQueenWorkingPhaseOneFsm(bossInstance);
				}

				//Metoda ktora zachodzi podczas update.
				internal override void OnUpdate(UpdateEventArgs e)
				{
					//Base update.
					base.OnUpdate(e);

					// The per-update order is: the working FSM steps, the stuck timer counts down,
					// the leg retracts if time ran out or enough damage landed, then positions and
					// rotation follow.
					if (workingFsm_ != null) {
						workingFsm_.OnUpdate(e);
					}

					// HideLeg below runs on every update while not stuck; it returns at once when
					// no leg is attacking.
					BossAntQueen bossIns = GetBossInstance();
					if (bossIns == null) return;

					//Aktualizacja odliczania do konca stuna.
					if (bossIns.IsStuck())
					{
						// With legStuckTime_ at 2, about 120 updates of 1/60 s bring the counter
						// below zero and end the stuck window.
						bossIns.StuckTimeCnt -= e.TimeStep;
					}

					//Schowaj nogę, jeżeli minie wymagany czas albo jeżeli otrzyma się wymaganą liczbę obrażeń.
					if (!bossIns.IsStuck() || bossIns.IsHurtEnough())
						bossIns.HideLeg();

					//Aktualizacja pozycji nóg.
					bossIns.UpdateLegPosition();

					//update scierania glowa na miejscu
					bossIns.UpdateBossRotation();
				}

				internal override void OnEnter()
				{
					base.OnEnter();
					// The working FSM is reset to idle on every entry to phase one.
					workingFsm_.SetState<BossAntQueenWorkingPhaseOneFsm.BSAntQueenPhaseOneIdle>();
				}
			}

			////////////////////////////
			// STATE: BossStateAntQueenPhaseOneToTwo
			public class BossStateAntQueenPhaseOneToTwo : BossState
			{
				public BossStateAntQueenPhaseOneToTwo(BossAntQueen bossInstance) : base(bossInstance, "awake")
				{
					// Stays in the transition for the length of its animation, or moves on at once
					// if the animation is missing.
					AddTransition<BossStateAntQueenPhaseTwo>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}
			}

			////////////////////////////
			// STATE: BossStateAntQueenPhaseTwo
			public class BossStateAntQueenPhaseTwo : BossState
			{
				//Dodatkowe zmienne.
				private BossAntQueenWorkingPhaseTwoFsm workingFsm_;
				public BossAntQueenWorkingPhaseTwoFsm GetWorkingFsm() { return workingFsm_; }
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }

				public BossStateAntQueenPhaseTwo(BossAntQueen bossInstance) : base(bossInstance, "idle")
				{
					// Moves to dying as soon as the head part is dying or dead.
					AddTransition<BossStateAntQueenDying>(new FsmTransition(
						new TransitionCondition(delegate
						{
							//Przejście do umierania bossa.
							return bossInstance.CanDie();
						})));

					//Instancja, która wyjasnia jak zachodzi logika missle.
					workingFsm_ = new BossAntQueenWorkingPhaseTwoFsm(bossInstance);
				}

				//Metoda ktora zachodzi podczas update.
				internal override void OnUpdate(UpdateEventArgs e)
				{
					//Base update.
					base.OnUpdate(e);

					if (workingFsm_ != null) {
						workingFsm_.OnUpdate(e);
					}

					BossAntQueen bossIns = GetBossInstance();
					if (bossIns == null) return;

					//Aktualizacja odliczania do konca stuna.
					if (bossIns.IsStuck())
					{
						// Phase two retracts nothing when the counter expires; the head-stuck
						// state reads it to decide when to leave.
						bossIns.StuckTimeCnt -= e.TimeStep;
					}

					//Aktualizacja pozycji gowy i wszystkich partow.
					bossIns.UpdateHeadPosition();

					//update scierania glowa na miejscu
					bossIns.UpdateBossRotation();
				}

				internal override void OnEnter()
				{
					// Resets the working FSM and clears any stuck counter left from phase one
					// before the base entry runs.
					workingFsm_.SetState<BossAntQueenWorkingPhaseTwoFsm.BSAntQueenPhaseTwoIdle>();
					GetBossInstance().StuckTimeCnt = -1f;
					base.OnEnter();
				}
			}

			////////////////////////////
			// STATE: BossStateAntQueenDying
			public class BossStateAntQueenDying : BossState
			{
				public BossStateAntQueenDying(BossAntQueen bossInstance) : base(bossInstance, "death")
				{
					// Dying lasts as long as the death animation; Dead then triggers the final
					// damage in BossAntQueen.OnUpdate.
					AddTransition<BossStateAntQueenDead>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}
			}

			////////////////////////////
			// STATE: BossStateAntQueenDead
			public class BossStateAntQueenDead : BossState
			{
				/// <summary>
				/// Dead has no animation; it only marks the state that OnUpdate checks.
				/// </summary>
				public BossStateAntQueenDead(BossAntQueen bossInstance) : base(bossInstance, null)
				{
				}
			}
			#endregion
		}

		//////////////////////////////
		// CLASS: BossAntQueenWorkingPhaseOneFsm
		public class BossAntQueenWorkingPhaseOneFsm : BossAnimationsFsm
		{
			/// <summary>
			/// Phase-one sequence: idle, attack, stuck, then either hurt (retract and spawn) or leg
			/// dead, and both return to idle. No initial state is set here;
			/// BossStateAntQueenPhaseOne.OnEnter selects idle.
			/// </summary>
			public BossAntQueenWorkingPhaseOneFsm(BossAntQueen bossInstance)
			{
				AddState(new BSAntQueenPhaseOneIdle(bossInstance));
				AddState(new BSAntQueenPhaseOneLegAttack(bossInstance));
				AddState(new BSAntQueenPhaseOneLegStuck(bossInstance));
				AddState(new BSAntQueenPhaseOneLegHurt(bossInstance));
				AddState(new BSAntQueenPhaseOneLegDead(bossInstance));
				PrepareConnections();
			}

			#region State definitions
			////////////////////////////
			// STATE: BSAntQueenPhaseOneIdle
			public class BSAntQueenPhaseOneIdle : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseOneIdle(BossAntQueen bossInstance) : base(bossInstance, "idle")
				{
					AddTransition<BSAntQueenPhaseOneLegAttack>(new FsmTransition(
						new TransitionCondition(delegate
						{
							// Leaves idle as soon as AttackAtPoint has chosen an attacking leg.
							return bossInstance.CurrentAttackingLeg != null;
						})));
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseOneLegAttack
			public class BSAntQueenPhaseOneLegAttack : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				/// <summary>
				/// Countdown to the moment the leg weapon fires; negative means it has already
				/// fired or has not started.
				/// </summary>
				private float animCnt_ = -1f;

				public BSAntQueenPhaseOneLegAttack(BossAntQueen bossInstance) : base(bossInstance,
					bossInstance.LastLeg == LastLegUsed.Right ? "rh_attack_high" : "lh_attack_high")
				{
					animBlender_ = bossInstance_.GameObject.RiggedMeshRenderer.AnimationBlender;

					// The delay value is taken from the animation found at construction, chosen by
					// LastLeg at that time, not from the one OnEnter later selects.
					AddTransition<BSAntQueenPhaseOneLegStuck>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}
				internal override void OnEnter()
				{
					//Zmiana typu animacji w zaleznosci od dystansu.
					switch (GetBossInstance().AttackDistType)
					{
						// Near and Mid share the medium animation; only Far uses the high one.
						case AttackDistanceType.Near:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_med" : "lh_attack_med", bossInstance_.GameObject, true);
							break;
						case AttackDistanceType.Mid:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_med" : "lh_attack_med", bossInstance_.GameObject, true);
							break;
						case AttackDistanceType.Far:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_high" : "lh_attack_high", bossInstance_.GameObject, true);
							break;
					}
					base.OnEnter();

					//Animacja atakuje po sekundzie, kiedy to na odpowiedniej pozycji ma sie pojawic missla.
					animCnt_ = ANIMATION_ATTACK_DELAY;
				}

				internal override void OnUpdate(UpdateEventArgs e)
				{
					//Base update.
					base.OnUpdate(e);

					//Sprawdzenie, czy ataku ma juz miec miejsce.
					if (animCnt_ >= 0)
					{
						// Fires once per entry: after the count crosses zero it stays negative
						// until OnEnter sets it again.
						animCnt_ -= e.TimeStep;
						if (animCnt_ < 0) GetBossInstance().CommenceAttack();
					}
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseOneLegStuck
			public class BSAntQueenPhaseOneLegStuck : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseOneLegStuck(BossAntQueen bossInstance) : base(bossInstance,
					bossInstance.LastLeg == LastLegUsed.Right ? "rh_attack_high_trapped" : "lh_attack_high_trapped")
				{
					animBlender_ = bossInstance_.GameObject.RiggedMeshRenderer.AnimationBlender;

					// Takes the leg-dead path when either leg has died and its break animation has
					// not played yet.
					AddTransition<BSAntQueenPhaseOneLegDead>(new FsmTransition(
						new TransitionCondition(delegate
						{
							//Przejście, które zawiera zakończenie oraz animacje śmierci.
							return (bossInstance.RightLeg.IsDyingOrDead && !bossInstance.RightLegDeathAnimated)
									|| (bossInstance.LeftLeg.IsDyingOrDead && !bossInstance.LeftLegDeathAnimated);
						})));

					// Otherwise retracts once damage reaches the trigger or the stuck time has run
					// out.
					AddTransition<BSAntQueenPhaseOneLegHurt>(new FsmTransition(
						new TransitionCondition(delegate
						{
							//Przejście, które zawiera zakończoną animację bólu oraz przycisnięcia nogi.
							return bossInstance.IsHurtEnough() || !bossInstance.IsStuck();
						})));
				}

				internal override void OnUpdate(UpdateEventArgs e)
				{
					base.OnUpdate(e);

					// Keeps the destroyable leg part on the animated foot during the stuck
					// animation.
					GetBossInstance().CorrectLegPositionOnStuck();
				}

				/// <summary>
				/// The attacking leg can be destroyed only while stuck; HideLeg turns this back
				/// off.
				/// </summary>
				internal override void OnEnter()
				{
					//Ustaw, że nogę można zniszczyc.
					if (GetBossInstance().CurrentAttackingLeg != null) GetBossInstance().CurrentAttackingLeg.CanBeDestroyed = true;

					//Zmiana animacji w zaleznosci od dystansu (wlasciwie prawie identyczny kod do Attack()).
					switch (GetBossInstance().AttackDistType)
					{
						case AttackDistanceType.Near:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_med_trapped" : "lh_attack_med_trapped", bossInstance_.GameObject, true);
							break;
						case AttackDistanceType.Mid:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_med_trapped" : "lh_attack_med_trapped", bossInstance_.GameObject, true);
							break;
						case AttackDistanceType.Far:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_high_trapped" : "lh_attack_high_trapped", bossInstance_.GameObject, true);
							break;
					}
					base.OnEnter();
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseOneLegHurt
			public class BSAntQueenPhaseOneLegHurt : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseOneLegHurt(BossAntQueen bossInstance) : base(bossInstance,
					bossInstance.LastLeg == LastLegUsed.Right ? "rh_attack_high_relese" : "lh_attack_high_relese")
				{
					animBlender_ = bossInstance_.GameObject.RiggedMeshRenderer.AnimationBlender;
					AddTransition<BSAntQueenPhaseOneIdle>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}

				internal override void OnEnter()
				{
					// Every retraction after a stuck window spawns a wave before the release
					// animation starts.
					GetBossInstance().SpawnWave();

					//Zmiana animacji w zaleznosci od dystansu (wlasciwie prawie identyczny kod do Attack()).
					switch (GetBossInstance().AttackDistType)
					{
						case AttackDistanceType.Near:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_med_relese" : "lh_attack_med_relese", bossInstance_.GameObject, true);
							break;
						case AttackDistanceType.Mid:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_med_relese" : "lh_attack_med_relese", bossInstance_.GameObject, true);
							break;
						case AttackDistanceType.Far:
							anim_ = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_attack_high_relese" : "lh_attack_high_relese", bossInstance_.GameObject, true);
							break;
					}
					base.OnEnter();
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseOneLegDead
			public class BSAntQueenPhaseOneLegDead : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseOneLegDead(BossAntQueen bossInstance) : base(bossInstance,
					bossInstance.LastLeg == LastLegUsed.Right ? "rh_break_high_lh_on" : "lh_break_high_rh_on")
				{
					// With autoPlay_ off, OnEnter drives the break animation itself through its
					// weight and time offset.
					autoPlay_ = false;
					AddTransition<BSAntQueenPhaseOneIdle>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}

				internal override void OnEnter()
				{
					base.OnEnter();

					// Marking the leg as animated keeps the stuck state from entering this state
					// again for it.
					if (GetBossInstance().LastLeg == LastLegUsed.Right) GetBossInstance().RightLegDeathAnimated = true;
					else GetBossInstance().LeftLegDeathAnimated = true;

					// Hiding the leg clears the attacking leg and stuck counter, so idle can start
					// a new attack with the surviving leg.
					GetBossInstance().HideLeg();

					//Animacja śmiertelna na czas.
					Animation anim = AnimationHelpers.FindAnimation(GetBossInstance().LastLeg == LastLegUsed.Right ? "rh_break_high_lh_on" : "lh_break_high_rh_on", bossInstance_.GameObject, true);
					anim.Weight = 1f;
					// The offset is the negated world time at entry, which ties the animation's
					// playback start to this moment.
					anim.TimeOffset = -bossInstance_.GameObject.GameWorld.Time;
				}
			}

			#endregion
		}

		////////////////////////////
		// CLASS: BossAntQueenWorkingPhaseTwoFsm
		public class BossAntQueenWorkingPhaseTwoFsm : BossAnimationsFsm
		{
			/// <summary>
			/// Phase-two sequence: idle branches to a ranged attack or a head attack; the head
			/// attack leads to stuck, then hurt, then back to idle.
			/// </summary>
			public BossAntQueenWorkingPhaseTwoFsm(BossAntQueen bossInstance)
			{
				AddState(new BSAntQueenPhaseTwoIdle(bossInstance));
				AddState(new BSAntQueenPhaseTwoRangeAttack(bossInstance));
				AddState(new BSAntQueenPhaseTwoHeadAttack(bossInstance));
				AddState(new BSAntQueenPhaseTwoHeadStuck(bossInstance));
				AddState(new BSAntQueenPhaseTwoHeadHurt(bossInstance));
				PrepareConnections();
			}

			#region State definitions
			////////////////////////////
			// STATE: BSAntQueenPhaseTwoIdle
			public class BSAntQueenPhaseTwoIdle : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseTwoIdle(BossAntQueen bossInstance) : base(bossInstance, "idle")
				{
					AddTransition<BSAntQueenPhaseTwoRangeAttack>(new FsmTransition(
						new TransitionCondition(delegate
						{
							// Moves to the ranged attack only while the longest-range weapon is a
							// missile launcher that is already shooting, that is, after
							// OnInputActionStartShooting has fired it.
							WeaponSlot slot = bossInstance.GetWeaponSlotWithMaxRange();
							if (slot == null) return false;
							if (slot.GetActiveWeapon() == null) return false;

							//Sprawdzenie, czy strzelamy missla.
							return slot.GetActiveWeapon().Pattern is PMissleLauncherPhysical && slot.GetActiveWeapon().IsShooting;
						})));

					AddTransition<BSAntQueenPhaseTwoHeadAttack>(new FsmTransition(
						new TransitionCondition(delegate
						{
							// Moves to the head attack when the head weapon is shooting.
							return GetBossInstance().CanAttackWithHead() ? GetBossInstance().head_.WeaponSlotPrimary.GetActiveWeapon().IsShooting : false;
						})));

				}

				internal override void OnEnter()
				{
					// Clears the stuck counter so the next head stuck window starts fresh.
					GetBossInstance().StuckTimeCnt = -1f;
					base.OnEnter();
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseTwoRangeAttack
			public class BSAntQueenPhaseTwoRangeAttack : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseTwoRangeAttack(BossAntQueen bossInstance) : base(bossInstance, "shot")
				{
					AddTransition<BSAntQueenPhaseTwoIdle>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}

				internal override void OnEnter()
				{
					// Rotation is locked for the shot and restored when the state is left.
					bossInstance_.CanRotate = false;
					base.OnEnter();
				}

				internal override void OnLeave()
				{
					bossInstance_.CanRotate = true;
					bossInstance_.FinishShooting();
					base.OnLeave();
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseTwoHeadAttack
			public class BSAntQueenPhaseTwoHeadAttack : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseTwoHeadAttack(BossAntQueen bossInstance) : base(bossInstance, "hands_off_falls_down")
				{
					AddTransition<BSAntQueenPhaseTwoHeadStuck>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}

				internal override void OnEnter()
				{
					// Rotation stays locked from the head attack through stuck and hurt; only
					// BSAntQueenPhaseTwoHeadHurt.OnLeave restores it.
					bossInstance_.CanRotate = false;
					base.OnEnter();
				}

				internal override void OnLeave()
				{
					bossInstance_.FinishShooting();
					base.OnLeave();
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseTwoHeadStuck
			public class BSAntQueenPhaseTwoHeadStuck : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseTwoHeadStuck(BossAntQueen bossInstance) : base(bossInstance, "idle_head_on_floor")
				{
					// Leaves once the boss has lost headHpTrigger_ of its life fraction since the
					// head landed, or the head stuck time has run out.
					AddTransition<BSAntQueenPhaseTwoHeadHurt>(new FsmTransition(
						new TransitionCondition(delegate
						{
							return bossInstance.IsHurtEnough() || !bossInstance.IsStuck();
						})));
				}

				internal override void OnEnter()
				{
					// The stuck window starts after the base entry; UpdateHeadPosition then keeps
					// the head at the attack point and destroyable.
					base.OnEnter();

					//Posadzenie glowy.
					GetBossInstance().SetHeadStuck();
				}
			}

			////////////////////////////
			// STATE: BSAntQueenPhaseTwoHeadHurt
			public class BSAntQueenPhaseTwoHeadHurt : BossState
			{
				public BossAntQueen GetBossInstance() { return bossInstance_ as BossAntQueen; }
				public BSAntQueenPhaseTwoHeadHurt(BossAntQueen bossInstance) : base(bossInstance, "awake")
				{
					AddTransition<BSAntQueenPhaseTwoIdle>(new FsmDelayTransition(anim_ != null ? anim_.TimeLength : 0f));
				}

				internal override void OnEnter()
				{
					// A wave spawns on every head recovery, just as after each leg retraction.
					GetBossInstance().SpawnWave();
					base.OnEnter();
				}

				internal override void OnLeave()
				{
					bossInstance_.CanRotate = true;
					base.OnLeave();
				}
			}
			#endregion
		}
		#endregion
	}
}
