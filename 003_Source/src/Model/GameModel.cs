using System;
using System.Collections.Generic;
using System.Linq;
using Engine.ObjectSystem;
using Engine.Framework;
using GartaLix.ObjectSystem.Utils;
using GartaLix.ObjectSystem.Templates;
using GartaLix.ObjectSystem.Model.Weapons;

namespace GartaLix.ObjectSystem.Model
{
    public class GameModel
    {
        public static GameConfigRaw ConfigRaw
        {
            // A configuration of another type makes the cast throw. A null configuration comes
            // back as null, which the null checks in the getters below depend on.
            get { return (GameConfigRaw)Game.Configuration; }
        }

        [NonSerializable]
        [System.ComponentModel.Browsable(false)]
        public static MapDefinitionsCollection MapDefinitions
        {
            // Each read calls GetAllMaps again, so GetMapDefinitionByIndex fetches the collection
            // twice.
            get { return ConfigRaw.GetAllMaps(); }
        }

        /// <summary>
        /// Assigned whenever GameWorld.Load returns, even if IsLoaded is then false.
        /// TemplatesLoaded therefore reports only that a world object exists.
        /// </summary>
        static GameWorld templatesWorld_;

        #region init/destroy
        public static bool TemplatesLoaded()
        {
            return (templatesWorld_ != null);
        }

        /// <summary>
        /// Template loading is attempted only when loadTemplateWorlds is true; the early return in
        /// TryToLoadTemplates keeps an already assigned world from being loaded again.
        /// </summary>
        public static void Initialize(bool loadTemplateWorlds, bool forceReload)
        {
            if (loadTemplateWorlds)
            {
                TryToLoadTemplates();
            }
        }

        private static void TryToLoadTemplates()
        {
            // The already-loaded check comes before the debug switch, so a world loaded earlier
            // stays in use even if templates are later disabled.
            if (templatesWorld_ != null)
                return;

            if (GlobalConfig.DEBUG_NO_TEMPLATES)
            {
                Console.Error.WriteLine("WARNING: Templates disabled.");
                return;
            }

            // Exceptions are logged and swallowed. templatesWorld_ then stays null, and a later
            // Initialize call tries to load again.
            try
            {
                templatesWorld_ = GameWorld.Load(ConfigRaw.GetVariousSettings().WorldFileTemplates);
                if (!templatesWorld_.IsLoaded)
                {
                    Console.Error.WriteLine("ERROR: Unable to load templates world: " + ConfigRaw.GetVariousSettings().WorldFileTemplates);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ERROR: " + ex.Message);
            }
        }
        #endregion init/destroy

        /// <summary>
        /// Compares PatternName with == (ordinal, case-sensitive). With duplicate names the first
        /// entry in the list wins. An empty key, a null collection or no match each log a warning
        /// and return null.
        /// </summary>
        private static T FindPattern<T>(List<T> collection, string key) where T : PatternBase
        {
            if (string.IsNullOrEmpty(key)) //happens when there is a missing key in model object settings
            {
                Console.WriteLine("WARNING: pattern not found (key is empty)");
                return null;
            }

            if (collection == null)
            {
                Console.WriteLine("WARNING: FindPattern failed.");
                return null;
            }

            foreach (var pattern in collection)
            {
                if (pattern.PatternName == key)
                    return pattern;
            }

            Console.WriteLine("WARNING: pattern not found: " + key);
            return null;
        }

        /// <summary>
        /// Returns null, so GetWeaponPattern yields null for every failure. The character getter
        /// can build a blank object instead.
        /// </summary>
        public static WeaponPattern GetEmptyWeaponPattern()
        {
            return null;
        }

        public static CharacterPattern GetEmptyCharacterPattern()
        {
            return new CharacterPattern();
        }

        public static WeaponPatternsCollection GetAllWeaponPatterns()
        {
            if (ConfigRaw == null)
                return null;

            return ConfigRaw.WeaponPatterns;
        }

        public static CharacterPatternsCollection GetAllCharacterPatterns()
        {
            if (ConfigRaw == null)
                return null;

            return ConfigRaw.CharacterPatterns;
        }

        public static WeaponPattern GetWeaponPattern(string key)
        {
            if (ConfigRaw == null)
                return GetEmptyWeaponPattern();

            WeaponPattern ret = FindPattern<WeaponPattern>(ConfigRaw.WeaponPatterns, key);
            if (ret == null)
                return GetEmptyWeaponPattern();

            return ret;
        }

        /// <summary>
        /// With emptyOnError set, both failure paths return a new blank CharacterPattern on each
        /// call; otherwise they return null.
        /// </summary>
        public static CharacterPattern GetCharacterPattern(string key, bool emptyOnError = false)
        {
            if (ConfigRaw == null)
            {
                if (emptyOnError)
                    return GetEmptyCharacterPattern();
                else
                    return null;
            }

            CharacterPattern ret = FindPattern<CharacterPattern>(ConfigRaw.CharacterPatterns, key);
            if (ret == null)
            {
                if (emptyOnError)
                    return GetEmptyCharacterPattern();
                else
                    return null;
            }

            return ret;
        }

        #region power
        /// <summary>
        /// None returns null without searching. Other types scan the definitions without a null
        /// check on ConfigRaw, so the configuration must be present here.
        /// </summary>
        public static PowerDefinition FindPowerDefinition(PowerDefinition.PowerType type)
        {
            if (type == PowerDefinition.PowerType.None)
                return null;

            foreach (var def in ConfigRaw.PowerDefinitions)
            {
                if (def.ObjectType == type)
                    return def;
            }

            return null;
        }

        /// <summary>
        /// Null when either the power type or the upgrade type is not found; the first upgrade with
        /// a matching type is returned.
        /// </summary>
        public static PowerUpgradeDefinition FindPowerUpgradeDefinition(PowerDefinition.PowerType powerType, PowerDefinition.PowerUpgradeType upgradeType)
        {
            PowerDefinition powerDef = FindPowerDefinition(powerType);
            if (powerDef == null)
                return null;

            foreach (var upg in powerDef.PowerUpgrades)
            {
                if (upg.Type == upgradeType)
                    return upg;
            }

            return null;
        }

        /// <summary>
        /// A missing definition logs and falls back to EquipmentPlayerChrome, so callers cannot
        /// tell a real chrome class from a failed lookup.
        /// </summary>
        public static PowerDefinition.PowerClass FindPowerDefClassByType(PowerDefinition.PowerType type)
        {
            PowerDefinition powerDef = GameModel.FindPowerDefinition(type);
            if (powerDef == null)
            {
                Console.WriteLine("FindPowerDefClassByType failed. type: " + type);
                return PowerDefinition.PowerClass.EquipmentPlayerChrome;
            }
            return powerDef.ObjectClass;
        }
        #endregion power

        #region templates
        /// <summary>
        /// Finds the named object in the templates world and returns its first component of type T.
        /// Null comes back if templates were never loaded, the name is missing, or the object has
        /// no such component.
        /// </summary>
        internal static T FindTemplate<T>(string templateName) where T : TemplateBase
        {
            if (templatesWorld_ == null)
            {
                Console.WriteLine("ERROR: FindTemplate failed (templatesWorld_ = null) for: " + templateName);
                return null;
            }

            var query = templatesWorld_.GameObjects.TryGetNamedItem(templateName);
            if (query == null)
                return null;

            var templatItem = query.Components.TryGetItemOfType<T>();
            if (templatItem == null)
                return null;

            return templatItem;
        }
        #endregion templates

        /// <summary>
        /// Both bounds are checked. Example: with 5 maps, indices -1 and 5 return null and 4
        /// returns the last map.
        /// </summary>
        public static MapDefinition GetMapDefinitionByIndex(int levelIndex)
        {
            if (levelIndex < 0)
                return null;
            if (levelIndex >= MapDefinitions.Count)
                return null;

            return MapDefinitions[levelIndex];
        }
    }
}
