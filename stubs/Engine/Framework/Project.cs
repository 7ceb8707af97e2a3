// Stand-in for the absent engine: the project settings (language, modes, assemblies, string table).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Engine.Framework
{
    /// <summary>
    /// Project-wide settings: the language, the retail and debug switches, the assemblies the serializer resolves
    /// type names in, the configuration and the string table of the current language.
    /// </summary>
    public static class Project
    {
        private const string DefaultLanguageCode = "en";

        private static readonly List<Assembly> referencedAssemblies_ = new List<Assembly>();
        private static string languageCode_ = DefaultLanguageCode;
        private static StringTable stringTable_ = new StringTable();

        static Project()
        {
            DisplayDebugLogs = true;
        }

        /// <summary>
        /// Gets or sets the language code of the string table (example: "en", "ru").
        /// </summary>
        public static string LanguageCode
        {
            get { return languageCode_; }
            set { languageCode_ = string.IsNullOrEmpty(value) ? DefaultLanguageCode : value; }
        }

        public static bool RetailMode { get; set; }

        public static bool AllowDebugKeys { get; set; }

        public static bool DisplayDebugLogs { get; set; }

        /// <summary>
        /// Gets the assemblies, besides the engine's and mscorlib, the serializer resolves type names in.
        /// </summary>
        public static List<Assembly> ReferencedAssemblies
        {
            get { return referencedAssemblies_; }
        }

        /// <summary>
        /// Gets the game configuration, reading the configuration data file if the game has not read it yet.
        /// </summary>
        public static GameConfiguration Configuration
        {
            get
            {
                if (Game.Configuration == null)
                {
                    Game.Configuration = GameConfiguration.Load(Game.ConfigurationFileName);
                }

                return Game.Configuration;
            }
        }

        /// <summary>
        /// Gets the string table of the current language.
        /// </summary>
        public static StringTable StringTable
        {
            get { return stringTable_; }
        }

        /// <summary>
        /// Loads the string table of <see cref="LanguageCode"/>; an absent file gives an empty table.
        /// </summary>
        public static void LoadStringTable()
        {
            string path = AppendLanguageCodeSuffix(StringTable.DefaultFileName, LanguageCode);

            try
            {
                stringTable_ = StringTable.Load(path);
            }
            catch (Exception ex)
            {
                Console.WriteLine("WARNING: Loading the string table " + path + " failed. " + ex.Message);
                stringTable_ = new StringTable();
            }
        }

        /// <summary>
        /// Inserts a language code before a file name's extension: ("strings.xml", "ru") gives "strings.ru.xml".
        /// </summary>
        public static string AppendLanguageCodeSuffix(string fileName, string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                return fileName;
            }

            string extension = Path.GetExtension(fileName);
            string withoutExtension = fileName.Substring(0, fileName.Length - extension.Length);

            return withoutExtension + "." + languageCode + extension;
        }
    }
}
