/*
 * Describes one enemy wave as a set of entries plus a spawner name, and runs it at game time.
 * SelectSpawner picks a spawner first, preferring the named one and falling back to a random one
 * from the level manager. SpawnWave then hands each entry to that spawner once. AllEnemiesAreDead
 * reports completion across all entries, and the spawned_ flag turns a second spawn into a logged
 * no-op. The converters give waves and chapters short labels in property grids, and
 * ChapterDefinition groups a name with a collection of maps.
 */
using Engine.Framework;
using System;
using System.ComponentModel;
using GartaLix.ObjectSystem;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.Model
{
    /// <exporttogde />
    [SerializableType]
    [TypeConverter(typeof(SingleWaveConverter))]
    public class SingleWave
    {
        /// <exporttogde />
        private WaveEntry[] waveEntries_ = null;
        /// <exporttogde />
        private float delay_ = 10.0f;
        /// <exporttogde />
        private bool waitForPreviousWaveToDie_ = false;
        /// <exporttogde />
        private string spawnerName_ = null;
        /// <exporttogde />
        private EnemySpawner selectedSpawner_ = null;
        /// <exporttogde />
        private bool spawned_ = false;

        /// <summary>
        /// Holds the runtime spawner chosen by SelectSpawner; Browsable(false) keeps it out of the
        /// property grid.
        /// </summary>
        [NonSerializable]
        [Browsable(false)]
        public EnemySpawner SelectedSpawner
        {
            get
            {
                return selectedSpawner_;
            }
            set
            {
                selectedSpawner_ = value;
            }
        }

        /// <exporttogde />
        [Category("Content")]
        [DisplayName("Wave entries")]
        [Engine.ItemTypes(typeof(WaveEntry))]
        [System.ComponentModel.Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public WaveEntry[] WaveEntries
        {
            get { return waveEntries_; }
            set { waveEntries_ = value; }
        }

        /// <exporttogde />
        [Category("Content")]
        [DisplayName("Delay")]
        public float Delay
        {
            get { return delay_; }
            set { delay_ = value; }
        }

        /// <exporttogde />
        [Category("Content")]
        [DisplayName("Wait for previous wave to die")]
        [System.ComponentModel.Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public bool WaitForPreviousWaveToDie
        {
            get { return waitForPreviousWaveToDie_; }
            set { waitForPreviousWaveToDie_ = value; }
        }

        /// <exporttogde />
        [Category("Content")]
        [DisplayName("Spawner name")]
        public string SpawnerName
        {
            get { return spawnerName_; }
            set { spawnerName_ = value; }
        }

        /// <exporttogde />
        internal int GetNumOfEntries()
        {
            // A missing entry array counts as zero entries, which the converter relies on for its
            // label.
            if (waveEntries_ == null)
                return 0;
            return waveEntries_.Length;
        }

        internal bool AlreadySpawned()
        {
            // True from the first SpawnWave(EnemySpawner) call on; nothing in this class clears
            // it.
            return spawned_;
        }

        public void CreateNpcs(GameWorld world, string prefix)
        {
            if (waveEntries_ == null)
                return;

            // Each entry gets its own name prefix from its position, so prefix "A" gives "A_w0",
            // "A_w1" and so on.
            int index = 0;
            foreach (WaveEntry entry in waveEntries_)
            {
                entry.CreateNpcs(world, null, prefix + "_w" + index);
                ++index;
            }
        }

        private EnemySpawner FindSpawnerByName(GameWorld world)
        {
            // Each failed step returns null, whether there is no name, no object with that name,
            // or an object without an EnemySpawner component, so that SelectSpawner can fall back.
            if (string.IsNullOrEmpty(spawnerName_))
                return null;

            GameObject obj = world.GameObjects.TryGetNamedItem(spawnerName_);
            if (obj == null)
                return null;

            EnemySpawner spawner = obj.Components.TryGetItemOfType<EnemySpawner>();
            if (spawner == null)
                return null;

            return spawner;
        }

        /// <exporttogde />
        public bool SelectSpawner(LevelManager levelMgr)
        {
            // The lookup result is stored directly, so when both lookups fail the selection ends
            // up null.
            selectedSpawner_ = FindSpawnerByName(levelMgr.GameWorld);
            if (selectedSpawner_ == null)
            {
                // Falls back to a random spawner when the name gives none; the method fails only
                // when both lookups come back empty.
                selectedSpawner_ = levelMgr.GetRandomSpawner();
                if (selectedSpawner_ == null)
                    return false;
            }

            return true;
        }

        /// <exporttogde />
        public bool SpawnWave()
        {
            // Needs a successful SelectSpawner call first; otherwise it logs a warning and reports
            // failure.
            if (selectedSpawner_ == null)
            {
                Console.WriteLine(@"WARNING: selectedSpawner_ = null");
                return false;
            }

            SpawnWave(selectedSpawner_);

            // Returns true even when the wave was already spawned, since in that case the overload
            // only logs.
            return true;
        }

        /// <exporttogde />
        public void SpawnWave(EnemySpawner spawner)
        {
            if (spawned_)
            {
                Console.WriteLine(@"WARNING: SpawnWave - objects already spawned.");
                return;
            }

            // The flag is set before the entry check, so a wave with no entries still counts as
            // spawned and later calls only warn.
            spawned_ = true;
            if (waveEntries_ == null)
                return;

            foreach (WaveEntry entry in waveEntries_)
            {
                // Every entry is spawned through the same spawner.
                entry.SpawnWaveEntry(spawner);
            }
        }

        /// <exporttogde />
        internal bool AllEnemiesAreDead()
        {
            // With no entries the wave counts as cleared; otherwise the scan stops at the first
            // entry that still has living enemies.
            if (waveEntries_ == null)
                return true;

            foreach (WaveEntry entry in waveEntries_)
            {
                if (entry.AllEnemiesAreDead() == false)
                    return false;
            }

            return true;
        }
    }

    /// <exporttogde />
    public class SingleWaveConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is SingleWave)
            {
                SingleWave obj = (SingleWave)value;
                // For example "Wave (entries: 3)"; a null entry array shows 0.
                return @"Wave (entries: " + obj.GetNumOfEntries() + @")";
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }

    /// <exporttogde />
    [SerializableType]
    [TypeConverter(typeof(ChapterDefinitionConverter))]
    public class ChapterDefinition
    {
        /// <exporttogde />
        private string name_ = "";
        /// <exporttogde />
        private MapDefinitionsCollection maps_ = new MapDefinitionsCollection();

        /// <exporttogde />
        [Category("Data")]
        [DisplayName("Name")]
        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        /// <exporttogde />
        [Category("Game Configuration")]
        [DisplayName("Maps")]
        [System.ComponentModel.Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Engine.ItemTypes(typeof(MapDefinition))]
        public MapDefinitionsCollection Maps
        {
            get { return maps_; }
            set { maps_ = value; }
        }
    }

    /// <exporttogde />
    public class ChapterDefinitionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is ChapterDefinition)
            {
                ChapterDefinition obj = (ChapterDefinition)value;
                // A chapter is labeled by its Name alone.
                return obj.Name;
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
