/*
 * Collects miscellaneous global tuning values under the settings name "Various": movement speed
 * multipliers, money per base, player respawn distances and delay, and the world files for the
 * main menu and templates. It also holds particle effect names, boost, freeze and powershot
 * factors, cocon life point limits and two audio gains. Each value lives in a field with a default
 * and is exposed through a property whose attributes control how it appears in a property grid.
 * DisplayName gives the label, Category the group and Description the help text, while Editor
 * names a custom editor type. Setters store values as given, except the two audio gains, which are
 * clamped to 0..1.
 */
using System;
using System.ComponentModel;

using Engine;
using Engine.Framework;


namespace GartaLix.ObjectSystem.Model.GlobalSettings
{
    public class VariousSettings : SettingsBase 
    {         
        /// <summary>
        /// These defaults are what a fresh instance holds until edited or loaded values replace
        /// them; for example the zombie multiplier of 0.26 is lower than the human one of 0.36.
        /// </summary>
        float velocityMultiplierHuman_ = 0.36f;
        float velocityMultiplierZombie_ = 0.26f;
        float velocityMultiplierFreezed_ = 0.40f;
        int moneyCapacityPerBase_ = 100;    
        /// <summary>
        /// The inner and outer respawn distances are separate values, and nothing here checks that
        /// inner stays below outer, so a change to one should keep the pair consistent.
        /// </summary>
        float playerRespawnDistanceInner_ = 8f;
        float playerRespawnDistanceOuter_ = 12f; 
        float playerRespawnDelay_ = 6f;

        /// <summary>
        /// The paths are relative with backslash separators, and the verbatim string literals keep
        /// the backslashes as written rather than treating them as escapes.
        /// </summary>
        string worldFileMainMenu_ = @"worlds\main_menu.world";
        string worldFileTemplates_ = @"worlds\templates.world";

        /// <summary>
        /// Particle effect names are stored as plain strings; this class does not check that they
        /// exist.
        /// </summary>
        string particleCocon_ = "enemy_spawner1";
        string particlePortalCounting_ = "enemy_spawner_counting_1";
        string particlePortalSpawning_ = "enemy_spawner_open";

        /// <summary>
        /// Boost, freeze and powershot values are independent numbers whose setters accept any
        /// value, including zero or negatives.
        /// </summary>
        float boostMaxDuration_ = 20f;
        float boostMultiplierSpeed_ = 1f;
        float boostMultiplierDamage_ = 3f;

        float freezedActionsMultiplier_ = 3f;

        float weaponChargeDelay_ = 0.7f;

        float cyePowershotMultiplier_ = 3f;
        float chromePowershotMultiplier_ = 12f;
        /// <summary>
        /// Chrome powershot damage has separate close and far values, 3 and 6 by default, next to
        /// its own multiplier of 12.
        /// </summary>
        float chromePowershotDamageClose_ = 3f;
        float chromePowershotDamageFar_ = 6f;
        /// <summary>
        /// The max and min life point values are independent, and the setters do not enforce max
        /// above min.
        /// </summary>
        float coconMaxLifePoints_ = 400f;
        float coconMinLifePoints_ = 100f;

        float lowPassFilterGainHF_ = 0.1f;
        float minVolumeGain_ = 0.1f;


        /// <summary>
        /// Name is fixed and read only: NonSerializable keeps it out of saved data and
        /// Browsable(false) hides it from the property grid, so it is neither edited nor stored.
        /// </summary>
        [NonSerializable, Browsable(false)]
        public override string Name { get { return "Various"; } }

        [DisplayName("Velocity multiplier human"), Category("Game speed")]
        public float VelocityMultiplierHuman
        {
            get { return velocityMultiplierHuman_; }
            set { velocityMultiplierHuman_ = value; }
        }

        [DisplayName("Velocity multiplier zombie"), Category("Game speed")]
        public float VelocityMultiplierZombie
        {
            get { return velocityMultiplierZombie_; }
            set { velocityMultiplierZombie_ = value; }
        }

        [DisplayName("Velocity multiplier freezed"), Category("Game speed")]
        public float VelocityMultiplierFreezed
        {
            get { return velocityMultiplierFreezed_; }
            set { velocityMultiplierFreezed_ = value; }
        }

        [DisplayName("Money capacity per base"), Category("Economy")]
        public int MoneyCapacityPerBase
        {
            get { return moneyCapacityPerBase_; }
            set { moneyCapacityPerBase_ = value; }
        }

        [DisplayName("Player respawn distance inner"), Category("Player respawn")]
        public float PlayerRespawnDistanceInner
        {
            get { return playerRespawnDistanceInner_; }
            set { playerRespawnDistanceInner_ = value; }
        }

        [DisplayName("Player respawn distance outer"), Category("Player respawn")]
        public float PlayerRespawnDistanceOuter
        {
            get { return playerRespawnDistanceOuter_; }
            set { playerRespawnDistanceOuter_ = value; }
        }

        [DisplayName("Player respawn delay"), Category("Player respawn")]
        public float PlayerRespawnDelay
        {
            get { return playerRespawnDelay_; }
            set { playerRespawnDelay_ = value; }
        }

        /// <summary>
        /// The Editor attribute gives the editor and its base type as assembly-qualified strings,
        /// so this class needs no compile-time reference to the Gde assembly.
        /// </summary>
        [DisplayName("Main menu"), Category("Special world files")]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
                "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string WorldFileMainMenu
        {
            get { return worldFileMainMenu_; }
            set { worldFileMainMenu_ = value; }
        }

        /// <summary>
        /// Uses the same path editor as the main menu file, so both world files are picked the same
        /// way in the grid.
        /// </summary>
        [DisplayName("Templates"), Category("Special world files")]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
                "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string WorldFileTemplates
        {
            get { return worldFileTemplates_; }
            set { worldFileTemplates_ = value; }
        }

        [DisplayName("Particle cocon"), Category("Particles")]
        public string ParticleCocon
        {
            get { return particleCocon_; }
            set { particleCocon_ = value; }
        }

        [DisplayName("Particle portal counting"), Category("Particles")]
        public string ParticlePortalCounting
        {
            get { return particlePortalCounting_; }
            set { particlePortalCounting_ = value; }
        }

        [DisplayName("Particle portal spawning"), Category("Particles")]
        public string ParticlePortalSpawning
        {
            get { return particlePortalSpawning_; }
            set { particlePortalSpawning_ = value; }
        }

        [DisplayName("Boost max duration"), Category("Boost")]
        public float BoostMaxDuration
        {
            get { return boostMaxDuration_; }
            set { boostMaxDuration_ = value; }
        }

        [DisplayName("Boost speed multiplier"), Category("Boost")]
        public float BoostMultiplierSpeed
        {
            get { return boostMultiplierSpeed_; }
            set { boostMultiplierSpeed_ = value; }
        }

        [DisplayName("Boost damage multiplier"), Category("Boost")]
        public float BoostMultiplierDamage
        {
            get { return boostMultiplierDamage_; }
            set { boostMultiplierDamage_ = value; }
        }

        [DisplayName("Freezed actions multiplier"), Category("Freeze")]
        public float FreezedActionsMultiplier
        {
            get { return freezedActionsMultiplier_; }
            set { freezedActionsMultiplier_ = value; }
        }

        [DisplayName("Weapon charge delay"), Category("Powershot")]
        public float WeaponChargeDelay
        {
            get { return weaponChargeDelay_; }
            set { weaponChargeDelay_ = value; }
        }

        [DisplayName("Cye powershot multiplier"), Category("Powershot")]
        public float CyePowershotMultiplier
        {
            get { return cyePowershotMultiplier_; }
            set { cyePowershotMultiplier_ = value; }
        }

        [DisplayName("Chrome powershot multiplier"), Category("Powershot")]
        public float ChromePowershotMultiplier
        {
            get { return chromePowershotMultiplier_; }
            set { chromePowershotMultiplier_ = value; }
        }

        [DisplayName("Chrome powershot damage close"), Category("Powershot")]
        public float ChromePowershotDamageClose
        {
            get { return chromePowershotDamageClose_; }
            set { chromePowershotDamageClose_ = value; }
        }

        [DisplayName("Chrome powershot damage far"), Category("Powershot")]
        public float ChromePowershotDamageFar
        {
            get { return chromePowershotDamageFar_; }
            set { chromePowershotDamageFar_ = value; }
        }

        /// <summary>
        /// The display names say Cocons while the fields say cocon; both refer to the same pair of
        /// values.
        /// </summary>
        [DisplayName("Cocons Max LifePoints"), Category("Cocons")]
        public float CoconsMaxLifePoints
        {
            get { return coconMaxLifePoints_; }
            set { coconMaxLifePoints_ = value; }
        }

        [DisplayName("Cocons Min LifePoints"), Category("Cocons")]
        public float CoconsMinLifePoints
        {
            get { return coconMinLifePoints_; }
            set { coconMinLifePoints_ = value; }
        }

        /// <summary>
        /// ValueRange(0,1) describes the allowed range to the editor, and the setter also clamps,
        /// so values set from code are limited too.
        /// </summary>
        [DisplayName("Low Pass Filter Gain"), Category("Audio"), Description("Low Pass Filter Effect Gain (lower == stronger effect)")]
        [ValueRange(0f,1f)]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
                "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public float LowPassFilterGainHF
        {
            get { return lowPassFilterGainHF_; }
            // Clamp limits the value to the bounds: 1.5 becomes 1, -0.2 becomes 0 and 0.5 is kept;
            // per the description, a lower value gives a stronger effect.
            set { lowPassFilterGainHF_ = Engine.Math.Functions.Clamp(value, 0f, 1f); }
        }

        /// <summary>
        /// Here the attribute order differs from the filter gain, but the effect is the same: a
        /// number editor, a 0..1 range and a description shown in the grid.
        /// </summary>
        [DisplayName("Minimum Volume Gain"), Description("Minimum volume for in-game volume change effects"), Category("Audio")]
        [Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
                "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ValueRange(0f,1f)]
        public float MinimumVolumeGain
        {
            get { return minVolumeGain_; }
            // The same clamp as the filter gain; the default of 0.1 already lies inside the range.
            set { minVolumeGain_ = Engine.Math.Functions.Clamp(value, 0f, 1f); }
        }


    } // VariousSettings
}   
