/*
 * Turns an enemy spawner into a portal whose looks follow the spawner's state. SetState rebuilds a
 * queue of animation commands on each real state change, and OnUpdate advances that queue while
 * the game is not paused. ParticleEffectName picks a particle effect for each state from the game
 * config. The portal reports itself as never a valid target and as having no AI relations, while
 * still using the potential AI.
 */
using Engine.ObjectSystem;
using Engine.Framework;
using Engine.Math;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.AnimationUtils;
using Material = Engine.Graphics.Material;
using Config = GartaLix.ObjectSystem.Model.GameModel;

namespace GartaLix.ObjectSystem
{
    [GameObjectComponent]
    public class PortalSpawner : EnemySpawner
    {
        private Animation animSpawn_ = null;
        private Animation animAppear_ = null;
        private Animation animIdle_ = null;
        private Animation animHide_ = null;
        private Animation animHidden_ = null;

        internal override float RigidBodyRadius { get { return 1.5f; } }
        protected override float RigidBodyHeight { get { return 1.5f; } }
        protected override float RigidBodyMass { get { return 0.0f; } }
        public override float ImmunityForBlow { get { return 1.0f; } }
        internal override bool RigidBodyShapeCapsule { get { return false; } }

        /// <exporttogde />
        public override string ModelName
        {
            get
            {
                // The model name and the particle names both return null until the game config is
                // loaded.
                if (Config.ConfigRaw == null)
                    return null;
                return Config.ConfigRaw.GetModelsSettings().ModelSpawner;
            }
        }

        public override string ParticleEffectName
        {
            get
            {
                if (Config.ConfigRaw == null)
                    return null;

                // Only Counting and Spawning show an effect; Ready, DelayAfterSpawning and any
                // other state return null.
                switch (GetSpawnerState())
                {
                    case SpawnerState.Ready:
                        return null;
                    case SpawnerState.Counting:
                        return Config.ConfigRaw.GetVariousSettings().ParticlePortalCounting;
                    case SpawnerState.Spawning:
                        return Config.ConfigRaw.GetVariousSettings().ParticlePortalSpawning;
                    case SpawnerState.DelayAfterSpawning:
                        return null;
                    default:
                        return null;
                }
            }
        }

        protected override void InitializeEarly(LoadEventArgs e)
        {
            base.InitializeEarly(e);

        }

        protected override void InitializeLate()
        {
            base.InitializeLate();

            // Each clip is looked up once here. SetState and the hidden switch below read the
            // clips' Name and TimeLength, so every clip must be found.
            animSpawn_ = AnimationHelpers.FindAnimation("spawn", GameObject, true);
            animAppear_ = AnimationHelpers.FindAnimation("appear", GameObject, true);
            animIdle_ = AnimationHelpers.FindAnimation("idle", GameObject, true);
            animHide_ = AnimationHelpers.FindAnimation("hide", GameObject, true);
            animHidden_ = AnimationHelpers.FindAnimation("hidden", GameObject, true);

            this.AnimationsEnabled = true;
            // The portal stays in the hidden clip until the first state change queues something
            // else.
            animationsQueue_.AddCommand(new CommandAnimSwitchTo(GameObject, animHidden_.Name));
        }

        protected override void OnUpdate(Engine.Framework.UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (IsGamePaused)
                return;

            // The queue gets the frame's time step only after the pause check, so waits and
            // crossfades freeze while the game is paused.
            animationsQueue_.Update(e.TimeStep);
        }

        internal override bool IsValidAsTarget(WeaponOwner source)
        {
            return false;
        }

        protected override bool IsUsingPotentialAi()
        {
            return true;
        }

        internal override bool HasRelationTo(AiUserBase userTarget)
        {
            return false;
        }

        public override void SetState(SpawnerState state)
        {
            // Taken before base.SetState so the comparison uses the previous state; setting the
            // same state again leaves the running sequence untouched.
            bool hasStateChanged = this.GetSpawnerState() != state;

            base.SetState(state);

            if (hasStateChanged)
            {
                if (state == SpawnerState.Ready)
                {
                    // Clearing drops whatever sequence was pending, so a new state interrupts the
                    // old one. Ready plays hide at once, waits its full length, then cuts to
                    // hidden.
                    animationsQueue_.Clear();
                    animationsQueue_.AddCommand(new CommandAnimCrossfadeTo(GameObject, animHide_.Name, 0.0f, true));
                    animationsQueue_.AddCommand(new CommandWait(animHide_.TimeLength - 0.0f));
                    animationsQueue_.AddCommand(new CommandAnimCrossfadeTo(GameObject, animHidden_.Name, 0.0f, true));
                }
                else if (state == SpawnerState.Counting)
                {
                    animationsQueue_.Clear();
                    animationsQueue_.AddCommand(new CommandAnimCrossfadeTo(GameObject, animAppear_.Name, 0.0f, true));
                    // Waiting 0.5 s less than the appear clip lets the 0.5 s crossfade into idle
                    // finish when the appear length has passed. For example, a 2 s appear waits
                    // 1.5 s.
                    animationsQueue_.AddCommand(new CommandWait(animAppear_.TimeLength - 0.5f));
                    animationsQueue_.AddCommand(new CommandAnimCrossfadeTo(GameObject, animIdle_.Name, 0.5f, true));
                }
                else if (state == SpawnerState.Spawning)
                {
                    animationsQueue_.Clear();
                    // Spawning queues no follow-up clip, and DelayAfterSpawning changes nothing
                    // here, so nothing more is queued after spawn until Ready or Counting.
                    animationsQueue_.AddCommand(new CommandAnimCrossfadeTo(GameObject, animSpawn_.Name, 0.5f, true));
                }
            }
        }

        /// <summary>
        /// Created with the object, so the queue exists before InitializeLate adds the first
        /// command.
        /// </summary>
        private CommandQueue animationsQueue_ = new CommandQueue();
    }
}
