/*
 * Records one level play session as an ordered list of timestamped action records plus a few
 * running counters, and writes the whole object as XML to one file under the user's application
 * data folder. An instance built with a level manager fixes its file name once at construction and
 * reads world time, level equipment and level status from that manager in each Log method.
 * Deserialization produces a separate instance through the parameterless constructor; it has no
 * level manager and is only read through the description and lookup helpers. Session start, end,
 * interruption and defend-structure events save at once, while player, mobile item and NPC events
 * only append and reach disk with the next save.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using Engine.Framework;
using Engine.FileSystem;
using Engine.Math;
using Engine.ObjectSystem;
using Engine.Graphics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using GartaLix.ObjectSystem.Model;
#endregion

namespace GartaLix.ObjectSystem.Utils
{
    //---------------------------------------------------------------------------------------------------------------

    /// <summary>
    /// Handy helper for a new level's design QA. Logs a summary of a level's (design/play) session into xml file.
    /// The logged summary can be reloaded later on.
    /// </summary>
    [SerializableType]
    public class GameplaySessionLogger
    {
        //---------------------------------------------------------------------------------------------------------------
        public string GameVersion
        {
            get { return gameVersion_; }
            set { gameVersion_ = value; }
        }
        /// <summary>
        /// Built from three config constants joined by dots, e.g. major 1, minor 2 and tiny 3 give
        /// "1.2.3".
        /// </summary>
        string gameVersion_ = string.Format( "{0}.{1}.{2}", GlobalConfig.GAME_VERSION_MAJOR, GlobalConfig.GAME_VERSION_MINOR, GlobalConfig.GAME_VERSION_TINY );

        public float LoggerVersion
        {
            get { return loggerVersion_; }
            set { loggerVersion_ = value; }
        }
        float loggerVersion_ = 1.2f; // IT IS NOT COMPATIBLE WITH VERSION 1.0, and 1.1, as we got new info (2nd player data)!

        /// <summary>
        /// Leading part of every file name built by the level-manager constructor.
        /// </summary>
        public static readonly string LEVEL_SESSION_FILE_PREFIX = "LevelSession_";

        //---------------------------------------------------------------------------------------------------------------
        LevelManager levelMgr_;// is null in case of logged session reload!
        /// <summary>
        /// Set only by the level-manager constructor; SaveData writes to this same name each time,
        /// so every save replaces the previous snapshot of this session.
        /// </summary>
        string fileName_;

        public GSActionList LoggedActions
        {
            get { return loggedActions_; }
            set { loggedActions_ = value; }
        }
        /// <summary>
        /// Starts empty so Log methods can append at once; entries stay in the order they were
        /// logged.
        /// </summary>
        GSActionList loggedActions_ = new GSActionList();

        public GSQuickReport QuickReport
        {
            get { return quickReport_; }
            set { quickReport_ = value; }
        }
        /// <summary>
        /// Updated by LogNpcEvent and LogDefendStructEvent alongside the action list and saved with
        /// it.
        /// </summary>
        GSQuickReport quickReport_ = new GSQuickReport();

        //---------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// needed for deserialization!
        /// </summary>
        public GameplaySessionLogger() { }

        public GameplaySessionLogger( LevelManager levelMgr )
        {
            this.levelMgr_ = levelMgr;

            // Without a level manager no file name is built and fileName_ stays null.
            if ( null != levelMgr_ )
            {
                DateTime date = DateTime.Now;
                // Name is prefix, world name, an underscore, the local time to the second and
                // ".xml"; the quoted dashes keep colons out of the name. Two loggers for the same
                // world created within one second get the same file name.
                fileName_ = LEVEL_SESSION_FILE_PREFIX + levelMgr_.GameWorld.Name + "_" + date.ToString( "yyyy'-'MM'-'dd_HH'-'mm'-'ss" ) + ".xml";
            }
        }

        //---------------------------------------------------
        /// <summary>
        /// Retrieves full path for storing given file name
        /// create missing folders, if they are missing
        /// </summary>
        /// <param name="fname">file name</param>
        /// <returns>full path</returns>
        public static string DataStoragePath( string fname, bool createDir )
        {
            // Base folder is the current user's application data folder with two fixed subfolders
            // appended, followed by a GameplaySessions folder.
            string fpath = Path.Combine( Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData ), "Example Studio" ), "ELRELIN" );
            fpath = Path.Combine( fpath, "GameplaySessions" );
            // Directory.CreateDirectory builds the whole chain and does nothing when it already
            // exists, so passing false only computes the path.
            if ( createDir ) { Directory.CreateDirectory( fpath ); }
            // A null or empty name returns the folder path itself instead of a file path.
            string res = ( !String.IsNullOrEmpty( fname ) ) ? Path.Combine( fpath, fname ) : fpath;
            return res;
        }

        //---------------------------------------------------
        internal static GameplaySessionLogger LoadData( string filePath )
        {
            // Stays null unless deserialization succeeds, so a caller gets null both for a missing
            // file and for any read or parse error.
            GameplaySessionLogger res = null;

            try
            {
                // A missing file returns before any stream is opened.
                if ( !File.Exists( filePath ) ) { return null; }

                Serializer serializer = new Serializer( typeof( GameplaySessionLogger ) );
                BufferedFileStream file = new BufferedFileStream( filePath, FileMode.Open, FileAccess.Read );
                // The serializer goes through the parameterless constructors, so the result has no
                // level manager and no file name; the Log methods read world time from the level
                // manager and cannot be used on it.
                res = (GameplaySessionLogger)serializer.Deserialize( file );
                file.Close();
            }
            catch ( Exception ex ) 
            {
                // The error is printed to standard error and swallowed; res is still null if
                // Deserialize threw.
                Console.Error.WriteLine( ex.Message );
            }

            return res;
        }

        //---------------------------------------------------
        internal bool SaveData()
        {
            try
            {
                // Passing true makes sure the folder chain exists before the writer opens the
                // file.
                string path = DataStoragePath( fileName_, true );
                Serializer serializer = new Serializer( typeof( GameplaySessionLogger ) );
                // StreamWriter creates or truncates the file, so the full current state replaces
                // what was saved before.
                TextWriter writer = new StreamWriter( path );
                // Writes the whole logger: both version values, the action list and the quick
                // report.
                serializer.Serialize( writer, this );
                writer.Close();
            }
            catch ( Exception ex )
            {
                Console.Error.WriteLine( ex.Message );
                Console.Error.WriteLine( "Save GameplaySessionLogger failed!" );
                // Failure is reported only through the return value; the Log methods that call
                // SaveData ignore it and keep their data in memory.
                return false;
            }

            return true;
        }

        //---------------------------------------------------
        internal float GetLastTimeStamp()
        {
            // A null or empty list reads as time zero.
            if ( null == loggedActions_ ) { return 0f; }
            if ( 0 == loggedActions_.Count ) { return 0f; }
            // This is the last appended entry, not the largest stamp; it is the latest time only
            // if entries were appended in time order.
            GSActionBase item = loggedActions_[loggedActions_.Count - 1];
            return item.TimeStamp;
        }

        //---------------------------------------------------
        internal GSActionLevelSessionStart FindSessionStart()
        {
            // Returns the first start record in list order, or null when there is none.
            foreach ( GSActionBase act in loggedActions_ )
            {
                GSActionLevelSessionStart res = act as GSActionLevelSessionStart;
                if ( null != res ) { return res; }
            }
            return null;
        }

        //---------------------------------------------------
        internal string GetPlayModeDescription()
        {
            GSActionLevelSessionStart act = this.FindSessionStart();
            // No start record in the list gives "Unknown".
            if ( null == act ) { return "Unknown"; }
            // In two-player mode an AI-driven second player counts as a single-player session and
            // a human one as cooperative; a session not in two-player mode is reported as the
            // older one-player setup.
            if ( act.LevelEquip.TwoPlayersMode )
            {
                if ( act.LevelEquip.UsePlayerAi ) { return "Single"; }
                return "Cooperative";
            }
            return "Single, one player (obsolete)";
        }

        //---------------------------------------------------
        internal string GetLevelStatusDescription()
        {
            if ( null == loggedActions_ ) { return "-"; }
            if ( 0 == loggedActions_.Count ) { return "-"; }
            // Scanning from the back lets the most recent end or interruption decide; e.g. [start,
            // interrupted, end] returns the end's status, while [start, end, interrupted] returns
            // "Interrupted".
            for ( int i = loggedActions_.Count-1; i >= 0 ; i-- ) // from end to beginning
            {
                GSActionLevelSessionEnd act = loggedActions_[i] as GSActionLevelSessionEnd;
                if ( null != act ) { return act.LvlStatus.ToString(); }
                GSActionLevelSessionInterrupted act2 = loggedActions_[i] as GSActionLevelSessionInterrupted;
                if ( null != act2 ) { return "Interrupted"; }
            }
            // Actions exist but none of them ends the session, e.g. a file saved after the start
            // record while play was still running.
            return "Unknown";
        }

        //---------------------------------------------------
        internal void LogSessionStart()
        {
            // Stores the level equipment with the start record so GetPlayModeDescription can later
            // read its two-player and AI flags from the file.
            loggedActions_.Add( new GSActionLevelSessionStart( levelMgr_.GameWorld.Time,  levelMgr_.GetLevelEquipment()) );
            // Saving right away leaves a file on disk even if the session never reaches an end or
            // interruption record.
            SaveData();
        }

        //---------------------------------------------------
        internal void LogSessionEnd()
        {
            // The status is whatever the level manager reports when the end is logged.
            loggedActions_.Add( new GSActionLevelSessionEnd( levelMgr_.GameWorld.Time, levelMgr_.GetLevelStatus() ) );
            SaveData();
        }

        //---------------------------------------------------
        internal void LogSessionInterrupted()
        {
            // Records only the time; GetLevelStatusDescription reports this record as
            // "Interrupted".
            loggedActions_.Add( new GSActionLevelSessionInterrupted( levelMgr_.GameWorld.Time ) );
            SaveData();
        }

        //---------------------------------------------------
        internal void LogPlayerPosition( NPCController player )
        {
            // A player without a GameObject is skipped without a message; position records are
            // appended but not saved here.
            if ( null == player.GameObject ) { return; }
            // Only the exact second-player object name maps to id 2; any other name is recorded as
            // player 1.
            int playerId = ( player.GameObject.Name == GlobalConfig.NAME_PLAYER_2 ) ? 2 : 1;
            loggedActions_.Add( new GSActionPlayerPosition( levelMgr_.GameWorld.Time, playerId, player.IsControlledByAi(), player.IsDyingOrDead, player.GameObject.Position ) );
        }

        //---------------------------------------------------
        internal void LogMobileItemEvent( MobileItem item, GSActionMobileItemEvent.ActionType actionType )
        {
            // Items without a GameObject are skipped; the record is appended but not saved here.
            if ( null == item.GameObject ) { return; }
            loggedActions_.Add( new GSActionMobileItemEvent( levelMgr_.GameWorld.Time, item.PatternName, item.GameObject.Name, item.GameObject.Position, actionType ) );
        }

        //---------------------------------------------------
        internal void LogNpcEvent( NPCController npc, GSActionNpcEvent.ActionType actionType )
        {
            if ( null == npc.GameObject ) { return; }

            // Only destroyed players update the quick report; other NPC deaths and other action
            // types are logged without counting.
            if ( GSActionNpcEvent.ActionType.Destroyed == actionType )
            {
                // IsPlayer1 is tested first, so an NPC for which both checks hold is counted for
                // player 1 only.
                if ( npc.IsPlayer1() ) { QuickReport.CountDeadPlayer1++; }
                else if ( npc.IsPlayer2() ) { QuickReport.CountDeadPlayer2++; }
            }
            loggedActions_.Add( new GSActionNpcEvent( levelMgr_.GameWorld.Time, npc.PatternName, npc.GameObject.Name, npc.GameObject.Position, actionType ) );
        }

        //---------------------------------------------------
        internal void LogDefendStructEvent( Cocon defendStruct, GSActionDefendStructEvent.ActionType actionType )
        {
            if ( null == defendStruct.GameObject ) { return; }

            // The enum has just Captured and Lost, so each call bumps exactly one of the two
            // counters.
            if ( GSActionDefendStructEvent.ActionType.Captured == actionType ) { QuickReport.CountDefStructCaptured++; }
            else if ( GSActionDefendStructEvent.ActionType.Lost == actionType ) { QuickReport.CountDefStructLost++; }

            // I can't know (here) what is the pattern name of a specific defend struct (would have to go to QaGameDesign only)!
            loggedActions_.Add( new GSActionDefendStructEvent( levelMgr_.GameWorld.Time, "NOT_USED", defendStruct.GameObject.Name, defendStruct.GameObject.Position, actionType ) );
            // Defend-structure events are saved at once, unlike player, item and NPC events.
            SaveData();
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// base version
        /// </summary>
        [SerializableType]
        public abstract class GSActionBase
        {
            /// <summary>
            /// World time read from GameWorld.Time when the action was logged.
            /// </summary>
            private float timeStamp_;
            /// <summary>
            /// runtime only!
            /// </summary>
            private MeshRenderer symbolRenderer_;

            //---------------------------------------------------
            public GSActionBase( float timeStamp )
            {
                // The parameterless subclass constructors pass zero here; a deserialized record
                // gets its real stamp through the TimeStamp setter.
                this.timeStamp_ = timeStamp;
            }

            //---------------------------------------------------
            /// <summary>
            /// time elapsed since gameWorld start
            /// </summary>
            public float TimeStamp
            {
                get { return timeStamp_; }
                set { timeStamp_ = value; }
            }

            //---------------------------------------------------
            /// <summary>
            /// runtime only!
            /// </summary>
            [NonSerializable]
            [Browsable( false )]
            public MeshRenderer SymbolRenderer
            {
                get { return symbolRenderer_; }
                set { symbolRenderer_ = value; }
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// as player position
        /// </summary>
        public class GSActionPlayerPosition : GSActionBase
        {
            /// <summary>
            /// 2 for the second-player object and 1 for any other, as set by LogPlayerPosition.
            /// </summary>
            private int playerId_;
            private bool isControlledByAi_;
            private bool isDyingOrDead_;
            private Vector3 position_ = Vector3.Zero;

            //---------------------------------------------------
            public GSActionPlayerPosition() : base( 0f) { } // zero timeStamp - used only in serialization

            //---------------------------------------------------
            public GSActionPlayerPosition( float timeStamp, int playerId, bool isControlledByAi, bool isDyingOrDead, Vector3 position )
                : base( timeStamp )
            {
                this.playerId_ = playerId;
                this.isControlledByAi_ = isControlledByAi;
                this.isDyingOrDead_ = isDyingOrDead;
                this.position_ = position;
            }

            //---------------------------------------------------
            public int PlayerId
            {
                get { return playerId_; }
                set { playerId_ = value; }
            }

            //---------------------------------------------------
            public bool IsControlledByAi
            {
                get { return isControlledByAi_; }
                set { isControlledByAi_ = value; }
            }

            //---------------------------------------------------
            public bool IsDyingOrDead
            {
                get { return isDyingOrDead_; }
                set { isDyingOrDead_ = value; }
            }

            //---------------------------------------------------
            public Vector3 Position
            {
                get { return position_; }
                set { position_ = value; }
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// session start with the level equipment
        /// </summary>
        public class GSActionLevelSessionStart : GSActionBase
        {
            /// <summary>
            /// Equipment as returned by the level manager at session start; GetPlayModeDescription
            /// reads TwoPlayersMode and UsePlayerAi from it.
            /// </summary>
            private LevelEquipment levelEquip_;

            //---------------------------------------------------
            public GSActionLevelSessionStart() : base( 0f ) { } // zero timeStamp - used only in serialization

            //---------------------------------------------------
            public GSActionLevelSessionStart( float timeStamp, LevelEquipment levelEquip ) : base( timeStamp )
            {
                this.levelEquip_ = levelEquip;
            }

            //---------------------------------------------------
            public LevelEquipment LevelEquip
            {
                get { return levelEquip_; }
                set { levelEquip_ = value; }
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// session end with player who died... etc
        /// </summary>
        public class GSActionLevelSessionEnd : GSActionBase
        {
            /// <summary>
            /// Playing is the value a record keeps if its status is never assigned after the
            /// parameterless constructor.
            /// </summary>
            private LevelManager.LevelStatus lvlStatus_ = LevelManager.LevelStatus.Playing;

            //---------------------------------------------------
            public GSActionLevelSessionEnd() : base( 0f ) { } // zero timeStamp - used only in serialization

            //---------------------------------------------------
            public GSActionLevelSessionEnd( float timeStamp, LevelManager.LevelStatus lvlStatus ) : base( timeStamp )
            {
                this.lvlStatus_ = lvlStatus;
            }

            //---------------------------------------------------
            public LevelManager.LevelStatus LvlStatus
            {
                get { return lvlStatus_; }
                set { lvlStatus_ = value; }
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// session interruption.  Means the player stopped playing accidentially.
        /// </summary>
        public class GSActionLevelSessionInterrupted : GSActionBase
        {
            //---------------------------------------------------
            public GSActionLevelSessionInterrupted() : base( 0f ) { } // zero timeStamp - used only in serialization

            //---------------------------------------------------
            public GSActionLevelSessionInterrupted( float timeStamp ) : base( timeStamp ) { }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node base class for action taken on a gameplay session over game object
        /// </summary>
        public abstract class GSActionGameObject : GSActionBase
        {
            /// <summary>
            /// Empty defaults for records built through the parameterless constructor; the base
            /// GetSymbolModelPath returns an empty path, meaning no marker model.
            /// </summary>
            private string patternName_ = "";
            private string gameObjectName_ = "";
            private Vector3 position_ = Vector3.Zero;

            //---------------------------------------------------
            public GSActionGameObject() : base( 0f ) { } // zero timeStamp - used only in serialization

            //---------------------------------------------------
            public GSActionGameObject( float timeStamp, string patternName, string gameObjectName, Vector3 position )
                : base( timeStamp )
            {
                this.patternName_ = patternName;
                this.gameObjectName_ = gameObjectName;
                this.position_ = position;
            }

            //---------------------------------------------------
            public string GameObjectName
            {
                get { return gameObjectName_; }
                set { gameObjectName_ = value; }
            }

            //---------------------------------------------------
            public string PatternName
            {
                get { return patternName_; }
                set { patternName_ = value; }
            }

            //---------------------------------------------------
            public Vector3 Position
            {
                get { return position_; }
                set { position_ = value; }
            }

            //---------------------------------------------------
            internal virtual string GetSymbolModelPath() { return ""; }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// over game object MobileItem
        /// </summary>
        public class GSActionMobileItemEvent : GSActionGameObject
        {
            public enum ActionType
            {
                /// <summary>
                /// Explicit zero makes Created the value of an action type field that is never
                /// assigned.
                /// </summary>
                Created = 0, 
                Destroyed,
                Moved
            }
            private ActionType actionType_;

            //---------------------------------------------------
            public GSActionMobileItemEvent() { }

            //---------------------------------------------------
            public GSActionMobileItemEvent( float timeStamp, string patternName, string gameObjectName, Vector3 position, ActionType actionType ) 
                : base( timeStamp, patternName, gameObjectName, position )
            {
                this.actionType_ = actionType;
            }

            //---------------------------------------------------
            public ActionType ActType
            {
                get { return actionType_; }
                set { actionType_ = value; }
            }

            //-------------------------------------------------------
            /// <summary>
            /// Relative model path from Base folder for the mobile item symbol (hard coded: for trap (non tower) creation and destruction)!
            /// </summary>
            /// <returns>model path for mobile item symbol (marker)</returns>
            internal override string GetSymbolModelPath()
            {
                // HACK: lousy package independent check if the mobile item is trap - there is no trap definition available here
                if ( -1 != PatternName.ToLower().LastIndexOf( "trap" ) )
                {
                    // The name is lowercased before the search, e.g. "SpikeTrap" becomes
                    // "spiketrap", which contains "trap", so Created and Destroyed pick the trap
                    // markers.
                    if ( ActionType.Created == ActType )
                    {
                        return @"models\playtests\marker_trap_created\marker_trap_created.dae";
                    }
                    else if ( ActionType.Destroyed == ActType )
                    {
                        return @"models\playtests\marker_trap_destroyed\marker_trap_destroyed.dae";
                    }
                    // Moved has no trap marker, so the empty base path is returned.
                    return base.GetSymbolModelPath();
                }
                // defaults for tower
                if ( ActionType.Created == ActType )
                {
                    // Any pattern name without "trap" is handled as a tower.
                    return @"models\playtests\marker_tower_created\marker_tower_created.dae";
                }
                else if ( ActionType.Destroyed == ActType )
                {
                    return @"models\playtests\marker_tower_destroyed\marker_tower_destroyed.dae";
                }
                // Moved gets no tower marker either.
                return base.GetSymbolModelPath();
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// over game object NPCController
        /// </summary>
        public class GSActionNpcEvent : GSActionGameObject
        {
            public enum ActionType
            {
                /// <summary>
                /// Zero makes Created the value of an action type field that is never assigned.
                /// </summary>
                Created = 0, 
                Destroyed,
                Respawned,
            }
            private ActionType actionType_;

            //---------------------------------------------------
            public GSActionNpcEvent() { }

            //---------------------------------------------------
            public GSActionNpcEvent( float timeStamp, string patternName, string gameObjectName, Vector3 position, ActionType actionType ) 
                : base( timeStamp, patternName, gameObjectName, position )
            {
                this.actionType_ = actionType;
            }

            //---------------------------------------------------
            public ActionType ActType
            {
                get { return actionType_; }
                set { actionType_ = value; }
            }

            //-------------------------------------------------------
            /// <summary>
            /// Relative model path from Base folder for the NPC symbol (hard coded: for player destruction)!
            /// </summary>
            /// <returns>model path for NPC symbol (marker)</returns>
            internal override string GetSymbolModelPath()
            {
                // HACK: lousy package independent check if the npc is player - there is no player definition available here
                if ( ( -1 != PatternName.ToLower().LastIndexOf( "player" ) ) && 
                     ( ActionType.Destroyed == ActType ) )
                {
                    // Only player destruction has a marker; e.g. a pattern named "Player2" with
                    // Destroyed matches, while an enemy NPC, or a player that is Created or
                    // Respawned, falls back to the empty base path.
                    return @"models\playtests\marker_player_destroyed\marker_player_destroyed.dae";
                }
                return base.GetSymbolModelPath();
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Xml structure node class for action taken on a gameplay session
        /// over game object defendable structure (DefendStruct as Cocon)
        ///
        /// WARNING:
        /// For some reason PatternName is null, when coming from CoconManager! (Unknown why.)
        /// </summary>
        public class GSActionDefendStructEvent : GSActionGameObject
        {
            public enum ActionType
            {
                /// <summary>
                /// Zero makes Captured the value of an action type field that is never assigned.
                /// </summary>
                Captured = 0, 
                Lost,
            }
            /// <summary>
            /// No GetSymbolModelPath override exists here, so these records return the empty base
            /// path.
            /// </summary>
            private ActionType actionType_;

            //---------------------------------------------------
            public GSActionDefendStructEvent() { }

            //---------------------------------------------------
            public GSActionDefendStructEvent( float timeStamp, string patternName, string gameObjectName, Vector3 position, ActionType actionType ) 
                : base( timeStamp, patternName, gameObjectName, position )
            {
                this.actionType_ = actionType;
            }

            //---------------------------------------------------
            public ActionType ActType
            {
                get { return actionType_; }
                set { actionType_ = value; }
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Goes ahead and converts a array list into a writtable type.
        /// MUST USE GENERICS to make this work properly.
        /// </summary>
        [Serializable]
        public class GSActionList : List<GSActionBase>
        {
            /// <summary>
            /// The parameterless constructor lets the serializer create the collection; elements
            /// are typed as GSActionBase and may be any of the concrete action records.
            /// </summary>
            public GSActionList()
            {
            }
        }

        //---------------------------------------------------------------------------------------------------------------
        public class GSQuickReport
        {
            /// <summary>
            /// Counters start at zero for a new logger and are written to the file with the
            /// actions.
            /// </summary>
            private int countDeadPlayer1_ = 0;
            private int countDeadPlayer2_ = 0;
            private int countDefStructCaptured_ = 0;
            private int countDefStructLost_ = 0;

            public int CountDeadPlayer1
            {
                get { return countDeadPlayer1_; }
                set { countDeadPlayer1_ = value; }
            }

            public int CountDeadPlayer2
            {
                get { return countDeadPlayer2_; }
                set { countDeadPlayer2_ = value; }
            }

            public int CountDefStructCaptured
            {
                get { return countDefStructCaptured_; }
                set { countDefStructCaptured_ = value; }
            }

            public int CountDefStructLost
            {
                get { return countDefStructLost_; }
                set { countDefStructLost_ = value; }
            }
        }
    }
}
