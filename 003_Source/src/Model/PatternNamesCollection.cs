/*
 * Editor-facing data types: a serializable wrapper around one pattern name, and two list types
 * that attach ExpandableListConverter as their type converter.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Engine;
using Engine.Framework; 

namespace GartaLix.ObjectSystem.Model
{
	[SerializableType]
	public class PatternName
	{
		string name_;

		[Category("Data")]
		[DisplayName("Name")]
		public string Name
		{
			get{ return name_; }
			set{ name_ = value; }
		}
	}

	[TypeConverter(typeof(ExpandableListConverter))]
	public class PatternNamesCollection : List<PatternName>
	{
	}

	[TypeConverter(typeof(ExpandableListConverter))]
	public class ChallengeCollection : List<Challenges.ChallengePatternCommon>
	{
	}
}
