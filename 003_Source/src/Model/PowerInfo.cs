/*
 * Stores a player's state for each power: its type, its availability, a new-reward flag and a rank
 * for each upgrade type. ValidateData fills in missing upgrade entries from the power's definition
 * and marks the power available when its definition allows. The static helpers read ranks from the
 * current player profile to scale upgrade values or to report a rank.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Engine;
using Engine.Framework;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model
{
    [TypeConverter(typeof(ExpandableListConverter))]
    public class UpgradeInfoCollection : List<UpgradeInfo>
    {

    }

    [SerializableType]
    public class UpgradeInfo
    {
        private PowerDefinition.PowerUpgradeType type_;
        public PowerDefinition.PowerUpgradeType Type { get { return type_;} set { type_ = value; } }

        private int rank_;
        public int Rank { get { return rank_; } set { rank_ = value; } }

        public UpgradeInfo()
        {
        }

        public UpgradeInfo(int rank, PowerDefinition.PowerUpgradeType type)
        {
            rank_ = rank;
            type_ = type;
        }
    }

    [SerializableType]
    public class PowerInfo
    {
        public enum InfoStatus
        {
            NotAvailable = 0,
            Available,
        }

        PowerDefinition.PowerType type_;
        public PowerDefinition.PowerType ObjectType { get { return type_; } set { type_ = value; } }

        InfoStatus status_;
        public InfoStatus Status { get { return status_; } set { status_ = value; } }

        bool isNewReward_;
        public bool IsNewReward { get { return isNewReward_; } set { isNewReward_ = value; } }

        UpgradeInfoCollection upgradeInfoSet_ = new UpgradeInfoCollection();

        public UpgradeInfoCollection UpgradeInfoSet { get { return upgradeInfoSet_; } }

        /// <summary>
        /// Adds a rank-0 entry for each upgrade in the power's definition that has no entry of the
        /// same type here; existing entries keep their ranks. Does nothing if the power has no
        /// definition.
        /// </summary>
        internal void ValidateData()
        {
            PowerDefinition po = GameModel.FindPowerDefinition(ObjectType);
            if (po == null) return;

            // found stays true only when no entry matches the current upgrade type, and that is
            // what triggers the add; it is reset for each upgrade definition.
            bool found = true;
            foreach (PowerUpgradeDefinition pud in po.PowerUpgrades)
            {
                found = true;
                foreach (UpgradeInfo uinfo in UpgradeInfoSet)
                {
                    if (uinfo.Type == pud.Type)
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                {
                    UpgradeInfoSet.Add(new UpgradeInfo(0, pud.Type));
                }
            }

            // Status is only ever raised to Available here, never lowered. A power whose required
            // level index is 0 becomes available, and so does any power when the unlock-all debug
            // flag is set.
            if (po.RequiredLevelIndex == 0)
            {
                Status = InfoStatus.Available;
            }

            if (GlobalConfig.DEBUG_UNLOCK_ALL_LEVELS)
            {
                Status = InfoStatus.Available;
            }
        }

        /// <summary>
        /// Scales value by the current player's rank in this upgrade: value * (1 + rank *
        /// ParamValue). Example: value 10, rank 2 and ParamValue 0.1 give 10 * 1.2 = 12. With no
        /// profile, power info, power definition or upgrade definition it returns value unchanged.
        /// With no entry of that type the rank is 0, which also leaves value unchanged.
        /// </summary>
        public static float GetCalculatedUpgradeValue(PowerDefinition.PowerType powerType,
            PowerDefinition.PowerUpgradeType upgradeType, float value)
        {
            GameData.PlayerProfile prof = Helpers.GetCurrentPlayerProfile();
            if (prof == null) return value;

            PowerInfo pInfo = prof.FindPowerInfoByType(powerType);
            if (pInfo == null) return value;
            
            PowerDefinition pd = GameModel.FindPowerDefinition(powerType);
            if (pd == null) return value;

            PowerUpgradeDefinition pud = GameModel.FindPowerUpgradeDefinition(powerType, upgradeType);
            if (pud == null) return value;

            int rankVal = 0;
            foreach (UpgradeInfo uInfo in pInfo.UpgradeInfoSet)
            {
                if (uInfo.Type == upgradeType)
                {
                    rankVal = uInfo.Rank;
                    break;
                }
            }

            float finalValue = value * (1 + rankVal * pud.ParamValue);

            return finalValue;
        }

        /// <summary>
        /// Returns the rank of the first entry of that upgrade type in the current player's
        /// profile. It returns 0 when there is no profile, power info or entry, so callers cannot
        /// tell a missing entry from rank 0.
        /// </summary>
        public static int GetUpgradeRankValue(PowerDefinition.PowerType powerType,
            PowerDefinition.PowerUpgradeType upgradeType)
        {
            GameData.PlayerProfile prof = Helpers.GetCurrentPlayerProfile();
            if (prof == null) return 0;

            PowerInfo pInfo = prof.FindPowerInfoByType(powerType);
            if (pInfo == null) return 0;

            foreach (UpgradeInfo uInfo in pInfo.UpgradeInfoSet)
            {
                if (uInfo.Type == upgradeType)
                {
                    return uInfo.Rank;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the first entry of the given type, or null when none exists.
        /// </summary>
        public UpgradeInfo GetUpgradeInfoByType(PowerDefinition.PowerUpgradeType type)
        {
            foreach (UpgradeInfo info in UpgradeInfoSet)
            {
                if (info.Type == type) return info;
            }
            return null;
        }
    }
}
