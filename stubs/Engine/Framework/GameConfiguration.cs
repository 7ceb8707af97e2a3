// Stand-in for the absent engine: the base of the game configuration.
using System;
using System.Collections.Generic;
using System.IO;

namespace Engine.Framework
{
    /// <summary>
    /// The game configuration, read from the configuration data file (root element: the derived type's name).
    /// </summary>
    [SerializableType]
    public class GameConfiguration
    {
        private string defaultLanguageCode_ = "en";
        private List<string> languageCodes_ = new List<string>();

        /// <summary>
        /// Gets or sets the language the project is written in.
        /// </summary>
        public string DefaultLanguageCode
        {
            get { return this.defaultLanguageCode_; }
            set { this.defaultLanguageCode_ = value; }
        }

        /// <summary>
        /// Gets the languages a string table is shipped for.
        /// </summary>
        public List<string> LanguageCodes
        {
            get { return this.languageCodes_; }
        }

        /// <summary>
        /// Reads a configuration data file and raises its load event.
        /// </summary>
        internal static GameConfiguration Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The game configuration file is missing.", Path.GetFullPath(path));
            }

            GameConfiguration configuration;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                configuration = (GameConfiguration)new Serializer(typeof(GameConfiguration)).Deserialize(stream);
            }

            configuration.OnLoad(EventArgs.Empty);
            return configuration;
        }

        protected virtual void OnLoad(EventArgs e)
        {
        }
    }
}
