// Stand-in for the absent engine: the game options, persisted as XML.
using System;
using System.ComponentModel;
using System.IO;
using Engine.Graphics;

namespace Engine.Framework
{
    /// <summary>
    /// The base of the game's options: gains and display synchronization, saved to and loaded from an XML file with
    /// the <see cref="Serializer"/>.
    /// </summary>
    public class GameOptions : INotifyPropertyChanged
    {
        private const string FileUriScheme = "file://";

        private float soundGain_ = 1.0f;
        private float speechGain_ = 1.0f;
        private float musicGain_ = 1.0f;
        private DisplaySynchronization displaySynchronization_ = DisplaySynchronization.On;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the name of the options file.
        /// </summary>
        public static string FileName
        {
            get { return "options.xml"; }
        }

        public float SoundGain
        {
            get { return this.soundGain_; }
            set
            {
                this.soundGain_ = value;
                this.RaisePropertyChangedEvent("SoundGain");
            }
        }

        public float SpeechGain
        {
            get { return this.speechGain_; }
            set
            {
                this.speechGain_ = value;
                this.RaisePropertyChangedEvent("SpeechGain");
            }
        }

        public float MusicGain
        {
            get { return this.musicGain_; }
            set
            {
                this.musicGain_ = value;
                this.RaisePropertyChangedEvent("MusicGain");
            }
        }

        public DisplaySynchronization DisplaySynchronization
        {
            get { return this.displaySynchronization_; }
            set
            {
                this.displaySynchronization_ = value;
                this.RaisePropertyChangedEvent("DisplaySynchronization");
            }
        }

        /// <summary>
        /// Loads options from <paramref name="uri"/> ("file://" followed by a path, or a path), or gives the defaults
        /// when the file is missing or cannot be read.
        /// </summary>
        public static T LoadOrDefault<T>(string uri, bool raiseLoadEvent) where T : GameOptions, new()
        {
            T options = null;
            string path = ToPath(uri);

            if (File.Exists(path))
            {
                try
                {
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        options = Load<T>(stream, false);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("WARNING: Loading options from " + path + " failed, using defaults. " + ex.Message);
                    options = null;
                }
            }

            if (options == null)
            {
                options = new T();
            }

            if (raiseLoadEvent)
            {
                options.RaiseLoadEvent();
            }

            return options;
        }

        /// <summary>
        /// Reads options from a stream.
        /// </summary>
        public static T Load<T>(Stream stream, bool raiseLoadEvent) where T : GameOptions, new()
        {
            T options = (T)new Serializer(typeof(T)).Deserialize(stream);

            if (raiseLoadEvent)
            {
                options.RaiseLoadEvent();
            }

            return options;
        }

        /// <summary>
        /// Saves the options to the options file in the current directory.
        /// </summary>
        public virtual void Save()
        {
            this.Save(FileUriScheme + FileName);
        }

        /// <summary>
        /// Saves the options to <paramref name="uri"/> ("file://" followed by a path, or a path).
        /// </summary>
        public void Save(string uri)
        {
            string path = ToPath(uri);
            string tempPath = path + ".tmp";

            using (FileStream stream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
            {
                this.Save(stream);
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            File.Move(tempPath, path);
        }

        /// <summary>
        /// Writes the options to a stream.
        /// </summary>
        public void Save(Stream stream)
        {
            new Serializer(this.GetType()).Serialize(stream, this);
        }

        /// <summary>
        /// Tells the options they are loaded.
        /// </summary>
        public void RaiseLoadEvent()
        {
            this.OnLoad(EventArgs.Empty);
        }

        protected virtual void OnLoad(EventArgs e)
        {
        }

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private static string ToPath(string uri)
        {
            if (uri.StartsWith(FileUriScheme, StringComparison.OrdinalIgnoreCase))
            {
                return uri.Substring(FileUriScheme.Length);
            }

            return uri;
        }
    }
}

namespace Engine.Graphics
{
    /// <summary>
    /// Whether presenting a frame waits for the display's vertical blank.
    /// </summary>
    public enum DisplaySynchronization
    {
        Off,
        On
    }
}
