/*
 * Connects game statistics to the Steam user-stats API. The constructor subscribes to the received
 * and stored callbacks, and LoadSteamData requests the current stats. When the stats arrive, every
 * name in SteamStats is read back so that missing ones are logged. Stats are addressed by string
 * name, so enum member names must match the stat names Steam holds. IncrementSteamStat and
 * SetSteamStat do nothing unless GlobalConfig.ENABLE_STEAM_ACHIEVEMENTS is on; each successful
 * change is stored at once, and failures are only written to the console.
 */
using System;
using SteamApiNet;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.GameData
{
    public class SteamData
    {
        /// <summary>
        /// No method in this class uses this enum.
        /// </summary>
        public enum SteamAchievement
        {
            //PWNAGE
            ach_PwnageBasic,
            ach_PwangeMassive,
            ach_PwnageTotal,

            //Toxic-Energy Turret
            ach_ToxicEnergy,

            //Shock therapy
            ach_ElectricBlast,

            //Cold strike
            ach_ColdStrike,

            //Frenzy
            ach_Frenzy,

            //Cold Plasma slow
            ach_ColdPlasma,

            //Cold Plasma shatter
            ach_FrostBitten,

            //Lightning Bolt
            ach_LightningBolt,

            //Molecular Fission
            ach_Molecular,

            //DoubleImpact
            ach_DoubleImpact,

            //Space Cold
            ach_SpaceCold,

            //EnemyType kills
            ach_kills_guardians,
            ach_kills_BasicLight,
            ach_kills_Basic,
            ach_kills_Exploder,
            ach_kills_Artillery,
            ach_kills_ArtilleryStun,
            ach_kills_Shooter,
            ach_kills_ShooterFreezer,
            ach_kills_Tank,
            ach_kills_TankStun,
            ach_kills_Spitter,

            //EnemyType kills enemy turrets
            ach_kills_enemy_turrets,

            //Completed stages
            ach_stages_3stars,
            ach_stages_all_stars
        }

        /// <summary>
        /// Each member's ToString is passed as a stat name to GetStat in OnUserStatsReceived, so
        /// renaming a member changes which stat is read.
        /// </summary>
        public enum SteamStats
        {
            //PWNAGE
            count_PwnageBasic,
            count_PwnageMassive,
            count_PwnageTotal,

            //Toxic-Energy Turret
            count_ToxicEnergy,

            //Electric Blast Turret
            count_ElectricBlast,
            
            //Cold strike
            count_ColdStrike,

            //Frenzy
            count_Frenzy,

            //Cold Plasma slow
            count_ColdPlasma,

            //Cold Plasma shatter
            count_FrostBitten,

            //Lightning Bolt
            count_LightningBolt,

            //Molecular Fission
            count_Molecular,

            //DoubleImpact
            count_DoubleImpact,

            //Space Cold
            count_SpaceCold,

            //EnemyType kills
            count_kills_BasicLight,
            count_kills_Basic,
            count_kills_Exploder,
            count_kills_Artillery,
            count_kills_ArtilleryStun,
            count_kills_Shooter,
            count_kills_ShooterFreezer,
            count_kills_Tank,
            count_kills_TankStun,
            count_kills_Spitter,
            count_kills_guardians,

            //EnemyType kills enemy turrets
            count_kills_enemy_turrets,

            //Completed stages
            count_stages_3stars,
            count_stages_all_stars
        }

       public SteamData()
       {
           // The lambdas are never unsubscribed, so every SteamData instance created adds another
           // set of handlers.
           SteamApiNet.SteamApi.SteamUserStats.UserAchievementStored += (e, n) => { this.OnUserAchievementsStored(); };
           SteamApiNet.SteamApi.SteamUserStats.UserStatsReceived += (e, n) => { this.OnUserStatsReceived(); };
           SteamApiNet.SteamApi.SteamUserStats.UserStatsStored += (e, n) => { this.OnUserStatsStored(); };
       }

       public void LoadSteamData()
       {
            // RequestCurrentStats only starts the request; the results arrive later through
            // UserStatsReceived. A false return is only logged.
            if (!SteamApiNet.SteamApi.SteamUserStats.RequestCurrentStats())
            {
                Console.WriteLine("WARNING: STEAM STATS REQUEST UNSUCCESSFUL");
            }
       }

       public void SaveSteamData()
       {
           if (!SteamApiNet.SteamApi.SteamUserStats.StoreStats())
           {
               Console.WriteLine("WARNING: STEAM STATS SAVING UNSUCCESSFUL");
           }
       }

       // called when user achievements are stored
       private void OnUserAchievementsStored()
       {
       }

       // when user stats are received
       private void OnUserStatsReceived()
       {
           int iStat;
           bool bResult;

           // Reads each stat only to confirm that it exists; the value in iStat is discarded, so
           // nothing is cached.
           foreach (SteamStats current_stat in Enum.GetValues(typeof(SteamStats)))
           {
               iStat = -1;
               bResult = SteamApiNet.SteamApi.SteamUserStats.GetStat(current_stat.ToString(), out iStat);
               if (!bResult)
               {
                   Console.WriteLine("WARNING: COULDN'T GET STAT: {0}", current_stat);
               }
           }
       }

       // when user stats are stored
       private void OnUserStatsStored()
       {
       }

       public void IncrementSteamStat(string sStat)
       {
            if (!GlobalConfig.ENABLE_STEAM_ACHIEVEMENTS)
            {
                return;
            }

           // Reads the current value first so the increment builds on what Steam holds; for
           // example, 4 becomes 5 and is stored immediately.
           int iStat = 0;
           bool bResult;
           bResult = SteamApiNet.SteamApi.SteamUserStats.GetStat(sStat, out iStat);
           if (bResult)
           {
               iStat++;

               SteamApiNet.SteamApi.SteamUserStats.SetStat(sStat, iStat);
               // Every increment triggers its own store request, and a failed store is only
               // logged.
               SaveSteamData();
           }
           else
           {
               Console.WriteLine("WARNING: COULDN'T GET STAT: {0}", sStat);
           }
       }

       public void SetSteamStat(string sStat, int newValue)
       {
           if (!GlobalConfig.ENABLE_STEAM_ACHIEVEMENTS)
           {
               return;
           }

           int iStat = 0;
           bool bResult;
           bResult = SteamApiNet.SteamApi.SteamUserStats.GetStat(sStat, out iStat);
           if (bResult)
           {
               // Values only rise: if Steam holds 10, SetSteamStat(name, 7) does nothing, while
               // SetSteamStat(name, 12) writes and stores 12.
               if (iStat < newValue)
               {
                   SteamApiNet.SteamApi.SteamUserStats.SetStat(sStat, newValue);
                   SaveSteamData();
               }
           }
           else
           {
               Console.WriteLine("WARNING: COULDN'T GET STAT: {0}", sStat);
           }
       }
    }
}
