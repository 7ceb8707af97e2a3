using System;
using System.ComponentModel;
using System.IO;
using Engine.Framework;
using Engine.Math;
using SteamApiNet;

namespace GartaLix
{
    /// <summary>
    /// Game Options
    /// </summary>
    public class ZombiePlanetOptions : GameOptions
    {
        #region Variables

        /// <summary>
        /// List of available screen sizes
        /// </summary>
        private static Vector2[] availableScreenSizes_;

        /// <summary>
        /// Language code
        /// </summary>
        private string languageCode_;
        /// <summary>
        /// Antialiasing mode
        /// </summary>
        private AntialiasingMode antialiasingMode_;
        /// <summary>
        /// Gamma correction
        /// </summary>
        private float gammaCorrection_ = 1.0f;
        /// <summary>
        /// Screen size
        /// </summary>
        private Vector2 screenSize_ = Vector2.Zero;
        /// <summary>
        /// Shadows enabled
        /// </summary>
        private bool shadowsEnabled_ = true;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Constructs a <see cref="ZombiePlanetOptions"/> instance.
        /// </summary>
        public ZombiePlanetOptions()
        {
            // Use the project language code by default
            this.languageCode_ = Project.LanguageCode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static ZombiePlanetOptions Instance
        {
            get
            {
                // Returns null before the game exists. The cast below also yields null if the
                // game's options are of another type.
                if (Game.Instance == null)
                {
                    return null;
                }

                return Game.Instance.Options as ZombiePlanetOptions;
            }
        }

        /// <summary>
        /// Gets the name of the local game options folder.
        /// </summary>
        public static string LocalDirectory
        {
            get
            {
                // The result is the ApplicationData folder with CompanyName, then Name, appended.
                // For example: ApplicationData\CompanyName\Name.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
                    Program.CompanyName), Program.Name);
            }
        }

        /// <summary>
        /// Gets the path of the local options file.
        /// </summary>
        public static string LocalPath
        {
            get { return Path.Combine(LocalDirectory, FileName); }
        }

        /// <summary>
        /// Available screen sizes
        /// </summary>
        public static Vector2[] AvailableScreenSizes
        {
            get { return availableScreenSizes_; }
            set { availableScreenSizes_ = value; }
        }

        /// <summary>
        /// Gets or sets the language code (example: "en-US").
        /// </summary>
        [Category("Localization")]
        [DisplayName("Language")]
        public string LanguageCode
        {
            get { return this.languageCode_; }
            set
            {
                this.languageCode_ = value;
                // The event name string must match the property name exactly, or bound listeners
                // will not update.
                RaisePropertyChangedEvent("LanguageCode");
            }
        }

        /// <summary>
        /// Gets whether the current gamma ramp is the default one.
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        public bool IsDefaultGammaCorrection
        {
            // Exact comparison against 1.0, the field's initial value, so any nonzero change away
            // from it counts as custom.
            get { return this.gammaCorrection_ == 1.0f; }
        }

        /// <summary>
        /// Gets or sets the gamma ramp.
        /// </summary>
        [Category("Graphics")]
        public float GammaCorrection
        {
            get { return this.gammaCorrection_; }
            set
            {
                // Negative values clamp to zero, so -0.5 is stored as 0.
                this.gammaCorrection_ = Math.Max(value, 0);
                RaisePropertyChangedEvent("GammaCorrection");
            }
        }

        /// <summary>
        /// Gets whether the current screen size is default or custom
        /// </summary>
        [Browsable(false)]
        [NonSerializable]
        public bool IsDefaultScreenSize
        {
            // Vector2.Zero marks "no custom resolution chosen". It is the field's initial value,
            // not a real size.
            get { return this.screenSize_ == Vector2.Zero; }
        }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        [Category("Graphics")]
        public Vector2 ScreenSize
        {
            get { return this.screenSize_; }
            set 
            {
                this.screenSize_ = value;
                RaisePropertyChangedEvent("ScreenSize");
            }
        }

        /// <summary>
        /// Gets or sets the antialiasing mode.
        /// </summary>
        [Category("Graphics")]
        public AntialiasingMode AntialiasingMode
        {
            get { return this.antialiasingMode_; }
            set
            {
                this.antialiasingMode_ = value;
                RaisePropertyChangedEvent("AntialiasingMode");
            }
        }

        /// <summary>
        /// Gets or sets whether shadows are enabled.
        /// </summary>
        [Category("Graphics")]
        public bool ShadowsEnabled
        {
            get { return this.shadowsEnabled_; }
            set
            {
                this.shadowsEnabled_ = value;
                RaisePropertyChangedEvent("ShadowsEnabled");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads <see cref="ZombiePlanetOptions"/>, or uses the default values if the file can't be found or isn't valid.
        /// </summary>
        /// <returns>The loaded or default <see cref="ZombiePlanetOptions"/>.</returns>
        public static ZombiePlanetOptions LoadOrDefault()
        {
            // Local settings load first. The cloud copy then overrides only the gain and language
            // values, so everything else (graphics, screen size) stays per machine.
            ZombiePlanetOptions options = GameOptions.LoadOrDefault<ZombiePlanetOptions>("file://" + LocalPath, false);

            // Load options from steam cloud over local data
            if (SteamApi.SteamRemoteStorage != null && SteamApi.SteamRemoteStorage.FileExists(FileName))
            {
                try
                {
                    using (SteamRemoteStorageFileStream rs = SteamRemoteStorageFileStream.OpenRead(FileName))
                    {
                        // The cloud copy is loaded into a separate instance so that only the
                        // chosen fields are copied onto the local options.
                        ZombiePlanetOptions zpo = GameOptions.Load<ZombiePlanetOptions>(rs, false);

                        // This option has influence to all languages at once
                        options.SoundGain = zpo.SoundGain;
                        options.SpeechGain = zpo.SpeechGain;
                        options.MusicGain = zpo.MusicGain;

                        // This option has influence to all platforms at once
                        options.LanguageCode = zpo.LanguageCode;
                    }
                }
                catch (SystemException ex)
                {
                    // Only SystemException is caught here. On failure the local values stay in
                    // effect and loading continues.
                    Console.WriteLine("WARNING: Loading options from steam cloud failed. " + ex.ToString());
                }
            }

            // Raised once, after both sources are applied, so listeners see the final values. This
            // also happens when the cloud read failed.
            options.RaiseLoadEvent();
            return options;
        }

        /// <summary>
        /// Saves <see cref="ZombiePlanetOptions"/> to the background location
        /// </summary>
        public override void Save()
        {
            // Save in local file
            try
            {
                // Creating the folder first lets the first save work on a new machine. The call
                // does nothing if the folder already exists.
                Directory.CreateDirectory(LocalDirectory);
                Save("file://" + LocalPath);

                // Store options in steam cloud if cloud storage is available
                int totalBytes, availableBytes;
                // The cloud write happens only when the quota query succeeds and reports a nonzero
                // total. Because it shares the try block, a failed local save also skips the cloud
                // write.
                if (SteamApi.SteamRemoteStorage != null && SteamApi.SteamRemoteStorage.GetQuota(out totalBytes, out availableBytes) && totalBytes > 0)
                {
                    using (SteamRemoteStorageFileStream rs = SteamRemoteStorageFileStream.Create(FileName))
                    {
                        Save(rs);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("WARNING: Save options failed: " + ex.Message);
                Console.WriteLine("WARNING: Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Deletes any local and cloud options.
        /// </summary>
        public static void Delete()
        {
            if (SteamApi.SteamRemoteStorage != null)
            {
                SteamApi.SteamRemoteStorage.FileDelete(FileName);
            }

            // Failing to delete the local file is silently ignored. The cloud delete above runs
            // first, whether or not a local file exists.
            try
            {
                if (File.Exists(LocalPath))
                {
                    File.Delete(LocalPath);
                }
            }
            catch (SystemException)
            {
            }
        }

        #endregion
    }
}
