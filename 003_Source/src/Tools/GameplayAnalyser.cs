/*
 * Replays recorded gameplay session logs over the current game world as heat-map layers and marker
 * icons, with a text HUD and keyboard controls. OnStart gathers the session files (an optional
 * custom file first, then matching XML files from subdirectories of the data directory), creates
 * six GameplayStatsMap layers and a pool of hidden icon objects, then loads the selected file.
 * ReloadData loads the log, binds icons to logged game-object actions and sets texture quality,
 * which ends in UpdateDisplay. UpdateDisplay redraws every layer up to the current time threshold
 * and shows the icons whose timestamp falls within it. The tuning and visibility setters call back
 * into UpdateDisplay, which does nothing until a log is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;
using Engine;
using Engine.Framework;
using Engine.Graphics;
using Engine.Imaging;
using Engine.FileSystem;
using Engine.Input;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;
using Engine.Math;
using Engine.Generics;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Colliders;
using ColorScheme = GartaLix.ObjectSystem.Tools.GameplayStatsMap.ColorScheme;

namespace GartaLix.ObjectSystem.Tools
{
    /// <summary>
    /// A game-world component that needs the world's game objects, input and HUD rendering layer to
    /// build and drive its layers and icons.
    /// </summary>
    [GameWorldComponent]
    public class GameplayAnalyser : Component
    {
        /// <summary>
        /// Nothing is set up here; the font is built in OnLoad and files, layers and icons in
        /// OnStart.
        /// </summary>
        public GameplayAnalyser()
        {
        }

        /// <summary>
        /// Builds the HUD font once at size 20, with a one-unit black outline drawn around the
        /// white text that RenderHud types.
        /// </summary>
        protected override void OnLoad(LoadEventArgs e)
        {
            base.OnLoad(e);

            // Load font
            font_ = new RenderableFont(GlobalConfig.FONT_PATH_DEBUG, 20);
            font_.SubpixelAccuracy = true;
            font_.CoordSystem = FontCoordSystem.OpenGL;
            font_.OutlineBlurRadius = 1.0f;
            font_.OutlineColor = Color3.Black;
            font_.OutlineOpacity = 1.0f;
            font_.OutlineWidth = 1.0f;
            font_.FontEffects = FontEffects.Outline;
        }

        /// <summary>
        /// Order matters: the file list must exist before the layers are initialised, because the
        /// initial visibility of the movement layer depends on its count, and ReloadData must run
        /// last because it needs both the layers and the icon pool.
        /// </summary>
        protected override void OnStart(StartEventArgs e)
        {
            base.OnStart(e);

            // Custom data file
            if (string.IsNullOrEmpty(CustomDataFile) == false)
            {
                // Added before the directory scan, so the custom file takes index 0 and is the one
                // loaded first, since selectedSessionIndex_ starts at 0.
                SessionFile customFile = new SessionFile();
                customFile.Name = "Custom data file";
                customFile.FullFileName = CustomDataFile;
                customFile.DirName = Directory.GetParent(CustomDataFile).Name;
                sessionFiles_.Add(customFile);
            }

            // Load list of session data files
            FindSessionsFiles(sessionFiles_, DataDirectory, GameWorld.Name);

            // Init layers (heat-maps)
            statsMapPlayersMovement_ = InitGameplayStatsMap(GameWorld, "GameplayAnalyser_GridRenderer_PlayersMovement");
            // Each map receives its position in statMapsAll_ as its third constructor argument, so
            // this creation order fixes the indices 0 to 5.
            statsMapPlayerCpu1_ = InitGameplayStatsMap(GameWorld, "GameplayAnalyser_GridRenderer_Cpu1");
            statsMapPlayerCpu2_ = InitGameplayStatsMap(GameWorld, "GameplayAnalyser_GridRenderer_Cpu2");
            statsMapPlayerHuman1_ = InitGameplayStatsMap(GameWorld, "GameplayAnalyser_GridRenderer_Human1");
            statsMapPlayerHuman2_ = InitGameplayStatsMap(GameWorld, "GameplayAnalyser_GridRenderer_Human2");
            statsMapEnemiesDies_ = InitGameplayStatsMap(GameWorld, "GameplayAnalyser_GridRenderer_EnemiesDies");
            
            // Set color schemes
            statsMapPlayersMovement_.ColorSchemeProp = ColorScheme.PlayersMovement;
            statsMapPlayerCpu1_.ColorSchemeProp = ColorScheme.CpuPlayer1;
            statsMapPlayerCpu2_.ColorSchemeProp = ColorScheme.CpuPlayer2;
            statsMapPlayerHuman1_.ColorSchemeProp = ColorScheme.HumanPlayer1;
            statsMapPlayerHuman2_.ColorSchemeProp = ColorScheme.HumanPlayer2;
            statsMapEnemiesDies_.ColorSchemeProp = ColorScheme.EnemiesDies;
            
            // In-game icons
            InitIconsPool();
            
            // Set layers visibility
            VisibleLayerPlayersMovement = (sessionFiles_.Count > 0);
            // Together with the line above, only the general movement layer starts visible, and
            // only if at least one session file was found; each of these setters calls
            // UpdateDisplay, which returns at once because no log is loaded yet.
            VisibleLayerPlayerCpu1 = false;
            VisibleLayerPlayerCpu2 = false;
            VisibleLayerPlayerHuman1 = false;
            VisibleLayerPlayerHuman2 = false;
            VisibleLayerEnemiesDies = false;

            // Applied directly here because UpdateDisplay skipped its own UpdateVisibility call
            // while loggerData_ was still null.
            UpdateVisibility();
            
            // Reload modifiable data
            ReloadData();
        }
        
        /// <summary>
        /// Moves forward without wrapping: with 3 files and index 2, the index stays 2 and the same
        /// file is reloaded anyway.
        /// </summary>
        private void LoadNextFile()
        {
            if (sessionFiles_.Count == 0) return;

            selectedSessionIndex_++;
            if (selectedSessionIndex_ > sessionFiles_.Count - 1) selectedSessionIndex_ = sessionFiles_.Count - 1;

            ReloadData();
        }

        /// <summary>
        /// Moves back and stops at 0 without wrapping; at index 0 the first file is reloaded again.
        /// </summary>
        private void LoadPrevFile()
        {
            if (sessionFiles_.Count == 0) return;

            selectedSessionIndex_--;
            if (selectedSessionIndex_ < 0) selectedSessionIndex_ = 0;

            ReloadData();
        }

        /// <summary>
        /// Returns null only for an empty list; otherwise the index is in range, because
        /// sessionFiles_ only grows in OnStart and the index only changes through the clamped
        /// Next/Prev methods.
        /// </summary>
        private SessionFile GetCurrentSession()
        {
            if (sessionFiles_.Count == 0) return null;

            SessionFile session = sessionFiles_[selectedSessionIndex_];
            return session;
        }

        /// <summary>
        /// Switching files replaces the whole log, rebinds the icon pool and redraws every layer
        /// through UpdateQuality.
        /// </summary>
        private void ReloadData()
        {
            // Get current session
            SessionFile session = GetCurrentSession();
            if (session == null) return;

            // Load data
            string dataFileName = session.FullFileName;
            // Overwrites the previous log; if this ends up null, BindIconsToActions and
            // UpdateDisplay both return early and the icons stay hidden.
            loggerData_ = GameplaySessionLogger.LoadData(dataFileName);
            
            // Bind icons to logs
            BindIconsToActions();

            // Update textures (in case when GameWorld changed)
            UpdateQuality();
        }

        /// <summary>
        /// Registers every map in statMapsAll_ so that UpdateQuality can reach all of them in one
        /// loop.
        /// </summary>
        private GameplayStatsMap InitGameplayStatsMap(GameWorld gameWorld, string gameObjectName)
        {
            GameplayStatsMap statsMap = new GameplayStatsMap(gameWorld, gameObjectName, statMapsAll_.Count);
            statMapsAll_.Add(statsMap);
            return statsMap;
        }

        /// <summary>
        /// Creates one world object holding a single unlit, fog-free mesh renderer, scaled by 4 on
        /// every axis and added hidden, so that pooled icons stay invisible until UpdateIcons shows
        /// them.
        /// </summary>
        private static MeshRenderer InitIcon(GameWorld gameWorld, string gameObjectName)
        {
            MeshRenderer icon = new MeshRenderer();
            icon.AffectedByFog = false;
            icon.Lighting = false;

            // Construct game object
            GameObject gameObject = new GameObject(gameObjectName, new Component[] { icon });
            gameObject.LocalScale = new Vector3(4f, 4f, 4f);
            gameWorld.GameObjects.Add(gameObject);

            // Initial visibility
            icon.Visible = false;

            return icon;
        }

        /// <summary>
        /// Creates ICONS_POOL_COUNT marker objects once at start; each begins with the player
        /// marker model, which BindIconsToActions later replaces per logged object.
        /// </summary>
        private void InitIconsPool()
        {
            for (int iconIndex = 0; iconIndex < ICONS_POOL_COUNT; iconIndex++)
            {
                MeshRenderer icon = InitIcon(GameWorld, "GameplayAnalyser_icon_" + iconIndex);
                icon.ModelPath = "models\\misc\\marker_player\\marker_player.dae";
                iconsPool_.Add(icon);
            }
        }

        /// <summary>
        /// Hides every pooled icon so that icons bound to a previous file do not stay on screen
        /// after a reload.
        /// </summary>
        private void HideAllIcons()
        {
            foreach (MeshRenderer icon in iconsPool_)
            {
                icon.Visible = false;
            }
        }

        /// <summary>
        /// Hands out pooled icons, in log order, to each logged game-object action and places them
        /// on the floor; if the log is missing, no floor collider exists or the pool is too small,
        /// every icon stays hidden.
        /// </summary>
        private void BindIconsToActions()
        {
            HideAllIcons();
            if (loggerData_ == null) return;
            
            GameObject floors = GameWorld.GameObjects.FindByComponentType<FloorCollider>();
            if (floors == null) return;
            
            // This counts all logged actions, not only game-object ones, so a log of 5001 actions
            // binds no icons at all, even if fewer than 5000 of them are game objects.
            if (loggerData_.LoggedActions.Count > ICONS_POOL_COUNT)
            {
                Console.WriteLine("WARNING: BindIcons() - icons limit exceeded.");
                return;
            }

            // Extract game objects from session data
            List<GameplaySessionLogger.GSActionGameObject> loggedObjects = new List<GameplaySessionLogger.GSActionGameObject>();
            // Only GSActionGameObject entries get icons; other action types keep whatever
            // SymbolRenderer they already have, and UpdateIcons skips those with none.
            foreach (GameplaySessionLogger.GSActionBase loggedAction in loggerData_.LoggedActions)
            {
                if (loggedAction is GameplaySessionLogger.GSActionGameObject)
                {
                    GameplaySessionLogger.GSActionGameObject loggedObject = loggedAction as GameplaySessionLogger.GSActionGameObject;
                    loggedObjects.Add(loggedObject);
                }
            }

            // Bind game objects data to icons
            int iconIndex = 0;
            foreach (GameplaySessionLogger.GSActionGameObject loggedObj in loggedObjects)
            {
                // The index cannot run past the pool, because the number of game-object actions is
                // at most the number of all actions, which passed the pool-size check above.
                loggedObj.SymbolRenderer = iconsPool_[iconIndex];
                
                Vector3 iconPosition = loggedObj.Position;
                // The recorded height is replaced by the first floor object's height plus 5, so
                // every marker sits on one plane above the floor; X and Z come from the log.
                iconPosition.Y = floors.Position.Y + 5f;
                loggedObj.SymbolRenderer.GameObject.Position = iconPosition;
                
                loggedObj.SymbolRenderer.ModelPath = loggedObj.GetSymbolModelPath();
                iconIndex++;
            }
        }

        private void UpdateQuality()
        {
            // Maps quality 0..1 linearly onto a texel multiplier of 0.5..10; the default 0.25
            // gives 0.5 + 9.5 × 0.25 = 2.875.
            float texelMultipler = 0.5f + 9.5f * texturesQuality_;
            foreach (GameplayStatsMap statsMap in statMapsAll_)
            {
                statsMap.TexelMultipler = texelMultipler;
            }
            UpdateDisplay();
        }

        /// <summary>
        /// Turns the 0..1 threshold into log time: with a last timestamp of 199 and a threshold of
        /// 0.5, the result is 0.5 × 200 = 100. At 1.0 it is 200, above the last timestamp, so every
        /// action is included. Needs a loaded log; both callers check loggerData_ first.
        /// </summary>
        private float GetTimeThresholdAbsolute()
        {
            return timeThreshold_ * (loggerData_.GetLastTimeStamp() + 1);
        }

        /// <summary>
        /// Redraws every layer from scratch with the current threshold and brush settings, even
        /// hidden ones, so a layer is already up to date when it is toggled on.
        /// </summary>
        private void UpdateDisplay()
        {
            if (loggerData_ == null) return;

            float timeThresholdAbsolute = GetTimeThresholdAbsolute();
            // Maps strength 0..1 onto 0.01..0.31; the default 0.6 gives 0.01 + 0.3 × 0.6 = 0.19.
            float brushStrengthEffective = 0.01f + 0.3f * BrushStrength;

            // Visibility flags are pushed to the maps here, because the visibility setters only
            // change fields and then call this method.
            UpdateVisibility();

            statsMapPlayersMovement_.RenderPlayersMovement(loggerData_, timeThresholdAbsolute, brushRadius_, brushStrengthEffective, interpolationSteps_);
            // The last two arguments pick player 1 or 2, and true for the Cpu maps or false for
            // the Human maps, so the four maps split the same log by player and by control type.
            statsMapPlayerCpu1_.RenderPlayerPos(loggerData_, timeThresholdAbsolute, brushRadius_, brushStrengthEffective, interpolationSteps_, 1, true);
            statsMapPlayerCpu2_.RenderPlayerPos(loggerData_, timeThresholdAbsolute, brushRadius_, brushStrengthEffective, interpolationSteps_, 2, true);
            statsMapPlayerHuman1_.RenderPlayerPos(loggerData_, timeThresholdAbsolute, brushRadius_, brushStrengthEffective, interpolationSteps_, 1, false);
            statsMapPlayerHuman2_.RenderPlayerPos(loggerData_, timeThresholdAbsolute, brushRadius_, brushStrengthEffective, interpolationSteps_, 2, false);
            // The enemy-deaths layer is drawn without interpolation steps, unlike the movement
            // layers.
            statsMapEnemiesDies_.RenderEnemiesDies(loggerData_, timeThresholdAbsolute, brushRadius_, brushStrengthEffective);

            // Icons are refreshed last, with the same absolute threshold as the layers, so markers
            // and heat-maps always show the same moment.
            UpdateIcons(timeThresholdAbsolute);
        }
        
        /// <summary>
        /// Maps that are still null are skipped, so this can run before OnStart has created all
        /// six.
        /// </summary>
        private void UpdateVisibility()
        {
            if (statsMapPlayersMovement_ != null) statsMapPlayersMovement_.Visible = visibleLayerPlayersMovement_;
            if (statsMapPlayerCpu1_ != null) statsMapPlayerCpu1_.Visible = visibleLayerPlayerCpu1_;
            if (statsMapPlayerCpu2_ != null) statsMapPlayerCpu2_.Visible = visibleLayerPlayerCpu2_;
            if (statsMapPlayerHuman1_ != null) statsMapPlayerHuman1_.Visible = visibleLayerPlayerHuman1_;
            if (statsMapPlayerHuman2_ != null) statsMapPlayerHuman2_.Visible = visibleLayerPlayerHuman2_;
            if (statsMapEnemiesDies_ != null) statsMapEnemiesDies_.Visible = visibleLayerEnemiesDies_;
        }

        /// <summary>
        /// Inclusive test: an action stamped exactly at the threshold is shown. Actions without a
        /// bound renderer are skipped.
        /// </summary>
        private void UpdateIcons(float timeThresholdAbsolute)
        {
            foreach (GameplaySessionLogger.GSActionBase loggedAction in loggerData_.LoggedActions)
            {
                if (loggedAction.SymbolRenderer == null) continue;
                loggedAction.SymbolRenderer.Visible = false;
                if (loggedAction.TimeStamp <= timeThresholdAbsolute) loggedAction.SymbolRenderer.Visible = true;
            }
        }

        /// <summary>
        /// Held keys change values in proportion to the frame time step, while KeyAction keys fire
        /// once each time their Update returns true; every property change redraws through its
        /// setter.
        /// </summary>
        protected override void OnUpdate(UpdateEventArgs e)
        {
            base.OnUpdate(e);

            // Adjust time threshold
            if ( InputHandler.IsKeyDown(KeyCode.LeftArrow) ) TimeThreshold -= 0.1f * e.TimeStep;
            else if ( InputHandler.IsKeyDown(KeyCode.RightArrow) ) TimeThreshold += 0.1f * e.TimeStep;

            // Actions
            if ( keyActionPrevFile_.Update() ) LoadPrevFile();
            if ( keyActionNextFile_.Update() ) LoadNextFile();
            
            if ( keyActionTimeZero_.Update() ) TimeThreshold = 0f;
            if ( keyActionTimeFull_.Update() ) TimeThreshold = 1f;

            // The property clamps to 1..10, so presses past either end change nothing and cause no
            // redraw.
            if ( keyActionInterStepsInc_.Update() ) InterpolationSteps += 1;
            if ( keyActionInterStepsDec_.Update() ) InterpolationSteps -= 1;

            // Strength and radius change at 0.5 per time unit while held, and their setters clamp
            // them to their ranges.
            if ( InputHandler.IsKeyDown(KeyCode.RightBracket) ) BrushStrength += 0.5f * e.TimeStep;
            if ( InputHandler.IsKeyDown(KeyCode.LeftBracket) ) BrushStrength -= 0.5f * e.TimeStep;
            if ( InputHandler.IsKeyDown(KeyCode.Equal) ) BrushRadius += 0.5f * e.TimeStep;
            if ( InputHandler.IsKeyDown(KeyCode.Minus) ) BrushRadius -= 0.5f * e.TimeStep;

            // The HUD flags are plain fields with no redraw, because RenderHud reads them every
            // frame.
            if (toggleHudMain_.Update()) visibleHudMain_ = !visibleHudMain_;
            if (toggleHudKeys_.Update()) visibleHudKeys_ = !visibleHudKeys_;

            // Layer toggles go through the properties, so each press triggers a full
            // UpdateDisplay.
            if (togglePlayersMovement_.Update()) VisibleLayerPlayersMovement = !VisibleLayerPlayersMovement;
            if (togglePlayerCpu1_.Update()) VisibleLayerPlayerCpu1 = !VisibleLayerPlayerCpu1;
            if (togglePlayerCpu2_.Update()) VisibleLayerPlayerCpu2 = !VisibleLayerPlayerCpu2;
            if (togglePlayerHuman1_.Update()) VisibleLayerPlayerHuman1 = !VisibleLayerPlayerHuman1;
            if (togglePlayerHuman2_.Update()) VisibleLayerPlayerHuman2 = !VisibleLayerPlayerHuman2;
            if (toggleEnemiesDies_.Update()) VisibleLayerEnemiesDies = !VisibleLayerEnemiesDies;
        }
        
        /// <summary>
        /// Scans only the immediate subdirectories of baseDir, neither baseDir itself nor anything
        /// deeper, and takes the top-level XML files in each. A file is kept when its name contains
        /// the logger prefix followed by the level name anywhere, so a level named "Lvl1" also
        /// matches files for "Lvl10".
        /// </summary>
        private static void FindSessionsFiles(List<SessionFile> sessionFiles, string baseDir, string levelName)
        {
            if (Directory.Exists(baseDir) == false) return;
            if (string.IsNullOrEmpty(levelName)) return;

            try
            {
                string[] playtestDirs = Directory.GetDirectories(baseDir);
                foreach (string playtestDir in playtestDirs)
                {
                    string[] dataFiles = Directory.GetFiles(playtestDir, "*.xml", SearchOption.TopDirectoryOnly);
                    foreach (string dataFile in dataFiles)
                    {
                        // Filter out files that has different prefix than given on is
                        int sepIndex = dataFile.LastIndexOf(Path.DirectorySeparatorChar);
                        // Paths without a directory separator are skipped, because the name test
                        // below needs the bare file name.
                        if (sepIndex == -1) continue;
                        string fileName = dataFile.Substring(sepIndex + 1);
                        sepIndex = fileName.LastIndexOf(GameplaySessionLogger.LEVEL_SESSION_FILE_PREFIX + levelName);
                        if (sepIndex == -1) continue;

                        DateTime fileCreateTime = File.GetCreationTime(dataFile);
                        SessionFile sessionFile = new SessionFile();
                        sessionFile.Name = fileName;
                        sessionFile.DirName = Directory.GetParent(dataFile).Name;
                        sessionFile.FullFileName = dataFile;

                        sessionFiles.Add(sessionFile);
                    }
                }

            }
            catch(Exception e)
            {
                // Any exception ends the whole scan; files added before it stay in the list, and
                // only the message is printed to the console.
                Console.WriteLine(e.Message);
            }
        }
        
        /// <summary>
        /// HUD text is drawn only on the Hud render layer; every other layer passes through to the
        /// base class.
        /// </summary>
        protected override void OnRenderLayer(RenderEventArgs e)
        {
            base.OnRenderLayer(e);

            if (e.Layer == RenderLayers.Hud)
            {
                RenderHud(e.Renderer);
            }
        }

        /// <summary>
        /// Nothing is drawn until both a session and its log exist. Positions are in
        /// reference-screen units with a 50-unit margin: the main block sits top-left, the key help
        /// bottom-left and the time bottom-right.
        /// </summary>
        private void RenderHud(Renderer renderer)
        {
            SessionFile sessionFile = GetCurrentSession();
            if (sessionFile == null) return;

            if (loggerData_ == null) return;

            int spaceX = 50;
            int spaceY = 50;

            // Top-left part
            if (visibleHudMain_)
            {
                // Built from the loaded log every frame, so it changes as soon as another file is
                // selected.
                string statusDesc = "";
                statusDesc += "Data file: " + sessionFile.Name + "\n";
                statusDesc += "Directory: " + sessionFile.DirName + "\n";
                statusDesc += "\n";
                statusDesc += "Play mode:                  " + loggerData_.GetPlayModeDescription() + "\n";
                statusDesc += "Session duration:           " + Helpers.TimeToString(loggerData_.GetLastTimeStamp()) + "\n";
                statusDesc += "End status:                 " + loggerData_.GetLevelStatusDescription() + "\n";
                statusDesc += "Deads (player 1):           " + loggerData_.QuickReport.CountDeadPlayer1.ToString() + "\n";
                statusDesc += "Deads (player 2):           " + loggerData_.QuickReport.CountDeadPlayer2.ToString() + "\n";
                statusDesc += "Number of 'capture' events: " + loggerData_.QuickReport.CountDefStructCaptured.ToString() + "\n";
                statusDesc += "Number of 'lose' events:    " + loggerData_.QuickReport.CountDefStructLost.ToString() + "\n";

                // Only visible while F1 has the main HUD toggled on.
                font_.Type(statusDesc, spaceX, spaceY, TextAlignment.TopLeft, Color4.White);
            }

            // Bottoml-left part
            if (visibleHudKeys_)
            {
                string keysDesc = "";
                keysDesc += "Keys:\n";
                keysDesc += "F1 - Toggle hud (main)\n";
                keysDesc += "F2 - Toggle hud (keys)\n";
                keysDesc += "Up/down arrows - Switch data file\n";
                keysDesc += "Left/right arrows - Time progress\n";
                keysDesc += "Home - Set time to 0%\n";
                keysDesc += "End - Set time to 100%\n";
                // Current values are shown beside each key: the radius with one decimal place, and
                // the interpolation steps as an integer.
                keysDesc += "-= - Brush size (current:" + brushRadius_.ToString("0.0") + ")\n";
                keysDesc += ",. - Num. of interpolation steps (current:" + InterpolationSteps.ToString() + ")\n";
                // Shown as a truncated percentage of the raw 0..1 value, not the effective
                // strength: 0.6 appears as 60%.
                keysDesc += "[] - Brush strength (current:" + ((int)(brushStrength_ * 100.0)).ToString() + "%)\n";
                keysDesc += "1-9 - Toggle layers visibility:\n";
                // The digit order here matches the toggle key fields: 1 general, 2 human 1, 3 cpu
                // 1, 4 human 2, 5 cpu 2, 6 enemy deaths.
                keysDesc += "1 [" + (visibleLayerPlayersMovement_ ? "X" : " ") + "] - Players movement (general)\n";
                keysDesc += "2 [" + (visibleLayerPlayerHuman1_ ? "X" : " ") + "] - Player 1 movement (human)\n";
                keysDesc += "3 [" + (visibleLayerPlayerCpu1_ ? "X" : " ") + "] - Player 1 movement (cpu)\n";
                keysDesc += "4 [" + (visibleLayerPlayerHuman2_ ? "X" : " ") + "] - Player 2 movement (human)\n";
                keysDesc += "5 [" + (visibleLayerPlayerCpu2_ ? "X" : " ") + "] - Player 2 movement (cpu)\n";
                keysDesc += "6 [" + (visibleLayerEnemiesDies_ ? "X" : " ") + "] - Enemy dies\n";

                font_.Type(keysDesc, spaceX, GlobalConfig.REFERENCE_SCREEN_SIZE_Y - spaceY, TextAlignment.LowerLeft, Color4.White);
            }

            // Bottom-right part
            string timeDesc = "";
            // The time line ignores the F1 and F2 toggles and is shown whenever a log is loaded; a
            // threshold of 0.5 prints as 50%.
            timeDesc += "Time: " + Helpers.TimeToString( GetTimeThresholdAbsolute() );
            timeDesc += " (" + Functions.Round(100 * timeThreshold_).ToString() + "%)";

            font_.Type(timeDesc, GlobalConfig.REFERENCE_SCREEN_SIZE_X - spaceX, GlobalConfig.REFERENCE_SCREEN_SIZE_Y - spaceY, TextAlignment.LowerRight, Color4.White);
        }

        /// <summary>
        /// Data directory path.
        /// </summary>
        [Category("Input")]
        [DisplayName("Data directory")]
        public string DataDirectory
        {
            // Read only in OnStart, so changing it afterwards does not rescan the files.
            get { return dataDirectory_; }
            set { dataDirectory_ = value; }
        }

        /// <summary>
        /// Custom data file path.
        /// </summary>
        [Category("Input")]
        [DisplayName("Custom data file")]
        [Engine.FileSystem.XmlPath]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string CustomDataFile
        {
            // An empty value means no custom file is added; like DataDirectory, it is read only in
            // OnStart.
            get { return customDataFile_; }
            set { customDataFile_ = value; }
        }

        /// <summary>
        /// Time threshold [0;1];
        /// </summary>
        [Category("Options")]
        [DisplayName("Time threshold")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0.0f, 1.0f)]
        public float TimeThreshold
        {
            get { return timeThreshold_; }
            set
            {
                // Out-of-range input is clamped, so 1.3 becomes 1.0, and the layers are redrawn
                // only when the stored value actually changes.
                float newVal = Functions.Clamp(value, 0f, 1f);
                bool changed = (timeThreshold_ != newVal);
                timeThreshold_ = newVal;
                if (changed) UpdateDisplay();
            }
        }

        /// <summary>
        /// Number of texels multiplier [0;1];
        /// </summary>
        [Category("Options (advanced)")]
        [DisplayName("Textures quality")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0.0f, 1.0f)]
        public float TexturesQuality
        {
            get { return texturesQuality_; }
            set
            {
                // Unlike the other setters, this one calls UpdateQuality even when the value is
                // unchanged, which updates every map and redraws.
                texturesQuality_ = Functions.Clamp(value, 0f, 1f);
                UpdateQuality();
            }
        }

        /// <summary>
        /// Brush radius [0.5;3].
        /// </summary>
        [Category("Options (advanced)")]
        [DisplayName("Brush radius")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0.5f, 3.0f)]
        public float BrushRadius
        {
            get { return brushRadius_; }
            set
            {
                // Clamped to 0.5..3.0; the default 1.25 is passed unchanged as the brush radius to
                // every render call.
                float newVal = Functions.Clamp(value, 0.5f, 3.0f);
                bool changed = (brushRadius_ != newVal);
                brushRadius_ = newVal;
                if (changed) UpdateDisplay();
            }
        }

        /// <summary>
        /// Brush strength in percentage [0;1];
        /// </summary>
        [Category("Options (advanced)")]
        [DisplayName("Brush strength")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0.0f, 1.0f)]
        public float BrushStrength
        {
            get { return brushStrength_; }
            set
            {
                // The raw 0..1 value is stored here; UpdateDisplay derives the effective
                // 0.01..0.31 strength from it.
                float newVal = Functions.Clamp(value, 0.0f, 1.0f);
                bool changed = (brushStrength_ != newVal);
                brushStrength_ = newVal;
                if (changed) UpdateDisplay();
            }
        }

        [Category("Options (advanced)")]
        [DisplayName("Interpolation steps")]
        [ValueRange(1, 10)]
        public int InterpolationSteps
        {
            get { return interpolationSteps_; }
            set
            {
                // Integer clamp to 1..10, so pressing "." at 10 keeps 10 and triggers no redraw.
                int newVal = Functions.Clamp(value, 1, 10);
                bool changed = (interpolationSteps_ != newVal);
                interpolationSteps_ = newVal;
                if (changed) UpdateDisplay();
            }
        }

        [Category("Options")]
        [DisplayName("Show players movement")]
        [Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool VisibleLayerPlayersMovement
        {
            // The visibility setters always redraw, even when the value is unchanged; with no log
            // loaded they do nothing.
            get { return visibleLayerPlayersMovement_; }
            set {
                visibleLayerPlayersMovement_ = value;
                UpdateDisplay();
            }
        }

        [Category("Options")]
        [DisplayName("Show player cpu 1")]
        [Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool VisibleLayerPlayerCpu1
        {
            get { return visibleLayerPlayerCpu1_; }
            set { 
                visibleLayerPlayerCpu1_ = value;
                UpdateDisplay();
            }
        }

        [Category("Options")]
        [DisplayName("Show player cpu 2")]
        [Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool VisibleLayerPlayerCpu2
        {
            get { return visibleLayerPlayerCpu2_; }
            set { 
                visibleLayerPlayerCpu2_ = value;
                UpdateDisplay();
            }
        }

        [Category("Options")]
        [DisplayName("Show player human 1")]
        [Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool VisibleLayerPlayerHuman1
        {
            get { return visibleLayerPlayerHuman1_; }
            set {
                visibleLayerPlayerHuman1_ = value;
                UpdateDisplay();
            }
        }

        [Category("Options")]
        [DisplayName("Show player human 2")]
        [Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool VisibleLayerPlayerHuman2
        {
            get { return visibleLayerPlayerHuman2_; }
            set {
                visibleLayerPlayerHuman2_ = value;
                UpdateDisplay();
            }
        }

        [Category("Options")]
        [DisplayName("Show enemies dies")]
        [Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool VisibleLayerEnemiesDies
        {
            get { return visibleLayerEnemiesDies_; }
            set { 
                visibleLayerEnemiesDies_ = value;
                UpdateDisplay();
            }
        }

        /// <summary>
        /// Fixes the size of the icon pool; logs with more actions than this get no icons at all.
        /// </summary>
        private int ICONS_POOL_COUNT = 5000;
        
        private List<SessionFile> sessionFiles_ = new List<SessionFile>();
        /// <summary>
        /// Relative default path; FindSessionsFiles returns without files if it does not exist.
        /// </summary>
        private string dataDirectory_ = "playtests\\playtests_03.13";
        private List<GameplayStatsMap> statMapsAll_ = new List<GameplayStatsMap>();
        private List<MeshRenderer> iconsPool_ = new List<MeshRenderer>();
        /// <summary>
        /// Starts at 1.0 so the whole session is shown.
        /// </summary>
        private float timeThreshold_ = 1.0f;
        private bool visibleHudMain_ = true;
        private bool visibleHudKeys_ = true;
        /// <summary>
        /// These defaults are overridden in OnStart, where only the movement layer may start
        /// visible.
        /// </summary>
        private bool visibleLayerPlayersMovement_ = true;
        private bool visibleLayerPlayerCpu1_ = true;
        private bool visibleLayerPlayerCpu2_ = true;
        private bool visibleLayerPlayerHuman1_ = true;
        private bool visibleLayerPlayerHuman2_ = true;
        private bool visibleLayerEnemiesDies_ = true;
        /// <summary>
        /// Defaults feed UpdateQuality and UpdateDisplay: 2.875 texels, radius 1.25, effective
        /// strength 0.19 and 5 steps.
        /// </summary>
        private float texturesQuality_ = 0.25f;
        private float brushRadius_ = 1.25f;
        private float brushStrength_ = 0.6f;
        private int interpolationSteps_ = 5;

        /// <summary>
        /// Rendering utils
        /// </summary>
        private RenderableFont font_;

        /// <summary>
        /// Index of currently selected session file.
        /// </summary>
        private int selectedSessionIndex_ = 0;
        /// <summary>
        /// Stays null until a session file has been loaded; the display and HUD methods check it
        /// before use.
        /// </summary>
        private GameplaySessionLogger loggerData_;

        private GameplayStatsMap statsMapPlayersMovement_;
        private GameplayStatsMap statsMapPlayerCpu1_;
        private GameplayStatsMap statsMapPlayerCpu2_;
        private GameplayStatsMap statsMapPlayerHuman1_;
        private GameplayStatsMap statsMapPlayerHuman2_;
        private GameplayStatsMap statsMapEnemiesDies_;

        /// <summary>
        /// Actions.
        /// </summary>
        KeyAction keyActionPrevFile_ = new KeyAction(KeyCode.UpArrow);
        KeyAction keyActionNextFile_ = new KeyAction(KeyCode.DownArrow);
        KeyAction keyActionTimeZero_ = new KeyAction(KeyCode.Home);
        KeyAction keyActionTimeFull_ = new KeyAction(KeyCode.End);
        KeyAction keyActionInterStepsInc_ = new KeyAction(KeyCode.Period);  // "."
        KeyAction keyActionInterStepsDec_ = new KeyAction(KeyCode.Comma);   // ","
        KeyAction toggleHudMain_ = new KeyAction(KeyCode.F1);
        KeyAction toggleHudKeys_ = new KeyAction(KeyCode.F2);
        /// <summary>
        /// The digit keys follow the HUD listing, not the order of these fields: 1 general, 2 human
        /// 1, 3 cpu 1, 4 human 2, 5 cpu 2, 6 enemy deaths.
        /// </summary>
        KeyAction togglePlayersMovement_ = new KeyAction(KeyCode.Digit1);
        KeyAction togglePlayerCpu1_ = new KeyAction(KeyCode.Digit3);
        KeyAction togglePlayerCpu2_ = new KeyAction(KeyCode.Digit5);
        KeyAction togglePlayerHuman1_ = new KeyAction(KeyCode.Digit2);
        KeyAction togglePlayerHuman2_ = new KeyAction(KeyCode.Digit4);
        KeyAction toggleEnemiesDies_ = new KeyAction(KeyCode.Digit6);

        /// <summary>
        /// An empty string skips the custom-file step in OnStart.
        /// </summary>
        private string customDataFile_ = "";
    }
}
