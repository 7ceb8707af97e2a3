/*
 * Holds editable RGB colours for build markers, weapon range and target markers, the two player
 * markers and reactor ownership. Each property has a category and a display name for a property
 * grid. Each colour is a field with a default value, exposed through a get/set property with no
 * checks. The section reports the constant name Colors, which is kept out of serialization and
 * hidden from the grid.
 */
using System.ComponentModel;

using Engine;
using Engine.Framework;
using Engine.Imaging;
using Engine.Graphics;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.BasicComponents;

namespace GartaLix.ObjectSystem.Model.GlobalSettings
{
    public class ColorsSettings : SettingsBase
	{
		//================================================================================
		//################################################################################
        // General - Markers

        //----------------------------------------
        Color3 markerBuildColorAvailable_ = new Color3(0.094f, 1, 0);
        /// <summary>
        /// Every default in this class has components between 0 and 1; the setters do not clamp
        /// values that fall outside that range.
        /// </summary>
        [DisplayName("Marker build color available")]
        [Category("Markers")]
        public Color3 MarkerBuildColorAvailable
        {
            get { return markerBuildColorAvailable_; }
            set { markerBuildColorAvailable_ = value; }
        }
        //----------------------------------------
        Color3 markerBuildColorUnavailable_ = new Color3(1, 0, 0);
        [DisplayName("Marker build color unavailable")]
        [Category("Markers")]
		public Color3 MarkerBuildColorUnavailable
		{
			get { return markerBuildColorUnavailable_; }
			set { markerBuildColorUnavailable_ = value; }
		}
        //----------------------------------------
        Color3 markerWeaponRange_ = new Color3(1, 1, 0);
        /// <summary>
        /// Its default yellow (1, 1, 0) is the same as MarkerWeaponTarget's. The two have separate
        /// fields, so changing one leaves the other as it is.
        /// </summary>
        [DisplayName("Marker weapon range")]
        [Category("Markers")]
		public Color3 MarkerWeaponRange
		{
			get { return markerWeaponRange_; }
			set { markerWeaponRange_ = value; }
		}
        //----------------------------------------
        Color3 markerWeaponMinRange_ = new Color3(1, 0.5f, 0);
        /// <summary>
        /// Its default orange (1, 0.5, 0) sets the minimum range apart from the yellow of the main
        /// range marker.
        /// </summary>
        [DisplayName("Marker weapon minimum range")]
        [Category("Markers")]
		public Color3 MarkerWeaponMinRange
		{
			get { return markerWeaponMinRange_; }
			set { markerWeaponMinRange_ = value; }
		}
        //----------------------------------------
        Color3 markerWeaponTarget_ = new Color3(1, 1, 0);
        [DisplayName("Marker weapon target")]
        [Category("Markers")]
		public Color3 MarkerWeaponTarget
		{
			get { return markerWeaponTarget_; }
			set { markerWeaponTarget_ = value; }
		}
        //----------------------------------------
        Color3 markerPlayer1_ = new Color3(0, 0.729f, 1);
        /// <summary>
        /// The two player markers default to a light blue (0, 0.729, 1) and an amber (1, 0.722, 0).
        /// </summary>
        [DisplayName("Marker player 1")]
        [Category("Markers")]
        public Color3 MarkerPlayer1
        {
            get { return markerPlayer1_; }
            set { markerPlayer1_ = value; }
        }
        //----------------------------------------
        Color3 markerPlayer2_ = new Color3(1, 0.722f, 0);
        [DisplayName("Marker player 2")]
        [Category("Markers")]
        public Color3 MarkerPlayer2
		{
            get { return markerPlayer2_; }
			set { markerPlayer2_ = value; }
		}
		//----------------------------------------

        // Game - Reactors

        //----------------------------------------
        Color3 reactorOwnedByEnemy_ = new Color3(1, 0, 0);
        /// <summary>
        /// The reactor defaults are pure red and pure green; the red is the same as the unavailable
        /// build marker's.
        /// </summary>
        [DisplayName("Reactor owned by enemy")]
        [Category("Reactors")]
        public Color3 ReactorOwnedByEnemy
        {
            get { return reactorOwnedByEnemy_; }
            set { reactorOwnedByEnemy_ = value; }
        }
        //----------------------------------------
        Color3 reactorOwnedByPlayer_ = new Color3(0, 1, 0);
        [DisplayName("Reactor owned by player")]
        [Category("Reactors")]
        public Color3 ReactorOwnedByPlayer
        {
            get { return reactorOwnedByPlayer_; }
            set { reactorOwnedByPlayer_ = value; }
        }
        //----------------------------------------

        [NonSerializable]
        [Browsable(false)]
        public override string Name
        {
            // Overrides the section name from SettingsBase with a constant string; there is no
            // setter.
            get { return "Colors"; }
        }
        //================================================================================
    }
}
