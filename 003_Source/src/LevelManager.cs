/*
 * Runs one level as a game-world component. On load it caches the level's components into lists,
 * creates both player characters, and fills object pools, cocon content, UI, effects and
 * experience bars. Each unpaused frame it advances the start-up timeline, the managers, kill
 * frenzy, the cooperative link, player respawn and the debug keys. levelStatus_ moves from
 * Starting to Playing after a short delay, between Playing and the two paused states through
 * PauseGame, ShowHintsDialog and BackToPlay, and to a final state through SetEndGame.
 * OnCheckEndLevel picks victory or loss from counts of robots and defensive cocons, and SetEndGame
 * turns the scores into profile experience and opens the end dialog.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using Engine.Framework;
using Engine.Input;
using Engine.Physics;
using Engine.Imaging;
using Engine.Math;
using Engine.Audio;

using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.Events;
using GartaLix.ObjectSystem.PowerUps;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.UI;
using GartaLix.ObjectSystem.UI.Components;
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Colliders;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.AI.PotentialSystem;
using GartaLix.ObjectSystem.Fx;
using GartaLix.ObjectSystem.Bosses;
using GartaLix.ObjectSystem.UI.Generic.Events;
using GartaLix.ObjectSystem.SoltaNia.Utils;

#endregion

namespace GartaLix.ObjectSystem
{
	/// <summary>
	/// Holds all information/code that spans through whole level.
	/// Creates/destroys MessageBoard and starts LevelWork.
	/// </summary>
	[GameWorldComponent]
	public class LevelManager : Component
	{
      #region Fields

      /// <summary>
      /// Seconds of unpaused play after which OnUpdate turns off the full-screen fade. The next two
      /// delays are measured on the same timeFromStart_ clock, so they run in this order: fade off
      /// at 1.0, HUD and Playing at 1.8, hints allowed at 4.0.
      /// </summary>
      private static readonly float DELAY_FADE_IN               = 1.0f;
      /// <summary>
      /// When timeFromStart_ crosses this, OnUpdate calls OnStartingFinished, which leaves the
      /// Starting state. ShouldDisplayMouseCursor also waits for it before it shows a cursor to a
      /// keyboard player.
      /// </summary>
      private static readonly float DELAY_SHOW_HUD              = 1.8f;
      /// <summary>
      /// Until timeFromStart_ reaches this, TryToAddHint drops every hint except Controls, unless
      /// the debug hints switch is on.
      /// </summary>
      private static readonly float DELAY_ENABLE_HINTS          = 4.0f;
      /// <summary>
      /// Radius in world units around an upgrade slot. Either player within it triggers the turret
      /// slots hint; the distance is full 3D, not flattened.
      /// </summary>
      private static readonly float HINT_ACTIVATION_DISTANCE    = 10.0f;

      /// <summary>
      /// Only stored and returned by SetLanguageCode and GetLanguageCode.
      /// </summary>
      private string languageCode_ = "";
      /// <summary>
      /// Editor-set floor height. PrepareAll moves the mouse collider to this height plus
      /// GlobalConfig.MOUSE_COLLIDER_OFFSET.
      /// </summary>
      private float floorLevel_ = 3.4f;
      private float deadLevel_ = -100.0f;

      /// <summary>
      /// Static, so the value is shared by all LevelManager instances and carries over from one
      /// level to the next.
      /// </summary>
      private static bool autoRotateHero_ = true;
      /// <summary>
      /// Static and flipped by a debug key, so it stays on across levels until it is toggled back
      /// or set through SuperHeroEnabled.
      /// </summary>
      private static bool superHeroEnabled_ = false;

      /// <summary>
      /// Both players are created by InitPlayers in either game mode. They stay null if the level
      /// has no player spawn point, which OnCheckEndLevel checks before it does anything.
      /// </summary>
      private NPCController player1_ = null;
      private NPCController player2_ = null;

      /// <summary>
      /// Equipment saved with the level. GetLevelEquipment returns it only for tutorials or when
      /// there is no AppSession; otherwise the profile's equipment is used.
      /// </summary>
      private LevelEquipment levelEquip_ = new LevelEquipment();

      private FullscreenFxManager fullscreenFxMgr_ = new FullscreenFxManager();

      /// <summary>
      /// Starting becomes Playing through BackToPlay once the start-up delay passes. PauseGame
      /// switches between Playing and PausedByPlayer. ShowHintsDialog enters PausedByGameplay, and
      /// SetEndGame sets one of the three final states.
      /// </summary>
      public enum LevelStatus
      {
         Starting,
         PausedByPlayer,
         PausedByGameplay,
         Playing,
         Victory,
         LossByBases,
         LossByPlayers,
      }

      /// <summary>
      /// When set, hints are never added and no score or experience is summarized at the end of the
      /// level.
      /// </summary>
      private bool                             tutorialLevel_                = false;
      private LevelStatus                      levelStatus_                  = LevelStatus.Starting;

      /// <summary>
      /// Recounted every unpaused frame as the cocons that are neither BaseInfected nor BaseWreck.
      /// GetMoneyCapacity scales with this value.
      /// </summary>
      private int                              defendStructs_                = 0; //not zombied cocons or towers
      /// <summary>
      /// Recounted next to defendStructs_, as every cocon that is not BaseWreck.
      /// </summary>
      private int                              defendStructsMax_             = 0; //not zombied cocons or towers

      /// <summary>
      /// Seconds left in the current kill frenzy, never above KILL_FRENZY_TIMER_MAX. When it runs
      /// out, KillFrenzyUpdate resets killFrenzyCounter_ to zero.
      /// </summary>
      private float                            killFrenzyTimer_              = 0.0f;
      private int                              killFrenzyCounter_            = 0;
      private UserInterfaceWrapper             uiWrapper_                    = null;
      /// <summary>
      /// Holds the timed callbacks: celebrations, the initial hint check and the turret slot hint
      /// poll. OnUpdate advances it only in unpaused frames, so its timers freeze during pauses.
      /// </summary>
      private IntervalActionManager            intervalActionsMgr_           = new IntervalActionManager();
      private EnemiesManager                   enemiesMgr_                   = new EnemiesManager();
      private PotentialAiManager               aiMgr_                        = new PotentialAiManager();
      private VfxManager                       vfxMgr_                       = new VfxManager();
      private DynamicMusicManager              musicMrg_                     = new DynamicMusicManager();
      /// <summary>
      /// Created in PrepareAll over the current GameWorld; null before that.
      /// </summary>
      private ReusableObjectsManager           reusableMgr_                  = null;
      /// <summary>
      /// Stays null in retail mode, so every use below checks for null.
      /// </summary>
      private RealTimeDebugInspector           debugInspector_               = null;
      /// <summary>
      /// Returned by CalculatePosBetweenPlayers once the level is lost, in place of the players'
      /// positions.
      /// </summary>
      private Vector3                          gameLostPosition_             = Vector3.Zero;
      private MapInfo                          playResults_                  = new MapInfo();
      private DamageFieldManager               damageFieldManager_           = null;
      private BossLevelController              bossLevelCtrl_                = null;
      private PathFxManager                    pathFxMgr_                    = new PathFxManager();
      /// <summary>
      /// Spring-driven shake value. DoCameraShake gives it a velocity kick, OnUpdate advances it,
      /// and GetCameraShakeAmplitude reads it.
      /// </summary>
      private DynamicFloat                     cameraShakeAmplitude_         = new DynamicFloat(0f);

      /// <summary>
      /// Caches filled by InitHelperLists. That method assigns brand-new list objects, so a list
      /// obtained earlier through a GetAll accessor does not see objects found by a later rebuild.
      /// </summary>
      private List<BaseComponent>              allBaseComponents_            = new List<BaseComponent>();
      private List<DestroyableComponent>       allDestroyable_               = new List<DestroyableComponent>();
      private List<Cocon>                      allCocons_                    = new List<Cocon>();
      private List<EnemySpawner>               allSpawners_                  = new List<EnemySpawner>();
      private List<UpgradeSlot>                allUpgradeSlots_              = new List<UpgradeSlot>();
      private List<NPCController>              allNpcs_                      = new List<NPCController>();
      private List<SpawnPoint>                 allSpawnPoints_               = new List<SpawnPoint>();
      private List<ThrowableItem>              allThrowableItems_            = new List<ThrowableItem>();
      private List<PowerUpMoney>               allMoneyPowerUps_             = new List<PowerUpMoney>();
      private List<ShadowMapRenderer>          allShadowMapRenderers_        = new List<ShadowMapRenderer>();

      /// <summary>
      /// Sized by GlobalConfig.PROPER_CHALLENGES_CNT. PrepareAll resets every slot to false, and
      /// CheckChallenges fills them on victory.
      /// </summary>
      private bool[]                           challengesUnlocked_           = new bool[GlobalConfig.PROPER_CHALLENGES_CNT];

      /// <summary>
      /// Keys are added in PrepareAll, starting at zero: one per configured combo here, and one per
      /// equipment power in weaponKillCounter_. Other code reads and updates them through the
      /// properties below.
      /// </summary>
      private Dictionary<ComboElementsDefinition.ComboType, int> comboUsageCounter_    = new Dictionary<ComboElementsDefinition.ComboType, int>();
      private Dictionary<ComboElementsDefinition.ComboType, int> comboPointsCounter_   = new Dictionary<ComboElementsDefinition.ComboType, int>();
      private Dictionary<PowerDefinition.PowerType, int>         weaponKillCounter_    = new Dictionary<PowerDefinition.PowerType, int>();
      private int                                                playerTurretsKilled_  = 0;

      private PlayerProfile                                     activeProfile_ = null;

      /// <summary>
      /// Experience bars toward the next level during this level. PrepareAll seeds them from the
      /// profile and hooks the level-up handlers, and OnUpdate ticks them.
      /// </summary>
      private GameplayStatus                     cyeExperienceStatusForLevel_   = new GameplayStatus();
      private GameplayStatus                     chromeExperienceStatusForLevel_ = new GameplayStatus();
      /// <summary>
      /// Experience level reached during this level. It starts at the profile's level and is raised
      /// by OnCyeExpReachesFull and OnChromeExpReachesFull.
      /// </summary>
      private int                                cyeLevelStatusForLevel_         = 0;
      private int                                chromeLevelStatusForLevel_      = 0;

      /// <summary>
      /// Created in PrepareAll and disposed in OnGameWorldChanging. SetLowPassFilterGain does
      /// nothing while it is null.
      /// </summary>
      private LowPassFilter                      lowPassFilter_ = null;
      /// <summary>
      /// Set through SetAudioGain. musicGainBeforeLPF_ is the gain put back on sound-system channel
      /// 2 when filtering stops or the level ends.
      /// </summary>
      private float                              soundGainBeforeLPF_ = 1.0f;
      private float                              speechGainBeforeLPF_ = 1.0f;
      private float                              musicGainBeforeLPF_ = 1.0f;
      /// <summary>
      /// Read by PrepareAll, which passes it to SetShadowsEnabled. Setting the property later does
      /// not change the renderers unless SetShadowsEnabled is called again.
      /// </summary>
      private bool                               shadowsEnabled_ = true;

        /// <summary>
        /// These accessors return the cached lists themselves, not copies, so callers that change
        /// them change the manager's caches.
        /// </summary>
        public List<BaseComponent> GetAllBaseComponents()
      {
         return allBaseComponents_;
      }

      public List<DestroyableComponent> GetAllDestroyable()
      {
         return allDestroyable_;
      }

      public List<Cocon> GetAllCocons()
      {
         return allCocons_;
      }

      public List<EnemySpawner> GetAllSpawners()
      {
         return allSpawners_;
      }

      public List<UpgradeSlot> GetAllUpgradeSlots()
      {
         return allUpgradeSlots_;
      }

      public List<NPCController> GetAllNpcs()
      {
         return allNpcs_;
      }

      public List<SpawnPoint> GetAllSpawnPoints()
      {
         return allSpawnPoints_;
      }

      public List<ThrowableItem> GetAllThrowableItems()
      {
         return allThrowableItems_;
      }

      public List<PowerUpMoney> GetAllMoneyPowerUps()
      {
         return allMoneyPowerUps_;
      }

      public List<ShadowMapRenderer> GetAllShadowMapRenderers()
      {
         return allShadowMapRenderers_;
      }

      /// <summary>
      /// Hack state shared with other components. hacker_ and hackTarget_ are always set together
      /// by SetHackTarget, while each player has its own potential target slot.
      /// </summary>
      private NPCController                hacker_                     = null;
      private Cocon                        hackTarget_                 = null;
      private Cocon                        potentialHackTargetForPlayer1_ = null;
      private Cocon                        potentialHackTargetForPlayer2_ = null;

      internal NPCController GetHacker()
      {
         return hacker_;
      }

      internal Cocon GetHackTarget()
      {
         return hackTarget_;
      }

      [NonSerializable]
      [Browsable(false)]
      public bool[] ChallengesUnlocked
      {
         get { return challengesUnlocked_; }
      }

      [NonSerializable]
      [Browsable(false)]
      public Dictionary<ComboElementsDefinition.ComboType, int> ComboUsageCounter
      {
         get { return comboUsageCounter_; }
      }

      [NonSerializable]
      [Browsable(false)]
      public Dictionary<ComboElementsDefinition.ComboType, int> ComboPointsCounter
      {
         get { return comboPointsCounter_; }
      }

      [NonSerializable]
      [Browsable(false)]
      public Dictionary<PowerDefinition.PowerType, int> WeaponKillCounter
      {
         get { return weaponKillCounter_; }
      }

      [NonSerializable]
      [Browsable(false)]
      public int PlayerTurretsKilled
      {
         get { return playerTurretsKilled_; }
         set { playerTurretsKilled_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public bool ShadowsEnabled
      {
         get { return shadowsEnabled_; }
         set { shadowsEnabled_ = value; }
      }

      [Browsable(false)]
      public void SetAudioGain(float sound, float speech, float music)
      {
         soundGainBeforeLPF_ = sound;
         speechGainBeforeLPF_ = speech;
         musicGainBeforeLPF_ = music;
      }

      /// <summary>
      /// Any argument other than Player1, including null, reads Player2's slot.
      /// </summary>
      internal Cocon GetPotentialHackTarget(NPCController player)
      {
         if (player != Player1)
         {
            return potentialHackTargetForPlayer2_;
         }
         return potentialHackTargetForPlayer1_;
      }

      /// <summary>
      /// Overwrites both values at once; passing nulls clears the current hack.
      /// </summary>
      internal void SetHackTarget(NPCController hacker, Cocon target)
      {
         hacker_ = hacker;
         hackTarget_ = target;
      }

      /// <summary>
      /// Same split as GetPotentialHackTarget: anything other than Player1 writes Player2's slot.
      /// </summary>
      internal void SetPotentialHackTarget(Cocon target, NPCController player)
      {
         if (player == Player1)
         {
            potentialHackTargetForPlayer1_ = target;
         }
         else
         {
            potentialHackTargetForPlayer2_ = target;
         }
      }

      [NonSerializable]
      [Browsable(false)]
      internal int DebugNumOfMarkers
      {
         get { return debugNumOfMarkers_; }
         set { debugNumOfMarkers_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      internal int DebugNumOfWeaponSprayObjects
      {
         get { return debugNumOfWeaponSprayObjects_; }
         set { debugNumOfWeaponSprayObjects_ = value; }
      }

      /// <summary>
      /// Respawn state kept by UpdatePlayersRespawn: the Base cocon chosen to resurrect the dead
      /// player, and the seconds the living player has stayed near it.
      /// </summary>
      private Cocon                        playerRessurector_ = null;
      private float                        ressurectorTimer_ = 0.0f;
      /// <summary>
      /// Money collected during the level. DecreaseMoney keeps it from going below zero, and
      /// SummarizeBonusScore turns what is left into bonus points.
      /// </summary>
      private int                          money_ = 0;

      [NonSerializable]
      [Browsable(false)]
      internal Cocon PlayerRessurector
      {
         get { return playerRessurector_; }
      }

      [NonSerializable]
      [Browsable(false)]
      internal float RessurectorTimer
      {
         get { return ressurectorTimer_; }
      }

      [NonSerializable]
      [Browsable(false)]
      internal PlayerProfile ActiveProfile
      {
         get { return activeProfile_; }
      }

      [NonSerializable]
      internal GameplayStatus CyeExperienceStatusForLevel
      {
         get { return cyeExperienceStatusForLevel_; }
      }

      [NonSerializable]
      internal GameplayStatus ChromeExperienceStatusForLevel
      {
         get { return chromeExperienceStatusForLevel_; }
      }

      [NonSerializable]
      internal int CyeLevelStatusForLevel
      {
         get { return cyeLevelStatusForLevel_; }
      }

      [NonSerializable]
      internal int ChromeLevelStatusForLevel
      {
         get { return chromeLevelStatusForLevel_; }
      }

      #endregion

      #region Properties

      /// <summary>
      /// Computed on each read from the live world, for the editor's property grid.
      /// </summary>
      [Category("Information")]
      [DisplayName("Number of game objects")]
      [NonSerializable]
      public int NumOfGameObjects
      {
         get { return GameWorld.GameObjects.Count; }
      }

      // NOTE: this is not [NonSerializable] because I want it to be shown in property
      // grid. In result, it is also serialized for entity, but we don't want so...
      // so GetLevelEquipment() handles that case.
      [Category("Profile data")]
      [DisplayName("Equipment")]
      public LevelEquipment LevelEquip
      {
         get { return levelEquip_; }
         set { levelEquip_ = value; }
      }

      /// <summary>
      /// With a session in a tutorial, the profile's controller types are written into levelEquip_
      /// on every call, and levelEquip_ is then returned. Outside tutorials the profile's own
      /// equipment is returned, so writes through the result change the profile. Without a session
      /// the level's equipment is used as stored.
      /// </summary>
      public LevelEquipment GetLevelEquipment()
      {
         if (AppSession.Instance != null)
         {
            if (TutorialLevel)
            {
               // ok so during Tutorial we want to play in predefined layout, but with
               // controllers selected by player...
               levelEquip_.CyeControllerType = AppSession.Instance.ActiveProfile.LevelEquip.CyeControllerType;
               levelEquip_.ChromeControllerType = AppSession.Instance.ActiveProfile.LevelEquip.ChromeControllerType;
               return levelEquip_;
            }
            return AppSession.Instance.ActiveProfile.LevelEquip;
         }
         // fallback for testlevel
         return levelEquip_;
      }

      /// <summary>
      /// Set by SwitchCharacters and handled on the next unpaused OnUpdate, so the switch runs
      /// inside the frame loop and not inside the caller.
      /// </summary>
      private bool                         switchCharactersRequest_ = false;

      public bool GetSwitchInterface()
      {
         return switchInterface_;
      }

      public bool IsCameraCloseupEnabled()
      {
         return cameraCloseup_;
      }

      public bool GetMarkersHidden()
      {
         return markersHidden_;
      }

      /// <summary>
      /// World object count taken in OnLoad before PrepareAll creates players and pools. The debug
      /// report subtracts it to estimate objects made since load.
      /// </summary>
      private int                          debugInitialGameObjectsCount_ = 0;
      private int                          debugNumOfMarkers_ = 0;
      private int                          debugNumOfWeaponSprayObjects_ = 0;

      /// <summary>
      /// Serialized with the level and shown in the editor, unlike the other managers below.
      /// </summary>
      [Category("Enemies manager")]
      [DisplayName("Enemies manager")]
      public EnemiesManager EnemiesMgr
      {
         get { return enemiesMgr_; }
         set { enemiesMgr_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public PotentialAiManager AiMgr
      {
         get { return aiMgr_; }
         set { aiMgr_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public VfxManager VfxMgr
      {
         get { return vfxMgr_; }
         set { vfxMgr_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public DynamicMusicManager MusicMgr
      {
         get { return musicMrg_; }
         set { musicMrg_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public PathFxManager PathFxMgr
      {
         get { return pathFxMgr_; }
         set { pathFxMgr_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public ReusableObjectsManager ReusableMgr
      {
         get { return reusableMgr_; }
         set { reusableMgr_ = value; }
      }

      /// <summary>
      /// Stats for this play of the map. SummarizeBonusScore reads PlayTime from it and may raise
      /// ScoreStars.
      /// </summary>
      [NonSerializable]
      [Browsable(false)]
      public MapInfo PlayResults
      {
         get { return playResults_; }
      }

      //Just for debug, killing masses-a-robots...
      private KeyAction debugKeySwitchInterface_           = new KeyAction(KeyCode.F1,  ModifierKeys.Left);
      /// <summary>
      /// These bindings are read only in UpdateDebugKeysAndInfo and only when
      /// GlobalConfig.ALLOW_DEBUG_KEYS is set. F keys with the Left modifier act on players and
      /// outcomes, with Shift they toggle subsystems, and with Alt they toggle view aids or spawn
      /// enemies.
      /// </summary>
      private KeyAction debugcycleControllersPlayer1_      = new KeyAction(KeyCode.F2,  ModifierKeys.Left);
      private KeyAction debugcycleControllersPlayer2_      = new KeyAction(KeyCode.F3,  ModifierKeys.Left);
      private KeyAction toggleDebugInspector_              = new KeyAction(KeyCode.F4,  ModifierKeys.Left);
      private KeyAction debugKeySwitchPlayerAi_            = new KeyAction(KeyCode.F5,  ModifierKeys.Left);
      private KeyAction debugKeyFx1_                       = new KeyAction(KeyCode.F6,  ModifierKeys.Left);
      private KeyAction debugKeyFx2_                       = new KeyAction(KeyCode.F7,  ModifierKeys.Left);
      private KeyAction debugKeySwitchSuperHero_           = new KeyAction(KeyCode.F8,  ModifierKeys.Left);
      private KeyAction debugKeyDoVictory_                 = new KeyAction(KeyCode.F9,  ModifierKeys.Left);
      private KeyAction debugKeyDoLoss_                    = new KeyAction(KeyCode.F11, ModifierKeys.Left);

      private KeyAction debugTogglePhysics_                = new KeyAction(KeyCode.F1,  ModifierKeys.Shift);
      private KeyAction debugToggleAi_                     = new KeyAction(KeyCode.F2,  ModifierKeys.Shift);
      private KeyAction debugToggleAnimations_             = new KeyAction(KeyCode.F3,  ModifierKeys.Shift);
      private KeyAction debugToggleParticles_              = new KeyAction(KeyCode.F4,  ModifierKeys.Shift);
      private KeyAction debugToggleUiUpdate_               = new KeyAction(KeyCode.F5,  ModifierKeys.Shift);
      private KeyAction debugToggleUiRender_               = new KeyAction(KeyCode.F6,  ModifierKeys.Shift);
      private KeyAction debugToggleFullscreenFxUpdate_     = new KeyAction(KeyCode.F7,  ModifierKeys.Shift);
      private KeyAction debugToggleFullscreenFxRender_     = new KeyAction(KeyCode.F8,  ModifierKeys.Shift);
      private KeyAction debugToggleVfxManager_             = new KeyAction(KeyCode.F9,  ModifierKeys.Shift);
      private KeyAction debugToggleHudOptimisation_        = new KeyAction(KeyCode.F11, ModifierKeys.Shift);

      private KeyAction debugToggleCameraCloseup_          = new KeyAction(KeyCode.F1,  ModifierKeys.Alt);
      private KeyAction debugToggleMarkers_                = new KeyAction(KeyCode.F2,  ModifierKeys.Alt);
      private KeyAction debugSpawnEnemies_                 = new KeyAction(KeyCode.F5,  ModifierKeys.Alt);

      /// <summary>
      /// View flags. switchInterface_ is flipped by SwitchCharactersInternal and the other two by
      /// debug keys; they are read through GetSwitchInterface, IsCameraCloseupEnabled and
      /// GetMarkersHidden.
      /// </summary>
      private bool                         switchInterface_  = false;
      private bool                         cameraCloseup_    = false;
      private bool                         markersHidden_    = false;

      /// <summary>
      /// Seconds of unpaused play since load. It drives the fade, the end of Starting, the hint
      /// delay and when the mouse cursor may show.
      /// </summary>
      private float                        timeFromStart_ = 0f;


      /// <summary>
      /// Created in PrepareAll only when USE_SAFE_DISTANCE_CIRCLE is set; while it is null,
      /// UpdateMarkerCooperativeLink returns at once.
      /// </summary>
      internal MarkersOwner.MarkerAbstract   markerCooperativeLink_  = null;

      /// <summary>
      /// Unlocked level count from the active profile, or 0 without one. PrepareAll uses it to
      /// decide whether power shots and boost are locked.
      /// </summary>
      private int                       numOfUnlockedLevels_ = 0;

      #endregion

      #region Public Methods
        /// <summary>
        /// Checks run in a fixed order and the first match wins. Finished levels and levels without
        /// players are ignored. Loss by players is tested before victory, so both players going
        /// down on the last kill is a loss. Then come enemy exhaustion on normal levels, boss
        /// completion on boss levels, and loss of every base last.
        /// </summary>
        public void OnCheckEndLevel(CheckEndLevelEventArgs e)
        {
            if (IsGameFinished())
                return;

            if (player1_ == null)
                return;

            if (CheckLossConditionPlayers())
            {
                SetEndGame(LevelStatus.LossByPlayers);
                return;
            }

            // Counts living AI robots, zombies included, that are not held inside a Base cocon.
            int numEnemies = CountRobots(true, false, true, true);
            // numStructsMax counts every cocon. numStructs counts the cocons that are neither Base
            // nor BaseInfected, so the two become equal once no cocon of either type is left.
            int numStructsMax = CountDefStructs(false, false, false, false);
            int numStructs = CountDefStructs(false, true, true, false);

            // Normal levels are won when the count above reaches zero. Boss levels ignore the
            // count and wait for the boss controller.
            if (numEnemies == 0 && !BossLevel)
            {
                SetEndGame(LevelStatus.Victory);
                return;
            }

            if (BossLevel && bossLevelCtrl_.IsBossLevelFinished)
            {
                SetEndGame(LevelStatus.Victory);
                return;
            }

            // Example: cocons Base, BaseWreck, BaseWreck give 3 and 2, so the game goes on. When
            // the Base also becomes a BaseWreck both counts are 3, and the level is lost. A level
            // without cocons can never be lost this way.
            bool lossBecauseNoMoreDefStructs = false;

            if (numStructsMax > 0)
            {
                if (numStructs == numStructsMax)
                    lossBecauseNoMoreDefStructs = true;
            }

            if (lossBecauseNoMoreDefStructs)
            {
                SetEndGame(LevelStatus.LossByBases);
                return;
            }
        }

        /// <summary>
        /// Reads both players directly, so both must exist. InitPlayers creates both in either game
        /// mode, so in single-player mode this also waits for Player2 to be dying or dead.
        /// </summary>
        internal bool CheckLossConditionPlayers()
        {
            if (Player1.IsDyingOrDead && Player2.IsDyingOrDead)
            {
               return true; // loss condition reached
            }
            return false;
        }

      public bool IsGameStarting()
      {
         return levelStatus_ == LevelStatus.Starting;
      }

      /// <summary>
      /// Victory and both loss states count as finished; the starting and paused states do not.
      /// </summary>
      public bool IsGameFinished()
      {
         if (levelStatus_ == LevelStatus.Victory)
            return true;
         if (levelStatus_ == LevelStatus.LossByBases)
            return true;
         if (levelStatus_ == LevelStatus.LossByPlayers)
            return true;
         return false;
      }

      public bool IsLevelStatusLoss()
      {
         if (levelStatus_ == LevelStatus.LossByBases)
            return true;
         if (levelStatus_ == LevelStatus.LossByPlayers)
            return true;
         return false;
      }

      public LevelStatus GetLevelStatus()
      {
         return levelStatus_;
      }

      /// <summary>
      /// Adds each player's BasicScore to the matching character's experience in the profile,
      /// recomputes the level, and grants skill points for levels gained. Example: going from level
      /// 3 to 5 with SpGainedPerLevel 2 adds 4 skill points. Max(0, ...) keeps a lower recomputed
      /// level from taking points away. SetEndGame calls this for every outcome.
      /// </summary>
      private void SummarizeBasicScore()
      {
         if (TutorialLevel)
         {
            return;
         }

         if (activeProfile_ == null)
         {
            Console.WriteLine("NO APPSESSION DATA");
			return;
         }

		int spGainedPerLevel = GameModel.ConfigRaw.GetExperienceSystemSettings().SpGainedPerLevel;

		activeProfile_.CyeExpPoints += Player1.BasicScore;
		int cyeLevel = ExperienceSystemManager.CalculateLevelFromExp(activeProfile_.CyeExpPoints);
		activeProfile_.CyeSkillPoints += Functions.Max(0, cyeLevel - activeProfile_.CyeExpLevel) * spGainedPerLevel;
		activeProfile_.CyeExpLevel = cyeLevel;

		activeProfile_.ChromeExpPoints += Player2.BasicScore;

		int chromeLevel = ExperienceSystemManager.CalculateLevelFromExp(activeProfile_.ChromeExpPoints);
		activeProfile_.ChromeSkillPoints += Functions.Max(0, chromeLevel - activeProfile_.ChromeExpLevel) * spGainedPerLevel;
		activeProfile_.ChromeExpLevel = chromeLevel;
      }

      /// <summary>
      /// Called only on victory. It rebuilds the debriefing stats, totals a bonus pool, splits it
      /// between the players, awards stars, and adds the bonus to profile experience the same way
      /// SummarizeBasicScore does. Without a map definition, map info or profile, nothing is added.
      /// </summary>
      private void SummarizeBonusScore()
      {
		 if (TutorialLevel)
		 {
			return;
		 }

         MapInfo mapInfo = Helpers.GetCurrentMapInfo();
         MapDefinition mapDef = Helpers.GetCurrentMapDefinition();

         if (mapDef == null || mapInfo == null || activeProfile_ == null)
         {
            Console.WriteLine("NO APPSESSION DATA");
            return;
         }

         // The bonus pool comes from money left, surviving own turrets, defended bases and time
         // saved. Each part is added only when it is positive.
         int playerBonusPointsSum = 0;

         // Both stat strings are emptied first, so the AddStatsData calls below build the
         // debriefing list from scratch.
         UiWrapper.DebriefingScreen.StatsStringNames = "";
         UiWrapper.DebriefingScreen.StatsStringValues = "";

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_money_left"),
            GetStatsMultipliedText(money_, GameModel.ConfigRaw.GetScoreSystemSettings().MoneyLeftRewardMultiplier));

         // Example: 40 money left with multiplier 5 adds 200 to the pool.
         int moneyReward = money_ * GameModel.ConfigRaw.GetScoreSystemSettings().MoneyLeftRewardMultiplier;
         if (moneyReward > 0)
         {
            playerBonusPointsSum += moneyReward;
         }

         IEnumerable<GameObject> gosWithMobileTower = GameWorld.GameObjects.FindAllByComponentType<MobileTower>();
         int numTowersOwnAlive = 0;
         int enemyTurretsFrags = 0;

         // Only active, non-zombie towers count. Their frags are summed for the stats line, and
         // those not dying or dead count as surviving turrets.
         foreach (GameObject go in gosWithMobileTower)
         {
            MobileTower npc = go.Components.TryGetItemOfType<MobileTower>();
            if (npc != null)
            {
               if (!npc.IsPassive && !npc.IsZombie)
               {
                  enemyTurretsFrags += npc.FragsCounter;
                  if (!npc.IsDyingOrDead)
                  {
                     numTowersOwnAlive++;
                  }
               }
            }
         }

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_own_turret"),
            GetStatsMultipliedText(numTowersOwnAlive, GameModel.ConfigRaw.GetScoreSystemSettings().OwnTurretSurvivedReward));

         int numTowersOwnAliveReward = numTowersOwnAlive * GameModel.ConfigRaw.GetScoreSystemSettings().OwnTurretSurvivedReward;
         if (numTowersOwnAliveReward > 0)
         {
            playerBonusPointsSum += numTowersOwnAliveReward;
         }

         IEnumerable<GameObject> gosWithCocon = GameWorld.GameObjects.FindAllByComponentType<Cocon>();

         int numStructsOwnUndamaged = 0;

         // A non-passive cocon that is still of type Base counts as a defended base; infected or
         // wrecked cocons do not.
         foreach (GameObject go in gosWithCocon)
         {
            Cocon cocon = go.Components.TryGetItemOfType<Cocon>();
            if (cocon != null)
            {
               if (!cocon.IsPassive && cocon.ObjType == Cocon.ObjectType.Base)
               {
                  numStructsOwnUndamaged++;
               }
            }
         }

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_base_defended"),
            GetStatsMultipliedText(numStructsOwnUndamaged, GameModel.ConfigRaw.GetScoreSystemSettings().BaseDefendedReward));

         int numStructsOwnUndamagedReward = numStructsOwnUndamaged * GameModel.ConfigRaw.GetScoreSystemSettings().BaseDefendedReward;
         if (numStructsOwnUndamagedReward > 0)
         {
            playerBonusPointsSum += numStructsOwnUndamagedReward;
         }

         // Example: RewardedGameplayTime 600 and 450 seconds played give 150 seconds, then times
         // the multiplier. Playing past the limit clamps to 0. The stats line shows the seconds
         // before multiplying.
         int playTimeReal = (int)PlayResults.PlayTime;
         int playTimeGained = mapDef.RewardedGameplayTime - playTimeReal;

         if (playTimeGained < 0)
         {
            playTimeGained = 0;
         }

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_playtime"),
            GetStatsMultipliedText(playTimeGained, GameModel.ConfigRaw.GetScoreSystemSettings().PlayTimeRewardMultiplier));

         playTimeGained *= GameModel.ConfigRaw.GetScoreSystemSettings().PlayTimeRewardMultiplier;

         if (playTimeGained > 0)
         {
            playerBonusPointsSum += playTimeGained;
         }

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_cye_frag_person"),
            Player1.FragsCounter.ToString());

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_cye_points_for_enemies"),
            Player1.BasicScore.ToString());

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_chrome_frag_person"),
            Player2.FragsCounter.ToString());

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_chrome_frag_turrets"),
            enemyTurretsFrags.ToString());

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_chrome_points_for_enemies"),
            Player2.BasicScore.ToString());

         //distribute bonus points between players
         if (playerBonusPointsSum > 0)
         {
            Player1.BonusScore += playerBonusPointsSum / 2;
            Player2.BonusScore += playerBonusPointsSum / 2;
         }

         // Stars come from the combined score checked against the map's three thresholds. With
         // thresholds 1000, 2000 and 3000, a total of 2500 gives 2 stars and 3000 or more gives 3.
         int levelStarsReached = 0;
         int playersPointsSum = Player1.Score + Player2.Score;

         UiWrapper.DebriefingScreen.AddStatsData(Helpers.GetStringtableText("debriefing_stats_total"), playersPointsSum.ToString());

         if (playersPointsSum < mapDef.ScoreStarLevel1)
         {
            levelStarsReached = 0;
         }
         else if (playersPointsSum < mapDef.ScoreStarLevel2)
         {
            levelStarsReached = 1;
         }
         else if (playersPointsSum < mapDef.ScoreStarLevel3)
         {
            levelStarsReached = 2;
         }
         else
         {
            levelStarsReached = 3;
         }

         // The stored star count can only rise, so a weaker replay keeps the earlier best.
         if (PlayResults.ScoreStars < levelStarsReached)
         {
            PlayResults.ScoreStars = levelStarsReached;
         }

         // The debriefing gets the stars and challenge flags already stored in the map info.
         UiWrapper.DebriefingScreen.ScoreStarsAlreadyUnlocked = (mapInfo != null) ? mapInfo.ScoreStars : 0;
         UiWrapper.DebriefingScreen.ChallengesAlreadyUnlocked[0] = (mapInfo != null) ? mapInfo.Challenge1Completed : false;
         UiWrapper.DebriefingScreen.ChallengesAlreadyUnlocked[1] = (mapInfo != null) ? mapInfo.Challenge2Completed : false;
         UiWrapper.DebriefingScreen.ChallengesAlreadyUnlocked[2] = (mapInfo != null) ? mapInfo.Challenge3Completed : false;

         //update scores
         int spGainedPerLevel = GameModel.ConfigRaw.GetExperienceSystemSettings().SpGainedPerLevel;

         activeProfile_.CyeExpPoints += Player1.BonusScore;
         int cyeLevel = ExperienceSystemManager.CalculateLevelFromExp(activeProfile_.CyeExpPoints);
         activeProfile_.CyeSkillPoints += Functions.Max(0, cyeLevel - activeProfile_.CyeExpLevel) * spGainedPerLevel;
         activeProfile_.CyeExpLevel = cyeLevel;

         activeProfile_.ChromeExpPoints += Player2.BonusScore;
         int chromeLevel = ExperienceSystemManager.CalculateLevelFromExp(activeProfile_.ChromeExpPoints);
         activeProfile_.ChromeSkillPoints += Functions.Max(0, chromeLevel - activeProfile_.ChromeExpLevel) * spGainedPerLevel;
         activeProfile_.ChromeExpLevel = chromeLevel;
      }

      /// <summary>
      /// Fill fraction of the player's experience bar for this level. Returns 0 without a profile,
      /// or for an NPC that is neither player.
      /// </summary>
      internal float GetExpValueForPlayer(NPCController player)
      {
		  if (activeProfile_ == null)
		  {
			  return 0f;
		  }

          if (player == Player1)
          {
             return cyeExperienceStatusForLevel_.Value01;
          }
          if (player == Player2)
          {
             return chromeExperienceStatusForLevel_.Value01;
          }
          return 0f;
      }

      /// <summary>
      /// Returns the empty-value text when either factor is 0; otherwise a line with both factors
      /// and their product, e.g. 3 and 50 give 150.
      /// </summary>
      static string GetStatsMultipliedText(int val1, int val2)
      {
         int prod = val1 * val2;

		 if (val1 == 0 || val2 == 0)
		 {
			return Helpers.GetStringtableText("debriefing_stats_empty_value");
		 }

         return Helpers.GetStringtableText("debriefing_stats_multiplied_value", val1.ToString(), val2.ToString(), prod.ToString());
      }

      /// <summary>
      /// Splits a combo's points into the base part, usage times PointsPerUse, and the extra.
      /// Example: 4 uses at 10 points with 55 points earned gives a bonus of 15 and the bonus text.
      /// With no extra it falls back to the plain product text.
      /// </summary>
      static string GetStatsComboText(ComboElementsDefinition definition, int points, int usage)
      {
         if (points == 0 || usage == 0)
         {
            return Helpers.GetStringtableText("debriefing_stats_empty_value");
         }

         int bonus = points - usage * definition.PointsPerUse;

         if (bonus > 0)
         {
            return Helpers.GetStringtableText("debriefing_stats_combo_bonus_value", usage.ToString(), definition.PointsPerUse.ToString(), bonus.ToString(), points.ToString());
         }

         return GetStatsMultipliedText(usage, definition.PointsPerUse);
      }

      /// <summary>
      /// Asks each of the map's challenges whether it is completed for this manager and records the
      /// answer in ChallengesUnlocked. Without a map definition nothing changes.
      /// </summary>
      private void CheckChallenges()
      {
         MapDefinition md = Helpers.GetCurrentMapDefinition();
         if (md == null)
         {
            return;
         }

         // Stops at the map's challenge count, so slots beyond it keep the false set in
         // PrepareAll.
         for (int i = 0; i < GlobalConfig.PROPER_CHALLENGES_CNT; i++)
         {
            if (i >= md.Challenges.Count)
            {
               return;
            }

            if (md.Challenges[i].IsChallengeCompleted(this))
            {
               ChallengesUnlocked[i] = true;
            }
            else
            {
               ChallengesUnlocked[i] = false;
            }
         }
      }

      /// <summary>
      /// Enters a final state. It notifies every cached base component, settles scores and sound,
      /// then on victory adds bonus score, checks challenges, raises HandlerLevelVictory, plays the
      /// win sound and opens the victory dialog. Any other status plays the loss sounds and opens
      /// the loss dialog. Needs player1_ and uiWrapper_ to exist.
      /// </summary>
      private void SetEndGame(LevelStatus status)
      {
         // Set first, so IsGameFinished is already true for the notified components and for later
         // OnCheckEndLevel calls, which then return at once.
         levelStatus_ = status;

         foreach (BaseComponent base2 in allBaseComponents_)
             base2.OnGameFinished(status);

         // Basic score and the music gain are handled for every outcome; bonus score and
         // challenges only for victory.
         SummarizeBasicScore();
         RestoreSoundGains();

         if (levelStatus_ == LevelStatus.Victory)
         {
            SummarizeBonusScore();
            CheckChallenges();

            if (handlerlevelVictory_ != null)
                handlerlevelVictory_.Invoke(new UiActionEventArgs());

            player1_.PlaySound("level_completed");

            // The celebration timer runs on intervalActionsMgr_, which advances only in unpaused
            // frames.
            intervalActionsMgr_.RegisterOneTimeAction(IntervalActionId.CelebrationWon, 4.0f, 0f, true, OnCelebrationCompletedVictory, null);

            uiWrapper_.SetDisplayState(UserInterfaceWrapper.UiDisplayState.DlgVictory);
         }
         else
         {
            player1_.PlaySound("game_over");
            player1_.PlaySound("level_failed");

            intervalActionsMgr_.RegisterOneTimeAction(IntervalActionId.CelebrationLoss, 7.0f, 0f, true, OnCelebrationCompletedLoss, null);

            uiWrapper_.SetDisplayState(UserInterfaceWrapper.UiDisplayState.DlgLoss);
         }

         // GsLogger exists only when GAMEPLAY_LOGGER_ENABLED; this closes the session that
         // PrepareAll opened.
         if (GsLogger != null)
         {
            GsLogger.LogSessionEnd();
         }
      }

      private void OnCelebrationCompletedVictory(IntervalActionEventArgs e)
      {
      }

      private void OnCelebrationCompletedLoss(IntervalActionEventArgs e)
      {
      }

      /// <summary>
      /// Counts Robots - enemies built.
      /// </summary>
      /// <param name="skipDead">Skip dead robots.</param>
      /// <param name="skipZombie">Skip robots which are zombied (not ours).</param>
      /// <param name="skipPlayer">Skip robots which are controlled by players.</param>
      /// <returns>Amount of robots.</returns>
      public int CountRobots(bool skipDead, bool skipZombie, bool skipPlayer, bool skipInCuredCocons)
      {
         // A robot is counted unless an enabled flag rejects it. skipPlayer drops NPCs not
         // controlled by AI. skipInCuredCocons drops only NPCs whose container is a Cocon of type
         // Base, so NPCs inside other cocon types still count.
         int numRobots = 0;
         Cocon cocon;

         foreach (NPCController npc in allNpcs_)
         {
            if (skipDead)
            {
               if (npc.IsDead)
               {
                  continue;
               }
            }
            if (skipZombie)
            {
               if (npc.IsZombie)
               {
                  continue;
               }
            }
            if (skipPlayer)
            {
               if (!npc.IsControlledByAI)
               {
                  continue;
               }
            }
            if (skipInCuredCocons)
            {
               if (npc.IsInCocon)
               {
                  cocon = npc.InventoryOwnerContainer as Cocon;
                  if (cocon != null)
                  {
                     if (cocon.ObjType == Cocon.ObjectType.Base)
                     {
                        continue;
                     }
                  }
               }
            }
            // counting from here...
            numRobots++;
         }
         return numRobots;
      }

      /// <summary>
      /// Counts defensive structs (bases, turrets).
      /// </summary>
      /// <param name="skipPassive">Skip passive.</param>
      /// <param name="skipBase">Skip destroyed bases.</param>
      /// <param name="skipBaseInfected">Skip infected bases.</param>
      /// <param name="skipBaseWreck">Skip bases in ShieldDown state.</param>
      /// <returns>Amount of defensive structs.</returns>
      public int CountDefStructs(bool skipPassive, bool skipBase, bool skipBaseInfected, bool skipBaseWreck)
      {
         // Works over the cached allCocons_. skipBase drops cocons whose type is Base, and the
         // other flags drop BaseInfected, BaseWreck and passive cocons. For example, OnUpdate's
         // (false, false, true, true) counts Base and any other types, but not infected or wrecked
         // ones.
         int numStructs = 0;

         foreach (Cocon cocon in allCocons_)
         {
            Cocon.ObjectType t = cocon.ObjType;

            if (skipBase)
            {
               if (t == Cocon.ObjectType.Base)
               {
                  continue;
               }
            }
            if (skipBaseInfected)
            {
               if (t == Cocon.ObjectType.BaseInfected)
               {
                  continue;
               }
            }
            if (skipBaseWreck)
            {
               if (t == Cocon.ObjectType.BaseWreck)
               {
                  continue;
               }
            }
            if (skipPassive)
            {
               if (cocon.IsPassive)
               {
                  continue;
               }
            }
            // counting from here...
            numStructs++;
         }
         return numStructs;
      }

      public static int CountMobileTowersDebug(GameWorld world, out int asTower, out int inCocon, out int dead, out int hidden)
      {
         // Scans the whole world. Each tower goes into exactly one bucket, tested in order: not
         // passive, inside a cocon, dead, otherwise hidden. The return value therefore equals the
         // sum of the four outputs.
         int total = 0;
         int asTower2 = 0;
         int inCocon2 = 0;
         int dead2 = 0;
         int hidden2 = 0;

         MobileTower mt;

         foreach (GameObject go in world.GameObjects)
         {
            mt = go.Components.TryGetItemOfType<MobileTower>();
            if (mt != null)
            {
               if (!mt.IsPassive)
               {
                  asTower2++;
               }
               else if (mt.IsInCocon)
               {
                  inCocon2++;
               }
               else if (mt.IsDead)
               {
                  dead2++;
               }
               else
               {
                  hidden2++;
               }
               total++;
            }
         }
         asTower = asTower2;
         inCocon = inCocon2;
         dead = dead2;
         hidden = hidden2;
         return total;
      }

      internal void UpdateCooperativePartnersLink()
      {
         // Outside two-player mode the partner references are left as they are.
         if (!GameModeTwoPlayers)
         {
            return;
         }

         // While both players are still playing they point at each other. Otherwise both
         // references are cleared, e.g. after a death, a loss, or a switch to AI control.
         bool drawLink = BothPlayersStillPlaying();
         if(drawLink) 
         {
            if(player1_ != null && player2_ != null ) 
            {
               player1_.CooperativeModePartner = player2_;
               player2_.CooperativeModePartner = player1_;
            }
         }
         else
         {
            if(player1_ != null) 
            {
               player1_.CooperativeModePartner = null;
            }
            if(player2_ != null )
            {
               player2_.CooperativeModePartner = null;
            }
         }
      }

      [NonSerializable]
      [Browsable(false)]
      public bool IsGamePaused
      {
          // Starting does not count as paused, so OnUpdate still advances time and the start-up
          // timeline during it.
          get
          {
             if (levelStatus_ == LevelStatus.PausedByPlayer)
                return true;

             if (levelStatus_ == LevelStatus.PausedByGameplay)
                return true;

             return false;
          }
      }

      [NonSerializable]
      [Browsable(false)]
      public bool IsGamePausedByGameplay
      {
         get
         {
            if (levelStatus_ == LevelStatus.PausedByGameplay)
               return true;

            return false;
         }
      }

      public static int CountGameObjectsWithComponent<T>(GameWorld world) where T : Component
      {
         // Scans the live world rather than the cached lists, so it also finds objects created
         // after InitHelperLists. The debug report uses it.
         int numObjects = 0;

         foreach (GameObject go in world.GameObjects)
         {
            T found = go.Components.TryGetItemOfType<T>();
            if (found != null)
            {
               numObjects++;
            }
         }
         return numObjects;
      }

      #endregion

      #region IUpdateable

      protected override void OnRenderLayer(RenderEventArgs e)
      {
         // Draws the UI before the full-screen effects in this layer.
         base.OnRenderLayer(e);

         if (uiWrapper_ != null)
         {
            uiWrapper_.OnRenderLayer(e);
         }
         if (fullscreenFxMgr_ != null)
         {
            fullscreenFxMgr_.OnRenderLayer(e);
         }
      }

      /// <summary>
      /// Public update for paused frames. It keeps the inspector, UI, full-screen effects, visual
      /// effects and each player's pause handling running, with no gameplay update.
      /// </summary>
      public void OnUpdatePause(UpdateEventArgs e)
      {
         if (debugInspector_ != null)
         {
            debugInspector_.Update(e);
         }

         if (uiWrapper_ != null)
         {
            uiWrapper_.OnUpdate(e);
         }
         if (fullscreenFxMgr_ != null)
         {
            fullscreenFxMgr_.OnUpdate(e);
         }
         if (vfxMgr_ != null)
         {
            vfxMgr_.Update(e, IsGamePaused);
         }

         if (Player1 != null)
         {
             Player1.OnUpdatePause(e);
         }
         if (Player2 != null)
         {
             Player2.OnUpdatePause(e);
         }
      }

      /// <summary>
      /// The inspector, UI and effects update every frame; everything else, including the clocks,
      /// stops while paused. After that come the start-up timeline, the managers, the defensive
      /// structure counts, a pending character switch, kill frenzy, the cooperative link and
      /// marker, respawn, debug keys, damage fields, the boss controller and the experience bars.
      /// </summary>
      protected override void OnUpdate(UpdateEventArgs e)
      {
        base.OnUpdate(e);

        if (debugInspector_ != null)
        {
           debugInspector_.Update(e);
        }

        if (uiWrapper_ != null)
        {
           uiWrapper_.OnUpdate(e);
        }
        if (fullscreenFxMgr_ != null)
        {
           fullscreenFxMgr_.OnUpdate(e);
        }
        if (vfxMgr_ != null)
        {
           vfxMgr_.Update(e, IsGamePaused);
        }

        // timeFromStart_, the interval actions and the kill frenzy timer all freeze while paused.
        if (IsGamePaused)
        {
          return;
        }

        // Each threshold fires only on the frame the clock crosses it, so it fires once. For
        // example, steps from 0.95 to 1.02 cross DELAY_FADE_IN.
        float prevTimeFromStart = timeFromStart_;
        timeFromStart_ += e.TimeStep;

        if (prevTimeFromStart <= LevelManager.DELAY_FADE_IN && timeFromStart_ > LevelManager.DELAY_FADE_IN)
        {
            fullscreenFxMgr_.FxFade.Enable(false);
        }

        if (prevTimeFromStart <= LevelManager.DELAY_SHOW_HUD && timeFromStart_ > LevelManager.DELAY_SHOW_HUD)
        {
            OnStartingFinished();
        }


        //SoltaNia utils
        cameraShakeAmplitude_.Update(e.TimeStep);

        if (pathFxMgr_ != null)
        {
            pathFxMgr_.Update(e.TimeStep);
        }
        if (intervalActionsMgr_ != null)
        {
            intervalActionsMgr_.Update(e.TimeStep);
        }

        // AI stays idle during Starting, while the enemy manager still updates.
        if (!IsGameStarting())
        {
            if (aiMgr_ != null)
            {
               aiMgr_.Update(e);
            }
        }

        if (enemiesMgr_ != null)
        {
            enemiesMgr_.Update(e);
        }

        // The old value is kept so the HUD money display refreshes only when the count changes.
        // The second argument tells whether the count went up.
        int _def_structs_ = defendStructs_;

        defendStructsMax_ = CountDefStructs(false, false, false, true);
        defendStructs_ = CountDefStructs(false, false, true, true);

        if(_def_structs_ != defendStructs_)
        {
           uiWrapper_.Hud.UpdateMoney(false, (defendStructs_ > _def_structs_));
        }

        // Runs the switch requested through SwitchCharacters and clears the request, so it happens
        // once per request.
        if (switchCharactersRequest_)
        {
           switchCharactersRequest_ = false;
           SwitchCharactersInternal();
        }

        // KillFrenzyUpdate runs every unpaused frame and counts the frenzy down.
        KillFrenzyUpdate(e.TimeStep);
        UpdateCooperativePartnersLink();
        UpdateMarkerCooperativeLink(e);
        UpdatePlayersRespawn(e.TimeStep);
        UpdateDebugKeysAndInfo();

        if (damageFieldManager_ != null)
        {
            damageFieldManager_.Update(e.TimeStep);
        }
        if (bossLevelCtrl_ != null)
        {
            bossLevelCtrl_.Update(e);
        }

        if (cyeExperienceStatusForLevel_ != null)
        {
            cyeExperienceStatusForLevel_.OnUpdate(e);
        }

        if (chromeExperienceStatusForLevel_ != null)
        {
            chromeExperienceStatusForLevel_.OnUpdate(e);
        }
      }

      /// <summary>
      /// Keeps the marker between the players, sized to the safe distance, and fades it by how far
      /// apart they are. It is hidden when the players are not both playing.
      /// </summary>
      private void UpdateMarkerCooperativeLink(UpdateEventArgs e)
      {
          if (markerCooperativeLink_ == null)
          {
              return;
          }

          markerCooperativeLink_.Update(e);

          Vector3 midPoint = CalculatePosBetweenPlayers();

          // Placed 1 unit above the midpoint and scaled to the full safe distance at once.
          markerCooperativeLink_.SetPosition(midPoint + Vector3.UnitY * 1.0f, Vector3.UnitX);
          markerCooperativeLink_.SetScale(GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE, immediately: (true));

          // The dissolve eases with the players' 3D distance between 70% and 90% of the safe
          // distance. When they are not both playing it stays 1, and 1 < 1 - MIN_OPACITY fails for
          // any non-negative MIN_OPACITY, so the link is hidden.
          float dissolveAmount = 1f;
          if (BothPlayersStillPlaying())
          {
              Vector3 delta = Player2.GameObject.Position - Player1.GameObject.Position;
              float dist = delta.Length;
              dissolveAmount = Helpers.EasyFade(dist, 0.7f * GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE, 0.9f * GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE, 1f, 0f);
          }

          markerCooperativeLink_.SetDissolve(dissolveAmount);

          bool showLink = dissolveAmount < (1.0f - FullscreenFx.MIN_OPACITY);
          markerCooperativeLink_.SetVisible(showLink);
      }

        /// <summary>
        /// Kicks the spring's velocity. The spring set up in PrepareAll then settles the amplitude
        /// over the following frames.
        /// </summary>
        public void DoCameraShake()
        {
            cameraShakeAmplitude_.SetVelocity(5f);
        }

        /// <summary>
        /// While exactly one human player is up, picks the nearest Base cocon within the inner
        /// distance. It then counts time while the player stays within the outer distance, and
        /// calls RessurectPlayers once PlayerRespawnDelay is reached. Every way out of this clears
        /// the chosen base and the timer.
        /// </summary>
        private void UpdatePlayersRespawn(float timeStep)
      {
         // just check if some player is alive...
         if (Player1.IsDead == false && Player2.IsDead == false)
         {
            playerRessurector_ = null;
            ressurectorTimer_ = 0.0f;
            return;
         }

         // AlivePlayer leaves out dying and AI-controlled players, so this can be null even while
         // someone is not dead.
         NPCController alivePlayer = AlivePlayer;

         if (alivePlayer == null)
         {
            // loss condition - all players under ground...
            playerRessurector_ = null;
            ressurectorTimer_ = 0.0f;
            return;
         }

         // one player is alive - handle respawning of dead...
         if (playerRessurector_ == null)
         {
            // find the base closest to the alive player
            float distMinFurther = 100000000.0f;
            // Searches on the horizontal plane (Y zeroed) for the nearest Base cocon. It is kept
            // only within PlayerRespawnDistanceInner, and the timer starts on the next frame.
            Cocon closestCoconResult = null;

            foreach (Cocon cocon in allCocons_)
            {
               if (cocon.ObjType == Cocon.ObjectType.Base)
               {
                  Vector3 edgeVector = cocon.GameObject.Position - alivePlayer.GameObject.Position;
                  edgeVector.Y = 0.0f;
                  float dist = edgeVector.Length;
                  if (dist < distMinFurther)
                  {
                     closestCoconResult = cocon;
                     distMinFurther = dist;
                  }
               }
            }

            if (closestCoconResult != null && distMinFurther < GameModel.ConfigRaw.GetVariousSettings().PlayerRespawnDistanceInner)
            {
               playerRessurector_ = closestCoconResult; //found, so remember...
               ressurectorTimer_ = 0.0f;
            }
            return;
         }
         else
         {
            // The chosen base is dropped when it stops being a Base, when the level ends, or when
            // the player moves beyond PlayerRespawnDistanceOuter; the timer then starts over.
            if (playerRessurector_.ObjType != Cocon.ObjectType.Base)
            {
               // it is destroyed / defeated / wrecked !
               playerRessurector_ = null;
               ressurectorTimer_ = 0.0f;
               return;
            }
            if (IsGameFinished())
            {
                playerRessurector_ = null;
                ressurectorTimer_ = 0.0f;
                return;
            }

            // check if we are still near god cocon, otherwise reset resurrector
            Vector3 edgeVector = playerRessurector_.GameObject.Position - alivePlayer.GameObject.Position;
            edgeVector.Y = 0.0f;
            float dist = edgeVector.Length;
            if (dist > GameModel.ConfigRaw.GetVariousSettings().PlayerRespawnDistanceOuter)
            {
               playerRessurector_ = null;
               ressurectorTimer_ = 0.0f;
               return;
            }

            // if still near his cocon, count timer
            ressurectorTimer_ += timeStep;

            // Example: a 3 s delay at 60 fps resurrects after about 180 frames near the base.
            // Leaving the outer radius at any point resets the count.
            if (ressurectorTimer_ >= GameModel.ConfigRaw.GetVariousSettings().PlayerRespawnDelay)
            {
               playerRessurector_.RessurectPlayers();

               playerRessurector_ = null;
               ressurectorTimer_ = 0.0f;
            }
         }
      }

      /// <summary>
      /// Called from OnUpdate after the pause check, so none of these keys respond while the game
      /// is paused.
      /// </summary>
      private void UpdateDebugKeysAndInfo()
      {
         if (!GlobalConfig.ALLOW_DEBUG_KEYS)
         {
            return;
         }

         // The wave and robot counts are computed on every call, but printed only with
         // DEBUG_DISPLAY_ENEMIES_WAVES.
         int enemySpawnedGroups = enemiesMgr_.CountSpawnedGroups();
         int numEnemyDeadGroups = enemiesMgr_.CountDeadGroups();
         int enemyTotalNumberOfGroups = enemiesMgr_.Groups.Length;

         int numRobots = CountRobots(true, false, true, true);

         if(GlobalConfig.DEBUG_DISPLAY_ENEMIES_WAVES) 
         {
            Debug.WriteLine("Spawned waves:   " + enemySpawnedGroups + "/" + enemyTotalNumberOfGroups);
            Debug.WriteLine("Dead waves:      " + numEnemyDeadGroups + "/" + enemyTotalNumberOfGroups);
            Debug.WriteLine("Enemies to kill: " + numRobots);
         }

         if (debugcycleControllersPlayer1_.Update())
         {
            GetLevelEquipment().CycleControllers(true);
		 	Player1.RefreshPlayerInput();
         }

         if (debugcycleControllersPlayer2_.Update())
         {
            GetLevelEquipment().CycleControllers(false);
		 	Player2.RefreshPlayerInput();
         }

         if (debugKeySwitchInterface_.Update())
         {
            SwitchCharacters(false);
         }

         if (debugKeySwitchPlayerAi_.Update())
         {
			 // Only in two-player mode: sets player one to keyboard and player two to the first
			 // pad, then refreshes both inputs.
			 if (GameModeTwoPlayers)
			 {
	            GetLevelEquipment().CyeControllerType = LevelEquipment.ControllerType.Keyboard;
				GetLevelEquipment().ChromeControllerType = LevelEquipment.ControllerType.Pad1;
		 		Player1.RefreshPlayerInput();
		 		Player2.RefreshPlayerInput();
			 }
         }

         if (debugKeyFx1_.Update())
         {
            if (AlivePlayer != null)
            {
               VfxMgr.PlayOnPosition("BaseWreck", AlivePlayer.GameObject.Position, false);
            }
            DoCameraShake();
         }

         if (debugKeyFx2_.Update())
         {
            if (AlivePlayer != null)
            {
               VfxMgr.PlayOnPosition("EnemyWreckMech", AlivePlayer.GameObject.Position, false);

               int rnd = RndManager.GetRandomInt(RndManager.GenType.Common, 0, 3);

               if (rnd == 0)
               {
                  int rndAdd = RndManager.GetRandomInt(RndManager.GenType.Common, 5, 80);

						AlivePlayer.ShowLabelBonus(rndAdd.ToString(), true, new Color4(0.63f, 0.91f, 0.22f, 1.0f), 1.0f, GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET,
                                            Vector2.Zero, DestroyableComponent.GetFontSizeFromValue(rndAdd), InfoNumber.Behavior.Default, false, InfoNumber.InfoBGType.Medical);
               }
               else if (rnd == 1)
               {
                  int rndAdd = RndManager.GetRandomInt(RndManager.GenType.Common, 5, 80);

						AlivePlayer.ShowLabelBonus(rndAdd.ToString(), false,
							new Color4(0.13f, 0.75f, 0.75f, 1.0f), GlobalConfig.OSD_LABEL_BONUS_DURATION, GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Vector2.Zero, InfoNumber.InfoSize.Medium,
                                           InfoNumber.Behavior.Default, false, InfoNumber.InfoBGType.Money);
               }
               else if (rnd == 2)
               {
                  UiWrapper.Hud.InfoNumManager.ShowLabel(AlivePlayer, 3.ToString(), Color4.White,
                        GlobalConfig.OSD_LABEL_BONUS_DURATION, GlobalConfig.OSD_LABEL_BONUS_OFFSET, GlobalConfig.OSD_LABEL_BONUS_ANIM_OFFSET, Vector2.Zero,
                        false, InfoNumber.InfoSize.Medium, InfoNumber.Behavior.Default, false, true, InfoNumber.InfoBGType.Pwnage, false);
               }
               else if (rnd == 3)
               {
                  int rndAdd = RndManager.GetRandomInt(RndManager.GenType.Common, 5, 800);

                  AlivePlayer.AddScore(Functions.Round(rndAdd*0.5f), AlivePlayer);
               }
            }
         }

         if (debugKeySwitchSuperHero_.Update())
         {
            // Flips the static super-hero flag and adds 200 money through IncreaseMoney, which
            // also runs the hint checks.
            superHeroEnabled_ = !superHeroEnabled_;
            IncreaseMoney(200);
            Console.WriteLine("SuperHero: " + superHeroEnabled_);
         }

         if (debugKeyDoVictory_.Update())
         {
            SetEndGame(LevelStatus.Victory);
         }

         if (debugKeyDoLoss_.Update())
         {
            // Deals 30 damage to Player1 while it stands, otherwise to Player2, so repeated
            // presses lead to a loss by players.
            if (!Player1.IsDyingOrDead)
            {
               Player1.DecreaseLifePoints(null, 30.0f);
            }
            else
            {
				Player2.DecreaseLifePoints(null, 30.0f);
            }
         }

         if (toggleDebugInspector_.Update())
         {
            if (debugInspector_ != null)
            {
               debugInspector_.ToggleShow();
            }
         }

         if (debugTogglePhysics_.Update())
         {
            GameWorld.SimulationEnabled = !GameWorld.SimulationEnabled;
            Console.WriteLine("Physics enabled: " + GameWorld.SimulationEnabled);
         }

         if (debugToggleAi_.Update())
         {
            if (aiMgr_ != null)
            {
                aiMgr_.Enabled = !aiMgr_.Enabled;
                Console.WriteLine("AI enabled: " + aiMgr_.Enabled);
            }
         }

         if (debugToggleAnimations_.Update())
         {
            GlobalConfig.DEBUG_NO_ANIMATIONS = !GlobalConfig.DEBUG_NO_ANIMATIONS;
            Console.WriteLine("Animations enabled: " + GlobalConfig.DEBUG_NO_ANIMATIONS);
         }

         if (debugToggleParticles_.Update())
         {
            ParticleSystemRenderer psr = GameWorld.Components.TryGetItemOfType<ParticleSystemRenderer>();
            if (psr != null)
            {
               psr.Visible = !psr.Visible;
               Console.WriteLine("Particles visible: " + psr.Visible);
            }
         }

         if (debugToggleUiUpdate_.Update())
         {
            if (uiWrapper_ != null)
            {
               uiWrapper_.EnabledUpdate = !uiWrapper_.EnabledUpdate;
               Console.WriteLine("UI update enabled: " + uiWrapper_.EnabledUpdate);
            }
         }

         if (debugToggleUiRender_.Update())
         {
            if (uiWrapper_ != null)
            {
               uiWrapper_.EnabledRender = !uiWrapper_.EnabledRender;
               Console.WriteLine("UI render enabled: " + uiWrapper_.EnabledRender);
            }
         }

         if (debugToggleFullscreenFxUpdate_.Update())
         {
            if (fullscreenFxMgr_ != null)
            {
               fullscreenFxMgr_.EnabledUpdate = !fullscreenFxMgr_.EnabledUpdate;
               Console.WriteLine("Fullscreen Fx update enabled: " + fullscreenFxMgr_.EnabledUpdate);
            }
         }

         if (debugToggleFullscreenFxRender_.Update())
         {
            if (fullscreenFxMgr_ != null)
            {
               fullscreenFxMgr_.EnabledRender = !fullscreenFxMgr_.EnabledRender;
               Console.WriteLine("Fullscreen Fx render enabled: " + fullscreenFxMgr_.EnabledRender);
            }
         }
         if (debugToggleVfxManager_.Update())
         {
            if (vfxMgr_ != null)
            {
               vfxMgr_.Enabled = !vfxMgr_.Enabled;
               Console.WriteLine("Vfx manager enabled: " + vfxMgr_.Enabled);
            }
         }
         if (debugToggleHudOptimisation_.Update())
         {
            GlobalConfig.DEBUG_HUD_OPTIMISATION = !GlobalConfig.DEBUG_HUD_OPTIMISATION;
         }

         if (debugToggleCameraCloseup_.Update())
         {
            cameraCloseup_ = !cameraCloseup_;
            Console.WriteLine("Camera closeup enabled: " + cameraCloseup_);
         }

         if (debugToggleMarkers_.Update())
         {
            markersHidden_ = !markersHidden_;
            player1_.RefreshPlayerIndicator();
            player2_.RefreshPlayerIndicator();

            Console.WriteLine("Markers hidden: " + markersHidden_);
         }

         if (debugSpawnEnemies_.Update())
         {
            EnemySpawner spawner = GetRandomSpawner();
            if (spawner != null)
            {
               ReusableObjectsManager.SpawnEnemiesOnDemand(this, spawner, 3, "BasicLight");
            }
         }

         // Debug category 3 prints the controllers and a breakdown of world objects by kind.
         if (Debug.Category == 3)
         {
            Debug.WriteLine("[Controllers] Cye: {0}, Chrome: {1} Switched:{2}", GetLevelEquipment().CyeControllerType, GetLevelEquipment().ChromeControllerType, GetSwitchInterface());
            int initialGameObjects = GameWorld.GameObjects.Count;
            int npcWeaponOwners  = CountGameObjectsWithComponent<WeaponOwner>(GameWorld);
            int npcs             = CountGameObjectsWithComponent<NPCController>(GameWorld);
            int powerUps         = CountGameObjectsWithComponent<PowerUp>(GameWorld);
            int cocons           = CountGameObjectsWithComponent<Cocon>(GameWorld);
            int missles          = CountGameObjectsWithComponent<MissleBase>(GameWorld);
            int mobileItems      = CountGameObjectsWithComponent<MobileItem>(GameWorld);
            int vfxs             = VfxMgr.CountAllInstancesByType(true);

            int towTowers = 0, towInCocon = 0, towDead = 0, towHidden = 0;
            int towTotal = CountMobileTowersDebug(GameWorld, out towTowers, out towInCocon, out towDead, out towHidden);

            Debug.WriteLine("GameObjects (initial): {0}", debugInitialGameObjectsCount_);
            Debug.WriteLine("GameObjects (total):   {0}", initialGameObjects);
            Debug.WriteLine("npc's:                 {0}", npcs);
            Debug.WriteLine("missles:               {0}", missles);
            Debug.WriteLine("mobile items:          {0}", mobileItems);
            Debug.WriteLine("power up's:            {0}", powerUps);
            Debug.WriteLine("vfx's:                 {0}", vfxs);
            Debug.WriteLine("markers:               {0}", debugNumOfMarkers_);
            Debug.WriteLine("weapon spray objects:  {0}", debugNumOfWeaponSprayObjects_);
            // Objects not accounted for: the total minus the count at load and every category
            // listed above.
            Debug.WriteLine("others:                {0}", (initialGameObjects - debugInitialGameObjectsCount_ - npcs - missles - mobileItems - powerUps - vfxs - debugNumOfMarkers_ - debugNumOfWeaponSprayObjects_));
         }
      }

      [NonSerializable]
      [Browsable(false)]
      internal NPCController AlivePlayer
      {
         // Player1 is checked first; Player2 only in two-player mode. Null when no
         // human-controlled player is up.
         get
         {
            if (Player1 != null)
            {
               if (!Player1.IsDyingOrDead && !Player1.IsControlledByAi())
               {
                  return Player1;
               }
            }
            if (GameModeTwoPlayers)
            {
               if (Player2 != null)
               {
                  if (!Player2.IsDyingOrDead && !Player2.IsControlledByAi())
                  {
                     return Player2;
                  }
               }
            }
            return null;
         }
      }
      #endregion

      #region IInitializable

      /// <summary>
      /// Initializes level manager. Creates player characters.
      /// </summary>
      /// <param name="e"></param>
      protected override void OnLoad(LoadEventArgs e)
      {
		 // Gameplay setup runs only outside design mode. The cached lists are built before
		 // PrepareAll so InitPlayers and the managers can use them, and PrepareAll rebuilds them
		 // later.
		 base.OnLoad(e);

		 if (!e.DesignMode)
         {
            debugInitialGameObjectsCount_ = GameWorld.GameObjects.Count;
            InitHelperLists();
            enemiesMgr_.Initialize(this);
            if (GlobalConfig.GAMEPLAY_LOGGER_ENABLED) gsLogger_ = new GameplaySessionLogger(this); // the logger must exist before PrepareAll logs the session start
            PrepareAll(e);
         }

		 // Covers design mode, where PrepareAll is skipped, so GsLogger is still set when logging
		 // is on.
		 if (GlobalConfig.GAMEPLAY_LOGGER_ENABLED && gsLogger_ == null)
		 {
            gsLogger_ = new GameplaySessionLogger(this);
         }
      }

      protected override void OnStart(StartEventArgs e)
      {
         base.OnStart(e);
      }

        protected void PrepareAll(LoadEventArgs e)
      {
         // Gravity is five times -9.81, which is -49.05 along Y.
         GameWorld.DynamicsWorld.Gravity = -9.81f * 5.0f * Vector3.UnitY;

         activeProfile_ = Helpers.GetCurrentPlayerProfile();

         // The pool manager, effects and music come before InitPlayers, which needs the spawn
         // points cached by InitHelperLists.
         reusableMgr_ = new ReusableObjectsManager(GameWorld);

         if (vfxMgr_ != null)
         {
            vfxMgr_.Initialize(GameWorld);
         }

         musicMrg_.Initialize(this);


         InitDebugInspector();
         InitPlayers();

         if (pathFxMgr_ != null)
         {
            pathFxMgr_.Init(GlobalConfig.PATHFX_MAX_CAPACITY, this);
         }

         cameraShakeAmplitude_.InitializeSpring(10.0f, 1.0f, 0.4f, true);
         numOfUnlockedLevels_ = 0;

         if (AppSession.Instance != null)
         {
            if (AppSession.Instance.ActiveProfile != null)
            {
               numOfUnlockedLevels_ = AppSession.Instance.ActiveProfile.CountUnlockedLevels();
            }
         }

         PowerDefinition bossCottonDef = GameModel.FindPowerDefinition(PowerDefinition.PowerType.PowerShootCye);
         PowerDefinition bossCaramelDef = GameModel.FindPowerDefinition(PowerDefinition.PowerType.PowerShootChrome);
         PowerDefinition boostDef = GameModel.FindPowerDefinition(PowerDefinition.PowerType.Boost);

         // A missing definition leaves the ability enabled; otherwise it depends on whether the
         // definition is locked at the unlocked level count.
         Player1.CanUsePowerShot = (bossCottonDef != null) ? !bossCottonDef.IsLocked(numOfUnlockedLevels_) : true;
         Player2.CanUsePowerShot = (bossCaramelDef != null) ? !bossCaramelDef.IsLocked(numOfUnlockedLevels_) : true;

         Player1.CanUseBoost = (boostDef != null) ? !boostDef.IsLocked(numOfUnlockedLevels_) : true;
         Player2.CanUseBoost = (boostDef != null) ? !boostDef.IsLocked(numOfUnlockedLevels_) : true;

         if (GlobalConfig.USE_SAFE_DISTANCE_CIRCLE)
         {
             markerCooperativeLink_ = MarkersOwner.InitMarkerGameObject(this, false, "markerCooperativeLink",
                       GameModel.ConfigRaw.GetModelsSettings().ModelMarkerPlayersLink, 0.0f);
         }

         // Pools of money rewards: 30 tiny, 10 small and 10 medium.
         ReusableObjectsManager.InitReusableRewardsByType(GameWorld, "additionalReward_", PowerUpMoney.MoneyPackType.Tiny, 30);
         ReusableObjectsManager.InitReusableRewardsByType(GameWorld, "additionalReward_", PowerUpMoney.MoneyPackType.Small, 10);
         ReusableObjectsManager.InitReusableRewardsByType(GameWorld, "additionalReward_", PowerUpMoney.MoneyPackType.Medium, 10);

         // Pools built from each character's equipment slots: tower counts for the Chrome group,
         // trap counts for the Cye group.
         ReusableObjectsManager.InitReusableItemsFromEquipment(GameWorld, "reusable_item_chrome_", this.GetLevelEquipment().EquipmentPlayerChrome.Slots, GlobalConfig.NUM_OF_TOWERS_PER_TYPE);
         ReusableObjectsManager.InitReusableItemsFromEquipment(GameWorld, "reusable_item_cye_", this.GetLevelEquipment().EquipmentPlayerCye.Slots, GlobalConfig.NUM_OF_TRAPS_PER_TYPE);

         GameObject mouseColliderGo = GameWorld.GameObjects.FindByComponentType<MouseCollider>();
         if (mouseColliderGo != null)
         {
            // Only Y changes; X and Z stay where the collider was placed.
            mouseColliderGo.Position = new Vector3(mouseColliderGo.Position.X, FloorLevel + GlobalConfig.MOUSE_COLLIDER_OFFSET, mouseColliderGo.Position.Z);
         }
         else
         {
            Console.WriteLine("Mouse collider not found");
         }
         List<Cocon> allCocons = GetAllCocons();

         foreach (Cocon cocon in allCocons)
         {
            cocon.CreateContent();
         }

         if (bossLevelCtrl_ != null)
         {
            bossLevelCtrl_.Initialize(this);
         }

         //Should be after MakeContent of LevelEquipementGroup so world.getObject gets created guardians... 
         List<UpgradeSlot> allUpgrades = GetAllUpgradeSlots();

         foreach (UpgradeSlot slot in allUpgrades)
         {
            slot.InitializeGuardian();
         }

         InitHelperLists(); // modules were created AFTER InitHelperList() (so try to create something after this point, or relocate boss initialization to other point in code)

         // Swapping and life points use allCocons_ from the rebuild just above.
         SwapCocons();
         PrepareCoconsLifePoints(GameModel.ConfigRaw.GetVariousSettings().CoconsMaxLifePoints, GameModel.ConfigRaw.GetVariousSettings().CoconsMinLifePoints);

         // The UI is created after the cached lists and cocons are final, and is loaded and then
         // started.
         uiWrapper_ = new UserInterfaceWrapper();
         uiWrapper_.OnLoad(this, e);

         if (uiWrapper_ != null)
         {
            uiWrapper_.OnStart();
         }

         fullscreenFxMgr_.Initialize(this);

         enemiesMgr_.PrepareSpawners();

         if (GsLogger != null)
         {
            GsLogger.LogSessionStart();
         }

         CompareEnemyIconContent();

         MapDefinition currMapDef = Helpers.GetCurrentMapDefinition();

         if (currMapDef != null)
         {
            if (currMapDef.Challenges.Count != GlobalConfig.PROPER_CHALLENGES_CNT)
            {
               Console.WriteLine(@"WARNING: Wrong challenges number: " + currMapDef.Challenges.Count + "\t , should be: " + GlobalConfig.PROPER_CHALLENGES_CNT);
            }
         }

         for (int i = 0; i < GlobalConfig.PROPER_CHALLENGES_CNT; i++)
         {
            challengesUnlocked_[i] = false;
         }

         // Dictionary.Add throws on a repeated key. The configured combo types and equipment power
         // types must therefore be distinct, and these maps must be empty when PrepareAll runs.
         foreach (ComboElementsDefinition combo in GameModel.ConfigRaw.ComboElementsDefinitions)
         {
            comboUsageCounter_.Add(combo.Type, 0);
            comboPointsCounter_.Add(combo.Type, 0);
         }

         foreach (PowerDefinition weapons in GameModel.ConfigRaw.PowerDefinitions)
         {
            if (weapons.IsEquipment())
            {
               weaponKillCounter_.Add(weapons.ObjectType, 0);
            }
         }

         playerTurretsKilled_ = 0;

         damageFieldManager_ = new DamageFieldManager(this);

         // Each experience bar gets a maximum equal to the experience needed for the next level,
         // is emptied, and is filled by the progress already made. Its full event then raises the
         // in-level level count.
         if (activeProfile_ != null)
         {
            int expToNextLevelCye = ExperienceSystemManager.CalculateExpToNextLevel(activeProfile_.CyeExpPoints, activeProfile_.CyeExpLevel);
            cyeExperienceStatusForLevel_.ChangeMaxValue(expToNextLevelCye);
            cyeExperienceStatusForLevel_.ResetCurrentValue();
            cyeExperienceStatusForLevel_.IncreaseByValue(ExperienceSystemManager.CalculateExpIncrease(activeProfile_.CyeExpPoints, activeProfile_.CyeExpLevel), new GameplayStatusEventArgs(null));
            cyeExperienceStatusForLevel_.HandlerValueReachesFull += OnCyeExpReachesFull;
            cyeLevelStatusForLevel_ = activeProfile_.CyeExpLevel;

            int expToNextLevelChrome = ExperienceSystemManager.CalculateExpToNextLevel(activeProfile_.ChromeExpPoints, activeProfile_.ChromeExpLevel);
            chromeExperienceStatusForLevel_.ChangeMaxValue(expToNextLevelChrome);
            chromeExperienceStatusForLevel_.ResetCurrentValue();
            chromeExperienceStatusForLevel_.IncreaseByValue(ExperienceSystemManager.CalculateExpIncrease(activeProfile_.ChromeExpPoints, activeProfile_.ChromeExpLevel), new GameplayStatusEventArgs(null));
            chromeExperienceStatusForLevel_.HandlerValueReachesFull += OnChromeExpReachesFull;
            chromeLevelStatusForLevel_ = activeProfile_.ChromeExpLevel;
         }
         
         // The filter is created here but not attached; SetLowPassFilterGain attaches it once the
         // gain reaches the configured threshold.
         lowPassFilter_ = new LowPassFilter();

         if (GameWorld.Environment.SoundSystem != null)
         {
            // Channel 2 starts at musicGainBeforeLPF_, the same value RestoreSoundGains sets again
            // later.
            GameWorld.Environment.SoundSystem.SetGain(2, musicGainBeforeLPF_);
         }

         SetShadowsEnabled(ShadowsEnabled);

         DebugSpawningDelaysCheck();
      }

        /// <summary>
        /// Warns about wave delays out of order inside each group. lastWave stays the group's first
        /// wave, so only the final wave is compared, against that first wave. Waves that wait for
        /// the previous wave to die are skipped, and a one-wave group is never checked. Group
        /// numbers in the message start at 1.
        /// </summary>
        private void DebugSpawningDelaysCheck()
      {
         SingleWave lastWave = null;

         int currWaveGroupIndex = 0;
         int currSingleWaveIndex = 0;

         foreach (WavesGroup waveGroup in EnemiesMgr.Groups)
         {
            lastWave = null;

            currWaveGroupIndex++;

            foreach (SingleWave waveSingle in waveGroup.Waves)
            {
               if (lastWave == null)
               {
                  lastWave = waveSingle;
                  currSingleWaveIndex = 0;
               }
               else
               {
                  currSingleWaveIndex++;

                  if (currSingleWaveIndex == (waveGroup.Waves.Length - 1))
                  {
                     if (!waveSingle.WaitForPreviousWaveToDie)
                     {
                        if (waveSingle.Delay <= lastWave.Delay)
                        {
                           Console.WriteLine("WARNING: Wave delays not in ascending order - probable spawner animation errors at group: {0}, wave: {1}", currWaveGroupIndex, currSingleWaveIndex);
                        }
                     }
                  }
               }
            }
         }
      }

        /// <summary>
        /// Scans every world object and takes at most one component of type T from each, the one
        /// TryGetItemOfType returns.
        /// </summary>
        private List<T> InitHelperList<T>() where T : Component
      {
         List<T> listResult = new List<T>();

         T item;

         foreach (GameObject gameObject in GameWorld.GameObjects)
         {
            item = gameObject.Components.TryGetItemOfType<T>();
            if (item != null)
            {
               listResult.Add(item);
            }
         }

         return listResult;
      }

      /// <summary>
      /// Replaces every cache with a fresh list from a full world scan. PrepareAll calls it again
      /// after cocons, bosses and guardians have created their objects.
      /// </summary>
      public void InitHelperLists()
      {
         allBaseComponents_ = InitHelperList<BaseComponent>();
         allDestroyable_ = InitHelperList<DestroyableComponent>();
         allCocons_ = InitHelperList<Cocon>();
         allSpawners_ = InitHelperList<EnemySpawner>();
         allUpgradeSlots_ = InitHelperList<UpgradeSlot>();
         allNpcs_ = InitHelperList<NPCController>();
         allSpawnPoints_ = InitHelperList<SpawnPoint>();
         allThrowableItems_ = InitHelperList<ThrowableItem>();
         allMoneyPowerUps_ = InitHelperList<PowerUpMoney>();
         allShadowMapRenderers_ = InitHelperList<ShadowMapRenderer>();
      }

        /// <summary>
        /// Returns a new list on each call, empty when no spawn point has the given type.
        /// </summary>
        public List<SpawnPoint> FindAllSpawnPointsByType(SpawnPoint.SpawnerType type)
      {
			List<SpawnPoint> result = new List<SpawnPoint>();

			List<SpawnPoint> all = GetAllSpawnPoints();
			foreach (SpawnPoint sp in all)
			{
				if (sp.SpawnerTypeProp == type)
				{
					result.Add(sp);
				}
			}
			return result;
      }

        /// <summary>
        /// Retail builds get no inspector, and debugInspector_ stays null.
        /// </summary>
        private void InitDebugInspector()
      {
         if (Project.RetailMode)
         {
            return;
         }

         debugInspector_ = new RealTimeDebugInspector(this);
      }

      #endregion


      #region IDisposable

      /// <summary>
      /// Disposes the UI wrapper before the base component.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (uiWrapper_ != null)
         {
            uiWrapper_.Dispose(disposing);
         }
         base.Dispose(disposing);
      }

      #endregion

      /// <summary>
      /// Raised with empty arguments when SetEndGame reaches victory. The property below reads or
      /// replaces the whole delegate.
      /// </summary>
      private event UiActionEventHandler handlerlevelVictory_;

      #region Helpers

      [NonSerializable]
      [Browsable(false)]
      public UiActionEventHandler HandlerLevelVictory
      {
         get { return handlerlevelVictory_; }
         set { handlerlevelVictory_ = value; }
      }

      #region UI-Related Methods

      #region Pola pomocnicze

      /// <summary>
      /// Plain flags exposed through RequestBackToMenu, RequestTryAgain and RequestNextLevel.
      /// </summary>
      private bool requestBackToMenu_    = false;
      private bool requestNextLevel_     = false;
      private bool requestTryAgain_      = false;

      private GameplaySessionLogger gsLogger_ = null;

      #endregion

      [NonSerializable]
      [Browsable(false)]
      public GameplaySessionLogger GsLogger
      {
         get { return gsLogger_; }
         set { gsLogger_ = value; }
      }

      /// <summary>
      /// The setter clamps to 0..1, the same range CameraZoomIn and CameraZoomOut keep.
      /// </summary>
      [NonSerializable]
      [Browsable(false)]
      public float CameraZoomFactor
      {
         get { return cameraZoomFactor_; }
         set { cameraZoomFactor_ = Functions.Clamp(value, 0.0f, 1.0f); }
      }

      private float cameraZoomFactor_ = 0.0f;

      [NonSerializable]
      [Browsable(false)]
      public bool RequestBackToMenu
      {
         get { return requestBackToMenu_; }
         set { requestBackToMenu_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public bool RequestTryAgain
      {
         get { return requestTryAgain_; }
         set { requestTryAgain_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public bool RequestNextLevel
      {
         get { return requestNextLevel_; }
         set { requestNextLevel_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public UserInterfaceWrapper UiWrapper
      {
         get { return uiWrapper_; }
      }
      #endregion

      [NonSerializable]
      [Browsable(false)]
      public FullscreenFxManager FullscreenFxMgr
      {
         get { return fullscreenFxMgr_; }
      }
      [NonSerializable]
      [Browsable(false)]
      public Vector3 GameLostPosition
      {
         get { return gameLostPosition_; }
         set { gameLostPosition_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public static bool SuperHeroEnabled
      {
         get { return superHeroEnabled_; }
         set { superHeroEnabled_ = value; }
      }

      [Browsable(false)]
      [NonSerializable]
      public static bool AutoRotateHero
      {
         get { return autoRotateHero_; }
         set { autoRotateHero_ = value; }
      }

      [Category("Gameplay")]
      [DisplayName("Floor level")]
      public float FloorLevel
      {
          get { return floorLevel_; }
          set { floorLevel_ = value; }
      }

      [DisplayName("Dead level")]
      [Category("Gameplay")]
      public float DeadLevel
      {
          get { return deadLevel_; }
          set { deadLevel_ = value; }
      }

      [NonSerializable]
      [Browsable(false)]
      public bool GameModeTwoPlayers
      {
         // Looks the equipment up through GetLevelEquipment on every read, so the mode follows the
         // profile or tutorial rules described there.
         get { return GetLevelEquipment().TwoPlayersMode; }
      }

      [DisplayName("Tutorial level")]
      [Category("Gameplay")]
      public bool TutorialLevel
      {
         get { return tutorialLevel_; }
         set { tutorialLevel_ = value; }
      }

      [Browsable(false)]
      [NonSerializable]
      public bool BossLevel
      {
         // True while a boss controller is set; the Create methods below set it and
         // ClearBossController removes it.
         get { return (bossLevelCtrl_ != null); }
      }

      [Browsable(false)]
      [NonSerializable]
      public NPCController Player1
      {
         get { return player1_; }
      }

      [NonSerializable]
      [Browsable(false)]
      public NPCController Player2
      {
         get { return player2_; }
      }

      [Browsable(false)]
      [NonSerializable]
      public NPCController PlayerEngineer
      {
         // Player2 in two-player mode, otherwise Player1.
         get
         {
            if (GetLevelEquipment().TwoPlayersMode)
            {
               return Player2;
            }
            return Player1;
         }
      }

      /// <summary>
      /// Returns the other player for either player, and null for any other NPC or null.
      /// </summary>
      internal NPCController GetOtherPlayer(NPCController player)
      {
         if (player == player1_)
         {
            return player2_;
         }
         if (player == player2_)
         {
            return player1_;
         }
         return null;
      }

      [Browsable(false)]
      [NonSerializable]
      public int DefendStructs
      {
         get { return defendStructs_; }
      }

      [Browsable(false)]
      [NonSerializable]
      public int DefendStructsMax
      {
         get { return defendStructsMax_; }
      }

      [NonSerializable]
      [Browsable(false)]
      public DamageFieldManager DamageFieldMgr
      {
         get { return damageFieldManager_; }
      }


      [DisplayName("Boss level controller")]
      [Category("Gameplay")]
      public BossLevelController BossLevelCtrl
      {
         get { return bossLevelCtrl_; }
         set { bossLevelCtrl_ = value; }
      }

      /// <summary>
      /// False as soon as any check fails: a loss state, single-player mode, a missing player, AI
      /// control, or a dying or dead player.
      /// </summary>
      public bool BothPlayersStillPlaying()
      {
         if (IsLevelStatusLoss() == true)
         {
            return false;
         }

         if (GameModeTwoPlayers == false)
         {
            return false;
         }
         if (Player1 == null)
         {
            return false;
         }
         if (Player2 == null)
         {
            return false;
         }
         if (Player1.IsControlledByAi() == true)
         {
            return false;
         }
         if (Player2.IsControlledByAi() == true)
         {
            return false;
         }
         if (Player1.IsDyingOrDead)
         {
            return false;
         }
         if (Player2.IsDyingOrDead)
         {
            return false;
         }
         return true;
      }

      #endregion


      #region IMouseDraw

      /// <summary>
      /// Debug drawing: AI helpers in the AI and pathfinder categories, a line from the living
      /// player to the base resurrecting its partner, path and damage field helpers, and, in play
      /// with both players up, the safe-distance circle.
      /// </summary>
      protected override void OnDrawHelper(DebugDrawEventArgs e)
      {
         base.OnDrawHelper(e);

         if (Debug.Category == GlobalConfig.DEBUG_CATEGORY_AI_REL_SYS ||
             Debug.Category == GlobalConfig.DEBUG_CATEGORY_PATHFINDER)
         {
            if (aiMgr_ != null)
            {
               aiMgr_.DrawHelper(e, debugInspector_);
            }
         }

         // show resurrecting base...
         if (playerRessurector_ != null && AlivePlayer != null)
         {
            e.DebugDrawer.DrawLine(
               AlivePlayer.GameObject.Position + 1.0f * Vector3.UnitY,
               playerRessurector_.GameObject.Position + 1.0f * Vector3.UnitY,
               new Color3(1.0f, 1.0f, 1.0f));
         }

         if (pathFxMgr_ != null)
         {
             pathFxMgr_.DrawHelper(e);
         }

         if(damageFieldManager_ != null)
         {
             damageFieldManager_.DrawHelper(e);
         }

         if(GlobalConfig.USE_SAFE_DISTANCE_CIRCLE)
         {
            if(base.DesignMode == false && BothPlayersStillPlaying())
            {
               Vector3 center = CalculatePosBetweenPlayers();
               center += 0.1f * Vector3.UnitY;

               Vector3 pos = center;
               Color3 color  = new Color3(1.0f, 0.0f, 0.0f);

               e.DebugDrawer.DrawLine(center, pos, color);

               // The radius is half the safe distance, drawn as 32 rings. For example, a safe
               // distance of 16 gives a radius of 8 and rings 0.25 apart.
               float radius = GlobalConfig.COOPERATIVE_MODE_SAFE_DISTANCE/2.0f;

               int segments = 32;

               float step = radius/segments;

               for(int i=1; i<=segments; i++) 
               {
                  Helpers.DebugDrawCircleXZ(e.DebugDrawer, pos, i*step, 32, (Color4)color);
               }
            }
         }
      }

      /// <summary>
      /// A lost level returns GameLostPosition. Otherwise it returns the players' midpoint while
      /// both play, the position of the single active player, or Player1's position.
      /// </summary>
      internal Vector3 CalculatePosBetweenPlayers()
      {
         if (IsLevelStatusLoss())
         {
            return GameLostPosition;
         }

         Vector3 result;

         if (BothPlayersStillPlaying())
         {
            result = 0.5f * (Player1.GameObject.Position + Player2.GameObject.Position);
            return result;
         }

         NPCController alivePlayer = AlivePlayer;
         if (alivePlayer != null)
         {
            return alivePlayer.GameObject.Position;
         }
         // Falls back to Player1, e.g. when both players are down but no loss has been recorded
         // yet.
         return Player1.GameObject.Position;
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Builds an NPC game object with a mesh, a trigger cylinder and the controller, and adds it
      /// to the world. An empty pattern name returns null and adds nothing.
      /// </summary>
      internal static NPCController InitNpc(GameWorld gameWorld, Model.Patterns.PCharacter pattern, string gameObjectName)
      {
         if (string.IsNullOrEmpty(pattern.PatternName))
         {
            return null;
         }

         NPCController npc = new NPCController();
         MeshRenderer mr = new MeshRenderer(npc.ModelName);

         Helpers.EnableShadowsForRenderer(mr);

         CylinderCollider cc = new CylinderCollider();
         // The collider only detects overlaps; it does not respond physically.
         cc.CollisionDetection = true;
         cc.CollisionResponse = false;
         cc.CollisionCategory = CollisionCategories.C;
         cc.CollisionMask = CollisionCategories.Category10 | CollisionCategories.Category11 | CollisionCategories.Category12 | CollisionCategories.Category13;
         // The radius is the pattern's rigid body radius enlarged by NPC_LOGIC_COLLISIONS_ENLARGE,
         // with a height of 2 and the center raised to the gun offset.
         cc.Radius = GlobalConfig.NPC_LOGIC_COLLISIONS_ENLARGE * pattern.RigidBodyRadius;
         cc.Height = 2.0f;
         cc.Center = Vector3.UnitY * GlobalConfig.WEAPON_GUN_OFFSET_Y;

         Component[] cps = new Component[] { mr, cc, npc };
         GameObject go = new GameObject(gameObjectName, cps);

         gameWorld.GameObjects.Add(go);

         // New NPCs start AI-controlled and zombied.
         npc.IsControlledByAI = true;
         npc.IsZombie = true;
         npc.PatternName = pattern.PatternName;

         return npc;
      }

      /// <summary>
      /// Returns the spawner chosen for the enemy manager's current wave, or null when there is no
      /// current wave.
      /// </summary>
      internal EnemySpawner FindSpawnerNearestInTime()
      {
         SingleWave waveSingle = enemiesMgr_.GetCurrentWave();

         if (waveSingle == null)
         {
            return null;
         }

         EnemySpawner result = waveSingle.SelectedSpawner;

         return result;
      }

      /// <summary>
      /// Returns the power's definition only when the level equipment has a slot of that type;
      /// otherwise null.
      /// </summary>
      internal PowerDefinition GetEquippedPower(PowerDefinition.PowerType powerType)
      {
         if (GetLevelEquipment() == null)
         {
            return null;
         }

         PowerEquipmentSlot groupItemFound = GetLevelEquipment().FindEquipmentSlotByType(powerType);

         if (groupItemFound == null)
         {
            return null;
         }

         PowerDefinition definition = GameModel.FindPowerDefinition(powerType);
         return definition;
	  }

	  /// <summary>
	  /// Picks the Cye or Chrome equipment group and returns true at the first slot available for
	  /// buying.
	  /// </summary>
	  internal bool HasAnyItemAvailableForBuy(bool characterCye)
	  {
         LevelEquipment equip = GetLevelEquipment();
		 if (equip == null)
		 {
			return false;
		 }

		 PowerEquipmentGroup group = (characterCye) ? equip.EquipmentPlayerCye : equip.EquipmentPlayerChrome;
		 foreach (PowerEquipmentSlot item in group.Slots)
		 {
            if (item.IsAvailableForBuy(this))
			{
			   return true;
			}
		}
		return false;
	  }

	/// <summary>
	/// Sums frags, damage given and damage absorbed over every mobile tower in the world, whatever
	/// its state.
	/// </summary>
	public static void CalculateDamageHistoryForTowers(GameWorld world, out int towersFragsCounter, out float towersDamageGiven, out float towersDamageAbsorbed)
    {
		towersFragsCounter = 0;
		towersDamageGiven = 0;
		towersDamageAbsorbed = 0;

		MobileTower mobileTower;

		foreach (GameObject go in world.GameObjects)
        {
			mobileTower = go.Components.TryGetItemOfType<MobileTower>();

			if (mobileTower != null)
			{
				towersFragsCounter += mobileTower.FragsCounter;
				towersDamageGiven += mobileTower.DamageGiven;
				towersDamageAbsorbed += mobileTower.DamageAbsorbed;
			}
		}
    }

	/// <summary>
	/// Counts mobile towers in the Default gameplay state.
	/// </summary>
	public static int CountBuildedTurrets(GameWorld world)
	{
        int numTurrets = 0;

		MobileTower mobileTower;

		foreach (GameObject go in world.GameObjects)
        {
			mobileTower = go.Components.TryGetItemOfType<MobileTower>();

			if (mobileTower != null)
			{
              if (mobileTower.GetGameplayState() == GameplayStatesUser.GameplayStates.Default)
              {
                 numTurrets++;
              }
			}
		}
        return numTurrets;
    }

      /// <summary>
      /// Counts world objects carrying an EnemySpawner.
      /// </summary>
      public static int CountEnemySpawners(GameWorld world)
      {
         int numSpawners = 0;

         EnemySpawner enemySpawner;

         foreach (GameObject go in world.GameObjects)
         {
            enemySpawner = go.Components.TryGetItemOfType<EnemySpawner>();

            if (enemySpawner != null)
            {
               numSpawners++;
            }
         }
         return numSpawners;
      }

      #endregion

      #region KillFrenzy

      [NonSerializable]
      [Browsable(false)]
      public float KillFrenzyTimer
      {
         get { return killFrenzyTimer_; }
      }

      [NonSerializable]
      [Browsable(false)]
      public int KillFrenzyCounter
      {
         get { return killFrenzyCounter_; }
      }

      /// <summary>
      /// Extends the timer by half of KILL_FRENZY_TIMER_MAX before the counter goes up, so the
      /// first kill sets the timer to 0.5 of the maximum. The counter then rises by one, capped at
      /// KILL_FRENZY_COUNTER_MAX. Returns the new counter.
      /// </summary>
      public int KillFrenzyIncrementCounter()
      {
         KillFrenzyIncrementTimer(0.5f * GlobalConfig.KILL_FRENZY_TIMER_MAX);

         killFrenzyCounter_++;
         if (killFrenzyCounter_ > GlobalConfig.KILL_FRENZY_COUNTER_MAX)
         {
            killFrenzyCounter_ = GlobalConfig.KILL_FRENZY_COUNTER_MAX;
         }

         uiWrapper_.Hud.UpdateKillFrenzy(increment: (true));

         return killFrenzyCounter_;
      }

      /// <summary>
      /// The timer gain shrinks as the counter grows. At counter 0 it is set to the increment, at 1
      /// to 3 it gains half, and above that an eighth, always capped at the maximum. Example with
      /// increment 4: the first kill sets 4, the second adds 2, and the fifth adds 0.5.
      /// </summary>
      public void KillFrenzyIncrementTimer(float baseTimeIncrement)
      {
         if (killFrenzyCounter_ == 0)
         {
            killFrenzyTimer_ = baseTimeIncrement;
         }
         else if (killFrenzyCounter_ == 1 || killFrenzyCounter_ == 2 || killFrenzyCounter_ == 3)
         {
            killFrenzyTimer_ += 0.5f * baseTimeIncrement;
         }
         else
         {
            killFrenzyTimer_ += 0.125f * baseTimeIncrement;
         }

         if (killFrenzyTimer_ > GlobalConfig.KILL_FRENZY_TIMER_MAX)
         {
            killFrenzyTimer_ = GlobalConfig.KILL_FRENZY_TIMER_MAX;
         }

         uiWrapper_.Hud.UpdateKillFrenzy(increment: (true));
      }

      /// <summary>
      /// Counts down every unpaused frame. At zero or below, the timer and the counter both reset,
      /// which ends the frenzy.
      /// </summary>
      internal void KillFrenzyUpdate(float timeStep)
      {
         killFrenzyTimer_ -= timeStep;
         if (killFrenzyTimer_ > 0.0f)
         {
            uiWrapper_.Hud.UpdateKillFrenzy(increment: (false));
         }
         else
         {
            killFrenzyTimer_ = 0.0f;
            killFrenzyCounter_ = 0;
            uiWrapper_.Hud.UpdateKillFrenzy(increment: (false));
         }
      }

      internal Color4 KillFrenzyColor
      {
         get
         {
            return new Color4(0.1f, 0.4f, 1.0f, 1.0f);
         }
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Shuffles the positions of the swappable cocons with twice as many random pair swaps as
      /// there are cocons, e.g. 6 swaps for 3 cocons. A pair can repeat an index, and that swap
      /// leaves the cocon in place.
      /// </summary>
      private void SwapCocons()
      {
         List<BulletRobot> cocons = new List<BulletRobot>();

         // fill helper list of swappable robots...
         foreach (Cocon cocon in allCocons_)
         {
            if (cocon.GameObject != null && cocon.CanSwapLocation)
            {
               cocons.Add((BulletRobot)cocon);
            }
         }

         int numSwaps = cocons.Count * 2;

         if (numSwaps == 0)
         {
            return;
         }

         for (int i = 0; i < numSwaps; i++)
         {
            int first = RndManager.GetRandomInt(RndManager.GenType.CoconsLocations, 0, cocons.Count - 1);
            int second = RndManager.GetRandomInt(RndManager.GenType.CoconsLocations, 0, cocons.Count - 1);

            BulletRobot tmp1 = cocons[first];
            BulletRobot tmp2 = cocons[second];

            Vector3 tmpPos = tmp1.GameObject.Position;
            tmp1.SetPhysicsPosition(tmp2.GameObject.Position);
            tmp2.SetPhysicsPosition(tmpPos);
         }
      }

      /// <summary>
      /// Sets every cocon's maximum life from where the active map sits in the map list, then fills
      /// it.
      /// </summary>
      private void PrepareCoconsLifePoints(float firstLevelHp, float lastLevelHp)
      {
         if (AppSession.Instance == null)
         {
            return;
         }

         // With fewer than 2 maps the divisor Count - 1 would be 0, so nothing is changed.
         if (GameModel.MapDefinitions.Count < 2)
         {
            return;
         }

         MapDefinition mapDef = AppSession.Instance.ActiveProfile.ActiveMap;

         // Example: 11 maps, active index 5 gives 0.5; with values 500 and 1000 each cocon gets
         // Floor(750) = 750.
         float curve01 = (float)mapDef.Index / (float)(GameModel.MapDefinitions.Count - 1);
         float coconMaxLifePoints = Functions.Floor(Functions.Lerp(firstLevelHp, lastLevelHp, curve01));

         foreach (Cocon cocon in allCocons_)
         {
            cocon.MaxLifePoints = coconMaxLifePoints;
            cocon.SetFullLifePoints();
         }
      }

      /// <summary>
      /// Picks a random player spawn point and creates both players beside it, even in
      /// single-player mode. Without a spawn point it logs an error and no player is created.
      /// </summary>
      private void InitPlayers()
      {
         List<SpawnPoint> spawners = FindAllSpawnPointsByType(SpawnPoint.SpawnerType.Player);

         if (spawners.Count == 0)
         {
            Console.Error.WriteLine("InitPlayers() failed. Spawn point not found!");
            return;
         }

         int rnd = RndManager.GetRandomInt(RndManager.GenType.StartPointsLocations, 0, spawners.Count - 1);

         SpawnPoint spawner = spawners[rnd];

         // The players stand 1.5 units to either side of the spawn point, along its Right axis.
         Vector3 playerOffsetLeft = 1.5f * spawner.GameObject.Right;
         Vector3 playerOffsetRight = -1.5f * spawner.GameObject.Right;

         Vector3 posFirstPlayer = spawner.GameObject.Position + playerOffsetLeft;
         Vector3 posSecondPlayer = spawner.GameObject.Position + playerOffsetRight;

         player1_ = InitPlayerObject(GlobalConfig.NAME_PLAYER_1, posFirstPlayer, false);
         player2_ = InitPlayerObject(GlobalConfig.NAME_PLAYER_2, posSecondPlayer, true);

         if (GameModeTwoPlayers)
         {
            UpdateCooperativePartnersLink();
         }
      }

      /// <summary>
      /// Builds a human-controlled player object with a rigged mesh, a player collider, the
      /// controller and an effects binder, places it at pos and adds it to the world.
      /// </summary>
      private NPCController InitPlayerObject(string gameObjectName, Vector3 pos, bool secondPlayer)
      {
         RiggedMeshRenderer mr = new RiggedMeshRenderer();
         Colliders.PlayerCollider cc = new Colliders.PlayerCollider();
         NPCController npc = new NPCController();
         npc.PatternName = secondPlayer ? GlobalConfig.PATTERN_NAME_PLAYER_2 : GlobalConfig.PATTERN_NAME_PLAYER_1;
         npc.IsControlledByAI = false;

         Helpers.EnableShadowsForRenderer(mr);
         Fx.FxBinder binderFx = new Fx.FxBinder();
         Component[] cps = new Component[] { mr, cc, npc, binderFx };
         var go = new GameObject(gameObjectName, cps);
         go.Position = pos;

         GameWorld.GameObjects.Add(go);
         return npc;
      }

      #endregion

      #region Debug
      /// <summary>
      /// Replaces the serialized level equipment, which is saved with the level.
      /// </summary>
      public void Equipment_Clear()
      {
         LevelEquip = new LevelEquipment();
         Console.WriteLine("LevelEquipment cleared. Save level to see results.");
      }

      /// <summary>
      /// Fills the first three slots of each character group with fixed power types on a fresh
      /// equipment object.
      /// </summary>
      public void Equipment_PushFakeItems()
      {
         LevelEquip = new LevelEquipment();

         //Small hardcoded feature so we can test how Upgrades affect AI behaviour. 

         LevelEquip.EquipmentPlayerChrome.GetEquipmentSlot(0).ObjectType = PowerDefinition.PowerType.TurretFreezer;
         LevelEquip.EquipmentPlayerChrome.GetEquipmentSlot(1).ObjectType = PowerDefinition.PowerType.TurretHealer;
         LevelEquip.EquipmentPlayerChrome.GetEquipmentSlot(2).ObjectType = PowerDefinition.PowerType.TurretGas;

         LevelEquip.EquipmentPlayerCye.GetEquipmentSlot(0).ObjectType = PowerDefinition.PowerType.EnergyBeam;
         LevelEquip.EquipmentPlayerCye.GetEquipmentSlot(1).ObjectType = PowerDefinition.PowerType.LightningOrb;
         LevelEquip.EquipmentPlayerCye.GetEquipmentSlot(2).ObjectType = PowerDefinition.PowerType.RejuvenatingAura;

         Console.WriteLine("LevelEquipment - fake data pushed. Save level to see results.");
      }
      #endregion
      
      /// <summary>
      /// When the player triggers it, the request is refused while either player is dying or dead;
      /// other callers always set it. The switch itself happens in the next unpaused OnUpdate.
      /// </summary>
      public void SwitchCharacters(bool triggeredByPlayer)
      {
         if (triggeredByPlayer == true)
         {
            if (Player1.IsDyingOrDead || Player2.IsDyingOrDead)
            {
               return;
            }
         }
         switchCharactersRequest_ = true;
      }


      /// <summary>
      /// Flips the interface mapping, refreshes both inputs, stops forward steering and closes any
      /// open circle menus, so no input or menu state carries over from one character to the other.
      /// </summary>
      private void SwitchCharactersInternal()
      {
         switchInterface_ = !switchInterface_;
         Player1.RefreshPlayerInput();
         Player2.RefreshPlayerInput();

 		 Player1.PlaySound("switch_players");

         Player1.SteerForward = false;
         Player2.SteerForward = false;

         CircleMenu menu1 = Player1.GetCircleMenu();
         CircleMenu menu2 = Player2.GetCircleMenu();
         if (menu1 != null)
         {
            menu1.Close();
         }
         if (menu2 != null)
         {
            menu2.Close();
         }
      }

      public int GetMoney()
      {
         return money_;
      }

      public int GetMoneyCapacity()
      {
         // One slot more than the current defensive structures. For example, 2 structures with 100
         // per base give a capacity of 300.
         return (1 + defendStructs_) * GameModel.ConfigRaw.GetVariousSettings().MoneyCapacityPerBase;
      }

      public bool IsAbleToCollectMoney()
      {
         return true;
      }

      /// <summary>
      /// Adds money without a cap and blinks the HUD. It then offers the crystal energy hint, plus
      /// the powers or turrets hint when that character can now buy something.
      /// </summary>
      public void IncreaseMoney(int val)
      {
         money_ += val;
         uiWrapper_.Hud.UpdateMoney(blink: (true), increase: (true));

         TryToAddHint(GameFeatureInfo.CrystalEnergy);
		 if (HasAnyItemAvailableForBuy(true))
		 {
		   TryToAddHint(GameFeatureInfo.Powers);
		 }
		 if (HasAnyItemAvailableForBuy(false))
		 {
		   TryToAddHint(GameFeatureInfo.Turrets);
		 }
      }

      /// <summary>
      /// Subtracts and floors at zero, so asking for more than is held leaves 0.
      /// </summary>
      public void DecreaseMoney(int val)
      {
         money_ -= val;
         if (money_ < 0)
         {
            money_ = 0;
         }
         uiWrapper_.Hud.UpdateMoney(blink: (true), increase: (false));
      }

      /// <summary>
      /// Ignored while starting or finished. Unpausing always sets Playing, so it also ends a
      /// gameplay pause. Every cached base component is told the new paused state, then the pause
      /// dialog or the HUD is shown.
      /// </summary>
      public void PauseGame(bool pause)
      {
         if (IsGameStarting())
         {
            return;
         }
         if (IsGameFinished())
         {
            return;
         }

         if (pause)
         {
            levelStatus_ = LevelStatus.PausedByPlayer;
         }
         else
         {
            levelStatus_ = LevelStatus.Playing;
         }

         foreach (BaseComponent bc in allBaseComponents_)
         {
            bc.OnPauseChanged(IsGamePaused);
         }
         if (pause)
         {
            UiWrapper.SetDisplayState(UserInterfaceWrapper.UiDisplayState.DlgPause);
         }
         else
         {
            UiWrapper.SetDisplayState(UserInterfaceWrapper.UiDisplayState.Hud);
         }
         
      }

      public static void ScriptLog(string str)
      {
         Console.WriteLine(str);
      }

      internal bool IsObjectsDebugLabelVisible(BaseComponent component)
      {
         return RealTimeDebugInspector.IsObjectVisibleByInspector(debugInspector_, component);
      }

      /// <summary>
      /// Changes the zoom by 1 per second of time step, clamped to 0..1. For example, a 0.25 s step
      /// moves it by 0.25.
      /// </summary>
      internal void CameraZoomOut(float timeStep)
      {
         cameraZoomFactor_ -= 1.0f * timeStep;
         cameraZoomFactor_ = Functions.Clamp(cameraZoomFactor_, 0.0f, 1.0f);
      }

      internal void CameraZoomIn(float timeStep)
      {
        cameraZoomFactor_ += 1.0f * timeStep;
        cameraZoomFactor_ = Functions.Clamp(cameraZoomFactor_, 0.0f, 1.0f);
      }

      /// <summary>
      /// Gathers the unique enemy pattern names used in all waves and warns for each one missing
      /// from the active map's EnemyNames. Without a session, profile or active map it does
      /// nothing.
      /// </summary>
      internal void CompareEnemyIconContent()
      {
         if (AppSession.Instance == null)
         {
            return;
         }

         if (AppSession.Instance.ActiveProfile == null)
         {
            return;
         }
		 MapDefinition mapDef = AppSession.Instance.ActiveProfile.ActiveMap;
		 if (mapDef == null)
		 {
		    return;
         }
		 GartaLix.ObjectSystem.Model.PatternNamesCollection namesDefinition = mapDef.EnemyNames;

         List<string> setDefined = new List<string>();
         foreach (PatternName pattern in namesDefinition)
         {
            setDefined.Add(pattern.Name);
         }

         List<string> setFound = new List<string>();

         foreach (WavesGroup waveGroup in EnemiesMgr.Groups)
         {
            foreach (SingleWave waveSingle in waveGroup.Waves)
            {
               foreach (WaveEntry entry in waveSingle.WaveEntries)
               {
                  setFound.Add(entry.PatternName);
               }
            }
         }

         System.Collections.Generic.HashSet<string> setUnique = new System.Collections.Generic.HashSet<string>(setFound);
         foreach (string pattern in setUnique)
         {
            if (!setDefined.Contains(pattern))
            {
               Console.WriteLine(@"WARNING: overview menu lacks enemy icon: " + pattern);
            }
         }
      }

      internal float GetCameraShakeAmplitude()
      {
        return cameraShakeAmplitude_.GetValue();
      }

      /// <summary>
      /// Mouse cursor is visible only if a player is using keyboard and if it is not paused, etc...
      /// </summary>
      public bool ShouldDisplayMouseCursor()
      {
         // Paused or finished always shows the cursor, even when UI rendering is off. During play
         // it shows only after the start-up delay, and only if either character uses the keyboard.
         if (IsGamePaused)
         {
            return true;
         }
         if (IsGameFinished())
         {
            return true;
         }
         if (uiWrapper_ != null)
         {
            if (uiWrapper_.EnabledRender == false)
            {
               return false;
            }
         }
         if (timeFromStart_ > LevelManager.DELAY_SHOW_HUD)
         {
            if (GetLevelEquipment().CyeControllerType == LevelEquipment.ControllerType.Keyboard)
            {
               return true;
            }
            if (GetLevelEquipment().ChromeControllerType == LevelEquipment.ControllerType.Keyboard)
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Considers only cocons still of type Base, and returns the closest one found by
      /// Helpers.FindComponentClosestToPos.
      /// </summary>
      public Cocon FindClosestReactor(Vector3 posToTest)
      {
         List<Cocon> list = GetAllCocons();
         List<Cocon> listOur = new List<Cocon>();

         foreach (Cocon cocon in list)
         {
            if (cocon.ObjType == Cocon.ObjectType.Base)
            {
               listOur.Add(cocon);
            }
         }

         Cocon cc = Helpers.FindComponentClosestToPos(posToTest, listOur, true);
         return cc;
      }

      /// <summary>
      /// Removes the controller, so BossLevel turns false and a Create method can set a new one.
      /// </summary>
      public void ClearBossController()
      {
         bossLevelCtrl_ = null;
      }

      /// <summary>
      /// Each Create method does nothing while a controller is already set, so the first one wins
      /// until ClearBossController runs.
      /// </summary>
      public void CreateBossControllerGolem()
      {
         if (bossLevelCtrl_ != null)
         {
            return;
         }

         bossLevelCtrl_ = new BossGolemLevelController();
      }

        public void CreateBossControllerAntQueen()
        {
            if (bossLevelCtrl_ != null)
            {
                return;
            }

            bossLevelCtrl_ = new BossAntQueenLevelController();
        }

        public void CreateBossControllerHundertwasser()
        {
            if (bossLevelCtrl_ != null)
            {
                return;
            }

            bossLevelCtrl_ = new BossHundertwasserLevelController();
        }

        /// <summary>
        /// Runs when the Cye experience bar fills. It raises the in-level level count, heals
        /// Player1, sizes the bar for the new level, empties it, and shows the level-up on the HUD
        /// with a sound.
        /// </summary>
        internal void OnCyeExpReachesFull(GameplayStatusEventArgs e)
        {
           cyeLevelStatusForLevel_++;
           Player1.SetFullLifePoints();

           cyeExperienceStatusForLevel_.ChangeMaxValue(ExperienceSystemManager.CalculateExpFromLevel(cyeLevelStatusForLevel_));
           cyeExperienceStatusForLevel_.ResetCurrentValue();

           UiWrapper.Hud.SetLevelUp(isEngineer: (false));
           Player1.PlaySound("player_level_up");
        }

        /// <summary>
        /// Runs when the Chrome experience bar fills; Player2 counterpart of OnCyeExpReachesFull,
        /// shown on the HUD as the engineer.
        /// </summary>
        internal void OnChromeExpReachesFull(GameplayStatusEventArgs e)
        {
           chromeLevelStatusForLevel_++;
           Player2.SetFullLifePoints();

           chromeExperienceStatusForLevel_.ChangeMaxValue(ExperienceSystemManager.CalculateExpFromLevel(chromeLevelStatusForLevel_));
           chromeExperienceStatusForLevel_.ResetCurrentValue();

           UiWrapper.Hud.SetLevelUp(isEngineer: (true));
           Player2.PlaySound("player_level_up");
        }

        /// <summary>
        /// True unless the profile has already shown this feature; without a profile it is always
        /// true.
        /// </summary>
        internal bool CheckFeatureInfo(EncyclopediaItemFeatureInfo item)
        {
           if (activeProfile_ != null)
           {
              if (activeProfile_.CheckIfFeatureInfoAlreadyShown(item.GameFeatureInfo))
              {
                 return false;
              }
           }
           return true;
        }

        /// <summary>
        /// Only from Playing and only when the info card has hints. It then pauses as
        /// PausedByGameplay and opens the info card; BackToPlay or PauseGame(false) resumes.
        /// </summary>
        internal void ShowHintsDialog()
        {
           if (levelStatus_ != LevelStatus.Playing)
           {
              return;
           }
           if (!UiWrapper.InfoCard.HasAnyHintsToShow())
           {
              return;
           }

           levelStatus_ = LevelStatus.PausedByGameplay;
           uiWrapper_.SetDisplayState(UserInterfaceWrapper.UiDisplayState.DlgInfoCard);
        }
      /// <summary>
      /// Leaves Starting and adds the Controls hint, which TryToAddHint lets through before the
      /// hint delay, or every feature hint in debug mode. It then shows any hints and arms the
      /// deferred hint checks.
      /// </summary>
      private void OnStartingFinished()
      {
         BackToPlay();
         if (GlobalConfig.DEBUG_HINTS_POPUP)
         {
            foreach (EncyclopediaItem ei in GameModel.ConfigRaw.EncyclopediaItems)
            {
               EncyclopediaItemFeatureInfo efi = ei as EncyclopediaItemFeatureInfo;
               if (efi != null)
               {
                  TryToAddHint(efi.GameFeatureInfo);
               }
            }
         }

         TryToAddHint(GameFeatureInfo.Controls);
         ShowHintsDialog();

         InitHintChecking();
         // This timer runs on intervalActionsMgr_, which only advances in unpaused frames like
         // timeFromStart_. The callback therefore fires after the hint delay has already passed.
         intervalActionsMgr_.RegisterOneTimeAction(IntervalActionId.CheckHints, LevelManager.DELAY_ENABLE_HINTS + 0.1f, 0.0f, true, OnCheckInitialHints, null);
      }

      /// <summary>
      /// Offers the power attacks hint when either player can use a power shot.
      /// </summary>
      private void OnCheckInitialHints(IntervalActionEventArgs e)
      {
         bool doIt = false;

         doIt = doIt || Player1.CanUsePowerShot;
         doIt = doIt || Player2.CanUsePowerShot;

         if (doIt)
         {
             TryToAddHint(GameFeatureInfo.PowerAttacks);
         }
      }

#region Deferred game feature info check
      /// <summary>
      /// Starts the turret slot hint poll only when the profile exists, the level has upgrade
      /// slots, and the hint has not been shown.
      /// </summary>
      internal void InitHintChecking()
      {
         if (activeProfile_ == null)
         {
            return;
         }
         if (allUpgradeSlots_.Count > 0)
         {
            if (activeProfile_.CheckIfFeatureInfoAlreadyShown(GameFeatureInfo.TurretsSlots) == false)
            {
                intervalActionsMgr_.RegisterContinuousAction(1.0f, 0.5f,  OnIntervalTurretSlotHintCheck, null);
            }
         }
      }

      /// <summary>
      /// Stops acting once the profile records the hint as shown. Otherwise any slot within
      /// HINT_ACTIVATION_DISTANCE of either player offers the hint; several near slots offer it
      /// several times in one tick.
      /// </summary>
      private void OnIntervalTurretSlotHintCheck(IntervalActionEventArgs e)
      {
         if (activeProfile_ == null)
         {
            return;
         }
         if (activeProfile_.CheckIfFeatureInfoAlreadyShown(GameFeatureInfo.TurretsSlots))
         {
            return;
         }

         Vector3 pos1 = Player1.GameObject.Position;
         Vector3 pos2 = Player2.GameObject.Position;
         foreach (UpgradeSlot us in allUpgradeSlots_)
         {
            if (Vector3.Distance(us.GameObject.Position, pos1) <= LevelManager.HINT_ACTIVATION_DISTANCE
               || Vector3.Distance(us.GameObject.Position, pos2) <= LevelManager.HINT_ACTIVATION_DISTANCE)
            {
               TryToAddHint(GameFeatureInfo.TurretsSlots);
            }
         }
      }
#endregion

      /// <summary>
      /// Sets Playing and shows the HUD; a call while already Playing changes nothing.
      /// </summary>
      internal void BackToPlay()
      {
         if (levelStatus_ == LevelStatus.Playing)
         {
            return;
         }
         levelStatus_ = LevelStatus.Playing;
         UiWrapper.SetDisplayState(UserInterfaceWrapper.UiDisplayState.Hud);
      }

      /// <summary>
      /// The counts below scan the cached lists, so they reflect the last InitHelperLists.
      /// </summary>
      internal int CountUpgradeSlotsByType(UpgradeSlot.ObjectType type)
      {
         int num = 0;

         foreach (UpgradeSlot us in allUpgradeSlots_)
         {
            if (us.ObjType == type)
            {
               num++;
            }
         }
         return num;
      }

      internal int CountThrowableItemsByPattern(string patternName)
      {
         int num = 0;

         foreach (ThrowableItem ti in allThrowableItems_)
         {
            if (ti.PatternName == patternName)
            {
               num++;
            }
         }
         return num;
      }

      /// <summary>
      /// Counts money pickups in the Default gameplay state that are also enabled on start.
      /// </summary>
      internal int CountMoneyOnLevel()
      {
         int num = 0;

         foreach (PowerUpMoney pum in allMoneyPowerUps_)
         {
            if (pum.GetGameplayState() == GameplayStatesUser.GameplayStates.Default)
            {
               if (pum.EnabledOnStart)
               {
                  num++;
               }
            }
         }
         return num;
      }

      /// <summary>
      /// Detaches the filter from the environment before disposing it, so the environment never
      /// holds a disposed filter.
      /// </summary>
      protected override void OnGameWorldChanging(EventArgs e)
      {
         base.OnGameWorldChanging(e);

         if (lowPassFilter_ != null)
         {
            GameWorld.Environment.Filter = null;
            Helpers.SafeDispose(ref lowPassFilter_);
         }
      }

      /// <summary>
      /// Below the configured high-frequency gain the filter is removed and the music gain
      /// restored. Otherwise the high-frequency gain and the volume both follow 1 - gain. Example:
      /// threshold 0.25, minimum volume 0.3, gain 0.6 give a high-frequency gain of 0.4 and a
      /// volume of 0.4. Gain 0.9 clamps them to 0.25 and 0.3.
      /// </summary>
      public void SetLowPassFilterGain(float gain)
      {
         if (lowPassFilter_ == null)
         {
            return;
         }

         float gainHF_4k     = GameModel.ConfigRaw.GetVariousSettings().LowPassFilterGainHF;
         float minimumVolume = GameModel.ConfigRaw.GetVariousSettings().MinimumVolumeGain;
         if (gain < gainHF_4k)
         {
            GameWorld.Environment.Filter = null;

            if(GameWorld.Environment.SoundSystem != null)
            {
               RestoreSoundGains();
            }
         }
         else
         {
            float   hfGain = (1.0f - gain);
            hfGain         = Functions.Clamp(hfGain, gainHF_4k, 1.0f);

            float   volume = Functions.Clamp(1.0f - gain, minimumVolume, 1.0f);

            lowPassFilter_.GainHF = hfGain;
            GameWorld.Environment.Filter = lowPassFilter_;

            // modify additional sound system behaviour:
            if (GameWorld.Environment.SoundSystem != null && levelStatus_ == LevelStatus.Playing)
            {
               GameWorld.Environment.SoundSystem.SetGain(2,
                  Functions.Clamp(volume, minimumVolume, musicGainBeforeLPF_));
            }
         }
      }


      /// <summary>
      /// Hints are never added in tutorials or before the hint delay, except Controls or in debug
      /// mode. Hints the profile has already shown are skipped; the rest go to the info card.
      /// </summary>
      public void TryToAddHint(GameFeatureInfo featureInfo)
      {
		 if (TutorialLevel)
		 {
			return;
		 }

         if (featureInfo != GameFeatureInfo.Controls && !GlobalConfig.DEBUG_HINTS_POPUP && timeFromStart_ < LevelManager.DELAY_ENABLE_HINTS)
         {
            return;
         }
         if (activeProfile_ != null)
         {
            if (activeProfile_.CheckIfFeatureInfoAlreadyShown(featureInfo))
            {
               return;
            }
         }
         UiWrapper.InfoCard.TryToAddHint(featureInfo);
      }


      /// <summary>
      /// Applies to the cached renderers from the last InitHelperLists.
      /// </summary>
      public void SetShadowsEnabled(bool enabled)
      {
         foreach (ShadowMapRenderer shadowMapRenderer in allShadowMapRenderers_)
         {
            shadowMapRenderer.Enabled = enabled;
         }
      }

      /// <summary>
      /// Puts channel 2 back to musicGainBeforeLPF_; does nothing without a sound system.
      /// </summary>
      private void RestoreSoundGains()
      {
         if (GameWorld.Environment.SoundSystem == null)
         {
            return;
         }

         GameWorld.Environment.SoundSystem.SetGain(2, musicGainBeforeLPF_);
      }

      public void SetLanguageCode(string languageCode)
      {
         languageCode_ = languageCode;
      }

      public string GetLanguageCode()
      {
         return languageCode_;
      }

      /// <summary>
      /// Level-wide sounds play through Player1 and are skipped while it is null.
      /// </summary>
      internal void PlaySound(string voiceKey)
      {
         if(Player1 != null) 
         {
            Player1.PlaySound(voiceKey);
         }
      }

      /// <summary>
      /// Returns null when the level has no spawners; otherwise a spawner picked with the common
      /// random generator.
      /// </summary>
      public EnemySpawner GetRandomSpawner()
      {
         List<EnemySpawner> allSpawners = GetAllSpawners();
         if (allSpawners.Count == 0)
         {
            return null;
         }

         int rnd = RndManager.GetRandomInt(RndManager.GenType.Common, 0, allSpawners.Count - 1);
         EnemySpawner spawner = allSpawners[rnd];
         return spawner;
      }
   }
}
