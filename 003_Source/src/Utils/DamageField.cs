/*
 * A timed area effect that damages pattern owners within a horizontal radius once per tick, until
 * its tick count runs out. The constructor records the settings and creates an AI user at the
 * field's position and radius. That user is registered with the AI manager only when the field
 * hurts players. Update accumulates time and fires DoDamageInRange when a tick interval has
 * passed. It removes the AI user on the update that finishes the field and keeps a looping effect
 * shown while ticks remain.
 */
using Engine.Math;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.AI.PotentialSystem.Users;

namespace GartaLix.ObjectSystem.Utils
{
    public class DamageField
    {

        #region Fields
        private float range_;
        private float damagePerTick_;
        private float timePerTick_;
        /// <summary>
        /// Remaining damage ticks. Any value of zero or less means the field is finished.
        /// </summary>
        private int ticks_ = 0;
        private float timer_ = 0;
        private LevelManager levelMgr_ = null;
        private Vector3 pos_ = Vector3.Zero;
        private VfxInstance vfxDamageField_ = null;
        private bool hurtsPlayers_ = true;
        private bool hurtsZombies_ = true;
        private AiUserDamageField aiUser_;
        #endregion


        public Vector3 Pos
        {
            get { return pos_; }
        }
        public float Radius
        {
            get { return range_; }
        }


        public AiUserBase AiUser
        {
            get
            {
                return aiUser_;
            }
        }

        public DamageField(float range, float damagePerTick, float timePerTick, int ticks, LevelManager levelMgr, Vector3 pos, bool hurtsPlayers, bool hurtsZombies)
        {
            range_ = range;
            damagePerTick_ = damagePerTick;
            timePerTick_ = timePerTick;
            ticks_ = ticks;
            timer_ = 0.0f;

            levelMgr_ = levelMgr;
            pos_ = pos;
            hurtsPlayers_ = hurtsPlayers;
            hurtsZombies_ = hurtsZombies;

            aiUser_ = new AiUserDamageField(levelMgr_.GameWorld);
            aiUser_.SetData(pos, range);
            if (hurtsPlayers)
            {
                levelMgr_.AiMgr.AddUser(aiUser_);
            }
        }

        /// <summary>
        /// Finished means no ticks remain. DamageFieldManager drops finished fields on its next
        /// update.
        /// </summary>
        public bool isFinished()
        {
            return ticks_ <= 0;
        }

        public void DoDamageInRange()
        {
            // Scans every object with a PatternOwner. It skips passive, dying or dead, immortal
            // and static-damage-field owners, then filters zombies and non-zombies by the two hurt
            // flags.
            var fields = levelMgr_.GameWorld.GameObjects.FindAllByComponentType<PatternOwner>();
            foreach (GameObject field in fields)
            {
                PatternOwner ownerPatternOwner = field.Components.TryGetItemOfType<PatternOwner>();
                if (ownerPatternOwner != null && !ownerPatternOwner.IsPassive && !ownerPatternOwner.IsDyingOrDead &&
                    !ownerPatternOwner.IsImmortal && !(ownerPatternOwner is StaticDamageField))
                {
                    if (ownerPatternOwner.IsZombie && !hurtsZombies_)
                    {
                        continue;
                    }

                    if (!ownerPatternOwner.IsZombie && !hurtsPlayers_)
                    {
                        continue;
                    }
                    // Distance is measured with Y zeroed, and a target is hit if its body touches
                    // the circle. For example, a field radius of 3 and a body radius of 0.5 hit
                    // anything within 3.5 horizontally, at any height.
                    Vector3 localPosition = ownerPatternOwner.GameObject.Position - Pos;
                    localPosition.Y = 0;
                    if (localPosition.Length <= Radius + ownerPatternOwner.RigidBodyRadius)
                    {
                        ownerPatternOwner.DoDamageFromNowhere(damagePerTick_);
                    }
                }
            }
        }
        public void Update(float timeStep)
        {
            if (isFinished())
            {
                return;
            }
            timer_ += timeStep;
            // At most one tick fires per update, and the timer resets to zero instead of keeping
            // the excess. With 0.5 per tick and 0.3 steps, ticks land every 0.6 rather than every
            // 0.5.
            if (timer_ >= timePerTick_)
            {
                ticks_--;
                timer_ = 0;
                DoDamageInRange();
            }
            if (isFinished())
            {
                levelMgr_.AiMgr.RemoveUser(aiUser_);
            }
            // Shows the effect while ticks remain and stops it on the update where the field
            // finishes.
            UpdateLoopedVfx(ref vfxDamageField_,VfxType.DamageField.ToString(),!isFinished());

        }

        /// <summary>
        /// The effect is passed by ref so the caller's field tracks the instance. It is started
        /// once when first shown. When hidden, it is asked to stop and the reference is cleared, so
        /// a later show would start a new one.
        /// </summary>
        protected void UpdateLoopedVfx(ref VfxInstance vfx, string vfxName, bool shouldShow)
        {
            if (shouldShow)
            {
                if (vfx == null)
                {
                    vfx = levelMgr_.VfxMgr.PlayOnPosition(vfxName, Pos, true);
                }

            }
            else
            {
                if (vfx != null)
                {
                    vfx.SetStopRequest(true);
                    vfx = null;
                }

            }
        }

    }
}
