/*
 * Builds pools of pre-created game objects, such as missiles, coin power-ups, mobile items and
 * zombie NPCs, so gameplay can reuse them instead of creating new ones. MisslesPool creates a
 * fixed number of missile objects for one launcher pattern when it is built and hands out the
 * first inactive one. ReusableObjectsManager caches one pool per pattern, with basic and power
 * shots kept separately. Static helpers add coin and mobile-item objects to the world at height 5
 * and later scan the world's game objects for idle ones. Enemy spawning gathers idle zombie NPCs
 * of one pattern and queues them on a spawner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Engine.Math;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;

using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Colliders;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Model.Patterns;
using GartaLix.ObjectSystem.Model.Weapons;
using GartaLix.ObjectSystem.PowerUps;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.Utils
{
    public class ReusablePool
    {
        /// <summary>
        /// Typed as GameplayStatesUser; MisslesPool's foreach casts each entry to MissleBase.
        /// </summary>
        protected List<GameplayStatesUser> reusableObjects_ = new List<GameplayStatesUser>();
    }


    public class MisslesPool : ReusablePool
    {
        public MisslesPool(GameWorld world, PMissleLauncherBase pattern, int count, bool powerShoot, bool isZombie)
        {
            // For a pattern named P, missile 3 becomes "P__missle_3", with a double underscore
            // because InitInternalMissle adds another "_".
            string powerSuffix = powerShoot ? "_power_missle_" : "_missle_";

            for (int i = 0; i < count; i++)
            {
                string nameSuffix = powerSuffix + i;
                MissleBase missle = InitInternalMissle(world, pattern, nameSuffix, powerShoot, isZombie);
                reusableObjects_.Add(missle);
                // The missile is marked idle only after its object is in the world.
                missle.SetGameplayState(GameplayStatesUser.GameplayStates.ReadyToReuse);
            }
        }
        private MissleBase InitInternalMissle(GameWorld world, PMissleLauncherBase pattern, string nameSuffix, bool powerShoot, bool isZombie)
        {
            string gameObjName = pattern.PatternName + "_" + nameSuffix;

            List<Component> components = new List<Component>();

            //missile
            MissleBase newMissle = pattern.CreateMissleInstance();
            newMissle.Initialize(pattern, powerShoot);
            // The list is filled with the missile and an FxBinder first, and then the pattern
            // appends its own extra components.
            components.Add(newMissle);

            FxBinder binder = new FxBinder();
            components.Add(binder);

            pattern.InitAdditionalMissleComponents(components, newMissle, isZombie);

            Component[] components2 = components.ToArray();

            // The object is built from the finished array, so every component must be added before
            // this line.
            GameObject newObject = new GameObject(gameObjName, components2);
            world.GameObjects.Add(newObject);

            return newMissle;
        }

        /// <summary>
        /// Linear scan that returns the first inactive missile; the caller gets null when all are
        /// in use.
        /// </summary>
        internal MissleBase FindMissleToShoot(bool powerShoot)
        {
            foreach (MissleBase missle in reusableObjects_)
            {
                if (missle.IsInactive)
                    return missle;
            }

            return null;
        }
    }




    public class ReusableObjectsManager
    {
        GameWorld world_;

        /// <summary>
        /// Separate maps let one pattern own both a basic pool and a power pool.
        /// </summary>
        Dictionary<PMissleLauncherBase, ReusablePool> basicMisslesPools_ = new Dictionary<PMissleLauncherBase, ReusablePool>();
        Dictionary<PMissleLauncherBase, ReusablePool> powerMisslesPools_ = new Dictionary<PMissleLauncherBase, ReusablePool>();

        public ReusableObjectsManager(GameWorld world)
        {
            world_ = world;
        }

        public MisslesPool RegisterPoolForMissles(PMissleLauncherBase pattern, bool powerShoot, bool isZombie)
        {
            Dictionary<PMissleLauncherBase, ReusablePool> dictionary = powerShoot ? powerMisslesPools_ : basicMisslesPools_;

            // An existing pool is returned unchanged, so isZombie on later calls does not rebuild
            // it.
            if (dictionary.ContainsKey(pattern))
                return dictionary[pattern] as MisslesPool;

            // The pool size is fixed here from the pattern and never grows afterwards.
            int count = powerShoot ? pattern.PowerMisslesInstancesCount : pattern.LauncherMisslesInstancesCount;
            MisslesPool pool = new MisslesPool(world_, pattern, count, powerShoot, isZombie);
            dictionary.Add(pattern, pool);

            return pool;
        }

        //STATIC---

        //powerups
        public static MobileItem FindReusableMobileItem<T>(GameWorld world, CharacterPattern pattern) where T : MobileItem
        {
            // Scans every game object and returns the first item of type T that is passive, not in
            // a cocoon and uses the given pattern, or null when none qualifies.
            foreach (GameObject go in world.GameObjects)
            {
                T item = go.Components.TryGetItemOfType<T>();
                if (item == null || item.IsInCocon || !item.IsPassive || item.Pattern != pattern)
                    continue;
                else
                    return item;
            }

            return null;
        }

        public static void FindReusableMoneyPowerUps(ref List<PowerUpMoney> outList, GameWorld world, PowerUpMoney.MoneyPackType packType, int count)
        {
            // A request for zero items leaves outList untouched.
            if (count == 0)
                return;

            int collCount = 0;
            PowerUpMoney target = null;

            foreach (GameObject go in world.GameObjects)
            {
                target = go.Components.TryGetItemOfType<PowerUpMoney>();
                // Only coins in the ReadyToReuse state, passive, not in a cocoon and of the
                // requested pack type qualify.
                if (target == null || target.GetGameplayState() != GameplayStatesUser.GameplayStates.ReadyToReuse ||
                    target.IsInCocon || !target.IsPassive || target.PackType != packType)
                    continue;
                else
                {
                    outList.Add(target);
                    collCount++;
                    // Results are appended to outList without clearing it, and the scan stops once
                    // count coins are found.
                    if (collCount >= count) //found all
                        break;
                }

            }

            // A shortfall only logs a warning, and outList keeps whatever was found.
            if (collCount != count)
                Console.WriteLine("WARNING: FindReusableMoneyPowerUps not enough objects: " + collCount + "/" + count);
        }

        internal static void InitReusableRewardsByType(GameWorld world, string prefix, PowerUpMoney.MoneyPackType packType, int numOfRewards)
        {
            for (int i = 0; i < numOfRewards; i++)
            {
                // With prefix "r", the third object is named "r_" + the pack type name + "_2".
                string name = prefix + "_" + packType + "_" + i;
                InitReward(world, name, packType);
            }
        }

        internal static PowerUpMoney InitReward(GameWorld gameWorld, string gameObjectName, PowerUpMoney.MoneyPackType packType)
        {
            // Without a LevelManager on the world, nothing is created and null is returned.
            LevelManager lm = gameWorld.Components.TryGetItemOfType<LevelManager>();
            if (lm == null)
            {
                //LevelManager missing
                return null;
            }

            PowerUpMoney coins = new PowerUpMoney();
            coins.EnabledOnStart = false;
            coins.PackType = packType; //set before mesh renderer

            MeshRenderer mr = new MeshRenderer(coins.ModelName);
            Helpers.EnableShadowsForRenderer(mr);

            PowerupCollider pcollider = new PowerupCollider();
            FxBinder fxBinder = new FxBinder();

            Component[] components = new Component[] { mr, coins, pcollider, fxBinder };
            GameObject go = new GameObject(gameObjectName, components);
            // Coins start 5 units above the origin.
            go.Position = 5f * Vector3.UnitY;

            gameWorld.GameObjects.Add(go);

            return coins;
        }

        //mobile items inits
        internal static void InitReusableItemsFromEquipment(GameWorld world, string prefix, PowerEquipmentSlotList slotsList, int numOfObjectsPerPattern)
        {
            const bool IS_ZOMBIE = false;

            // weaponCount advances only for slots that yield a pattern, so prefixes stay
            // consecutive: slots [None, A, B] produce "p_0_" and "p_1_".
            int weaponCount = 0;
            foreach (PowerEquipmentSlot slot in slotsList)
            {
                if (slot.ObjectType == PowerDefinition.PowerType.None)
                    continue; //empty slot

                PowerDefinition powerDef = GameModel.FindPowerDefinition(slot.ObjectType);
                // Slots whose power has no definition or no pattern name are skipped.
                if (powerDef == null || String.IsNullOrEmpty(powerDef.PatternName))
                    continue;

                // Patterns that are missing or not PMobileItem are skipped without creating
                // objects.
                PMobileItem pattern = GameModel.GetCharacterPattern(powerDef.PatternName, false) as PMobileItem;
                if (pattern == null)
                    continue;

                //name prefix (grenades etc)
                InitReusableMobileItems(world, pattern, powerDef, prefix + "_" + weaponCount.ToString() + "_", numOfObjectsPerPattern, IS_ZOMBIE);
                weaponCount++;
            }
        }

        private static void InitReusableMobileItems(GameWorld world, PMobileItem pattern, PowerDefinition powerDefinition, string objectNamePrefix, int numOfItems, bool isZombie)
        {
            for (int i = 0; i < numOfItems; i++)
            {
                string objName = objectNamePrefix + i;
                MobileItem item = InitSingleReusableMobileItem(world, pattern, powerDefinition, objName, isZombie);

                // A null item means no LevelManager was found and nothing was added to the world.
                if (item != null)
                    item.SetGameplayState(GameplayStatesUser.GameplayStates.ReadyToReuse);
            }
        }

        internal static MobileItem InitSingleReusableMobileItem(GameWorld world, PMobileItem pattern, PowerDefinition powerDefinition, string gameObjectName, bool isZombie)
        {
            LevelManager lm = world.Components.TryGetItemOfType<LevelManager>();
            if (lm == null)
            {
                //LevelManager missing
                return null;
            }

            List<Component> components = new List<Component>();

            //basic components
            MobileItem item = pattern.CreateInstance();
            item.PowerDefinition = powerDefinition;
            components.Add(item);


            MeshRenderer mr = new RiggedMeshRenderer("");
            Helpers.EnableShadowsForRenderer(mr);
            components.Add(mr);

            //VFX emitters
            if (!GlobalConfig.DEBUG_NO_PARTICLES)
            {
                ParticleEmitter pe = new ParticleEmitter();
                pe.InheritVelocity = false;
                components.Add(pe);
            }

            // IsZombie is set before InitAdditionalComponents runs.
            item.IsZombie = isZombie;
            item.InitAdditionalComponents(components);

            GameObject go = new GameObject(gameObjectName, components.ToArray());
            go.Position = 5f * Vector3.UnitY;

            world.GameObjects.Add(go);
            // PatternName is assigned after the object has been added to the world.
            item.PatternName = pattern.PatternName;

            return item;
        }

        public int CountBuiltMobileItemsByPowerType(PowerDefinition.PowerType type)
        {
            // Counts as built only items that are active (not passive), not zombies, and whose
            // power definition matches the type.
            IEnumerable<GameObject> objects = world_.GameObjects.FindAllByComponentType<MobileItem>();

            int result = 0;
            foreach (GameObject go in objects)
            {
                MobileItem item = go.Components.TryGetItemOfType<MobileItem>();
                if (item != null && !item.IsPassive && !item.IsZombie && //built
                    item.PowerDefinition != null && item.PowerDefinition.ObjectType == type)
                {
                    result++;
                }
            }

            return result;
        }

        //enemies
        public static void SpawnEnemiesOnDemand(LevelManager levelMgr, EnemySpawner spawner, int count, string npcPatternName)
        {
            // A request for zero enemies neither looks up the pattern nor touches the spawner.
            if (count == 0)
                return;

            PCharacter pattern = GameModel.GetCharacterPattern(npcPatternName, false) as PCharacter;
            if (pattern == null)
            {
                Console.WriteLine("WARNING: SpawnEnemiesOnDemand failed. Pattern not found: " + npcPatternName);
                return;
            }

            List<NPCController> npcs = levelMgr.GetAllNpcs();
            List<NPCController> targets = new List<NPCController>();

            int collCount = 0;
            foreach (NPCController npc in npcs)
            {
                // The limit is checked at the top, so once count NPCs are collected, later ones
                // are never inspected.
                if (collCount == count)
                    break; //reached limit

                // Only zombie NPCs whose pattern name matches the looked-up pattern qualify.
                if (!npc.IsZombie || npc.PatternName != pattern.Name)
                    continue; //not a good kind

                // NPCs that are NotSpawned or ReadyToReuse count as free; any other state means in
                // use.
                if (npc.GetGameplayState() != GameplayStatesUser.GameplayStates.NotSpawned &&
                    npc.GetGameplayState() != GameplayStatesUser.GameplayStates.ReadyToReuse)
                {
                    continue; //in use
                }

                // NPCs already held by a spawner are excluded.
                if (npc.IsInSpawner)
                    continue;

                //allright
                targets.Add(npc);
                collCount++;
            }

            // A shortfall only logs a warning; the NPCs that were found are still queued.
            if (collCount < count)
                Console.WriteLine("WARNING: SpawnEnemiesOnDemand - not enough npcs: " + npcPatternName);

            foreach (NPCController npc in targets)
            {
                spawner.AddObjectToSpawn(npc);
            }

            // Spawning starts only from the Ready state; in any other state the NPCs stay queued
            // and the state is left unchanged.
            if (spawner.GetSpawnerState() == EnemySpawner.SpawnerState.Ready)
                spawner.SetState(EnemySpawner.SpawnerState.Spawning);
        }

    }
}
