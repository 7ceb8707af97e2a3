/*
 * Gives level scripts one static entry point into game state. Each helper forwards to the
 * LevelManager, its players, HUD or enemy manager, or to an NPC, slot or gate object, and either
 * reads a value or sets a flag. Player-specific helpers take a PlayerName, with Cye mapped to
 * Player1 and Chrome to Player2. Only some helpers check their arguments for null; those return
 * quietly, or return null after writing a console warning. No state is kept between calls.
 */
using System;
using System.Collections.Generic;

using Engine.ObjectSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.Model;

using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.Utils
{
    public class ScriptHelpers
    {
        /// <summary>
        /// Returns null with a console warning if the pattern is missing or is not a PCharacter, or
        /// if LevelManager fails to create the NPC.
        /// </summary>
        public static NPCController InitNpc( GameWorld world, string patternName, string gameObjectName, Engine.Math.Vector3 position )
        {
            GartaLix.ObjectSystem.Model.Patterns.PCharacter pattern = GameModel.GetCharacterPattern( patternName ) as GartaLix.ObjectSystem.Model.Patterns.PCharacter;
            if( pattern == null )
            {
                Console.WriteLine( "WARNING: PCharacter not found: " + patternName );
                return null;
            }


            NPCController npc = LevelManager.InitNpc( world, pattern, gameObjectName );


            if( npc == null )
            {
                Console.WriteLine( "WARNING: InitNpc() failed." );
                return null;
            }


            // Position is applied before the state change. The NPC stays NotSpawned until a script
            // sets another state, for example through SetNPCGameplayState or ReviveNPCOnPosition.
            npc.SetPhysicsPosition( position );
            npc.SetGameplayState( GameplayStatesUser.GameplayStates.NotSpawned );


            return npc;
        }


        public static bool IsDead( GameplayStatesUser obj )
        {
            return obj.IsDead;
        }


        public static bool IsDyingOrDead( GameplayStatesUser obj )
        {
            return obj.IsDyingOrDead;
        }


        public static void ShowTutorialInfo( LevelManager levelMgr, string textId )
        {
            levelMgr.UiWrapper.Hud.ShowTutorialMsg( textId );
        }

        public static void ShowTutorialExpandedInfo( LevelManager levelMgr, string textId, string appended )
        {
            levelMgr.UiWrapper.Hud.ShowTutorialMsg( textId, appended );
        }


        public static int CountBuildedTurrets( LevelManager levelMgr )
        {
            return LevelManager.CountBuildedTurrets( levelMgr.GameWorld );
            
        }

        /// <summary>
        /// A slot counts as occupied only if it holds an item and that item is in the Default
        /// gameplay state; an installed item in any other state gives false.
        /// </summary>
        public static bool IsSlotOccupied( UpgradeSlot slot )
        {
            if( slot.IsOccupied() == false )
                return false;


            MobileItem installedItem = slot.GetInstalledItem();
            if( installedItem.GetGameplayState() != GameplayStatesUser.GameplayStates.Default )
                return false;


            return true;
        }


        public static void EnableShieldForTutorial( Cocon cocon, bool enable )
        {
            if( cocon == null )
                return;


            cocon.IsShieldEnabledForTutorial = enable;
        }

	        
        /// <summary>
        /// Returns LevelManager.DefendStructs unchanged.
        /// </summary>
        public static int GetNumberOfReactorsHacked( LevelManager levelMgr )
        {
	        return levelMgr.DefendStructs;
        }


        public static Weapon GetCurrentWeaponPrimary( WeaponOwner weaponOwner )
        {
            WeaponSlots.WeaponSlot weaponSlot = weaponOwner.WeaponSlotPrimary;
            if( weaponSlot == null )
                return null;

            return weaponSlot.GetActiveWeapon();
        }


        /// <summary>
        /// Every helper below maps Cye to Player1 and Chrome to Player2.
        /// </summary>
        public enum PlayerName
        {
            Cye,
            Chrome,
        }


        /// <summary>
        /// A value outside the two named cases changes nothing, as in the other per-player setters.
        /// </summary>
        public static void SetPowerShotEnabled( LevelManager levelMgr, PlayerName name, bool enabled )
        {
            switch( name )
            {
            case PlayerName.Chrome:
                levelMgr.Player2.CanUsePowerShot = enabled;
                break;

            case PlayerName.Cye:
                levelMgr.Player1.CanUsePowerShot = enabled;
                break;
            }
        }


        public static void SetAiEnabled( LevelManager levelMgr, PlayerName name, bool enabled )
        {
            switch( name )
            {
            case PlayerName.Chrome:
                levelMgr.Player2.CanUseAI = enabled;
                break;

            case PlayerName.Cye:
                levelMgr.Player1.CanUseAI = enabled;
                break;
            }
        }


        public static void SetCircleMenuEnabled( LevelManager levelMgr, PlayerName name, bool enabled )
        {
            switch( name )
            {
            case PlayerName.Chrome:
                levelMgr.Player2.CanUseCircleMenu = enabled;
                break;

            case PlayerName.Cye:
                levelMgr.Player1.CanUseCircleMenu = enabled;
                break;
            }
        }


        public static void SetEnemyAiEnabled( NPCController enemy, bool enabled )
        {
            if( enemy == null )
                return;


            enemy.CanUseAI = enabled;
        }


        public static void SetEnemyWaveInfoEnabled( LevelManager levelMgr, bool enabled )
        {
            levelMgr.UiWrapper.Hud.ShouldShowEnemySet = enabled;
        }


        public static int GetMoneyValue( LevelManager levelMgr )
        {
            return levelMgr.GetMoney();
        }



        /// <summary>
        /// Adds BOOST_POINTS_MAX through IncreaseBoostPoints rather than assigning a total.
        /// </summary>
        public static void SetBoostMax( LevelManager levelMgr, PlayerName name )
        {
            switch( name )
            {
            case PlayerName.Cye:
                levelMgr.Player1.IncreaseBoostPoints( GlobalConfig.BOOST_POINTS_MAX );
                break;

            case PlayerName.Chrome:
                levelMgr.Player2.IncreaseBoostPoints( GlobalConfig.BOOST_POINTS_MAX );
                break;
            }
        }

        /// <summary>
        /// Sums the usage counts over every combo type. Counts of 3 and 2 give 5, and an empty
        /// dictionary gives 0.
        /// </summary>
        public static int GetComboUsageCounter( LevelManager levelMgr )
        {
            int counter = 0;
            foreach( KeyValuePair<GartaLix.ObjectSystem.Model.ComboElementsDefinition.ComboType, int> it in levelMgr.ComboUsageCounter )
            {
                counter += it.Value;
            }

            return counter;
        }


        /// <summary>
        /// Unlike the setters, the default branch here sends any value other than Cye to Player2.
        /// </summary>
        public static bool IsPlayerUsingBoost( LevelManager levelMgr, PlayerName name )
        {
            switch( name )
            {
                case PlayerName.Cye:
                return levelMgr.Player1.IsBoostActive();

                default:
                return levelMgr.Player2.IsBoostActive();
            }
        }


        public static bool AllEnemiesInCurrentGroupAreDead( LevelManager levelMgr )
        {
            return levelMgr.EnemiesMgr.CheckCurrentGroupAllEnemiesAreDead();
        }


        /// <summary>
        /// With no current wave the result is true, so a script's check passes when no wave is
        /// active.
        /// </summary>
        public static bool AllEnemiesInCurrentWaveAreDead( LevelManager levelMgr )
        {
            if( levelMgr.EnemiesMgr.GetCurrentWave() == null )
                return true;

            return levelMgr.EnemiesMgr.GetCurrentWave().AllEnemiesAreDead();
        }



        public static void SetNPCGameplayState( NPCController npc, GameplayStatesUser.GameplayStates state )
        {
            if( npc == null )
                return;

            npc.SetGameplayState( state );
        }


		/// <summary>
		/// Starts a waves group on the enemy manager, passing null as the argument.
		/// </summary>
		public static void TriggerSpawning( LevelManager levelMgr )
		{
			levelMgr.EnemiesMgr.TriggerWavesGroup( null );
		}


        /// <summary>
        /// Refills life points, sets the Default state, then moves the NPC to pos, in that order.
        /// </summary>
        public static void ReviveNPCOnPosition( NPCController npc, Engine.Math.Vector3 pos )
        {
            npc.SetFullLifePoints();
            npc.SetGameplayState( GameplayStatesUser.GameplayStates.Default );
            npc.SetPhysicsPosition( pos );
        }


        /// <summary>
        /// Uses the GateComponent when the object has one. Otherwise it sets Y to -100 and hides
        /// the mesh, which CloseGate undoes by setting Y back to 0 and showing the mesh.
        /// </summary>
        public static void OpenGate( GameObject gate )
        {
            GateComponent gateComp = gate.Components.TryGetItemOfType<GateComponent>();
            if( gateComp == null )
            {
                Engine.Math.Vector3 pos = gate.Position;
                pos.Y = -100.0f;
                gate.Position = pos;
                gate.MeshRenderer.Visible = false;

                return;
            }
            gateComp.OpenGate();
        }


        public static void CloseGate( GameObject gate )
        {
            GateComponent gateComp = gate.Components.TryGetItemOfType<GateComponent>();
            if( gateComp == null )
            {
                Engine.Math.Vector3 pos = gate.Position;
                pos.Y = 0.0f;
                gate.Position = pos;
                gate.MeshRenderer.Visible = true;

                return;
            }
            gateComp.CloseGate();
        }


		/// <summary>
		/// Rebuilds the LevelManager's helper lists through InitHelperLists.
		/// </summary>
		public static void RefreshEnemyList( LevelManager lvlMgr )
		{
			lvlMgr.InitHelperLists();
		}


        public static void AllowHackMessage( LevelManager lvlMgr, bool allowed )
        {
            lvlMgr.UiWrapper.Hud.HackMsgAllowed( allowed );
        }




		/// <summary>
		/// Sets the same flag on both players at once, unlike the per-player setters.
		/// </summary>
		public static void AllowBoost(  LevelManager lvlMgr, bool allowed )
		{
			lvlMgr.Player1.CanUseBoost = allowed;
			lvlMgr.Player2.CanUseBoost = allowed;
		}
    }
}
