using System;
using System.IO;
using System.Reflection;

using Engine.Framework;
using Engine.Math;

using GartaLix.GameStates;
using GartaLix.ObjectSystem;
using GartaLix.ObjectSystem.GameData;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.Tests
{
    /// <summary>
    /// The game without a window, started step by step as <c>MainForm.OnShown</c> and <c>ZombiePlanetGame.OnLoad</c>
    /// start it: the tests take the steps they need.
    /// </summary>
    internal sealed class Host : ZombiePlanetGame
    {
        /// <summary>
        /// The one display mode the tests offer to the options.
        /// </summary>
        public static readonly Vector2 DisplaySize = new Vector2(1280.0f, 720.0f);

        /// <summary>
        /// OnUpdate is non-public, so UpdateState reaches it by reflection.
        /// </summary>
        private static readonly MethodInfo StateUpdate_ = typeof(GameState).GetMethod("OnUpdate", BindingFlags.Instance | BindingFlags.NonPublic);

        public Host()
        {
            // Every Host starts in the output folder, so data files resolve relative to it.
            UseOutputFolder();
        }

        /// <summary>
        /// Runs in the test output folder, where the game's data files are, with the object system's assembly among
        /// the project's referenced ones, as <c>MainForm.OnShown</c> adds it.
        /// </summary>
        public static void UseOutputFolder()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Many tests construct a Host, so the check keeps the assembly from being added more
            // than once.
            if (!Project.ReferencedAssemblies.Contains(typeof(NPCController).Assembly))
            {
                Project.ReferencedAssemblies.Add(typeof(NPCController).Assembly);
            }
        }

        /// <summary>
        /// Options and string table as <c>MainForm.OnShown</c> loads them: the options file of the user's
        /// configuration folder, or the defaults, with <see cref="DisplaySize"/> as the display's only mode.
        /// </summary>
        public void LoadOptions()
        {
            // Set before LoadOrDefault runs, so loading already sees this single mode.
            ZombiePlanetOptions.AvailableScreenSizes = new Vector2[] { DisplaySize };
            this.UseOptions(ZombiePlanetOptions.LoadOrDefault());
        }

        /// <summary>
        /// As <see cref="LoadOptions"/>, with the given options instead of those on disk.
        /// </summary>
        public void UseOptions(ZombiePlanetOptions options)
        {
            this.Options = options;
            // The language code is taken from the options before the string table loads.
            Project.LanguageCode = options.LanguageCode;
            Project.LoadStringTable();
        }

        /// <summary>
        /// Starts the session as <c>ZombiePlanetGame.OnLoad</c> does: configuration, game model and the player profile
        /// in the user's configuration folder.
        /// </summary>
        public void StartSession()
        {
            this.StartSession(DataStoragePath(false));
        }

        /// <summary>
        /// As <see cref="StartSession()"/>, with the player profile in the given file.
        /// </summary>
        public void StartSession(string profilePath)
        {
            // AppSession.Instance is used below, so AppSession must be initialized first. The
            // configuration also loads before GameModel.Initialize.
            AppSession.Initialize();

            this.LoadConfiguration();
            GameModel.Initialize(true, true);

            // The profile is set up before the Steam data, in the same order as at start-up.
            AppSession.Instance.InitPlayerProfile(profilePath);
            AppSession.Instance.InitSteamData();
        }

        /// <summary>
        /// Reads configuration.xml of the current directory as <c>ZombiePlanetGame.OnLoad</c> does.
        /// </summary>
        public GameConfigRaw LoadConfigurationFile()
        {
            this.LoadConfiguration();
            return GameModel.ConfigRaw;
        }

        /// <summary>
        /// As <see cref="LoadConfigurationFile()"/>, from the given folder.
        /// </summary>
        public GameConfigRaw LoadConfigurationFile(string directory)
        {
            Environment.CurrentDirectory = directory;
            try
            {
                return this.LoadConfigurationFile();
            }
            finally
            {
                // Resets to the base directory even if loading throws, so later tests still find
                // the data files. It resets to the base directory, not to the previous current
                // directory.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        /// <summary>
        /// Shows the game's first state, as <c>ZombiePlanetGame.OnLoad</c> does without a level on the command line.
        /// </summary>
        public void ShowIntro()
        {
            this.GameState = new IntroState();
            this.Update();
        }

        /// <summary>
        /// Updates a game state by one step of the given length, as <c>Game.Update</c> does by the steps of its clock.
        /// </summary>
        public static void UpdateState(GameState state, float time, float step)
        {
            StateUpdate_.Invoke(state, new object[] { new UpdateEventArgs(time, step) });
        }
    }

    /// <summary>
    /// Points the user's configuration folder, where options, profile and play-test logs live (XDG_CONFIG_HOME, the
    /// application data folder of Mono on Linux), at a temp folder while it lives.
    /// </summary>
    internal sealed class ConfigHome : IDisposable
    {
        /// <summary>
        /// Captured before the constructor overwrites the variable. If it was unset this is null,
        /// and setting null on dispose removes the variable again.
        /// </summary>
        private readonly string previous_ = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// "N" formats the Guid as 32 hex digits without dashes, giving a new folder each time.
        /// </summary>
        private readonly string path_ = Path.Combine(Path.GetTempPath(), "gartalix-config-" + Guid.NewGuid().ToString("N"));

        public ConfigHome()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", this.path_);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", this.previous_);
            // The folder exists only if something was written into it.
            if (Directory.Exists(this.path_))
            {
                Directory.Delete(this.path_, true);
            }
        }
    }
}
