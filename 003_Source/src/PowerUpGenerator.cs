/*
 * Periodically places a reusable money power-up at this object's position. InitializeLate obtains
 * the power-up once. OnUpdate counts a timer down and respawns the power-up when the timer runs
 * out, then switches reproduction off until SetReproductionEnabled(true) is called again. The
 * timing comes from editor properties: a first delay, then a base delay plus a random extra.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Engine.Graphics;
using Engine.Framework;
using Engine;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.PowerUps;
using MoneyPackType = GartaLix.ObjectSystem.PowerUps.PowerUpMoney.MoneyPackType;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem
{
    /// <exporttogde />
    [GameObjectComponent]
    public class PowerUpGenerator : GartaLix.ObjectSystem.BasicComponents.BaseComponent
    {
        /// <exporttogde />
        private PowerUp internalPowerUp_ = null;
        /// <exporttogde />
        private MoneyPackType packType_ = MoneyPackType.Tiny;
        /// <exporttogde />
        private float respawnTimer_ = 0.0f;
        /// <exporttogde />
        private float respawnTimeInitial_ = 1.0f;
        /// <exporttogde />
        private float respawnTimeBase_ = 10.0f;
        /// <exporttogde />
        private float respawnTimeRand_ = 10.0f;
        /// <exporttogde />
        private bool reproductionEnabled_ = true;

        /// <exporttogde />
        public PowerUpGenerator()
            : base()
        {

        }

        /// <exporttogde />
        [DisplayName("Respawn time initial")]
        [Category("Production")]
        public float RespawnTimeInitial
        {
            get { return respawnTimeInitial_; }
            set { respawnTimeInitial_ = value; }
        }

        /// <exporttogde />
        [DisplayName("Respawn time base")]
        [Category("Production")]
        public float RespawnTimeBase
        {
            get { return respawnTimeBase_; }
            set { respawnTimeBase_ = value; }
        }

        /// <exporttogde />
        [DisplayName("Respawn time random")]
        [Category("Production")]
        public float RespawnTimeRand
        {
            get { return respawnTimeRand_; }
            set { respawnTimeRand_ = value; }
        }

        /// <exporttogde />
        [DisplayName("Pack type")]
        [Category("Production")]
        public MoneyPackType PackType
        {
            get { return packType_; }
            set { packType_ = value; }
        }

        /// <exporttogde />
        public void SetReproductionEnabled(bool enabled)
        {
            reproductionEnabled_ = enabled;
        }

        protected override void InitializeLate()
        {
            base.InitializeLate();

            // The single reused power-up is named after this object and built with the pack type
            // set at this moment, so later PackType changes do not affect it. It is also told
            // which generator owns it.
            internalPowerUp_ = ReusableObjectsManager.InitReward(GameWorld, GameObject.Name + "_internalPowerup", packType_);
            internalPowerUp_.SetGenerator(this);

            // The first respawn uses the initial delay, 1 s by default, instead of the random
            // range.
            respawnTimer_ = respawnTimeInitial_;
        }

        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            if (IsGamePaused)
                return;

            if (internalPowerUp_ == null)
                return;

            if (reproductionEnabled_ == false)
            {
                return; //reproduction is not enabled
            }

            // The timer only runs while reproduction is enabled, so time spent disabled does not
            // count toward the next respawn.
            respawnTimer_ -= e.TimeStep;
            if (respawnTimer_ <= 0.0f)
            {
                // The next delay is drawn from base to base plus random, 10 to 20 s with the
                // defaults, and the timer keeps that value while reproduction is off.
                respawnTimer_ = Engine.Math.Functions.Random(respawnTimeBase_, respawnTimeBase_ + respawnTimeRand_);
                RespawnPowerup();

                //we must disable -> reenable to this component in order to have a delay before next PackSpawner usage
                SetReproductionEnabled(false);
            }
        }

        private bool RespawnPowerup()
        {
            if (internalPowerUp_ == null)
                return false;

            // Reuses the same power-up each time and puts it at the generator's current position.
            internalPowerUp_.SetInfinityWorkingState(this.GameObject.Position);
            
            return true;
        }



    }
}
