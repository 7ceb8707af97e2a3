/*
 * Boss part that can be hidden and shown again, and that counts the weapon damage taken since its
 * last Show. Hide pauses the part's gameplay and moves it to the level's dead height; Show puts it
 * back at SpawnPosition, resumes it and resets the counter. IsHurtEnough compares that counter
 * with TriggerDamage taken as a fraction of MaxLifePoints. While the part is hidden, weapon damage
 * is refused. InitHundertwasserGenerator builds the game object from a character pattern, with a
 * mesh renderer and a detect-only cylinder collider.
 */
using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using Engine.Physics;
using System;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Forces;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.GlobalSettings;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;
using GlobalConfig = GartaLix.ObjectSystem.Utils.GlobalConfig;

namespace GartaLix.ObjectSystem.Bosses
{
    public class BossHundertwasserGenerator : BossDestroyablePart
    {
        /// <summary>
        /// Set by Hide and on death, cleared only by Show; while it is true, OnDamageByWeapon
        /// ignores hits.
        /// </summary>
        bool isHidden_;

        public Vector3 SpawnPosition { set; get; }

        /// <summary>
        /// Damage summed since the last Show; it is reset there and never by Hide.
        /// </summary>
        float currentDamageReceived_;

        /// <summary>
        /// Fraction of MaxLifePoints: for example, 0.25 with 400 max life makes IsHurtEnough true
        /// once 100 damage has been counted.
        /// </summary>
        public float TriggerDamage { set; get; }
        public string EnemySlot { set; get; }
        public bool SlotSet { set; get; }
        public bool Hidden { get { return isHidden_; } }

        internal override bool OnDamageByWeapon(Weapon weapon, float damage, bool isPowerShot, bool isElementalDamage)
        {
            // Hidden parts report no damage and leave the counter untouched, so hits taken while
            // hidden don't count towards IsHurtEnough.
            if (isHidden_)
            {
                return false;
            }

            // Counted before the base call, using the damage value passed in.
            currentDamageReceived_ += damage;
            return base.OnDamageByWeapon(weapon, damage, isPowerShot, isElementalDamage);
        }

        protected override void OnLifePointsReachesZero(GameplayStatusEventArgs e)
        {
            // Clearing the slot and marking the part hidden on death also makes OnDamageByWeapon
            // refuse any further hits.
            SlotSet = false;
            EnemySlot = "";
            isHidden_ = true;
            base.OnLifePointsReachesZero(e);
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);
        }

        internal bool IsHurtEnough()
        {
            return currentDamageReceived_ >= (TriggerDamage * MaxLifePoints);
        }

        internal void Hide()
        {
            // A dying or dead part keeps its position and state.
            if (IsDyingOrDead)
            {
                return;
            }

            SetGameplayState(GameplayStatesUser.GameplayStates.Paused);
            SetPhysicsPosition(new Vector3(GameObject.Position.X, LevelMgr.DeadLevel, GameObject.Position.Y));

            isHidden_ = true;
        }

        internal void Show()
        {
            if (IsDyingOrDead)
            {
                return;
            }

            // Position is restored first and the state second. Resetting the counter means damage
            // taken before the part was hidden no longer counts.
            SetPhysicsPosition(SpawnPosition);
            SetGameplayState(GameplayStatesUser.GameplayStates.Default);

            currentDamageReceived_ = 0;
            isHidden_ = false;
        }

        #region Init

        public static BossHundertwasserGenerator InitHundertwasserGenerator(GameWorld gameWorld,
         string patternName, string gameObjectName, bool steerable)
        {
            // A missing name, world or pattern returns null before anything is created; only the
            // missing pattern is logged.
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

            CharacterPattern pattern = GameModel.GetCharacterPattern(patternName, false);

            if (pattern == null)
            {
                Console.WriteLine("ERROR - NO PATTERN: " + patternName);
                return null;
            }

            BossHundertwasserGenerator generator = new BossHundertwasserGenerator();
            generator.SetSteerable(steerable);

            MeshRenderer meshRenderer;
            CylinderCollider colliderCylinder;

            meshRenderer = new MeshRenderer();

            colliderCylinder = new CylinderCollider();
            // Detects overlaps with NPC targets but gives no physical response. The radius scales
            // the pattern's rigid-body radius by a global enlarge factor.
            colliderCylinder.CollisionDetection = true;
            colliderCylinder.CollisionResponse = false;
            colliderCylinder.CollisionCategory = ZPPhysicsCategories.ENEMIES;
            colliderCylinder.CollisionMask = ZPPhysicsCategories.NPC_TARGETS;
            colliderCylinder.Radius = GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * pattern.RigidBodyRadius;
            colliderCylinder.Height = 2;
            colliderCylinder.Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;

            var gameObjectComponents = new Component[] { meshRenderer, colliderCylinder, generator };
            GameObject gameObject = new GameObject(gameObjectName, gameObjectComponents);

            gameWorld.GameObjects.Add(gameObject);

            // Set after the object has been added to the world, together with the pattern name
            // taken from the loaded pattern.
            generator.IsZombie = true;
            generator.PatternName = pattern.PatternName;

            return generator;
        }

        #endregion
    }
}
