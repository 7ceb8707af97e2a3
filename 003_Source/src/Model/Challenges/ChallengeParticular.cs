/*
 * Defines two challenge rules that a level checks through IsChallengeCompleted. Each rule compares
 * one count taken from the LevelManager with a threshold set in the editor. Each rule also returns
 * that threshold as a one-element string array through AuxilliaryDescription. One rule limits how
 * many powers the first player has used, and the other requires a minimum number of active base
 * cocons.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using System.ComponentModel;
namespace GartaLix.ObjectSystem.Model.Challenges
{
    public class ChallengeMaxPowersEquipped : ChallengePatternCommon
    {
        private int maxPowersEquipped_;

        [DisplayName("Max Powers Equipped"), Category("(2) Challenge Parameters")]
        public int MaxPowersEquipped
        {
            get { return maxPowersEquipped_; }
            set { maxPowersEquipped_ = value; }
        }

        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            int powers = 0;
            // Counts every entry of the usage counter except the None key; with entries None, A
            // and B the count is 2, which passes when the maximum is 2 or more.
            foreach (var c in lvlMgr.Player1.WeaponUsageCounter)
            {
                if (c.Key != PowerDefinition.PowerType.None)
                {
                    powers++; 
                }
            }
            // The limit is inclusive, and a maximum left at 0 passes only when nothing but None
            // was recorded.
            if (powers <= maxPowersEquipped_)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override String[] AuxilliaryDescription()
        {
            String[] array = { maxPowersEquipped_.ToString() };
            return array;
        }
    }

    public class ChallengeBaseSaved : ChallengePatternCommon
    {
        private int baseSaveChallengeCnt_;

        [Category("(2) Challenge Parameters"), DisplayName("Number Of Saved Bases")]
        public int BaseSaveChallengeCnt
        {
            get { return baseSaveChallengeCnt_; }
            set { baseSaveChallengeCnt_ = value; }
        }

        public override bool IsChallengeCompleted(LevelManager lvlMgr)
        {
            int baseSaveCnt = 0;
            List<Cocon> cocoons = lvlMgr.GetAllCocons();
            foreach (Cocon cocon in cocoons)
            {
                // Only cocons that are not passive and are of type Base are counted.
                if (!cocon.IsPassive && cocon.ObjType == GartaLix.ObjectSystem.Cocon.ObjectType.Base)
                {
                    baseSaveCnt++;
                }
                
            }
            // The challenge completes once the count reaches the threshold: 3 active bases against
            // a threshold of 3 pass, and 2 do not. With the threshold left at 0, this always
            // succeeds.
            if (baseSaveCnt < this.BaseSaveChallengeCnt)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override String[] AuxilliaryDescription()
        {
            String[] array = { baseSaveChallengeCnt_.ToString() };
            return array;
        }
    }

}
