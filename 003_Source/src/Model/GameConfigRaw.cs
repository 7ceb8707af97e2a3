/*
 * Holds the whole game configuration as editable, serializable collections: global settings,
 * weapon and character patterns, chapters, powers, encyclopedia entries, effects, combo elements
 * and pwnages. After the base load, OnLoad derives lookup data from those collections. It flattens
 * the maps of every chapter into one list, numbering them and chaining them into a circular
 * previous/next ring. It then caches the first settings object of each known settings type found
 * in GlobalSettings. The Get methods only hand back these cached results, so they reflect the
 * collections as they were at the last OnLoad. GameConfigRawConverter supplies the fixed text used
 * when the object is converted to a string.
 */
using System;
using System.ComponentModel;

namespace GartaLix.ObjectSystem.Model
{
    [Engine.Framework.SerializableType]
    [TypeConverter(typeof(GameConfigRawConverter))]
    public class GameConfigRaw : Engine.Framework.GameConfiguration
    {
        internal void InitializeEmpty()
        {
        }

        /// <summary>
        /// The base handler runs first, and map linking comes before the settings lookups. The two
        /// steps share no data, so the settings part does not depend on whether any chapter has
        /// maps. When no chapter has maps, GetAllMaps returns an empty list after this.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Init local map definition collection 
            InitializeMapDefinitions();

            // List.Find returns the first item whose runtime type is VariousSettings or derives
            // from it, or null when there is none. Any later items of that type are ignored.
            // GlobalSettings must not be null here, because Find is called on it directly. The
            // same pattern repeats for each settings type below, and each cached field is exactly
            // what its Get method returns.
            variousSettings_ = globalSettings_.Find(item => item is
            GartaLix.ObjectSystem.Model.GlobalSettings.VariousSettings) as
            GartaLix.ObjectSystem.Model.GlobalSettings.VariousSettings;

            colorsSettings_ = globalSettings_.Find(item => item is
            GartaLix.ObjectSystem.Model.GlobalSettings.ColorsSettings) as
            GartaLix.ObjectSystem.Model.GlobalSettings.ColorsSettings;

            modelsSettings_ = globalSettings_.Find(item => item is
            GartaLix.ObjectSystem.Model.GlobalSettings.ModelsSettings) as
            GartaLix.ObjectSystem.Model.GlobalSettings.ModelsSettings;

            scoreSystemSettings_ = globalSettings_.Find(item => item is
            GartaLix.ObjectSystem.Model.GlobalSettings.ScoreSystemSettings) as
            GartaLix.ObjectSystem.Model.GlobalSettings.ScoreSystemSettings;

            experienceSystemSettings_ = globalSettings_.Find(item => item is
            GartaLix.ObjectSystem.Model.GlobalSettings.ExperienceSystemSettings) as
            GartaLix.ObjectSystem.Model.GlobalSettings.ExperienceSystemSettings;

            cameraSettings_ = globalSettings_.Find(item => item is
            GartaLix.ObjectSystem.Model.GlobalSettings.CameraSettings) as
            GartaLix.ObjectSystem.Model.GlobalSettings.CameraSettings;
        }

        /// <summary>
        /// Rebuilds allMaps_ from scratch and returns true when at least one chapter has a map,
        /// false otherwise. Every chapter's Maps must be non-null. Example: chapters A [m0, m1], B
        /// [] and C [m2] give Index 0, 1, 2 and IndexInChapter 0, 1, 0. The links run m0→m1→m2→m0,
        /// so m0.PrevSibling is m2 and m2.NextSibling is m0. A lone map becomes its own previous
        /// and next sibling.
        /// </summary>
        private bool InitializeMapDefinitions()
        {
            // This is replaced before either early return, so a run that finds no maps leaves an
            // empty list instead of null or the maps from an earlier load.
            allMaps_ = new MapDefinitionsCollection();

            // Find first and last chapters
            ChapterDefinition cFirstChapter = null, cLastChapter = null;
            // Chapters without maps are skipped, so these end up as the first and last non-empty
            // chapters. The last one has to be known up front to close the ring at the very first
            // map.
            foreach (ChapterDefinition chdef in ChapterDefinitions)
            {
                if (chdef.Maps.Count == 0) continue;

                if (cFirstChapter == null) cFirstChapter = chdef;
                cLastChapter = chdef;
            }

            // Both variables are assigned in the same pass, so this exits only when there are no
            // chapters or every chapter is empty.
            if (cFirstChapter == null || cLastChapter == null) return false;

            MapDefinition cFirstMap = cFirstChapter.Maps.GetFirstItem();
            MapDefinition cLastMap = cLastChapter.Maps.GetLastItem();

            // GetFirstItem and GetLastItem return null only for empty lists, which the loop above
            // excluded, so this can only trigger when the stored list entry itself is null.
            if (cFirstMap == null || cLastMap == null) return false;

            // Init maps references
            int nCounter = 0;
            // nCounter keeps counting across chapter boundaries, while nCounterInChapter below
            // restarts at zero for each chapter, empty chapters included.
            MapDefinition cPrevMap = null;

            foreach (ChapterDefinition chdef in ChapterDefinitions)
            {
                int nCounterInChapter = 0;
                foreach (MapDefinition map in chdef.Maps)
                {
                    map.Index = nCounter;
                    map.IndexInChapter = nCounterInChapter;

                    // Every map after the first is linked to the map visited just before it, even
                    // when that map belongs to an earlier chapter.
                    if (cPrevMap != null)
                    {
                        map.PrevSibling = cPrevMap;
                        cPrevMap.NextSibling = map;
                    }
                    else
                    {
                        // First map
                        map.PrevSibling = cLastMap;
                        // This closes the ring. The last map is never the predecessor of another
                        // map, so this NextSibling is not overwritten later. Every map therefore
                        // ends with both links set, and each load fully rewrites them.
                        cLastMap.NextSibling = map;
                    }

                    // Maps are added in visiting order, so allMaps_[i].Index equals i for every
                    // entry.
                    allMaps_.Add(map);

                    cPrevMap = map;
                    nCounter++;
                    nCounterInChapter++;
                }

            }

            return true;
        }

        /// <summary>
        /// Returns null before the first OnLoad. Afterwards it returns the list instance held by
        /// this object, which is replaced on each load; callers keeping an old reference do not see
        /// later rebuilds.
        /// </summary>
        public MapDefinitionsCollection GetAllMaps()
        {
            return allMaps_;
        }

        /// <summary>
        /// These getters return the values cached by OnLoad. Each one is null before the load, or
        /// when GlobalSettings held no item of that type at load time.
        /// </summary>
        public GartaLix.ObjectSystem.Model.GlobalSettings.VariousSettings GetVariousSettings()
        {
            return variousSettings_;
        }

        public GartaLix.ObjectSystem.Model.GlobalSettings.ColorsSettings GetColorsSettings()
        {
            return colorsSettings_;
        }

        public GartaLix.ObjectSystem.Model.GlobalSettings.ModelsSettings GetModelsSettings()
        {
            return modelsSettings_;
        }

        public GartaLix.ObjectSystem.Model.GlobalSettings.ScoreSystemSettings GetScoreSystemSettings()
        {
            return scoreSystemSettings_;
        }

        public GartaLix.ObjectSystem.Model.GlobalSettings.ExperienceSystemSettings GetExperienceSystemSettings()
        {
            return experienceSystemSettings_;
        }

        public GartaLix.ObjectSystem.Model.GlobalSettings.CameraSettings GetCameraSettings()
        {
            return cameraSettings_;
        }

        /// <summary>
        /// Assigning a new GlobalSettings after load does not refresh the cached settings objects;
        /// they change only on the next OnLoad.
        /// </summary>
        [Category("Game Configuration")]
        [DisplayName("Global settings")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        public GlobalSettingsCollection GlobalSettings
        {
            get { return globalSettings_; }
            set { globalSettings_ = value; }
        }

        [Category("Game Configuration")]
        [DisplayName("Weapon patterns")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(GartaLix.ObjectSystem.Model.Weapons.PMelee), typeof(GartaLix.ObjectSystem.Model.Weapons.PMeleeSimple), typeof(GartaLix.ObjectSystem.Model.Weapons.PMeleeOneShoot),
                                 typeof(GartaLix.ObjectSystem.Model.Weapons.PMissleLauncherMines), typeof(GartaLix.ObjectSystem.Model.Weapons.PMissleLauncherPhysical),
                                 typeof(GartaLix.ObjectSystem.Model.Weapons.PMissleLauncherSimple), typeof(GartaLix.ObjectSystem.Model.Weapons.PSpray),
                                 typeof(GartaLix.ObjectSystem.Model.Weapons.PTurretsBuilder), typeof(GartaLix.ObjectSystem.Model.Weapons.PSuicideAttack),
                                 typeof(GartaLix.ObjectSystem.Model.Weapons.PBarrelAttack))]
        public WeaponPatternsCollection WeaponPatterns
        {
            get { return weaponPatterns_; }
            set { weaponPatterns_ = value; }
        }

        [Category("Game Configuration")]
        [DisplayName("Character patterns")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(GartaLix.ObjectSystem.Model.Patterns.PCharacter), typeof(GartaLix.ObjectSystem.Model.Patterns.PTurret), typeof(GartaLix.ObjectSystem.Model.Patterns.PTrap),
typeof(GartaLix.ObjectSystem.Model.Patterns.PThrowableItem), typeof(GartaLix.ObjectSystem.Model.Patterns.PStaticDamageField), typeof(GartaLix.ObjectSystem.Model.Patterns.PBoss))]
        public CharacterPatternsCollection CharacterPatterns
        {
            get { return characterPatterns_; }
            set { characterPatterns_ = value; }
        }

        /// <summary>
        /// Replacing Chapters, or adding and removing maps, after load leaves Index,
        /// IndexInChapter, the sibling links and GetAllMaps stale until OnLoad runs again.
        /// </summary>
        [Category("Game Configuration")]
        [DisplayName("Chapters")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(ChapterDefinition))]
        public ChapterDefinitionsCollection ChapterDefinitions
        {
            get { return chapterDefinitions_; }
            set { chapterDefinitions_ = value; }
        }

        [Category("Game Configuration")]
        [DisplayName("Powers")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(PowerDefinition))]
        public PowerDefinitionsCollection PowerDefinitions
        {
            get { return powersDefinitions_; }
            set { powersDefinitions_ = value; }
        }

        [Category("Game Configuration")]
        [DisplayName("Encyclopedia")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(EncyclopediaItemCharacter), typeof(EncyclopediaItemEnemy), typeof(EncyclopediaItemBoss), typeof(EncyclopediaItemFeatureInfo))]
        public EncyclopediaItemCollection EncyclopediaItems
        {
            get { return encyclopediaItems_; }
            set { encyclopediaItems_ = value; }
        }

        [Category("Game Configuration")]
        [DisplayName("Effects")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(GartaLix.ObjectSystem.Model.Vfx.VfxDefinition))]
        public VfxDefinitionsCollection EffectsDefinitions
        {
            get { return effectsDefinitions_; }
            set { effectsDefinitions_ = value; }
        }

        [Category("Game Configuration")]
        [DisplayName("Combo Elements")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(ComboElementsDefinition))]
        public ComboElementsCollection ComboElementsDefinitions
        {
            get { return comboElementsDefinitions_; }
            set { comboElementsDefinitions_ = value; }
        }

        [Category("Game Configuration")]
        [DisplayName("Pwnages")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, " +
                                "PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(PwnageDefinition))]
        public PwnageCollection PwnagesDefinitions
        {
            get { return pwnagesDefinitions_; }
            set { pwnagesDefinitions_ = value; }
        }

        /// <summary>
        /// Null until InitializeMapDefinitions runs; from then on it is always a freshly built
        /// list.
        /// </summary>
        private MapDefinitionsCollection allMaps_ = null;

        /// <summary>
        /// These two start as empty lists, so OnLoad has something to search and iterate even for a
        /// configuration that never had them assigned.
        /// </summary>
        private GlobalSettingsCollection globalSettings_ = new GlobalSettingsCollection();
        private ChapterDefinitionsCollection chapterDefinitions_ = new ChapterDefinitionsCollection();

        /// <summary>
        /// Weapon patterns, character patterns, powers and effects start null, unlike the other
        /// collections. Code reading them must expect null until a setter assigns a list.
        /// </summary>
        private WeaponPatternsCollection weaponPatterns_;
        private CharacterPatternsCollection characterPatterns_;

        private PowerDefinitionsCollection powersDefinitions_;
        private EncyclopediaItemCollection encyclopediaItems_ = new EncyclopediaItemCollection();
        private VfxDefinitionsCollection effectsDefinitions_;
        private ComboElementsCollection comboElementsDefinitions_ = new ComboElementsCollection();
        private PwnageCollection pwnagesDefinitions_ = new PwnageCollection();

        /// <summary>
        /// These caches are filled only by OnLoad from GlobalSettings.
        /// </summary>
        private GartaLix.ObjectSystem.Model.GlobalSettings.VariousSettings variousSettings_;
        private GartaLix.ObjectSystem.Model.GlobalSettings.ColorsSettings colorsSettings_;
        private GartaLix.ObjectSystem.Model.GlobalSettings.ModelsSettings modelsSettings_;
        private GartaLix.ObjectSystem.Model.GlobalSettings.ScoreSystemSettings scoreSystemSettings_;
        private GartaLix.ObjectSystem.Model.GlobalSettings.ExperienceSystemSettings experienceSystemSettings_;
        private GartaLix.ObjectSystem.Model.GlobalSettings.CameraSettings cameraSettings_;
    }

    /// <summary>
    /// Every GameConfigRaw converts to the same fixed string, whatever its contents. Other
    /// conversions fall through to ExpandableObjectConverter, which lets the object be expanded
    /// into its properties.
    /// </summary>
    public class GameConfigRawConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
    System.Globalization.CultureInfo culture,
    object value,
    Type destType)
        {
            if (destType == typeof(string) && value is GameConfigRaw)
            {
                GameConfigRaw map = (GameConfigRaw)value;

                return "Global Game Configuration";
            }

            return base.ConvertTo(context, culture, value, destType);
        }

    }
}
