/*
 * Boss enemy behavior built on PatternOwner. A boss owns a list of BossPart objects that carry its
 * weapons, and it snaps them onto its own position each update. InitializeLate sets up weapons,
 * runs a first weapon selection, registers the end-level event and then collects possible targets:
 * both players plus every MobileTower in the world. UpdateBestWeapon, also run on an interval
 * while the boss is in Default, sets bestRangeWeaponSlot_ and bestTarget_, which shooting reads.
 * The relation and target-validity overrides tie the boss to players and towers, and InitBoss<T>
 * assembles the boss game object.
 */
using Engine.Framework;
using Engine.Generics;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Physics;
using System;
using System.Collections.Generic;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Relations;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.WeaponSlots;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.Bosses
{
    public abstract class Boss : PatternOwner
    {
        /// <summary>
        /// Each part's primary weapon slot is a candidate in UpdateBestWeapon. Shooting starts and
        /// stops per part.
        /// </summary>
        List<BossPart> bossParts_ = new List<BossPart>();

        bool useAiSteering_ = true;

        protected const float UpdateWeaponInterval = 2.0f;

        protected WeaponSlot bestRangeWeaponSlot_ = null;
        /// <summary>
        /// Reset to float.MinValue at the start of each selection pass. It stays there if no part
        /// has an active primary weapon.
        /// </summary>
        protected float maximumWeaponRange_ = 0.0f;

        /// <summary>
        /// Filled by InitializeTargets and never pruned. Dead or immortal entries are skipped
        /// during selection instead.
        /// </summary>
        protected List<PatternOwner> possibleTargets_ = new List<PatternOwner>();
        protected PatternOwner bestTarget_ = null;

        public List<BossPart> BossParts
        {
            get { return bossParts_; }
        }

        public PBoss GetPattern()
        {
            return this.Pattern as PBoss;
        }

        protected override bool IsUsingHpBar()
        {
            return true;
        }

        protected override bool IsUsingPotentialAi()
        {
            return true;
        }

        internal override bool IsSteerable()
        {
            return true;
        }

        internal virtual bool CanAttack()
        {
            return true;
        }

        internal virtual bool CanBeAttacked()
        {
            return true;
        }

        public override bool ShouldDisplayLabel
        {
            get { return GetGameplayState() == GameplayStates.Default; }
        }

        public virtual bool UseAiSteering
        {
            get { return useAiSteering_; }
            set { useAiSteering_ = value; }
        }

        public bool CanRotate
        {
            get;
            set;
        }


        public PatternOwner BestTarget
        {
            get { return bestTarget_; }
        }


        /// <summary>
        /// Zero life on the boss kills every part too. Each part takes damage equal to its max life
        /// and enters Dying before the boss does, and then the end-level check is raised.
        /// </summary>
        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            base.OnLifePointsReachesZero(e);

            foreach (var part in BossParts)
            {
                part.DoDamageFromNowhere(part.MaxLifePoints);
                part.SetGameplayState(GameplayStates.Dying);
            }

            SetGameplayState(GameplayStates.Dying);

            RiseCheckEndLevelEvent();
        }

        /// <summary>
        /// A relation is created only toward a player or a non-zombie tower. Any other user, or one
        /// that is not an AiUserComponent, gets null.
        /// </summary>
        internal override AiRelationBase CreateAiRelationInstance(AiUserBase source, AiUserBase target, PotentialAiLink link)
        {
            PotentialAiUserWrapper wrapperTarget = GetWrapperFromUser(target);
            if (wrapperTarget == null)
            {
                return null;
            }

            NPCController player = wrapperTarget as NPCController;
            if ((player != null) && (player.IsPlayer))
            {
                    AiRelationBossToPlayer relationToPlayer = new AiRelationBossToPlayer(this, player, link);
                    return relationToPlayer;
            }

            MobileTower tower = wrapperTarget as MobileTower;
            if ((tower != null) && (tower.IsZombie == false))
            {
                AiRelationBossToTower relationToTower = new AiRelationBossToTower(this, tower, link);
                return relationToTower;
            }

            return null;
        }

        internal override bool HasRelationTo(AiUserBase userTarget)
        {
            PotentialAiUserWrapper wrapperTarget = GetWrapperFromUser(userTarget);
            if (wrapperTarget == null)
            {
                return false;
            }

            NPCController player = wrapperTarget as NPCController;
            if ((player != null) && (player.IsPlayer))
            {
                return true;
            }

            MobileTower tower = wrapperTarget as MobileTower;
            // A tower counts here when its IsZombie flag differs from the boss's own flag.
            if ((tower != null) && (IsZombie != tower.IsZombie))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A paused boss cannot be targeted. Otherwise only players and non-zombie towers may
        /// target it.
        /// </summary>
        internal override bool IsValidAsTarget(WeaponOwner source)
        {
            if (GetGameplayState() == GameplayStates.Paused)
            {
                return false;
            }

            NPCController player = source as NPCController;
            if ((player != null) && (player.IsPlayer))
            {
                return true;
            }

            MobileTower tower = source as MobileTower;
            if ((tower != null) && (tower.IsZombie == false))
            {
                return true;
            }

            return false;
        }

        internal void FinishShooting()
        {
            this.OnInputActionStopShooting();
        }

        /// <summary>
        /// Only the part whose primary slot is the current best slot fires, aimed at bestTarget_'s
        /// position. Every other part is told to stop.
        /// </summary>
        protected override void OnInputActionStartShooting()
        {
            foreach (var weaponSlot in this.BossParts)
            {
                if (weaponSlot.WeaponSlotPrimary == this.GetWeaponSlotWithMaxRange())
                {
                    weaponSlot.WeaponSlotPrimary.GetActiveWeapon().ShootingTargetPosition = bestTarget_.GameObject.Position;
                    weaponSlot.StartShooting();
                }
                else
                {
                    weaponSlot.StopShooting();
                }
            }
        }

        protected override void OnInputActionStopShooting()
        {
            foreach (var weapon in this.BossParts)
            {
                weapon.StopShooting();
            }
        }

        /// <summary>
        /// Players are added as given. Towers are found by scanning the game objects present at the
        /// time of the call, so towers created later are not included.
        /// </summary>
        protected void InitializeTargets()
        {
            possibleTargets_.Add(LevelMgr.Player1);
            possibleTargets_.Add(LevelMgr.Player2);

            foreach (var go in GameWorld.GameObjects)
            {
                var targetMobileTower = go.Components.TryGetItemOfType<MobileTower>();
                if (targetMobileTower != null)
                {
                    possibleTargets_.Add(targetMobileTower);
                }
            }
        }

        /// <summary>
        /// UpdateBestWeapon runs before InitializeTargets. This first pass therefore sees no
        /// targets and only picks the longest-range weapon.
        /// </summary>
        protected override void InitializeLate()
        {
            base.InitializeLate();
            InitWeapons();

            UpdateBestWeapon();

            RegisterEndLevelEvent();

            InitializeTargets();

            CanRotate = true;
        }

        /// <summary>
        /// Parts follow the boss position every frame after the base update; rotation is set
        /// separately.
        /// </summary>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            foreach (var bossPart in this.BossParts)
            {
                bossPart.GameObject.Position = this.GameObject.Position;
            }
        }

        internal float GetMaxWeaponRange()
        {
            return maximumWeaponRange_;
        }

        internal WeaponSlot GetWeaponSlotWithMaxRange()
        {
            return bestRangeWeaponSlot_;
        }

        /// <summary>
        /// Interval callback that skips reselection unless the boss is in the Default state.
        /// </summary>
        internal void OnIntervalUpdateWeapon(IntervalActionEventArgs e)
        {
            if (GetGameplayState() != GameplayStates.Default)
            {
                return;
            }

            UpdateBestWeapon();
        }

        protected virtual void UpdateBestWeapon()
        {
            // Keeps the current weapon and target while that weapon is shooting, so neither
            // switches mid-attack.
            if ((bestRangeWeaponSlot_ != null) && (bestRangeWeaponSlot_.GetActiveWeapon().IsShooting))
            {
                return;
            }

            // First pass: finds the longest DamageRangeMax among parts with an active primary
            // weapon. The strict comparison keeps the earlier part on ties.
            maximumWeaponRange_ = float.MinValue;

            foreach (var bossPart in BossParts)
            {
                if ((bossPart.WeaponSlotPrimary != null) && 
                    (bossPart.WeaponSlotPrimary.GetActiveWeapon() != null) && 
                    (maximumWeaponRange_ < bossPart.WeaponSlotPrimary.GetActiveWeapon().DamageRangeMax))
                {
                    maximumWeaponRange_ = bossPart.WeaponSlotPrimary.GetActiveWeapon().DamageRangeMax;
                    bestRangeWeaponSlot_ = bossPart.WeaponSlotPrimary;
                }
            }

            // Finds the nearest target that is neither dying, dead nor immortal, measured on the
            // XZ plane with height ignored. If none qualifies, bestTarget_ keeps its previous
            // value.
            float minDistance = float.MaxValue;
            foreach (var target in possibleTargets_)
            {
                if ((target.IsDyingOrDead == false) && (target.IsImmortal == false))
                {
                    Vector3 targetPosition = new Vector3(target.GameObject.Position.X, 0.0f, target.GameObject.Position.Z);
                    Vector3 ownPosition = new Vector3(this.GameObject.Position.X, 0.0f, this.GameObject.Position.Z);
                    float distance = Vector3.Distance(targetPosition, ownPosition);
                    if (minDistance > distance)
                    {
                        minDistance = distance;
                        bestTarget_ = target;
                    }
                }
            }

            if (bestTarget_ == null)
            {
                return;
            }

            // Second pass: prefers the first part in list order whose range exceeds the target
            // distance. With ranges 10 and 25 and a target at 8, the range-10 part wins over the
            // longest one. If no range covers the distance, the first pass's slot stays.
            foreach (var bossPart in BossParts)
            {
                if ((bossPart.WeaponSlotPrimary != null) &&
                    (bossPart.WeaponSlotPrimary.GetActiveWeapon() != null) &&
                    (minDistance < bossPart.WeaponSlotPrimary.GetActiveWeapon().DamageRangeMax))
                {
                    bestRangeWeaponSlot_ = bossPart.WeaponSlotPrimary;
                    return;
                }
            }
        }

        /// <summary>
        /// Maps a potential-AI user back to the component it wraps. Returns null when the user is
        /// not an AiUserComponent.
        /// </summary>
        internal PotentialAiUserWrapper GetWrapperFromUser(AiUserBase user)
        {
            AiUserComponent wrapperUser = user as AiUserComponent;
            if (wrapperUser == null)
            {
                return null;
            }

            return wrapperUser.Wrapper;
        }

        /// <summary> Creates the boss game object with its renderer and cylinder collider. </summary>
        public static Boss InitBoss<T>(GameWorld gameWorld, string patternName, string gameObjectName) where T: Boss, new()
        {
            // Empty names or a missing world return null before anything is created.
            if (String.IsNullOrEmpty(patternName))
            {
                return null;
            }
            if (String.IsNullOrEmpty(gameObjectName))
            {
                return null;
            }
            if (gameWorld == null)
            {
                return null;
            }

            // The pattern supplies the collider radius, and its name is copied onto the boss.
            PBoss pattern = GameModel.GetCharacterPattern(patternName, false) as PBoss;
            Boss boss = new T();

            string spritesName = boss.ModelName;
            var meshRenderer = new MeshRenderer(spritesName);
            Helpers.EnableShadowsForRenderer(meshRenderer);

            // Detects overlaps as category 12 against categories 9, 10, 13 and 14, with collision
            // response off. The radius is the pattern's rigid-body radius scaled by the NPC
            // enlarge factor.
            var npcCollider = new CylinderCollider
            {
                CollisionDetection = true,
                CollisionResponse = false,
                CollisionCategory = CollisionCategories.Category12,
                CollisionMask = CollisionCategories.Category9 | CollisionCategories.Category10 | CollisionCategories.Category13 | CollisionCategories.Category14,
                Radius = 1.0f * GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * pattern.RigidBodyRadius,
                Height = 2.0f,
                Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y,
            };

            Component[] gameObjectComponents =
            {
                meshRenderer,
                npcCollider,
                boss
            };

            GameObject gameObject = new GameObject(gameObjectName, gameObjectComponents);
            gameWorld.GameObjects.Add(gameObject);

            // New bosses start with IsZombie set. Relation and damage checks compare other
            // objects' flags against this value.
            boss.IsZombie = true;
            boss.PatternName = pattern.PatternName;

            return boss;
        }
    }
}
