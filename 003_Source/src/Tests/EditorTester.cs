/*
 * Sample data types for the editor's property grid. TestClassBase carries a name. TestClassAlpha
 * and TestClassBeta add float and int values, and each is tagged with its own converter. Both
 * converters share ConvertData, which shows an item as "TypeName: Name". EditorTester is a world
 * component that exposes a get-only list of these items, edited with a custom collection editor
 * limited to the two concrete types.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Engine;
using Engine.ObjectSystem;
using Component = Engine.ObjectSystem.Component;

namespace GartaLix.ObjectSystem.Tests
{
	public abstract class TestClassBase
	{
		private string name_ = "";
		[Category("Data (base)"), DisplayName("Name")]
		public string Name
		{
			get
			{
				return this.name_;
			}
			set
			{
				this.name_ = value;
			}
		}
	}
	[TypeConverter(typeof(ConverterTestClassAlpha))]
	public class TestClassAlpha : TestClassBase
	{
		private float alpha_ = 1f;
		[Category("Data")]
		public float ValAlpha
		{
			get
			{
				return this.alpha_;
			}
			set
			{
				this.alpha_ = value;
			}
		}
	}
	[TypeConverter(typeof(ConverterTestClassBeta))]
	public class TestClassBeta : TestClassBase
	{
		private float betaFloat_ = 77f;
		private int betaInt_ = 123;
		[Category("Data")]
		public float BetaFloat
		{
			get
			{
				return this.betaFloat_;
			}
			set
			{
				this.betaFloat_ = value;
			}
		}
		[Category("Data")]
		public int BetaInt
		{
			get
			{
				return this.betaInt_;
			}
			set
			{
				this.betaInt_ = value;
			}
		}
	}
	public abstract class TestConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// ConvertData formats only when the target is string and the value is of the given type.
		/// For example, a TestClassBeta named "b1" becomes "TestClassBeta: b1". Any other request
		/// goes to ExpandableObjectConverter.ConvertTo, so the Alpha converter handles a Beta value
		/// the base way.
		/// </summary>
		public object ConvertData<ObjType>(string typeName, ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) where ObjType : TestClassBase
		{
			if(destType == typeof(string) && value is ObjType)
			{
				ObjType objType = (ObjType)((object)value);
				string result = typeName + ": " + objType.Name;
				return result;
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
	public class ConverterTestClassAlpha : TestConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			return base.ConvertData<TestClassAlpha>("TestClassAlpha", context, culture, value, destType);
		}
	}
	public class ConverterTestClassBeta : TestConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			return base.ConvertData<TestClassBeta>("TestClassBeta", context, culture, value, destType);
		}
	}
	/// <summary>
	/// Each list element is shown as an expandable entry through ExpandableListConverter.
	/// </summary>
	[TypeConverter(typeof(ExpandableListConverter))]
	public class PTestCollection : System.Collections.Generic.List<TestClassBase>
	{
	}
	[GameWorldComponent()]
	public class EditorTester : Component
	{
		private PTestCollection collection_ = new PTestCollection();
		/// <summary>
		/// The property has no setter, so the collection editor adds and removes items in the same
		/// list instance. ItemTypes lists the types it may create.
		/// </summary>
		[Category("Data"), Editor("Gde.Editors.CollectionEditor, Gde, Culture=neutral, PublicKeyToken=57fda09c79888e11", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), ItemTypes(new System.Type[]
		{
			typeof(TestClassAlpha),
			typeof(TestClassBeta)
		})]
		public PTestCollection TestCollection
		{
			get
			{
				return this.collection_;
			}
		}
	}
}
