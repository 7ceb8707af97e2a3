/*
 * Editable settings group named "Models" that holds the relative file paths of meshes for the
 * health pickup, reactors and their holograms, spawners, range and target markers, editor spawn
 * markers, upgrade slots and an aim effect. Each path is a plain string property backed by a field
 * with a default, and each is shown in the editor under the Models category with a path picker and
 * a display name. Setters store any value unchanged, including null or empty, with no check that
 * the file exists or that its format fits.
 */
using System;
using Engine.Framework;
using System.Xml.Serialization;

namespace GartaLix.ObjectSystem.Model.GlobalSettings
{
    public class ModelsSettings : SettingsBase
    {
        /// <summary>
        /// Fixed name for this group. It is excluded from serialization and hidden in the property
        /// grid, so it is neither edited nor saved.
        /// </summary>
        [Engine.Framework.NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public override string Name { get { return "Models"; } }

        /// <summary>
        /// Defaults are relative paths with backslash separators, and each is used until its setter
        /// replaces it.
        /// </summary>
        string modelPowerupHealth_ = "models\\misc\\life.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Powerup health")]
        public string ModelPowerupHealth
        {
            get { return modelPowerupHealth_; }
            set { modelPowerupHealth_ = value; }
        }

        /// <summary>
        /// The reactor has an intact model and a wrecked model, plus one hologram model per
        /// character below.
        /// </summary>
        string modelReactorDefault_ = "models\\bases\\base_generator\\base_normal_SKEL.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Reactor default")]
        public string ModelReactorDefault
        {
            get { return modelReactorDefault_; }
            set { modelReactorDefault_ = value; }
        }

        string modelReactorWreck_ = "models\\bases\\base_generator\\base_wrecked.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Reactor wreck")]
        public string ModelReactorWreck
        {
            get { return modelReactorWreck_; }
            set { modelReactorWreck_ = value; }
        }

        /// <summary>
        /// Hologram shown for the Cye character, paired with the Chrome variant that follows.
        /// </summary>
        string modelReactorHologramCye_ = "models\\bases\\base_generator\\cye_idle_for_respawn_SKEL.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Reactor hologram cye")]
        public string ModelReactorHologramCye
        {
            get { return modelReactorHologramCye_; }
            set { modelReactorHologramCye_ = value; }
        }

        string modelReactorHologramChrome_ = "models\\bases\\base_generator\\chrome_idle_for_respawn_SKEL.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Reactor hologram chrome")]
        public string ModelReactorHologramChrome
        {
            get { return modelReactorHologramChrome_; }
            set { modelReactorHologramChrome_ = value; }
        }

        /// <summary>
        /// Model for the enemy spawner, kept separate from the editor-only spawn place markers
        /// further down.
        /// </summary>
        string modelSpawner_ = "models\\spawners\\enemy_spawn\\enemy_spawn_SKEL.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Spawner")]
        public string ModelSpawner
        {
            get { return modelSpawner_; }
            set { modelSpawner_ = value; }
        }

        /// <summary>
        /// The marker paths that follow point to separate folders under misc, one for each marker
        /// kind.
        /// </summary>
        string modelMarkerBuild_ = "models\\misc\\marker_build_range\\marker_build_range.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Marker build")]
        public string ModelMarkerBuild
        {
            get { return modelMarkerBuild_; }
            set { modelMarkerBuild_ = value; }
        }

        string modelMarkerRespawn_ = "models\\misc\\marker_respawn_range\\marker_respawn_range.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Marker respawn")]
        public string ModelMarkerRespawn
        {
            get { return modelMarkerRespawn_; }
            set { modelMarkerRespawn_ = value; }
        }

        string modelMarkerWeaponRange_ = "models\\misc\\marker_weapon_range\\marker_weapon_range.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Marker weapon range")]
        public string ModelMarkerWeaponRange
        {
            get { return modelMarkerWeaponRange_; }
            set { modelMarkerWeaponRange_ = value; }
        }

        string modelMarkerWeaponMinRange_ = "models\\misc\\marker_weapon_minimum_range\\marker_weapon_minimum_range.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Marker weapon minimum range")]
        public string ModelMarkerWeaponMinRange
        {
            get { return modelMarkerWeaponMinRange_; }
            set { modelMarkerWeaponMinRange_ = value; }
        }

        string modelMarkerWeaponTarget_ = "models\\misc\\marker_weapon_target\\marker_weapon_target.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Marker weapon target")]
        public string ModelMarkerWeaponTarget
        {
            get { return modelMarkerWeaponTarget_; }
            set { modelMarkerWeaponTarget_ = value; }
        }

        string modelMarkerPlayerIndicator_ = "models\\misc\\marker_player\\marker_player.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Marker player indicator")]
        public string ModelMarkerPlayerIndicator
        {
            get { return modelMarkerPlayerIndicator_; }
            set { modelMarkerPlayerIndicator_ = value; }
        }

        /// <summary>
        /// Defaults to the same file as ModelMarkerWeaponRange. The two can still diverge, since
        /// each property has its own field.
        /// </summary>
        string modelMarkerPlayersLink_ = "models\\misc\\marker_weapon_range\\marker_weapon_range.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Marker players link")]
        public string ModelMarkerPlayersLink
        {
            get { return modelMarkerPlayersLink_; }
            set { modelMarkerPlayersLink_ = value; }
        }

        /// <summary>
        /// Player and enemy spawn place markers both live under the ed_markers folder.
        /// </summary>
        string modelSpawnPlacePlayer_ = "models\\misc\\ed_markers\\ed_marker_player.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Spawn place player")]
        public string ModelSpawnPlacePlayer
        {
            get { return modelSpawnPlacePlayer_; }
            set { modelSpawnPlacePlayer_ = value; }
        }

        string modelSpawnPlaceEnemy_ = "models\\misc\\ed_markers\\ed_marker_enemy.dae";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Spawn place enemy")]
        public string ModelSpawnPlaceEnemy
        {
            get { return modelSpawnPlaceEnemy_; }
            set { modelSpawnPlaceEnemy_ = value; }
        }

        /// <summary>
        /// Three upgrade slot models follow: range, power and hp. The power slot's default points
        /// to the damage folder.
        /// </summary>
        string modelUpgradeSlotRange_ = "models\\upgrade_slots\\upgrade_slot_range\\upgrade_slot_range.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Upgrade slot range")]
        public string ModelUpgradeSlotRange
        {
            get { return modelUpgradeSlotRange_; }
            set { modelUpgradeSlotRange_ = value; }
        }
        
        /// <summary>
        /// Despite the property name, the default file lies in the upgrade_slot_damage folder.
        /// </summary>
        string modelUpgradeSlotPower_ = "models\\upgrade_slots\\upgrade_slot_damage\\upgrade_slot_damage.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Upgrade slot power")]
        public string ModelUpgradeSlotPower
        {
            get { return modelUpgradeSlotPower_; }
            set { modelUpgradeSlotPower_ = value; }
        }
        
        string modelUpgradeSlotHp_ = "models\\upgrade_slots\\upgrade_slot_HP\\upgrade_slot_HP.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Upgrade slot hp")]
        public string ModelUpgradeSlotHp
        {
            get { return modelUpgradeSlotHp_; }
            set { modelUpgradeSlotHp_ = value; }
        }

        /// <summary>
        /// Aim model for the Chrome weapon, taken from the vfx folder rather than misc.
        /// </summary>
        string modelChromeWeaponAim_ = "models\\vfx\\chrome_aim_laser\\chrome_aim_laser.lxo";
        [System.ComponentModel.Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.ComponentModel.Category("Models")]
        [System.ComponentModel.DisplayName("Chrome weapon aim")]
        public string ModelChromeWeaponAim
        {
            get { return modelChromeWeaponAim_; }
            set { modelChromeWeaponAim_ = value; }
        }
    }
}
