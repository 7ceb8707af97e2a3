/*
 * Editor-facing model of game sounds. A SoundsConfiguration holds SoundDefinitions. Each
 * definition names a sound event, limits its concurrent instances and lists SoundSamples, which
 * carry a file path, a Probability value and playback settings. The TypeConverter and Editor
 * attributes let a property grid expand the collections and edit paths, angles and flags.
 * SoundsConfigurationConverter shows the configuration as a fixed label, and
 * SoundsConfigurationWrapper attaches one configuration to the game world as a component.
 * VoiceGroup turns one definition into one Voice per sample by copying each sample's settings onto
 * a new Voice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using Engine.Audio;
using Engine.ObjectSystem;

namespace GartaLix.ObjectSystem.Model.Sounds
{
	/// <summary>
	/// These empty subclasses exist so that ExpandableListConverter can be attached, letting the
	/// property grid expand the lists item by item.
	/// </summary>
	[TypeConverter(typeof(ExpandableListConverter))]
	public class SoundSampleCollection : List<SoundSample>
	{
	}

	[TypeConverter(typeof(ExpandableListConverter))]
	public class SoundDefinitionCollection : List<SoundDefinition>
	{
	}

	public class SoundSample
	{
		#region Properties (16) 

		/// <summary>
		/// New samples start with an empty path and a Probability of 1.
		/// </summary>
		string filePath_ = "";
		int probability_ = 1;

		[Editor("Gde.Editors.PathEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Category("Basic data")]
		public string FilePath
		{
			set
			{
				filePath_ = value;
			}
			get
			{
				return (filePath_);
			}
		}

		[Category("Basic data")]
		public int Probability
		{
			set
			{
				probability_ = value;
			}
			get
			{
				return (probability_);
			}
		}

		float attenuationDistance_;
		[Category("Sample settings")]
		public float AttenuationDistance
		{
			set
			{
				attenuationDistance_ = value;
			}
			get
			{
				return (attenuationDistance_);
			}
		}

		int category_;
		[Category("Sample settings")]
		public int Category
		{
			set
			{
				category_ = value;
			}
			get
			{
				return (category_);
			}
		}

		/// <summary>
		/// The default 6.2831855 is 2π radians, a full turn; DegreeConverter presents it in degrees
		/// in the editor.
		/// </summary>
		float coneInnerAngle_ = 6.2831855f;
		[Category("Sample settings")]
		[FullAngle]
		[TypeConverter(typeof(DegreeConverter))]
		[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public float ConeInnerAngle
		{
			get { return coneInnerAngle_; }
			set { coneInnerAngle_ = value; }
		}

		float coneOuterAngle_ = 6.2831855f;
		[Category("Sample settings")]
		[FullAngle]
		[TypeConverter(typeof(DegreeConverter))]
		[Editor("Gde.Editors.NumberEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public float ConeOuterAngle
		{
			get { return coneOuterAngle_; }
			set { coneOuterAngle_ = value; }
		}

		float coneOuterGain_ = 1;
		[Category("Sample settings")]
		public float ConeOuterGain
		{
			get { return coneOuterGain_; }
			set { coneOuterGain_ = value; }
		}

		float cutoffDistance_;
		[Category("Sample settings")]
		public float CutoffDistance
		{
			set
			{
				cutoffDistance_ = value;
			}
			get
			{
				return (cutoffDistance_);
			}
		}

		float gain_ = 1;
		[Category("Sample settings")]
		public float Gain
		{
			set
			{
				gain_ = value;
			}
			get
			{
				return (gain_);
			}
		}

		bool looping_ = false;
		[Category("Sample settings")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool Looping
		{
			set
			{
				looping_ = value;
			}
			get
			{
				return (looping_);
			}
		}

		float pitch_ = 1;
		[Category("Sample settings")]
		public float Pitch
		{
			set
			{
				pitch_ = value;
			}
			get
			{
				return (pitch_);
			}
		}

		bool positional_ = true;
		[Category("Sample settings")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool Positional
		{
			set
			{
				positional_ = value;
			}
			get
			{
				return (positional_);
			}
		}

		/// <summary>
		/// Priority defaults to 0.5, while gain and pitch default to 1.
		/// </summary>
		float priority_ = .5f;
		[Category("Sample settings")]
		public float Priority
		{
			set
			{
				priority_ = value;
			}
			get
			{
				return (priority_);
			}
		}

		#endregion Properties 
	}

	public class SoundDefinition
	{
		#region Enums (1) 

		/// <summary>
		/// These are the choices for LimitAction; an unset limitAction_ takes the first member,
		/// Silent.
		/// </summary>
		public enum InstancesLimitAction
		{
			Silent,
			KillOldest
		};

		#endregion Enums 

		#region Properties (11) 

		string name_ = "New sound event";
		string groupName_ = "";
		/// <summary>
		/// The default is 4 concurrent instances, and the editor limits the value to 0 through 10.
		/// </summary>
		int maxNumOfInstances_ = 4;
		SoundDefinition.InstancesLimitAction limitAction_;
		bool isSound3d_ = true;
		/// <summary>
		/// This initializer's list is replaced in the constructor, which runs after field
		/// initializers.
		/// </summary>
		SoundSampleCollection samples_ = new SoundSampleCollection();

		[Category("Basic data")]
		[DisplayName("Name")]
		public string Name
		{
			set
			{
				name_ = value;
			}
			get
			{
				return (name_);
			}
		}

		[Category("Basic data")]
		[DisplayName("GroupName")]
		public string GroupName
		{
			set
			{
				groupName_ = value;
			}
			get
			{
				return (groupName_);
			}
		}

		/// <summary>
		/// The ValueRange attribute bounds editor input only; the setter itself stores any value.
		/// </summary>
		[Category("Basic data")]
		[ValueRange(0, 10)]
		[DisplayName("MaxNumOfInstances")]
		public int MaxNumOfInstances
		{
			set
			{
				maxNumOfInstances_ = value;
			}
			get
			{
				return (maxNumOfInstances_);
			}
		}

		[Category("Basic data")]
		[DisplayName("LimitAction")]
		public SoundDefinition.InstancesLimitAction LimitAction
		{
			set
			{
				limitAction_ = value;
			}
			get
			{
				return (limitAction_);
			}
		}

		[Category("Basic data")]
		[DisplayName("IsSound3d")]
		[Editor("Gde.Editors.BooleanEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public bool IsSound3d
		{

			set
			{
				isSound3d_ = value;
			}
			get
			{
				return (isSound3d_);
			}
		}


		[Category("Basic data")]
        [DisplayName("Samples")]
        [Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ItemTypes(typeof(SoundSample))]
        public SoundSampleCollection Samples
		{
			set
			{
				samples_ = value;
			}
			get
			{
				return (samples_);
			}
		}

		/// <summary>
		/// Each new definition starts with exactly one default SoundSample, so a freshly added
		/// event already has a sample to edit.
		/// </summary>
		public SoundDefinition()
		{
			samples_ = new SoundSampleCollection();
			SoundSample sample = new SoundSample();
			samples_.Add(sample);
		}

		#endregion Properties 
	}

	[TypeConverter(typeof(SoundsConfigurationConverter))]
	public class SoundsConfiguration
	{
		#region Properties (1) 

		/// <summary>
		/// Starts as an empty list, so a new configuration yields no VoiceGroups.
		/// </summary>
		SoundDefinitionCollection soundDefinition_ = new SoundDefinitionCollection();
		[Category("Game Configuration")]
		[DisplayName("Global settings")]
		[Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[ItemTypes(typeof(SoundDefinition))]
		public SoundDefinitionCollection SoundDefinitions
		{
			get { return soundDefinition_; }
			set { soundDefinition_ = value; }
		}

		#endregion Properties 
	}


	public class SoundsConfigurationConverter : ExpandableObjectConverter
	{
		#region TypeConverter Overrides 

		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value, Type destType)
		{
			// The string form is the same fixed label whatever the configuration contains; any
			// other conversion falls back to ExpandableObjectConverter.
			if (destType == typeof(string) && value is SoundsConfiguration)
			{
				SoundsConfiguration soundsConfig = (SoundsConfiguration)value;

				return "Sounds Configuration";
			}

			return base.ConvertTo(context, culture, value, destType);
		}
		#endregion TypeConverter Overrides 
	}

	/// <summary>
	/// Holds one SoundsConfiguration, created empty by default, as a game-world component so it can
	/// be stored and edited with the world.
	/// </summary>
	[GameWorldComponent]
	public class SoundsConfigurationWrapper : Engine.ObjectSystem.Component
	{
		#region Properties (1) 

		SoundsConfiguration soundsConfig_ = new SoundsConfiguration();
		[DisplayName("Sounds configuration")]
		public SoundsConfiguration SoundsConfig
		{
			get { return soundsConfig_; }
			set { soundsConfig_ = value; }
		}

		#endregion Properties 
	}

	/// <summary>
	/// A VoiceGroup encapsulates voice definitions that form a singular audio event
	/// </summary>
	public class VoiceGroup
	{
		#region Fields (2) 

		/// <summary>
		/// The definition is kept by reference, and voices_ holds one Voice per sample.
		/// </summary>
		private SoundDefinition definition_;
		private List<Voice> voices_ = new List<Voice>();

		#endregion Fields 

		#region Application Methods 

		/// <summary>
		/// Voices are created right away, so building a group loads every sample of the definition.
		/// </summary>
		public VoiceGroup(SoundDefinition definition)
		{
			definition_ = definition;

			InitVoices();
		}

		#endregion Application Methods 

		#region Methods (3) 


		// Private Methods (3) 

		private Voice CreateVoiceInstance(SoundSample sample)
		{
			// The file path goes to the constructor and eleven settings are copied one by one.
			// Probability is not carried onto the Voice.
			Voice voice = new Voice(sample.FilePath);
			voice.AttenuationDistance = sample.AttenuationDistance;
			voice.Category = sample.Category;
			voice.ConeInnerAngle = sample.ConeInnerAngle;
			voice.ConeOuterAngle = sample.ConeOuterAngle;
			voice.ConeOuterGain = sample.ConeOuterGain;
			voice.CutoffDistance = sample.CutoffDistance;
			voice.Gain = sample.Gain;
			voice.Looping = sample.Looping;
			voice.Pitch = sample.Pitch;
			voice.Positional = sample.Positional;
			voice.Priority = sample.Priority;

			return voice;
		}

		private void InitVoices()
		{
			Voice voice;

			// Voices follow the sample order; a definition with no samples gives an empty group.
			foreach (SoundSample sample in definition_.Samples)
			{
				voice = CreateVoiceInstance(sample);
				voices_.Add(voice);
			}
		}

		#endregion Methods 
	}
}
