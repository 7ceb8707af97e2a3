/*
 * Holds the game's tunable settings as static fields that other code reads directly. The fields
 * are grouped into regions for version, debug switches, platform and profile options, input, UI
 * files and layout, gameplay, and AI. Most fields are static readonly and are fixed once the type
 * initializes, but the four text, animation and HUD debug switches are plain statics that can
 * change at run time. Several values are computed from fields declared earlier, so the textual
 * order of the static initializers matters. The class has no instance state.
 */
using System;


using Engine.Math;
using Engine.Imaging;
using Engine.Graphics;

namespace GartaLix.ObjectSystem.Utils
{
    public class GlobalConfig
    {

        #region ########## Our game config ##########

        #region ---------- Game version ----------

        /// <summary>
        /// The version parts are static readonly rather than const. Code in other assemblies
        /// therefore reads the current values at run time, instead of a copy fixed when that code
        /// was compiled.
        /// </summary>
        public static readonly int GAME_VERSION_MAJOR = 0;
        public static readonly int GAME_VERSION_MINOR = 8;
        public static readonly int GAME_VERSION_TINY = 190;

        /// <summary>
        /// Builds a new string from the three parts on every read. With the values above it returns
        /// "v. 0.8.190".
        /// </summary>
        public static string GameVersionString
        {
            get
            {
                return String.Format("v. {0}.{1}.{2}",
                    GAME_VERSION_MAJOR,
                    GAME_VERSION_MINOR,
                    GAME_VERSION_TINY);
            }
        }

        #endregion // Game version

        #region ########## Debug Flags ##########

        /// <summary>
        /// Every switch from here to the writable ones below defaults to false. As static readonly
        /// fields, they are set once when the class initializes and cannot be reassigned by
        /// ordinary code afterwards.
        /// </summary>
        public static readonly 
            Boolean ALLOW_DEBUG_KEYS = false;

        public static readonly
            Boolean DEBUG_UNLOCK_ALL_LEVELS = false;

        public static readonly
            Boolean DEBUG_UNLOCK_ALL_TURRETS_AND_POWERS = false;

        public static readonly
            Boolean LOAD_SOUNDS_FROM_FILESYSTEM = false;

        public static readonly 
            Boolean LOAD_MUSIC_FROM_FILESYSTEM = false;

        public static readonly
            Boolean GAMEPLAY_LOGGER_ENABLED = false;

        public static readonly
            Boolean DEBUG_PAUSE_ON_START_APP = false;

        public static readonly 
            Boolean DEBUG_NO_SOUNDS = false;

        public static readonly 
            Boolean DEBUG_NO_PARTICLES = false;

        public static readonly 
            Boolean DEBUG_NO_FX_BINDER = false;

        public static readonly 
            Boolean DEBUG_NO_TEMPLATES = false;

        public static readonly 
            Boolean DEBUG_NO_VFXS = false;

        public static readonly 
            Boolean DEBUG_DUMP_UI_TEXTURES = false;

        public static readonly 
            Boolean DEBUG_NO_CONTROLLER_RESTRICTIONS = false;

        public static readonly
            Boolean DEBUG_HINTS_POPUP = false;

        public static readonly
            Boolean DEBUG_DISPLAY_ENEMIES_WAVES = false;

        /// <summary>
        /// Unlike the switches above, these four fields are writable statics that can be toggled
        /// while the game runs. Code that reads them on each use sees a change at once, while code
        /// that copied the value earlier keeps the old one.
        /// </summary>
        public static Boolean DEBUG_DISPLAY_TEXT_IDS = false;

        public static Boolean DEBUG_NO_ANIMATIONS = false;

        public static Boolean DEBUG_HUD_OPTIMISATION = false;

        public static Boolean DEBUG_DISPLAY_TEXT_AREAS = false;

        #endregion // Debug Flags


        #region ##### Steam Flags #####

        public static readonly
            Boolean ENABLE_STEAM_API = true;

        public static readonly
            Boolean ENABLE_STEAM_ACHIEVEMENTS = false;

        public static readonly
            Boolean ENABLED_EARLY_ACCESS_STAMPS = true;

        #endregion // Steam Flags

        #region ##### Profile flags #####

        public static readonly
            Boolean USE_BINARY_PLAYER_PROFILE = true;

        public static readonly 
            Int32 NUM_OF_LEVELS_UNLOCKED_ON_START = 1;

        #endregion // Profile flags


        public static readonly 
            Boolean ENABLE_EXPLICIT_CLEANUP = true;

        /// <summary>
        /// A bare file name with no directory part.
        /// </summary>
        public static readonly
            String PROFILE_FILE_NAME = "player_profile.dat";



        public static readonly 
            Boolean USE_CONTROLLERS_AUTO_SELECTION = true;

        public static readonly 
            Boolean WEAPON_ELEMENT_SYSTEM_ON = true;

        public static readonly 
            Single WEAPON_ELEMENT_COMBO_MULTIPLIER = 1.0f;

        public static readonly 
            Boolean USE_MOUSE_IN_UI = true;

        public static readonly 
            Boolean BIND_CIRCLE_MENU = true;

        public static readonly 
            Boolean MAIN_MENU_USE_BUTTON_RELEASED = false;

        public static readonly 
            Single START_GAME_DELAY = 0.7f;

        public static readonly 
            Single INPUT_DELAY_MENU_LOADED = 2.0f;

        public static readonly 
            Single INPUT_DELAY_CHANGE_MENU_PAGE = 0.5f;

        public static readonly 
            Single INPUT_DELAY_POPUP = 0.25f;

        /// <summary>
        /// The three axis thresholds are ordered 0.6 &gt; 0.4 &gt; 0.06. An axis reading of 0.5
        /// passes the player-controls threshold but not the UI one, and a reading of 0.1 passes
        /// only the shooting threshold.
        /// </summary>
        public static readonly 
            Single AXIS_THRESHOLD_FOR_UI = 0.6f;

        public static readonly 
            Single AXIS_THRESHOLD_FOR_PLAYERS_CONTROLS = 0.4f;

        public static readonly 
            Single AXIS_THRESHOLD_FOR_PLAYERS_SHOOTING = 0.06f;

        public static readonly 
            Single AUDIO_ADDITIONAL_ATTEN_DISTANCE = 10.0f;



        public static readonly 
            Boolean CIRCLE_MENU_SCALE_WHEN_CLOSE = true;

        public static readonly 
            Boolean CIRCLE_MENU_OFFSET_WHEN_CLOSE = true;

        /// <summary>
        /// The default radius and the outer selection radius both hold 280, but they are separate
        /// fields, so editing one leaves the other unchanged. The inner selection radius of 90 lies
        /// inside both.
        /// </summary>
        public static readonly 
            Single CIRCLE_MENU_DEFAULT_RADIUS = 280.0f;

        public static readonly 
            Single CIRCLE_MENU_SCALE_WHEN_CLOSE_VAL = 0.83f;

        public static readonly 
            Single CIRCLE_MENU_SELECTION_RADIUS_INNER = 90.0f;

        public static readonly 
            Single CIRCLE_MENU_SELECTION_RADIUS_OUTER = 280.0f;

        public static readonly 
            Single MUSIC_FIGHT_TRANSITION_FADE_IN = 2.0f;

        public static readonly 
            Single MUSIC_FIGHT_TRANSITION_FADE_OUT = 2.0f;

        
        
        public static readonly 
            Int32 NUM_OF_EQUIP_SLOTS = 3;

        public static readonly
            Int32 MAX_NUM_OF_INFO_NUMBERS = 20;

        public static readonly 
            Int32 MAX_NUM_OF_HP_BARS = 30;

        public static readonly 
            Int32 MAX_NUM_OF_WEAPON_BARS = 2;

        public static readonly
            Boolean USE_ENEMIES_RESSURECTION = true;

        public static readonly
            Boolean USE_ENEMIES_GOT_HIT_FORCE = false;

        public static readonly
            Boolean USE_REAL_RANDOM_GENERATORS = true;



        /// <summary>
        /// The reference size is 1920 by 1080, a 16:9 ratio.
        /// </summary>
        public static readonly 
            Int32 REFERENCE_SCREEN_SIZE_X = 1920;

        public static readonly 
            Int32 REFERENCE_SCREEN_SIZE_Y = 1080;

        public static readonly
            String NAME_PLAYER_1 = "internal_player_1";

        public static readonly
            String NAME_PLAYER_2 = "internal_player_2";

        public static readonly
            String PATTERN_NAME_PLAYER_1 = "PlayerCye";

        public static readonly
            String PATTERN_NAME_PLAYER_2 = "PlayerChrome";

        public static readonly
            String WEAPON_PATTERN_NAME_BUILDER = "PlayerTurretsBuilder";

        /// <summary>
        /// Holds the same text as PATTERN_NAME_PLAYER_2 but is an independent field, so changing
        /// one leaves the other as it was.
        /// </summary>
        public static readonly
            String WEAPON_PATTERN_NAME_PLAYER_CHROME = "PlayerChrome";

        public static readonly
            String PATTERN_NAME_TURRET_FREEZER = "TurretFreezer";

        #region ##### TURRETS #####

        public static readonly
            Single TURRET_ABSORBER_PROXIMITY_RADIUS = 25.0f;

        /// <summary>
        /// The random rotation timer's minimum of 1.0 sits below its maximum of 2.0, giving a range
        /// 1.0 wide.
        /// </summary>
        public static readonly 
            Single TURRET_RANDOM_ROTATION_TIMER_MIN = 1.00f;

        public static readonly 
            Single TURRET_RANDOM_ROTATION_TIMER_MAX = 2.00f;

        public static readonly 
            Single TURRET_ROTATION_REFRESH_TIME = 0.25f;        
        
        #endregion // TURRETS

        public static readonly 
            Single MOUSE_COLLIDER_OFFSET = 1.3f;

        public static readonly 
            Single WEAPON_GUN_OFFSET_Y = 2.0f;

        public static readonly
            Single NPC_LOGIC_COLLISIONS_ENLARGE = 1.1f;

        public static readonly
            Single SHOOTING_DIR_DISTANCE_MULTIPLER = 100f;

        public static readonly
            Single RUS_OFFSET_Y = 50.0f;

        public static readonly 
            Boolean USE_SAFE_DISTANCE_CIRCLE = true;
        
        public static readonly
            Single CAMERA_DYNAMIC_OFFSET_FORWARD_FLAT = -19.0f;

        /// <summary>
        /// The overall safe distance of 60 is larger than either per-axis value: 28 in X and 20 in
        /// Y.
        /// </summary>
        public static readonly 
            Single COOPERATIVE_MODE_SAFE_DISTANCE = 60.0f;

        public static readonly 
            Single COOPERATIVE_MODE_SAFE_DISTANCE_X = 28.0f;

        public static readonly 
            Single COOPERATIVE_MODE_SAFE_DISTANCE_Y = 20.0f;

        public static readonly 
            Single MOVE_TO_PARTNER_LIMIT = 40.0f;

        /// <summary>
        /// The fade starts at 10 and ends at 15, a band 5 units wide that exists only while the
        /// start stays below the end.
        /// </summary>
        public static readonly 
            Single COOPERATIVE_MODE_AHEAD_FADE_START = 10.0f;

        public static readonly 
            Single COOPERATIVE_MODE_AHEAD_FADE_END = 15.0f;

        public static readonly 
            Single MODEL_NPC_ANIM_MULTIPLER = 18.0f;

        public static readonly 
            Single MOBILE_ITEM_GHOST_HEIGHT = 1.0f;

        public static readonly 
            Single UPGRADE_SLOT_HEIGHT = 0.5f;



        public static readonly 
            Single GAME_PROGRESS_BASE_WEIGHT = 10f;

        public static readonly 
            Single RESPAWN_DISABLE_STEER_TIME = 0.9f;

        public static readonly
            Single DEBUG_MINIMAP_OPACITY = 0.25f;




        public static readonly 
            String DEFAULT_GUN_JOINT_NAME = "gun1";

        public static readonly 
            Single SHADOW_MARKER_DISSOLVE = 0.45f;

        public static readonly 
            Single SHADOW_MARKER_SIZE_PARAM = 1.5f;

        public static readonly 
            Single AI_ROTATION_SPEED = 4.0f;

        public static readonly 
            Single PLAYER_ROTATION_SPEED = 14.0f;        

        public static readonly 
            Single POWERUP_TIMEOUT_MONEY = 8f;

        public static readonly 
            Single HACKING_TIME_LIMIT = 6f;

        public static readonly
            Single SAFE_AREA_TIME_PER_TICK = 1f;

        public static readonly
            Single SAFE_AREA_DAMAGE_PER_TICK = 10f;

        public static readonly
            Single SAFE_AREA_DISABLE_DELAY = 3f;


        #region ----- Mana -----

        public static readonly 
            Single DEFAULT_MAX_MANA = 100f;

        /// <summary>
        /// Both increases are computed from DEFAULT_MAX_MANA when the class initializes: 0.5 × 100
        /// = 50 and 0.1 × 100 = 10. Static initializers run in textual order, so these fields must
        /// stay below DEFAULT_MAX_MANA; moved above it, they would read 0 and stay 0.
        /// </summary>
        public static readonly 
            Single BIG_POWERUP_MANA_INCREASE = 0.5f * DEFAULT_MAX_MANA;

        public static readonly 
            Single SMALL_POWERUP_MANA_INCREASE = 0.1f * DEFAULT_MAX_MANA;

        #endregion // Mana


        #region ----- AI config -----

        public static readonly 
            Single AI_DEST_POSITION_TOLERANCE = 0.25f;

        public static readonly
            Single AI_DEST_POSITION_RAY_OFFSET_Y = 1.0f;

        public static readonly 
            Single AI_TARGET_VALID_TIME = 5.0f;

        public static readonly 
            Single AI_TARGET_DRIFT_LENGHT = 5.0f;

        public static readonly 
            Single AI_TARGET_DRIFT_CLOSEUP_RANGE = 6.0f;

        /// <summary>
        /// In XZ, the leave range (25) is wider than the spot range (20). In Y it is narrower (1.5
        /// against 2.0).
        /// </summary>
        public static readonly 
            Single NPC_ZOMBIE_SPOT_TARGET_RANGE_XZ = 20.0f;

        public static readonly 
            Single NPC_ZOMBIE_SPOT_TARGET_RANGE_Y = 2.0f;

        public static readonly 
            Single NPC_ZOMBIE_LEAVE_TARGET_RANGE_XZ = 25.0f;

        public static readonly 
            Single NPC_ZOMBIE_LEAVE_TARGET_RANGE_Y = 1.5f;

        public static readonly 
            Single NPC_APPROACH_FRIEND_RANGE_INNER = 12.0f;

        /// <summary>
        /// Derived from the inner range declared just above: 1.2 × 12 = 14.4. The inner range must
        /// stay earlier in the file for this to hold.
        /// </summary>
        public static readonly 
            Single NPC_APPROACH_FRIEND_RANGE_OUTER = 1.2f * NPC_APPROACH_FRIEND_RANGE_INNER;

        #endregion // AI_CONFIG


        #region ----- POWER-UPS -----     

        public static readonly 
            Single POWERUP_GENERATOR_OFFSET_Y = 0.0f;

        #endregion // POWER-UPS


        #region ##### OSD #####

        /// <summary>
        /// Font paths are relative, with escaped backslash separators. The CE set spreads two font
        /// files across its five roles, while every RU role shares a single file.
        /// </summary>
        public static readonly 
            String FONT_PATH_MAIN_MENU_CE = "fonts\\Titillium-Bold.otf";

        public static readonly 
            String FONT_PATH_MESSAGES_CE = "fonts\\Titillium-Bold.otf";

        public static readonly 
            String FONT_PATH_NUMBERS_CE = "fonts\\PiekosFXBB-Basic.ttf";

        public static readonly 
            String FONT_PATH_BUTTONS_CE = "fonts\\PiekosFXBB-Basic.ttf";

        public static readonly 
            String FONT_PATH_TITLES_CE = "fonts\\PiekosFXBB-Basic.ttf";



        public static readonly 
            String FONT_PATH_MAIN_MENU_RU = "fonts\\AndikaAmArea-R.ttf";

        public static readonly 
            String FONT_PATH_MESSAGES_RU = "fonts\\AndikaAmArea-R.ttf";

        public static readonly 
            String FONT_PATH_NUMBERS_RU = "fonts\\AndikaAmArea-R.ttf";

        public static readonly 
            String FONT_PATH_BUTTONS_RU = "fonts\\AndikaAmArea-R.ttf";

        public static readonly 
            String FONT_PATH_TITLES_RU = "fonts\\AndikaAmArea-R.ttf";



        /// <summary>
        /// Repeats the main-menu CE path, but as its own field.
        /// </summary>
        public static readonly 
            String FONT_PATH_DEBUG = "fonts\\Titillium-Bold.otf";



        public static readonly 
            Single MIN_OPACITY = 0.01f;

        /// <summary>
        /// All UI draws on the engine's RenderLayers.Layer15.
        /// </summary>
        public static readonly 
            RenderLayers RENDER_LAYER_FOR_UI = RenderLayers.Layer15;

        public static readonly 
            Single OSD_TEXT_FONT_SIZE = 30.0f;

        /// <summary>
        /// The integer literals 30 and 60 convert implicitly to Single, so these fields hold 30.0
        /// and 60.0, like the float-literal sizes around them.
        /// </summary>
        public static readonly
            Single OSD_TEXT_FONT_SIZE_MSG = 30 ;

        public static readonly
            Single OSD_TEXT_FONT_SIZE_MSG_COUNTER = 60;

        public static readonly 
            Single OSD_TEXT_FONT_SIZE_LABELS = 18.0f;

        public static readonly 
            Single OSD_LABEL_PIXEL_WIDTH   = 0.25f;

        public static readonly 
            Single OSD_LABEL_HEIGHT        = 5f;

        /// <summary>
        /// The fractions 0.4 and 0.8 equal LIFE_POINTS_CRITICAL_01 and LIFE_POINTS_FATIGUED_01
        /// further down. The fields are independent, so changing one pair does not move the other.
        /// </summary>
        public static readonly 
            Single OSD_LABEL_LEVEL_LOW_FRACTION = 0.4f;

        public static readonly 
            Single OSD_LABEL_LEVEL_MEDIUM_FRACTION = 0.8f;

        public static readonly 
            Single OSD_LABEL_BONUS_DURATION = 1.5f;

        public static readonly 
            Single OSD_LABEL_BONUS_OFFSET  = 0.5f;

        public static readonly 
            Single OSD_LABEL_BONUS_ANIM_OFFSET  = 4f;

        public static readonly 
            Single OSD_SEGMENT_BAR_OPACITY_DELAY = 0.75f;

        public static readonly
            Single OSD_INFO_NUMBER_HEAL_DELAY = 0.7f;

        public static readonly
            Single OSD_INFO_NUMBER_SUMUP_TIME = 0.8f;



        public static readonly 
            Single CUTSCENES_TEXT_FONT_SIZE = 24.0f;

        /// <summary>
        /// Cutscene text positions are negative fractions. Both texts sit at −0.5 in X, and the
        /// skip text at −0.895 in Y lies further along that axis than the main text at −0.74.
        /// </summary>
        public static readonly 
            Single CUTSCENES_TEXT_POS_X = -0.50f;

        public static readonly 
            Single CUTSCENES_TEXT_POS_Y = -0.74f;

        public static readonly 
            Single CUTSCENES_SKIP_TEXT_POS_X = -0.50f;

        public static readonly 
            Single CUTSCENES_SKIP_TEXT_POS_Y = -0.895f;

        public static readonly 
            Single CUTSCENES_CHARACTER_OFFSET_Y = 500.0f;


        /// <summary>
        /// The near range of 60 lies below the far range of 90, leaving a 30-wide gap between them.
        /// </summary>
        public static readonly 
            Single OSD_LABELS_RANGE_NEAR = 60.0f;

        public static readonly 
            Single OSD_LABELS_RANGE_FAR = 90.0f;

        public static readonly 
            Vector2 OSD_LABELS_SCREEN_AREA_2D = new Vector2(0.85f, 0.75f);

        /// <summary>
        /// Each Color3 takes three components, all within 0 to 1 here.
        /// </summary>
        public static readonly 
            Color3 OSD_MINIMAP_COLOR_ZOMBIE = new Color3(0.6f, 0.0f, 0.0f);

        public static readonly 
            Color3 OSD_MINIMAP_COLOR_HUMAN = new Color3(0.00f, 0.30f, 0.00f);

        public static readonly 
            Color3 OSD_MINIMAP_COLOR_PLAYER = new Color3(0.75f, 0.75f, 0.25f);

        public static readonly 
            Color3 OSD_MINIMAP_COLOR_CURE = new Color3(0.6f, 0.46f, 0.12f);

        public static readonly 
            Color3 OSD_MINIMAP_COLOR_TREE = new Color3(0.44f, 0.3f, 0.0f);

        public static readonly 
            Single OSD_MINIMAP_PIXEL_RANGE= 130.0f;

        public static readonly 
            Single OSD_MINIMAP_ZOOM = 3.0f;

        /// <summary>
        /// The priorities are 0, 1, 2 and 4, so 3 is unused and the cure marker has the largest
        /// value.
        /// </summary>
        public static readonly 
            Int32 OSD_MINIMAP_PRIORITY_HUMAN = 0;

        public static readonly 
            Int32 OSD_MINIMAP_PRIORITY_ZOMBIE = 1;

        public static readonly 
            Int32 OSD_MINIMAP_PRIORITY_TREE = 2;

        public static readonly 
            Int32 OSD_MINIMAP_PRIORITY_CURE = 4;



        public static readonly 
            Single OSD_DAMAGE_BORDER_SMALL_FONT = 20f;

        public static readonly 
            Single OSD_DAMAGE_BORDER_MEDIUM_FONT = 100f;


        /// <summary>
        /// The fade-in length of 5 and fade-out length of 40 add up to 45, which is more than the
        /// minimum path length of 20.
        /// </summary>
        public static readonly 
            Int32 PATHFX_MAX_CAPACITY = 50;

        public static readonly 
            Single PATHFX_VELOCITY = 25.0f;

        public static readonly 
            Single PATHFX_MIN_LENGTH = 20.0f;

        public static readonly 
            Single PATHFX_FADEIN_LENGTH = 5.0f;

        public static readonly 
            Single PATHFX_FADEOUT_LENGTH = 40f;

        public static readonly 
            Single PATHFX_BEZIER_COEFFICIENT = 0.5f;



        /// <summary>
        /// UI layout files are relative paths with escaped backslashes, split across the ingame,
        /// main_menu and common folders.
        /// </summary>
        public static readonly 
            String UI_FILE_HUD_MAIN = "interface\\ingame\\hud_main.psd";
        
        public static readonly 
            String UI_FILE_HUD_CIRCLE = "interface\\ingame\\hud_circle.psd";

        public static readonly 
            String UI_FILE_HUD_MINIMAP = "interface\\ingame\\hud_minimap.psd";

        public static readonly 
            String UI_FILE_INGAME_MENU_PAUSE = "interface\\ingame\\menu_pause.psd";

        public static readonly 
            String UI_FILE_INGAME_DEBRIEFING = "interface\\ingame\\debriefing.psd";
        
        public static readonly 
            String UI_FILE_INGAME_INFO_CARD = "interface\\ingame\\information_card_popup.psd";
                
        public static readonly 
            String UI_FILE_MAIN_MENU_OVERVIEW = "interface\\main_menu\\overview.psd";

        public static readonly
            String UI_FILE_MAIN_MENU_EQUIPMENT_POPUP = "interface\\main_menu\\equipment_popup.psd";

        public static readonly 
            String UI_FILE_MAIN_MENU_LEVEL_INFO = "interface\\main_menu\\level_info.psd";

        public static readonly 
            String UI_FILE_MAIN_MENU_START = "interface\\main_menu\\start.psd";

        public static readonly 
            String UI_FILE_MAIN_MENU_CHOOSE_CONTROLLER = "interface\\main_menu\\choose_controller.psd";

        public static readonly 
            String UI_FILE_MAIN_MENU_POWER_UPGRADES = "interface\\main_menu\\cye_skills_menu.psd";

        public static readonly 
            String UI_FILE_MAIN_MENU_TURRET_UPGRADES = "interface\\main_menu\\chrome_skills_menu.psd";

        public static readonly
            String UI_FILE_MAIN_MENU_REWARD_POPUP = "interface\\main_menu\\reward_card_popup.psd";

        public static readonly
            String UI_FILE_MAIN_MENU_ENCYCLOPEDIA = "interface\\main_menu\\encyclopedia.psd";

        public static readonly
            String UI_FILE_MAIN_MENU_RUS_POPUP = "interface\\main_menu\\rus_popup.psd";

        public static readonly 
            String UI_FILE_LOADING_SCREEN = "interface\\common\\loading_screen.psd";

        public static readonly 
            String UI_FILE_OPTIONS = "interface\\main_menu\\options.psd";

        public static readonly 
            Int32 UI_LEVEL_SELECT_LEVEL_ROWS = 3;

        public static readonly 
            Int32 UI_LEVEL_SELECT_LEVEL_COLUMNS = 9;

        /// <summary>
        /// The product of the rows and columns above: 3 × 9 = 27. Both must be declared earlier;
        /// placed above them, this field would read 0 for each and initialize to 0.
        /// </summary>
        public static readonly 
            Int32 UI_LEVEL_SELECT_LEVEL_NUM = UI_LEVEL_SELECT_LEVEL_ROWS * UI_LEVEL_SELECT_LEVEL_COLUMNS;

        #region ##### Mouse pointer #####

        /// <summary>
        /// The blocked opacity of 0.2 is well below the default of 0.7.
        /// </summary>
        public static readonly 
            Single MOUSE_POINTER_OPACITY_DEFAULT = 0.7f;

        public static readonly 
            Single MOUSE_POINTER_OPACITY_BLOCKED = 0.2f;

        #endregion // Mouse pointer
        #endregion // OSD

        #region ##### GAMEPLAY #####
        
        #region ### Cocon ###
        
        public static readonly
            Single COCON_BLOW_WARNING_TIME = 59f;

        public static readonly
            Single COCON_EJECTION_OFFSET_Y = 2.8f;

        #endregion // Cocon
        #region ### Towers ###
        
        public static readonly
            Single TOWERS_PRE_FOCUS_TIMER = 0.1f;
        
        public static readonly 
            Int32 NUM_OF_TOWERS_PER_TYPE = 3;

        public static readonly 
            Int32 NUM_OF_TRAPS_PER_TYPE = 20;

        #endregion // Towers
        #region ### Kill combo ###

        /// <summary>
        /// The counter maximum and the timer maximum are both 6, but one is an Int32 and the other
        /// a Single.
        /// </summary>
        public static readonly
            Int32 KILL_FRENZY_COUNTER_MAX = 6;

        public static readonly
            Single KILL_FRENZY_TIMER_MAX = 6.0f;

        /// <summary>
        /// The minimum to use, 5000, is half the maximum of 10000.
        /// </summary>
        public static readonly
            Int32 BOOST_POINTS_MIN_TO_USE = 5000;

        public static readonly 
            Int32 BOOST_POINTS_MAX = 10000;

        #endregion // Kill combo

        #region ### Life points ###

        public static readonly
            Single HEALTH_SEGMENT_VALUE = 50.0f;

        /// <summary>
        /// Critical at 0.4 lies below fatigued at 0.8; both are fractions between 0 and 1.
        /// </summary>
        public static readonly
            Single LIFE_POINTS_CRITICAL_01 = 0.4f;

        public static readonly
            Single LIFE_POINTS_FATIGUED_01 = 0.8f;

        #endregion // Life points

        public static readonly 
            Single ROBOT_LABELS_OFFSET_Y = 0.0f;

        public static readonly 
            Single ROBOT_STATIC_TREASHOLD = 0.001f;

        public static readonly
            Single COCON_LABEL_OFFSET_Y = 7.0f;


        
        #region ### Boss 01 ###

        public static readonly 
            Single CLOSE_COMBAT_APPROACH_DISTANCE = 0.5f;

        #endregion // Boss 01


        #region ### Transport ###

        public static readonly
            Single TRANSPORT_ITEM_SPEED_MULTIPLER = 0.65f;

        #endregion // Transport


        #region ### Interactive objects ###

        /// <summary>
        /// The interaction distances are ordered 2.6 (rod range) &lt; 3.5 (hacking lock) &lt; 4.5
        /// (hacking inner) &lt; 5.5 (hacking outer).
        /// </summary>
        public static readonly 
            Single INTERACTIVE_ROD_RANGE = 2.6f;

        public static readonly
            Single INTERACTIVE_ROD_RANGE_HACKING_INNER = 4.5f;

        public static readonly
            Single INTERACTIVE_ROD_RANGE_HACKING_OUTER = 5.5f;

        public static readonly 
            Int32 INTERACTIVE_ROD_OBJ_LIMIT = 20;

        public static readonly 
            Single HACKING_LOCK_DISTANCE = 3.5f;

        #endregion // Interactive objects


        #region ### Towers interaction ###

        public static readonly 
            Single MOVE_TOWER_OFFSET_FORWARD = 1.8f;

        public static readonly
            Single MOVE_TOWER_OFFSET_UP = 2.0f;

        /// <summary>
        /// The throw offsets copy the move offsets when the class initializes, giving 1.8 forward
        /// and 2.0 up. Editing the move values therefore changes both pairs, and these lines must
        /// stay after the fields they copy.
        /// </summary>
        public static readonly 
            Single THROW_TOWER_OFFSET_FORWARD = MOVE_TOWER_OFFSET_FORWARD;

        public static readonly 
            Single THROW_TOWER_OFFSET_UP = MOVE_TOWER_OFFSET_UP;

        public static readonly 
            Single THROW_TOWER_VELOCITY_FORWARD = 0.0f;

        public static readonly 
            Single THROW_TOWER_VELOCITY_UP = 5.0f;

        public static readonly 
            Single PUT_TOWER_SAFE_DISTANCE = 2.0f;

        public static readonly 
            Single TOWER_CENTER_TO_CENTER = 4.0f;

        #endregion // Towers interaction

        #endregion // GAMEPLAY


        #region ##### DEBUG ####

        /// <summary>
        /// The minimum and maximum bound the category ids 1 to 5 listed below. A new id above 5
        /// falls outside this range unless the maximum is raised with it.
        /// </summary>
        public static readonly 
            Int32 DEBUG_LABELS_CATEGORY_MIN = 1;

        public static readonly 
            Int32 DEBUG_LABELS_CATEGORY_MAX = 5;

        public static readonly 
            Int32 DEBUG_CATEGORY_BASIC = 1;

        public static readonly 
            Int32 DEBUG_CATEGORY_WEAPONS = 2;

        public static readonly 
            Int32 DEBUG_CATEGORY_AI = 3;

        public static readonly 
            Int32 DEBUG_CATEGORY_AI_REL_SYS = 4;

        public static readonly 
            Int32 DEBUG_CATEGORY_PATHFINDER = 5;

        #endregion // DEBUG

        /// <summary>
        /// A fixed point at y −10000, with x and z at 0.
        /// </summary>
        public static readonly 
            Vector3 INACTIVE_OBJECTS_POS = new Vector3(0f, -10000f, 0f);


        #region ##### Completion challenges ########

        public static readonly 
            Int32 PROPER_CHALLENGES_CNT = 3;

        public static readonly 
            Int32 PROPER_SCORE_LEVEL_CNT = 3;

        #endregion // Completion challenges

        #region ##### AI/WEAPONS #####

        public static readonly
            Single WEAPON_CHARGE_DELAY = 0.7f;

        public static readonly
            Single POWER_UPGRADE_SLOT_MULTIPLIER = 3f;

        public static readonly
            Single THROWABLE_ITEM_FRICTION = 0.25f;

        public static readonly
            Single THROWABLE_ITEM_FORCE_MULTIPLIER = 25f;

        #endregion // AI/WEAPONS

        public static readonly 
            Single ENEMY_LIST_CENTER_TIMER = 5.0f;

        public static readonly 
            Single ENEMY_LIST_SCREEN_MARGIN_X = 25.0f;

        public static readonly 
            Single ENEMY_LIST_SCREEN_MARGIN_Y = 60.0f;

        public static readonly
            Single BORDER_MARKER_TIMER = 2f;

        /// <summary>
        /// Power upgrades are capped at 6 and turret upgrades at 10.
        /// </summary>
        public static readonly 
            Int32 POWER_UPGRADE_LIMIT = 6;

        public static readonly 
            Int32 TURRET_UPGRADE_LIMIT = 10;

        public static readonly
            Single WALLS_FRICTION = 0.3f;

        public static readonly 
            Single MAX_GAME_ROBOT_RADIUS = 8f;

        /// <summary>
        /// HUD icon offsets are built from integer literals converted to Single. The pwnage offset
        /// is the zero vector.
        /// </summary>
        public static readonly 
            Vector2 HUD_ICON_OFFSET_XP = new Vector2(40, -8);

        public static readonly 
            Vector2 HUD_ICON_OFFSET_PWNAGE = new Vector2(0, 0);

        public static readonly 
            Vector2 HUD_ICON_OFFSET_MEDICAL = new Vector2(-42, -3);

        public static readonly 
            Vector2 HUD_ICON_OFFSET_MONEY = new Vector2(-42, 0);

        #endregion // game_behavior
    }
}
