/*
 * Base for named visual-effect definition parts edited in a property grid. Its converter shows
 * each part by its Name when turned into text, and the collection type holds parts in a list that
 * uses an expandable list converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Engine;
using Engine.Input;

using Engine.Physics;
using Engine.Graphics;
using GartaLix.ObjectSystem.Utils;
using Engine.Imaging;

namespace GartaLix.ObjectSystem.Model.Vfx
{
    [TypeConverter(typeof(VfxDefinitionComponentConverter))]
    public abstract class VfxDefinitionComponent
    {
        /// <summary>
        /// Defaults to empty, so an unnamed part shows as a blank label.
        /// </summary>
        private string name_ = "";

        [DisplayName("Name")]
        [Category("Common")]
        public string Name
        {
            get
            {
                return name_;
            }
            set
            {
                name_ = value;
            }
        }
    }


    public class VfxDefinitionComponentConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Only string conversion of a component is overridden, and a null Name yields null. A null
        /// value is not a VfxDefinitionComponent, so it goes to the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is VfxDefinitionComponent)
            {
                VfxDefinitionComponent hv = (VfxDefinitionComponent)value;

                return hv.Name;
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }

    [TypeConverter(typeof(ExpandableListConverter))]
    public class VfxDefinitionComponentCollection : List<VfxDefinitionComponent>
    {

    }
}
