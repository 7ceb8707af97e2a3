/*
 * Editor-facing settings block for the experience system. It holds four integer values with
 * defaults, grouped under one category in a property grid. Its fixed name is hidden from the grid
 * and not serialized.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine;

namespace GartaLix.ObjectSystem.Model.GlobalSettings
{
    public class ExperienceSystemSettings : SettingsBase
    {
        #region Properties

        /// <summary>
        /// Name is a constant, so this section always reports "Experience System" whatever data is
        /// loaded into it.
        /// </summary>
        [BrowsableAttribute( false )]
        [NonSerializableAttribute]
        public override string Name
        {
            get { return "Experience System"; }
        }

        /// <summary>
        /// The defaults are 10000 base points, a 500 increase, 3 SP per level and a cap of level
        /// 105. Every setter stores the value as given, with no clamping of zero or negative
        /// numbers.
        /// </summary>
        int expPerLvlBase_ = 10000;
        [DescriptionAttribute( "Bazowa ilość punktów doświadczenia potrzebna do osiągnięcia następnego poziomu" )]
        [DisplayName( "Experience Per Level Base" )]
        [CategoryAttribute( "(1) Experience System Basics" )]
        public int ExpPerLevelBase
        {
            get { return expPerLvlBase_; }
            set { expPerLvlBase_ = value; }
        }

        int expPerLvlIncrease_ = 500;
        [DescriptionAttribute( "Przyrost doświadczenia" )]
        [DisplayName( "Experience Per Level Increase" )]
        [CategoryAttribute( "(1) Experience System Basics" )]
        public int ExpPerLevelIncrease
        {
            get { return expPerLvlIncrease_; }
            set { expPerLvlIncrease_ = value; }
        }

        int spGainedPerLevel_ = 3;
        [DescriptionAttribute( "Punkty SP otrzymywane przy zdobyciu kolejnego poziomu doświadczenia" )]
        [DisplayName( "SP Gained Per Level" )]
        [CategoryAttribute( "(1) Experience System Basics" )]
        public int SpGainedPerLevel
        {
            get { return spGainedPerLevel_; }
            set { spGainedPerLevel_ = value; }
        }

        int maxExperienceLevel_ = 105;
        [DescriptionAttribute( "Maksymalny możliwy poziom doświadczenia" )]
        [DisplayName( "Max Experience Level" )]
        [CategoryAttribute( "(1) Experience System Basics" )]
        public int MaxExperienceLevel
        {
            get { return maxExperienceLevel_; }
            set { maxExperienceLevel_ = value; }
        }
        #endregion
    }
}
