/*
 * Pairs a money pack type with a count for editing in a property grid. PowerUpEntryConverter shows
 * an entry as count and pack type: Count 3 displays as "3 x " followed by the pack type's enum
 * name. Every other conversion falls back to the expandable converter.
 */
using System;

using GartaLix.ObjectSystem.PowerUps;
using System.ComponentModel;
using GartaLix.ObjectSystem.BasicComponents;
using System.Globalization;



namespace GartaLix.ObjectSystem.Model
{
    /// <summary>
    /// data object
    /// </summary>
    [TypeConverter(typeof(PowerUpEntryConverter))]
    public class PowerUpEntry
    {
        private PowerUpMoney.MoneyPackType packType_;
        private int count_;

        [Category("Data")]
        [DisplayName("Type")]
        public PowerUpMoney.MoneyPackType PackType
        {
            get { return packType_; }
            set { packType_ = value; }
        }
        [Category("Data")]
        [DisplayName("Count")]
        public int Count
        {
            get { return count_; }
            set { count_ = value; }
        }

    }

    public class PowerUpEntryConverter : ExpandableObjectConverter
    {

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is PowerUpEntry)
            {
                PowerUpEntry mstr = (PowerUpEntry)value;
                return (mstr.Count) + " x " + (mstr.PackType);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
