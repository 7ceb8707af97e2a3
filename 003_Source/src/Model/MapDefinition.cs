/*
 * Describes one playable map: its name, enabled and tutorial flags, world file, graphics layer
 * name, enemy pattern names, challenges and score thresholds, all exposed as editable properties.
 * It also carries position data that is excluded from serialization and hidden from browsing:
 * Index, IndexInChapter, PrevSibling and NextSibling. GameConfigRaw.InitializeMapDefinitions fills
 * these each time the configuration loads, linking every map into one ring across all chapters.
 * MapDefinitionConverter uses Name as the map's string form.
 */
using System;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model
{
    [TypeConverter(typeof(MapDefinitionConverter))]
    [Engine.Framework.SerializableType]
    public class MapDefinition
    {
        [Category("Data"), DisplayName("Name")]
        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }
        [DisplayName("Is enabled"), Category("Data")]
        public bool IsEnabled
        {
            get { return isEnabled_; }
            set { isEnabled_ = value; }
        }
        [Category("Data"), DisplayName("Is tutorial level")]
        public bool IsTutorialLevel
        {
            get { return isTutorialLevel_; }
            set { isTutorialLevel_ = value; }
        }
        [Category("Data"), DisplayName("World file name")]
        [Engine.FileSystem.GameWorldPath]
        [Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        public string WorldFileName
        {
            get { return worldFileName_; }
            set { worldFileName_ = value; }
        }
        [Category("Data"), DisplayName("Gfx layer name")]
        public string GfxLayerName
        {
            get { return gfxLayerName_; }
            set { gfxLayerName_ = value; }
        }
        [Category("Data"), DisplayName("Enemy names")]
        [Engine.ItemTypes(typeof(PatternName))]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        public PatternNamesCollection EnemyNames
        {
            get { return enemyNames_; }
            set { enemyNames_ = value; }
        }
        [Category("Data"), DisplayName("Challenges")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeAnyCombosUsed), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeBaseSaved),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeLife), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeMaxPowersBought),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeMaxPowersEquipped), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeMaxTurretsBought),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeMaxTurretsEquipped), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeNoBaseLost),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeNoBoostUse), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeNoHealing), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeNoTurretMoved),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeNoDeath), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeSpecificPowerEquipped), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeSpecificPowerNotEquipped),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeSpecificTurretEquipped), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeSpecificTurretNotEquipped),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeSpecificComboUsed), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeAllCombosUsed), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeTime),
            typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeDefeatWithWeapon), typeof(GartaLix.ObjectSystem.Model.Challenges.ChallengeMaxTurretsLost))]
        public ChallengeCollection Challenges
        {
            get { return challenges_; }
            set { challenges_ = value; }
        }
        /// <summary>
        /// The value is stored as given, with no range check. It defaults to 0.
        /// </summary>
        [DisplayName("Rewarded Gameplay Time (in seconds)"), Category("Score System")]
        public int RewardedGameplayTime
        {
            get { return rewardedGameplayTime_; }
            set { rewardedGameplayTime_ = value; }
        }

        /// <summary>
        /// The three star thresholds are independent ints defaulting to 0; this class enforces no
        /// ordering between them.
        /// </summary>
        [DisplayName("Score Star Level 1"), Category("Score System")]
        public int ScoreStarLevel1
        {
            get { return scoreStarLevel1_; }
            set { scoreStarLevel1_ = value; }
        }

        [DisplayName("Score Star Level 2"), Category("Score System")]
        public int ScoreStarLevel2
        {
            get { return scoreStarLevel2_; }
            set { scoreStarLevel2_ = value; }
        }

        [Category("Score System"), DisplayName("Score Star Level 3")]
        public int ScoreStarLevel3
        {
            get { return scoreStarLevel3_; }
            set { scoreStarLevel3_ = value; }
        }

        /// <summary>
        /// Returns WorldFileName unchanged, without joining it to any directory, so both properties
        /// always give the same string.
        /// </summary>
        [Engine.Framework.NonSerializable, Browsable(false)]
        public string WorldFilePath
        {
            get { return WorldFileName; }
        }

        /// <summary>
        /// Zero-based position across all chapters in GameConfigRaw's flattened map list. It stays
        /// 0 for a map outside any chapter, which makes it look the same as the first map.
        /// </summary>
        [Engine.Framework.NonSerializable, Browsable(false)]
        public int Index
        {
            get { return index_; }
            set { index_ = value; }
        }

        /// <summary>
        /// Zero-based position within the map's own chapter, restarting at 0 for each chapter.
        /// </summary>
        [Browsable(false), Engine.Framework.NonSerializable]
        public int IndexInChapter
        {
            get { return indexInChapter_; }
            set { indexInChapter_ = value; }
        }

        /// <summary>
        /// Null until the configuration loads. Afterwards the first map's PrevSibling is the last
        /// map of the last non-empty chapter.
        /// </summary>
        [Browsable(false), Engine.Framework.NonSerializable]
        public MapDefinition PrevSibling
        {
            get { return prevSibling_; }
            set { prevSibling_ = value; }
        }

        /// <summary>
        /// Null until the configuration loads. Afterwards the last map's NextSibling wraps around
        /// to the very first map.
        /// </summary>
        [Browsable(false), Engine.Framework.NonSerializable]
        public MapDefinition NextSibling
        {
            get { return nextSibling_; }
            set { nextSibling_ = value; }
        }

        /// <summary>
        /// Text fields start as empty strings rather than null, so a new map converts to an empty
        /// label instead of null.
        /// </summary>
        private string name_ = "";
        /// <summary>
        /// New maps are enabled and are not tutorial levels by default.
        /// </summary>
        private bool isEnabled_ = true, isTutorialLevel_ = false;
        private string worldFileName_ = "";
        private string gfxLayerName_ = "";
        /// <summary>
        /// Both collections start empty, so a new map has lists ready to edit, though the setters
        /// can still replace them with null.
        /// </summary>
        private PatternNamesCollection enemyNames_ = new PatternNamesCollection();
        private ChallengeCollection challenges_ = new ChallengeCollection();
        // not serializable, this data can be passed out from the class
        private int index_, indexInChapter_;
        private MapDefinition prevSibling_, nextSibling_;
        private int rewardedGameplayTime_;
        private int scoreStarLevel1_;
        private int scoreStarLevel2_;
        private int scoreStarLevel3_;
    }
}
