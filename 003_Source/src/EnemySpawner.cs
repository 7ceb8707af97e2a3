/*
 * Queues inventory items and releases them one per tick of a repeating interval action as spawned
 * enemies, driven by a four-state machine that OnUpdate advances every unpaused frame. Ready
 * waits; Counting moves to Spawning once the queue is non-empty; Spawning moves to
 * DelayAfterSpawning once OnIntervalSpawn has emptied it; the delay then returns to Spawning or
 * Ready. Nothing here enters Counting, so that transition comes through the public SetState.
 * SetState also grows or shrinks a safe-area radius and its VFX. InitializeLate registers the
 * spawn tick and a second tick that rebuilds an A* trail path from the spawner to cocon targets
 * for the path effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Engine;
using Engine.Framework;
using Engine.Imaging;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Graphics;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Pathfinder;
using GartaLix.ObjectSystem.SoltaNia.Utils;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem
{
    /// <summary>
    /// Hive where enemies "live" - eg. spawn. Creates new enemies periodically,
    /// counts down to spawning new enemies...
    /// </summary>
    public abstract class EnemySpawner : InventoryOwner
    {
        internal override bool IsSteerable()
        {
            return false;
        }

        /// <summary>
        /// The configured gameplay radius. The radius actually in effect comes from
        /// GetCurrentSafeAreaRadius; it is 0 while disabled and moves toward this value after
        /// EnableSafeArea. A value of 0 or less switches the safe area off entirely, because
        /// IsUsingSafeArea checks it.
        /// </summary>
        [DisplayName("Safe area radius")]
        [Category("Gameplay")]
        public float SafeAreaRadius
        {
            get { return safeAreaRadius_; }
            set { safeAreaRadius_ = value; }
        }

        /// <summary>
        /// Reads the interpolated radius, so while the area is growing or shrinking this is smaller
        /// than SafeAreaRadius.
        /// </summary>
        public float GetCurrentSafeAreaRadius()
        {
            return safeAreaRadiusDynamic_.GetValue();
        }

        public bool HasObjectsToSpawn()
        {
            return objectsToSpawn_.Count > 0;
        }

        /// <summary>
        /// InitializeLate passes this value by value when it registers the spawn action, so a
        /// change made after initialization does not alter the running interval.
        /// </summary>
        [Category("Spawner")]
        [DisplayName("Spawn interspace")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0.0f, 10.0f)]
        public float SpawnInterspace
        {
            get { return spawnInterspace_; }
            set
            {
                spawnInterspace_ = value;
            }
        }

        internal override BasicComponents.MiniMapUser.IndicatorType MiniMapUserType
        {
            get { return BasicComponents.MiniMapUser.IndicatorType.EnemySpawner; }
        }

        public override bool IsUsingMinimap()
        {
            return true;
        }

        public SpawnerState GetSpawnerState()
        {
            return state_;
        }

        /// <summary>
        /// Appends to the end of the FIFO queue and flags the item as held by a spawner. Duplicates
        /// are not checked.
        /// </summary>
        public void AddObjectToSpawn(InventoryItem objToSpawn)
        {
            objToSpawn.IsInSpawner = true;
            objectsToSpawn_.Add(objToSpawn);
        }

        // Called on late initialization phase.
        protected override void InitializeLate()
        {
            base.InitializeLate();

            // TryGetItemOfType may leave this null; TryToSetPath returns no path in that case.
            pathFinderSystem_ = GameWorld.Components.TryGetItemOfType<PathfinderSystem>();


            // The rate set here governs how fast the effective radius moves toward each new target
            // set by EnableSafeArea or DisableSafeArea.
            safeAreaRadiusDynamic_.InitializeLinear(5.0f, false);
            // Registers the spawn tick with the interspace read at this moment, and a separate
            // path-trail tick that runs independently of the spawner state.
            IntervalActionsMgr.RegisterContinuousAction(spawnInterspace_, 0f, OnIntervalSpawn, null);
            IntervalActionsMgr.RegisterContinuousAction(1f, 0.5f, OnIntervalSpawnPathFx, null);

            // If the model has no material of this name, no controller is created and every
            // SetSpawnerMaterialBehavior call becomes a no-op.
            Material materialSpawner = GameObject.RiggedObject.Materials.FindByName(MATERIAL_NAME_SPAWNER);
            if (null != materialSpawner)
            {
                spawnerMaterialCtrl_ = new MaterialController();
                spawnerMaterialCtrl_.Initialize(materialSpawner, 0.5f);
                spawnerMaterialCtrl_.EnabledDiffuse = true;
                

                //default attributes                
                spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.Enabled = true;
                // Starts at a steady, unpulsed look: offset 1, amplitude 0, frequency 0. The
                // InitializeLinear calls that follow give each parameter a transition rate, so
                // later SetValue calls per state can move between looks instead of switching
                // instantly.
                spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset.SetValue(1.0f);
                spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude.SetValue(0.0f);
                spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency.SetValue(0.0f);
                spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset.InitializeLinear(0.5f, true);
                spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude.InitializeLinear(0.5f, true);
                spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency.InitializeLinear(1.0f, true);
            }

        }

        /// <summary>
        /// When original is true, col is ignored and the material's original diffuse is restored;
        /// otherwise col is applied. OnUpdate calls this every frame with the settings for the
        /// current state.
        /// </summary>
        protected void SetSpawnerMaterialBehavior(float valueOffset, float amplitude, float frequency, Color3 col, bool original)
        {
            if (spawnerMaterialCtrl_ == null)
                return;

            spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.ValueOffset.SetValue(valueOffset);
            spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.Amplitude.SetValue(amplitude);
            spawnerMaterialCtrl_.CtrlDiffuse.Oscilator.Frequency.SetValue(frequency);

            if (original)
            {
                spawnerMaterialCtrl_.SetOryginalDiffuse(false);
            }
            else
            {
                spawnerMaterialCtrl_.SetDiffuse(col, false);
            }          

        }

        /// <summary>
        /// Keeps the original diffuse colour; Color3.White is only a placeholder for the unused
        /// col.
        /// </summary>
        protected void SetSpawnerMaterialBehavior(float valueOffset, float amplitude, float frequency)
        {
            SetSpawnerMaterialBehavior(valueOffset, amplitude, frequency, Color3.White, true);
        }

        /// <summary>
        /// Applies col as the diffuse colour.
        /// </summary>
        protected void SetSpawnerMaterialBehavior(float valueOffset, float amplitude, float frequency, Color3 col)
        {
            SetSpawnerMaterialBehavior(valueOffset, amplitude, frequency, col, false);
        }


        // Called on each world frame update.
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // A paused or finished game freezes the state machine, the safe-area interpolation and
            // the material animation together.
            if (IsGamePaused)
                return;

            if (LevelMgr.IsGameFinished())
                return;

            UpdateSafeArea(e);

            //update materials
            if(spawnerMaterialCtrl_ != null)
                spawnerMaterialCtrl_.Update(e);



            // Ready first applies a steady white look. If this spawner is the one selected for the
            // next trailing wave, a gentle pulse (offset 0.8, amplitude 0.2, frequency 1)
            // overrides it in the same frame.
            if (state_ == SpawnerState.Ready)
            {

                miniMapUserBehavior_ = BasicComponents.MiniMapUser.BehaviorType.Static;
                SetSpawnerMaterialBehavior(1.0f, 0.0f, 0.0f, Color3.White);

                SingleWave nextWave = LevelMgr.EnemiesMgr.GetWaveForTrailing();

                if (nextWave != null && nextWave.SelectedSpawner == this)
                {
                    SetSpawnerMaterialBehavior(0.8f, 0.2f, 1.0f);
                }



                ShowDangerMarker(false);
            }
            else if (state_ == SpawnerState.Counting)
            {
                miniMapUserBehavior_ = BasicComponents.MiniMapUser.BehaviorType.Radar;
                SetSpawnerMaterialBehavior(0.6f, 0.4f, 2.0f);


                // Counting only waits for items; the queue itself is filled through
                // AddObjectToSpawn.
                if (objectsToSpawn_.Count > 0)
                {
                    SetState(SpawnerState.Spawning);
                }
           

                ShowDangerMarker(true);
            }
            else if (state_ == SpawnerState.Spawning)
            {
                miniMapUserBehavior_ = BasicComponents.MiniMapUser.BehaviorType.Pulsing;
                SetSpawnerMaterialBehavior(0.6f, 0.4f, 3.0f);


                // The queue empties only through OnIntervalSpawn, one item per interval tick.
                if (objectsToSpawn_.Count == 0)
                    SetState(SpawnerState.DelayAfterSpawning);
         

                ShowDangerMarker(true);
            }
            else if (state_ == SpawnerState.DelayAfterSpawning)
            {
                miniMapUserBehavior_ = BasicComponents.MiniMapUser.BehaviorType.Pulsing;
                SetSpawnerMaterialBehavior(0.6f, 0.4f, 3.0f);

                // delayTimer_ was set by SetState on entry. Items queued during the delay restart
                // Spawning, which re-enables the safe area; otherwise Ready disables it. For
                // example, a 2 s delay at 0.5 s frames ends on the fourth frame.
                delayTimer_ -= e.TimeStep;
                if (delayTimer_ <= 0f)
                {
                    delayTimer_ = 0f;
                    if (objectsToSpawn_.Count > 0)
                        SetState(SpawnerState.Spawning);
                    else
                        SetState(SpawnerState.Ready);
                }

                ShowDangerMarker(false);
            }
            

        }

        /// <summary>
        /// Possible spawner states.
        /// </summary>
        public enum SpawnerState
        {
            Ready,
            Counting,
            Spawning,
            DelayAfterSpawning,
        }

        public virtual void SetState(SpawnerState state)
        {
            // UpdateGfx runs only on a real change, but the safe-area side effects below run on
            // every call. Repeating Spawning re-enables the area without creating a second VFX,
            // and repeating DelayAfterSpawning restarts the timer. Counting leaves the safe area
            // as it is.
            bool changed = !(state_ == state);
            state_ = state;

            if (changed)
                UpdateGfx();


            if (state == SpawnerState.Ready)
            {
                DisableSafeArea();
            }
            else if (state == SpawnerState.Spawning)
            {                
                EnableSafeArea();
            }
            else if (state == SpawnerState.DelayAfterSpawning)
            {
                delayTimer_ = GlobalConfig.SAFE_AREA_DISABLE_DELAY;
            }


        }


        // Event for creating new enemies trigger.
        private void OnIntervalSpawn(IntervalActionEventArgs e)
        {
            // These guards return quietly because the action keeps firing between waves and after
            // the spawner's object is gone.
            if (GameObject == null) return; 
            if (LevelMgr.IsGameFinished()) return; 
            if (objectsToSpawn_.Count == 0) return;

            // Outside Spawning the item stays queued, so it waits for the tick after the state
            // machine reaches Spawning.
            if (GetSpawnerState() != SpawnerState.Spawning)
            {
                Console.WriteLine("WARNING: OnIntervalSpawn incorrect spawner state: " + GetSpawnerState());
                return;
            }            

            // FIFO: the oldest queued item is removed before it is spawned.
            InventoryItem item = this.objectsToSpawn_[0];
            objectsToSpawn_.RemoveAt(0);
         

            // create the new enemy
            item.PutIntoCocon(this);
            ReleaseCoconTotal();
            item.IsInSpawner = false;

            //check if it is npc
            NPCController npc = item as NPCController;
            if (npc != null)
            {
                npc.Ressurect();
                npc.PlaySound("enemy_respawn");

                if (LevelMgr.GsLogger != null)
                {
                    LevelMgr.GsLogger.LogNpcEvent(npc, GameplaySessionLogger.GSActionNpcEvent.ActionType.Created);
                }
            }
            

        }

        internal override string GetDebugLabel()
        {
            string label = "";
            label += base.GetDebugLabel();

            // The queue length is added only under the basic debug category.
            if (Engine.Framework.Debug.Category == GlobalConfig.DEBUG_CATEGORY_BASIC)
            {
                label += "\nObjects to spawn: " + (objectsToSpawn_.Count);
            }

            return label;
        }

        #region Path

        /// <summary>
        /// Seconds between spawns; read only at initialization.
        /// </summary>
        private float spawnInterspace_ = 2f;

        /// <summary>
        /// Index 0 is always the next item to spawn.
        /// </summary>
        private List<InventoryItem> objectsToSpawn_ = new List<InventoryItem>();


        /// <summary>
        /// Drops the trail from the path effects and forgets it; does nothing when no trail is
        /// held.
        /// </summary>
        internal void ClearTrailPath()
        {
            if (currentPath_ == null)
                return;

            currentPath_.ClearPath();


            currentPath_ = null;
        }

        internal void OnIntervalSpawnPathFx(IntervalActionEventArgs e)
        {

            // Clearing first keeps at most one trail per spawner, rebuilt on every tick.
            ClearTrailPath();

            if (LevelMgr.IsGameFinished())
            {
                return;
            }

            if (LevelMgr.EnemiesMgr.GetWaveForTrailing() == null)
                return;


            // A trail is drawn when this spawner is selected for the trailing wave or is not
            // Ready. For example, an unselected spawner in Spawning still shows its trail.
            if (LevelMgr.EnemiesMgr.GetWaveForTrailing().SelectedSpawner != this && GetSpawnerState() == SpawnerState.Ready)
                return;

            currentPath_ = TryToSetPath();

            if (currentPath_ != null)
            {
                LevelMgr.PathFxMgr.BindPathWithOffset(currentPath_, 1, 1.5f, 1.5f);
            }
        }

        /// <summary>
        /// Targets are cocons that report a hacker candidate, plus base cocons; a cocon matching
        /// both is added twice. A* runs from the spawner's own node to any target. The result is
        /// null when there is no target, no pathfinder, no own node, or no path found.
        /// </summary>
        private ResultPath TryToSetPath()
        {
            List<PathfinderNodeRaw> endNodes = new List<PathfinderNodeRaw>();

            var cocons = LevelMgr.GetAllCocons();
            foreach (var item in cocons)
            {
                if (item.PathfinderNode == null)
                    continue;

                //the closest obstacle to destroy
                if (item.GetHackerCandidate() != null)
                {

                    endNodes.Add(item.PathfinderNode);
                }

                //base
                if (item.ObjType == Cocon.ObjectType.Base)
                {
                    endNodes.Add(item.PathfinderNode);
                }
            }


            if (endNodes.Count == 0)
            {
                return null;
            }

            if (pathFinderSystem_ == null)
                return null;

            if (PathfinderNode == null)
                return null;

            var list = pathFinderSystem_.AStarSearch(PathfinderNode, endNodes, 0.0f, this);

            if (list == null)
                return null;

            ResultPath resPath = new ResultPath();
            resPath.Initialize(list);


            return resPath;


        }

        #endregion

        /// <summary>
        /// Uses the current interpolated radius and a strict comparison. With a radius of 13, an
        /// object at distance 13 is outside. A radius of 0, meaning disabled, returns false for
        /// everything.
        /// </summary>
        internal bool IsObjectInSafeArea(BasicComponents.DestroyableComponent component)
        {
            float safeAreaRadius = GetCurrentSafeAreaRadius();
            if (safeAreaRadius <= 0f)
                return false;

           
            Vector3 vect = component.GameObject.Position - GameObject.Position;
            float dist = vect.Length;
            if (dist < safeAreaRadius)
            {
                return true;
            }

            return false;
           
        }

        #region Safe area



        private DynamicFloat safeAreaRadiusDynamic_ = new DynamicFloat();
        private float safeAreaRadius_ = SAFE_AREA_GAMEPLAY_DEFAULT_RADIUS;

        /// <summary>
        /// The radius the safe-area VFX covers at scale 1, used by UpdateSafeArea to derive its
        /// scale.
        /// </summary>
        private static readonly float SAFE_AREA_FX_DEFAULT_RADIUS = 5f;
        /// <summary>
        /// The gameplay radius applied when SafeAreaRadius is not set.
        /// </summary>
        private static readonly float SAFE_AREA_GAMEPLAY_DEFAULT_RADIUS = 13f;

        private static readonly string MATERIAL_NAME_SPAWNER = "special-pod";

        private bool IsUsingSafeArea()
        {
            return safeAreaRadius_ > 0f;
        }

        /// <summary>
        /// Shrinks the effective radius toward 0 and asks the VFX to stop. Dropping the reference
        /// lets EnableSafeArea create a fresh instance later.
        /// </summary>
        private void DisableSafeArea()
        {
            safeAreaRadiusDynamic_.SetValue(0f);

            if (vfxSafeArea_ != null)
            {
                vfxSafeArea_.SetStopRequest(true);
                vfxSafeArea_ = null;
            }

        }

        /// <summary>
        /// Does nothing when the configured radius is 0 or less. Otherwise it sets the growth
        /// target and starts the VFX only if none is playing.
        /// </summary>
        private void EnableSafeArea()
        {
            if (!IsUsingSafeArea())
                return;

            safeAreaRadiusDynamic_.SetValue(safeAreaRadius_);

            if (vfxSafeArea_ == null)
            {
                vfxSafeArea_ = LevelMgr.VfxMgr.PlayOnPosition(VfxType.SpawnerSafeArea.ToString(),
                                    GameObject.Position, true);

            }


        }

        /// <summary>
        /// The VFX is scaled to match the current radius, divided by the 5-unit FX radius. For
        /// example, a full default radius of 13 gives a scale of 13 / 5 = 2.6.
        /// </summary>
        private void UpdateSafeArea(UpdateEventArgs e)
        {
            if (!IsUsingSafeArea())
                return;

            safeAreaRadiusDynamic_.Update(e.TimeStep);

            if (vfxSafeArea_ != null)
            {
                float scaleXZ = GetCurrentSafeAreaRadius() / SAFE_AREA_FX_DEFAULT_RADIUS;
                vfxSafeArea_.SetScaleXZ(scaleXZ);
            }
 
        }

        #endregion

        /// <summary>
        /// Null when the model lacks the special material; every use of it checks for that.
        /// </summary>
        internal MaterialController spawnerMaterialCtrl_;
        /// <summary>
        /// Remaining seconds of DelayAfterSpawning; clamped to 0 when it runs out.
        /// </summary>
        private float delayTimer_;
        /// <summary>
        /// Defaults to Ready, the first enum member, until SetState is called.
        /// </summary>
        private SpawnerState state_;
        private PathfinderSystem pathFinderSystem_;
        private VfxInstance vfxSafeArea_;
        /// <summary>
        /// The trail currently bound to the path effects; it is replaced on every path tick.
        /// </summary>
        private ResultPath currentPath_;

        #region SteerableObject

        /// <summary>
        /// Acts only when the HUD registered a danger marker for this spawner. Passing null hides
        /// the border marker.
        /// </summary>
        internal override void ShowDangerMarker(bool show)
        {
            if (!LevelMgr.UiWrapper.Hud.DangerMarkers.ContainsKey(this))
            {
                return;
            }

            LevelMgr.UiWrapper.Hud.DangerMarkers[this].ShowBorderMarker(show ? this : null);
        }

        #endregion
    }
}
