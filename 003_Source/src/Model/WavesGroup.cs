/*
 * Groups an ordered array of waves and answers questions about them as a whole: how many there
 * are, which wave should spawn next, whether every enemy is dead and whether exactly one unspawned
 * wave remains. Each method treats a null array as empty. The type converter lets a property grid
 * show a group as a short summary while still expanding it into its waves.
 */
using System;

using Engine;
using Engine.Framework;
using Engine.ObjectSystem;
using System.ComponentModel;
using System.Globalization;

namespace GartaLix.ObjectSystem.Model
{
    [SerializableType]
    [TypeConverter(typeof(WavesGroupConverter))]
    public class WavesGroup
    {
        SingleWave[] waves_;

        [DisplayName("Waves")]
        [Category("Content")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11",
                            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ItemTypes(typeof(SingleWave))]
        public SingleWave[] Waves
        {
            get { return waves_; }
            set { waves_ = value; }
        }

        internal int GetNumOfWaves()
        {
            if (waves_ == null)
                return 0;

            return waves_.Length;
        }

        public void CreateNpcs(GameWorld world, string prefix)
        {
            if (waves_ == null)
            {
                return;
            }

            int waveIndex = 0;
            foreach (SingleWave wave in waves_)
            {
                // Each wave gets a name prefix built from the group's prefix and its index; with
                // prefix "g" the waves get "g_w0", "g_w1" and so on, so names stay distinct only
                // if group prefixes differ.
                wave.CreateNpcs(world, prefix + "_w" + waveIndex);
                waveIndex++;
            }
        }

        public SingleWave FindWaveToSpawn()
        {
            if (waves_ == null)
                return null;

            // Waves are taken strictly in array order: the first one not yet spawned is returned,
            // and null means every wave has spawned or there are none.
            foreach (SingleWave wave in waves_)
            {
                if (!wave.AlreadySpawned())
                    return wave;
            }
            return null;
        }

        // NOTE: Ez akkor teljesül, ha ha már minden wave ki volt küldve koconokból, és minden ellenfél meg van halva  
        internal bool AllEnemiesAreDead()
        {
            if (waves_ == null)
                return true;

            // An empty or null array counts as all dead.
            foreach (SingleWave wave in waves_)
            {
                if (!wave.AllEnemiesAreDead())
                {
                    return false;
                }
            }

            return true;
        }

        // NOTE: Ez teljesül ha csak egy wave maradt, ami ráadásul kint is van már, 
        // de lehet hogy még egyet sem öltünk meg belőle
        public bool IsFinalWaveLeft()
        {
            // This check comes first because a finished group has no final wave. It also returns
            // true for a null array, which keeps the loop below from reading a null waves_.
            if (AllEnemiesAreDead())
                return false;

            int spawnedCnt = 0;

            foreach (SingleWave wave in waves_)
            {
                if (wave.AlreadySpawned())
                    spawnedCnt++;
            }

            // True when exactly one wave has not spawned yet: with 3 waves of which 2 have spawned
            // it returns true, and with 1 or 3 spawned it returns false.
            return (spawnedCnt == waves_.Length - 1);
        }
    }

    public class WavesGroupConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            // Only string conversion of a WavesGroup is customised; all other conversions,
            // including the expansion into child properties, come from ExpandableObjectConverter.
            if (destType == typeof(string) &&
                value is WavesGroup)
            {
                // Cast the value to a WavesGroup type
                WavesGroup wavesGroup = (WavesGroup)value;

                // A group of 4 waves shows as "Group (waves: 4)", and a null array shows 0.
                return "Group (waves: " + wavesGroup.GetNumOfWaves() + ")";

            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }

}
