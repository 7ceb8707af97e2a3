/*
 * Describes a visual effect for the editor and for serialization: name, model file, instance
 * count, appear-to-loop blend factor, fog and lighting flags, dissolve settings and binding flags.
 * VfxDefinitionCollection is a plain list of these that the property grid shows as an expandable
 * list. VfxDefinitionConverter makes each entry display as its Name while still expanding into its
 * properties. Only AppearToLoopBlendFactor checks its input; every other setter stores values as
 * given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Engine;
using Engine.ObjectSystem;
using Engine.Physics;
using Engine.Framework;
using Engine.Math;

using GartaLix.ObjectSystem.Templates;

namespace GartaLix.ObjectSystem.Model.Vfx
{
    /// <summary>
    /// Starts empty, and entries are added through the List methods.
    /// </summary>
    [TypeConverter(typeof(ExpandableListConverter))]
    public class VfxDefinitionCollection : List<VfxDefinition>
    {
        public VfxDefinitionCollection() 
        {
        }
    } // class VfxDefinitionCollection


	[TypeConverter(typeof(VfxDefinitionConverter))]
    [SerializableType]
    public class VfxDefinition
    {
		/// <summary>
		/// Fixed animation clip names for the show, loop and hide phases. As static readonly fields
		/// they are read at run time rather than copied into callers the way const values are.
		/// </summary>
		public static readonly string ANIM_NAME_SHOW = "appear";
		public static readonly string ANIM_NAME_LOOP = "idle";
		public static readonly string ANIM_NAME_HIDE = "hide";

		/// <summary>
		/// Name and model path start as empty strings rather than null, so an unnamed definition
		/// displays as an empty string through the converter.
		/// </summary>
		private string name_ = "";
		private string modelFileName_ = "";
		/// <summary>
		/// Defaults to one instance and a blend factor of 0.2, which is already inside the clamp
		/// range.
		/// </summary>
		private int numOfInstances_ = 1;
        private float appearToLoopBlendFactor_ = 0.2f;

        private bool affectedByFog_;
        private bool useLighting_;

        private bool dissolveEnabled_;
        private float dissolveFactorFadeIn_;
        private float dissolveFactorFadeOut_;

        /// <summary>
        /// By default position follows the binding target and orientation does not.
        /// </summary>
        private bool bindPosition_ = true;        
        private bool bindOrientation_;

		private bool useGameObject_;

		[DisplayName("(a) Name")]
		[Category("(1) Data")]
		public string Name
		{
			get { return name_; }
			set { name_ = value; }
		}

		[Category("(1) Data")]
		[DisplayName("(b) Model file name")]
		[Editor("Gde.Editors.PathEditor, Gde", typeof(UITypeEditor))]
		public string ModelFileName
		{
			get { return modelFileName_; }
			set { modelFileName_ = value; }
		}

		[Category("(1) Data")]
		[DisplayName("(c) Number of instances")]
		public int NumOfInstances
		{
			get { return numOfInstances_; }
			set { numOfInstances_ = value; }
		}

		[Category("(1) Data")]
		[DisplayName("(d) Appear to loop blend factor")]
		[ValueRange(0.0f, 1.0f)]
		public float AppearToLoopBlendFactor
		{
			get { return appearToLoopBlendFactor_; }
			// Every assignment through this setter is clamped. For example, 1.5 becomes 1 and -0.2
			// becomes 0. The ValueRange attribute only informs the editor.
			set { appearToLoopBlendFactor_ = Functions.Clamp(value, 0, 1); }
		}

		[Category("(1) Data")]
		[DisplayName("(e) Use GameObject")]
		public bool UseGameObject
		{
			get { return useGameObject_; }
			set { useGameObject_ = value; }
		}

		[Category("(2) Appearance")]
		[DisplayName("(a) Affected by fog")]
		public bool AffectedByFog
		{
		    get { return affectedByFog_; }
		    set { affectedByFog_ = value; }
		}

        [Category("(2) Appearance")]
		[DisplayName("(b) Use lighting")]
        public bool UseLighting
        {
            get { return useLighting_; }
            set { useLighting_ = value; }
        }

        [Category("(3) Dissolve")]
        [DisplayName("(a) enabled")]
        public bool DissolveEnabled
        {
            get { return dissolveEnabled_; }
            set { dissolveEnabled_ = value; }
        }

        [Category("(3) Dissolve")]
        [DisplayName("(b) Fade in factor")]
        public float DissolveFactorFadeIn
        {
            get { return dissolveFactorFadeIn_; }
            set { dissolveFactorFadeIn_ = value; }
        }

        [Category("(3) Dissolve")]
        [DisplayName("(c) Fade out factor")]
        public float DissolveFactorFadeOut
        {
            get { return dissolveFactorFadeOut_; }
            set { dissolveFactorFadeOut_ = value; }
        }

		[Category("(4) Binding")]
        [DisplayName("(a) Bind position")]
        public bool BindPosition
        {
	        get { return bindPosition_; }
	        set { bindPosition_ = value; }
        }

		[Category("(4) Binding")]
		[DisplayName("(b) Bind orientation")]
        public bool BindOrientation
        {
		    get { return bindOrientation_; }
		    set { bindOrientation_ = value; }
        }
    } // class VfxDefinition


	/// <summary>
	/// When converting a VfxDefinition to a string it returns the Name. Every other request goes to
	/// ExpandableObjectConverter, which keeps the entry expandable in the grid.
	/// </summary>
	public class VfxDefinitionConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
											object value, Type destType)
		{
		if (destType == typeof(String) && value is VfxDefinition)
			{
				VfxDefinition p = (VfxDefinition)value;

				return p.Name;
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}

}  // namespace GartaLix.ObjectSystem.Model.Vfx
