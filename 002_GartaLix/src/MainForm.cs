using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Engine.Audio;
using Engine.FileSystem;
using Engine.Framework;
using Engine.Graphics;
using Engine.Input;
using Engine.Math;
using Engine.Imaging;
using Microsoft.Win32;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.Utils;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;

namespace GartaLix
{
    /// <summary>
    /// Main game window. The Idle event is registered in the OnActivated method, because the game never runs in the 
    /// background.
    /// </summary>
    public class MainForm : Form
    {
        #region Variables

        /// <summary>
        /// Steam initialized
        /// </summary>
        private bool steamInitialized_ = false;
        /// <summary>
        /// Game
        /// </summary>
        private ZombiePlanetGame game_;

        /// <summary>
        /// Windowed bounds
        /// </summary>
        private Rectangle windowedBounds_;
        /// <summary>
        /// Fullscreen
        /// </summary>
        private bool fullscreen_;

        /// <summary>
        /// Holds the device-notification handle together with the form; a zero handle means nothing
        /// is registered.
        /// </summary>
        private HandleRef hDevNotify_;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Constructs a <see cref="MainForm"/> instance.
        /// </summary>
        public MainForm()
        {
            // Use the standard aqua-grey color.
            this.BackColor = SystemColors.AppWorkspace;

            // There is no need for background erasing. See the documentation for the Control() constructor
            //   for a description of these settings.
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            // With Opaque and AllPaintingInWmPaint the background is never erased, so the game has
            // to draw the whole client area.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // The title and the game icon are the same as any other game.
            this.Text = Program.Name;
            // Loaded from an embedded resource named Program.ShortName + ".ico", scoped to this
            // type's namespace.
            this.Icon = new Icon(this.GetType(), Program.ShortName + ".ico");

            // Cache bounds
            this.windowedBounds_ = this.Bounds;

            // Use "size" to set the size of the window and disable "Fullscreen" mode from starting up.
            if (CommandLine.Contains("size"))
            {
                // "size" takes precedence over "windowed" and fullscreen; the client area is set
                // exactly, with no 16:9 fitting.
                this.Location = new Point(8, 8);
                this.ClientSize = CommandLine.GetValue<Size>("size");
            }
            // Fit the window to the screen in "windowed" mode.
            else if (CommandLine.Contains("windowed"))
            {
                this.FitToScreen();
            }
            // Enable "Fullscreen" by default if not in "windowed" mode.
            else
            {
                // The setter calls FitToScreen with fullscreen_ already true, giving a borderless
                // window over the screen. Windowed bounds were cached above, so leaving fullscreen
                // returns to them.
                this.Fullscreen = true;
            }

            // This static event holds a reference to the form until OnFormClosed removes the
            // handler.
            SystemEvents.DisplaySettingsChanged += this.HandleDisplaySettingsChanged;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Form"/> and its child controls and optionally releases 
        /// the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <b>true</b> to release managed resources and unmanaged resources; otherwise, <b>false</b> to release only 
        /// unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // OnFormClosed normally runs first and clears game_, so in that case this block
                // does nothing.
                if (this.game_ != null)
                {
                    ZombiePlanetOptions options = (ZombiePlanetOptions)this.game_.Options;

                    // Unsubscribed so the options no longer reference the form.
                    options.PropertyChanged -= this.HandleGameOptionsPropertyChanged;
                    this.game_.Dispose();
                    this.game_ = null;

                    // The display mode and gamma are changed only in fullscreen, so they are
                    // restored only then.
                    if (this.fullscreen_)
                    {
                        if (!options.IsDefaultGammaCorrection)
                        {
                            Win32.SetDefaultGammaRamp();
                        }

                        if (!options.IsDefaultScreenSize)
                        {
                            Win32.SetDefaultDisplayMode();
                        }
                    }
                }

                // Shutdown Steam API on application end
                if (steamInitialized_)
                {
                    SteamApiNet.SteamApi.Shutdown();
                    // Cleared so OnFormClosed and Dispose never shut Steam down twice.
                    steamInitialized_ = false;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region MainForm methods

        public ZombiePlanetGame Game
        {
            get { return this.game_; }
        }

        public bool Fullscreen
        {
            get { return this.fullscreen_; }
            set
            {
                // Set before FitToScreen, which branches on this field.
                this.fullscreen_ = value;

                if (this.fullscreen_)
                {
                    this.FitToScreen();
                }
                else
                {
                    this.Bounds = this.windowedBounds_;
                }
            }
        }

        /// <summary>
        /// Fits the form to the screen if in Fullscreen mode, or to the working area in "windowed" mode.
        /// </summary>
        public void FitToScreen()
        {
            if (this.fullscreen_)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.FormBorderStyle = FormBorderStyle.None;

                Rectangle bounds = Screen.GetBounds(this);
                this.Bounds = bounds;
            }
            else
            {
                // Change the start position so the window is located in a consistent secondary location on the primary display.
                this.StartPosition = FormStartPosition.Manual;
                this.FormBorderStyle = FormBorderStyle.Sizable;

                // Set the bounds to something smaller than the working area.
                Rectangle bounds = SystemInformation.WorkingArea;

                // 8 px off each side: a 1920x1040 working area becomes 1904x1024 at (8, 8).
                bounds.Inflate(-8, -8);

                this.Bounds = bounds;

                // Calculate the client size based on 16:9, while ensuring small resolutions are broken properly.
                Size clientSize = this.ClientSize;

                // Integer math, multiplying before dividing. A 1888x985 client gives 985*16/9 =
                // 1751, so the width becomes 1751; after evening, the size is 1750x984.
                if (clientSize.Width > clientSize.Height * 16 / 9)
                {
                    clientSize.Width = clientSize.Height * 16 / 9;
                }
                else
                {
                    clientSize.Height = clientSize.Width * 9 / 16;
                }

                // Ensure it's even (fixing rounding/truncation issues).
                clientSize.Width = clientSize.Width & ~1;
                clientSize.Height = clientSize.Height & ~1;

                // Setting ClientSize resizes the window around it; the top-left corner stays where
                // it is.
                this.ClientSize = clientSize;
            }
        }

        #endregion

        #region Form methods

        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // If pressing ctrl and alt and a key other than ctrl or alt, then attempt to handle as a debug key
            if (e.Control && e.Alt && e.KeyCode != Keys.ControlKey && e.KeyCode != Keys.Menu && this.game_ != null)
            {
                // Ctrl+Alt+Backspace turns debug keys on; other Ctrl+Alt keys go to
                // Debug.HandleDebugKeys by key name, and only while debug keys are allowed.
                if (e.KeyCode == Keys.Back)
                {
                    Project.AllowDebugKeys = true;
                    e.Handled = true;
                }
                else if (Project.AllowDebugKeys && Debug.HandleDebugKeys(e.KeyCode.ToString()))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Raises the KeyPress event.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (this.game_ != null)
            {
                // Raise game input character event
                CharacterInputEventArgs charArgs = new CharacterInputEventArgs(e.KeyChar);
                // Every typed character goes to the game; Handled stops further processing by the
                // form.
                this.game_.RaiseCharacterInputEvent(charArgs);

                // Report if character was processed
                if (charArgs.Handled)
                {
                    e.Handled = true;
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Retrieve window handle for registering input devices
            IntPtr hDevNotify = Win32.RegisterInputDeviceNotification(this.Handle);

            // Could be null if RegisterInputDeviceNotifications failed
            if (hDevNotify != IntPtr.Zero)
            {
                this.hDevNotify_ = new HandleRef(this, hDevNotify);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            // Reset window handle for deregistering input devices
            if (this.hDevNotify_.Handle != IntPtr.Zero)
            {
                // Unregistered only if registration succeeded; the reset keeps a second destroy
                // from unregistering twice.
                Win32.UnregisterInputDeviceNotification(this.hDevNotify_.Handle);
                this.hDevNotify_ = new HandleRef(null, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Raises the Activated event.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // OnDeactivate restores the default display mode and gamma, so they are applied again
            // on every activation.
            if (this.fullscreen_ && this.game_ != null)
            {
                ZombiePlanetOptions options = (ZombiePlanetOptions)this.game_.Options;

                // Change full screen display mode
                if (!options.IsDefaultScreenSize)
                {
                    Vector2 screenSize = options.ScreenSize;
                    Win32.SetDisplayMode(new Size(screenSize.X.Round(), options.ScreenSize.Y.Round()));
                }

                // Change Gamma ramp
                if (!options.IsDefaultGammaCorrection)
                {
                    Win32.SetGammaRamp(options.GammaCorrection);
                }
            }

            if (this.game_ != null)
            {
                this.game_.Resume();
            }

            // The game updates only while the form is active; OnDeactivate removes this handler.
            Program.Idle += this.HandleProgramIdle;
        }

        /// <summary>
        /// Raises the Deactivate event.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

            // Detached first, so no update runs once the game is suspended.
            Program.Idle -= this.HandleProgramIdle;

            if (this.game_ != null)
            {
                this.game_.Suspend();
            }

            // Minimize when deactivated in full screen display mode
            if (this.fullscreen_)
            {
                // In fullscreen the form is minimized before the display mode and gamma are
                // restored.
                this.WindowState = FormWindowState.Minimized;
            }

            if (this.fullscreen_ && this.game_ != null)
            {
                ZombiePlanetOptions options = (ZombiePlanetOptions)this.game_.Options;

                // Restore original Gamma Ramp
                if (!options.IsDefaultGammaCorrection)
                {
                    Win32.SetDefaultGammaRamp();
                }

                // Restore original display mode
                if (!options.IsDefaultScreenSize)
                {
                    Win32.SetDefaultDisplayMode();
                }
            }
        }

        /// <summary>
        /// Raises the Shown event.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Initialize the Steam API
            if (GlobalConfig.ENABLE_STEAM_API)
            {
                // Steam is initialized before the language is read from it and before stats are
                // reset.
                this.steamInitialized_ = SteamApiNet.SteamApi.Init();
            }

            Project.ReferencedAssemblies.Add(typeof(NPCController).Assembly);

            // Initialize the file system
            DpkFileSystem fileSystem = null;

            if (File.Exists(Program.ArchiveFileName))
            {
                fileSystem = new DpkFileSystem("dpk", Program.ArchiveFileName, FileAccess.Read);
                fileSystem.MakeDefault();
                // An archive means retail mode: debug keys and debug logs are switched off.
                Project.RetailMode = true;
                Project.AllowDebugKeys = false;
                Project.DisplayDebugLogs = false;
            }

            // Use steam language code as initial value for project language code
            if (SteamApiNet.SteamApi.SteamApps != null)
            {
                // Only an initial value; it is replaced by the options value below, and then by
                // "lang" if given.
                Project.LanguageCode = SteamApiNet.SteamApi.SteamApps.CurrentGameLanguageCode;
            }

            // Enumerate available screen resolutions
            Size[] availableDisplayModes = Win32.GetDisplayModes();
            Vector2[] displayResolutions = new Vector2[availableDisplayModes.Length];
            for (int i = 0; i < availableDisplayModes.Length; i++)
            {
                displayResolutions[i] = new Vector2(availableDisplayModes[i].Width, availableDisplayModes[i].Height);
            }
            // Set avaible screen sizes
            ZombiePlanetOptions.AvailableScreenSizes = displayResolutions;

            // Load options
            ZombiePlanetOptions options = ZombiePlanetOptions.LoadOrDefault();

            // From here on, ScreenSize and GammaCorrection changes reach the display through
            // HandleGameOptionsPropertyChanged.
            options.PropertyChanged += this.HandleGameOptionsPropertyChanged;

            // Use the language code from the options, or the one specified on the command line.
            Project.LanguageCode = options.LanguageCode;

            if (CommandLine.Contains("lang"))
            {
                Project.LanguageCode = CommandLine.GetValue<string>("lang");
            }

            // Initialize now (instead of in Game.Initialize()) to guarantee that the string table is accessible by the time we
            // are building the UI and registering input events.
            Project.LoadStringTable();

            if (this.fullscreen_)
            {
                // Change Full Screen Mode
                if (!options.IsDefaultScreenSize)
                {
                    Vector2 screenSize = options.ScreenSize;
                    Win32.SetDisplayMode(new Size(screenSize.X.Round(), options.ScreenSize.Y.Round()));
                }

                // Change Gamma Ramp
                if (!options.IsDefaultGammaCorrection)
                {
                    Win32.SetGammaRamp(options.GammaCorrection);
                }
            }

            // create a new ZombiePlanetGame object
            this.game_ = new ZombiePlanetGame();

            // Pauses the application if enabled
            if (GlobalConfig.DEBUG_PAUSE_ON_START_APP)
            {
                MessageBox.Show("Application paused", "Debug");
            }

            // Disable console output
            if (CommandLine.Contains("noout") || CommandLine.Contains("noconsole"))
            {
                // "noconsole" implies both "noout" and "noerror".
                Console.SetOut(TextWriter.Null);
            }

            // Disable console error message output
            if (CommandLine.Contains("noerror") || CommandLine.Contains("noconsole"))
            {
                Console.SetError(TextWriter.Null);
            }

            if (CommandLine.Contains("nomodelcache"))
            {
                AssetLoader.ModelCacheEnabled = false;
                Console.WriteLine("ModelCacheEnabled = false");
            }

            // Reset user profile and settings
            if (CommandLine.Contains("reset"))
            {
                Console.WriteLine("Resetting user data");

                // The options were already loaded above, so this run keeps using them; only the
                // saved data is deleted.
                ZombiePlanetOptions.Delete();
                ZombiePlanetGame.DeletePlayerProfile();

                if (SteamApiNet.SteamApi.SteamUserStats != null)
                {
                    // achievementsToo is true, so the stats reset includes achievements.
                    SteamApiNet.SteamApi.SteamUserStats.ResetAllStats(true);
                }
            }

            // Assign file system to game
            this.game_.Archive = fileSystem;

            // Assign game to be loaded options
            this.game_.Options = options;

            // Initialize the game input handler
            this.game_.InputHandler = new InputHandler(this.Handle, this.Handle);

            // Initialize the OpenGL graphics device
            this.game_.Renderer = new GLRenderer(this.Handle, PixelFormat.R8G8B8A8_UNORM, DepthStencilFormat.D32_FLOAT, (int)options.AntialiasingMode, 
                GLExtensions.CreateContext | GLExtensions.EncodeSRGB);

            // Initialize ALSoundSystem unless disabled on the command line
            if (!CommandLine.Contains("noaudio"))
            {
                // If creation throws ApplicationException, the game runs without a SoundSystem
                // being assigned here.
                try
                {
                    if (CommandLine.Contains("openalsoft"))
                    {
                        // Load custom library for OpenAL Soft
                        ALSoundSystem.LoadLibrary("wrap_oal.dll");
                    }
                    // Create OpenAL sound system, instead of the NullSoundSystem
                    this.game_.SoundSystem = new ALSoundSystem();
                }
                catch (ApplicationException)
                {
                }
            }

            // Notify the game now that everything has initialized.
            game_.RaiseLoadEvent();
        }

        /// <summary>
        /// Raises the FormClosed event.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // Same cleanup as Dispose; clearing game_ and steamInitialized_ here makes Dispose
            // skip it.
            if (this.game_ != null)
            {
                ZombiePlanetOptions options = (ZombiePlanetOptions)this.game_.Options;

                options.PropertyChanged -= this.HandleGameOptionsPropertyChanged;
                this.game_.Dispose();
                this.game_ = null;

                if (this.fullscreen_)
                {
                    // Restore original Gamma Ramp
                    if (!options.IsDefaultGammaCorrection)
                    {
                        Win32.SetDefaultGammaRamp();
                    }

                    // Restore original display mode
                    if (!options.IsDefaultScreenSize)
                    {
                        Win32.SetDefaultDisplayMode();
                    }
                }
            }

            // Shutdown Steam API on application end
            if (steamInitialized_)
            {
                SteamApiNet.SteamApi.Shutdown();
                steamInitialized_ = false;
            }

            // Detached so the static SystemEvents no longer references the form.
            SystemEvents.DisplaySettingsChanged -= this.HandleDisplaySettingsChanged;
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.game_ != null)
            {
                this.game_.Paint();
            }
        }

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // While minimized the bounds are not the real window, so nothing is cached and the
            // game is not reshaped.
            if (this.WindowState != FormWindowState.Minimized)
            {
                if (!this.fullscreen_)
                {
                    // Only windowed bounds are cached, so leaving fullscreen returns to the last
                    // windowed size.
                    this.windowedBounds_ = this.Bounds;
                }

                if (this.game_ != null)
                {
                    this.game_.Reshape();
                }
            }
        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool changeDisplay;
            bool handled = Win32.HandleWndProc(ref m, this.fullscreen_, out changeDisplay);

            // Reset the input handler, otherwise the keyboard/mouse may no longer work.
            if (changeDisplay && this.game_ != null)
            {
                // Set to null first, then replaced by a handler bound to the current window
                // handle.
                this.game_.InputHandler = null;
                this.game_.InputHandler = new InputHandler(this.Handle, this.Handle);
            }

            // Process as normal when not handled
            if (!handled)
            {
                // Messages that Win32.HandleWndProc handles never reach the base form.
                base.WndProc(ref m);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler registered by OnActivated to process Windows messages when no other messages are pending.
        /// </summary>
        private void HandleProgramIdle(object sender, EventArgs e)
        {
            if (this.game_ != null)
            {
                this.game_.Update();

                // Close form when game is finished
                if (this.game_.IsFinished)
                {
                    // Closing runs OnFormClosed, which disposes the game.
                    this.Close();
                }
            }

            // Invalidated on every idle pass, so OnPaint draws a frame each time.
            this.Invalidate();

            // Yields to other ready threads without adding a fixed delay.
            Thread.Sleep(0);
        }

        private void HandleDisplaySettingsChanged(object sender, EventArgs e)
        {
            // Only fullscreen refits; a windowed form keeps its size.
            if (this.fullscreen_)
            {
                this.FitToScreen();
            }
        }

        private void HandleGameOptionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // In windowed mode, option changes never touch the display.
            if (this.fullscreen_)
            {
                ZombiePlanetOptions options = (ZombiePlanetOptions)sender;

                if (e.PropertyName == "ScreenSize")
                {
                    if (options.IsDefaultScreenSize)
                    {
                        // Restore original display mode
                        Win32.SetDefaultDisplayMode();
                    }
                    else
                    {
                        // Change display mode
                        Vector2 screenSize = options.ScreenSize;
                        Win32.SetDisplayMode(new Size(screenSize.X.Round(), options.ScreenSize.Y.Round()));
                    }
                }
                else if (e.PropertyName == "GammaCorrection")
                {
                    // Applied even when the value is the default, unlike the activation and
                    // startup paths.
                    Win32.SetGammaRamp(options.GammaCorrection);
                }
            }
        }

        #endregion
    }
}
