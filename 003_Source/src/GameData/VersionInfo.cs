/*
 * Holds a three-part version number (major, minor, tiny) as integer properties, marked as a type
 * the engine can serialize.
 */
using System;

using Engine.Graphics;
using Engine.Framework;
using Engine;


namespace GartaLix.ObjectSystem.GameData
{
    [SerializableType]
    public class VersionInfo
    {
		//================================================================================
		//################################################################################
        #region Serializable members
        //----------------------------------------
        int major_;
        /// <summary>
        /// The setters do no checks, so any int is stored, including a negative one.
        /// </summary>
        public int Major
        {
            get{ return this.major_; }
            set { this.major_ = value; }
        }
		//----------------------------------------
        int minor_;
        public int Minor
        {
            get { return this.minor_; }
            set { this.minor_ = value; }
        }
		//----------------------------------------
        int tiny_;
        public int Tiny
        {
            get { return this.tiny_; }
            set { this.tiny_ = value; }
        }
        #endregion
		//================================================================================
		public VersionInfo() { }
        /// <summary>
        /// Stores the three parts as given; the parameterless constructor instead leaves all three
        /// at zero.
        /// </summary>
        public VersionInfo(int major, int minor, int tiny)
        {
            this.major_ = major;
            this.minor_ = minor;
            this.tiny_ = tiny;
        }
    }
}
