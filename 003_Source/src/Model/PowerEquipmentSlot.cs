using System;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model
{
    /// <exporttogde/>
    [Serializable]
    [SerializableType]
    public class PowerEquipmentSlot
    {
        /// <exporttogde/>
        private PowerDefinition.PowerType objectType_ = PowerDefinition.PowerType.None;

        private float cooldownTime_ = 0.0f;
        private float cooldownTimer_ = 0.0f;

        /// <exporttogde/>
        public PowerDefinition.PowerType ObjectType
        {
            get
            {
                return objectType_;
            }
            set
            {
                // Changing the type resets both cooldown values, so a newly equipped or cleared
                // slot never keeps a cooldown from the previous power.
                objectType_ = value;
                cooldownTime_ = 0.0f;
                cooldownTimer_ = 0.0f;
            }
        }

        /// <summary>
        /// Cost of the equipped power in a level (0 when the slot is empty).
        /// </summary>
        public int GetCostInLevel()
        {
            PowerDefinition definition = GetDefinition();
            if (definition == null)
            {
                return 0;
            }

            return definition.BuyCostInLevel;
        }

        /// <summary>
        /// True when the slot holds a power and the level has enough money to buy it.
        /// </summary>
        public bool IsAvailableForBuy(LevelManager levelMgr)
        {
            if (levelMgr == null)
            {
                return false;
            }

            // An empty slot is never buyable, even when the level has money.
            if (GetDefinition() == null)
            {
                return false;
            }

            return levelMgr.GetMoney() >= GetCostInLevel();
        }

        /// <summary>
        /// Takes the power's cost from the level's money and starts its cooldown.
        /// </summary>
        public void BuyInLevel(LevelManager levelMgr)
        {
            PowerDefinition definition = GetDefinition();
            if (definition == null || levelMgr == null)
            {
                return;
            }

            // There is no balance check here. IsAvailableForBuy is the method that compares money
            // with the cost.
            levelMgr.DecreaseMoney(definition.BuyCostInLevel);

            // The cooldown is the upgrade-adjusted value, computed from the definition's
            // CooldownTime for this power type.
            cooldownTime_ = PowerInfo.GetCalculatedUpgradeValue(objectType_, PowerDefinition.PowerUpgradeType.Cooldown, definition.CooldownTime);
            // The timer starts at the full duration, and UpdateCooldown counts it down.
            cooldownTimer_ = cooldownTime_;
        }

        public bool IsCoolingDown()
        {
            return cooldownTimer_ > 0.0f;
        }

        /// <summary>
        /// Cooldown progress: 0 just after buying, 1 when the power can be used again.
        /// </summary>
        public float GetCooldownLevel()
        {
            // A zero duration or a finished timer counts as fully ready, which also keeps the
            // division below from dividing by zero.
            if (cooldownTime_ <= 0.0f || cooldownTimer_ <= 0.0f)
            {
                return 1.0f;
            }

            // For example, a duration of 4 s with 1 s left gives 1 - 1/4 = 0.75.
            return 1.0f - cooldownTimer_ / cooldownTime_;
        }

        public void UpdateCooldown(float deltaTime)
        {
            if (cooldownTimer_ <= 0.0f)
            {
                return;
            }

            cooldownTimer_ -= deltaTime;
            // Clamp so the timer stops at exactly 0. For example, 0.3 left minus a 0.5 frame would
            // otherwise give -0.2.
            if (cooldownTimer_ < 0.0f)
            {
                cooldownTimer_ = 0.0f;
            }
        }

        private PowerDefinition GetDefinition()
        {
            // None means an empty slot: it has no definition, the cost is 0, and buying does
            // nothing.
            if (objectType_ == PowerDefinition.PowerType.None)
            {
                return null;
            }

            return GameModel.FindPowerDefinition(objectType_);
        }
    }
}
