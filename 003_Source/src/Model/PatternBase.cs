/*
 * Gives every pattern a name kept in one field. PatternName is the editable, serialized property,
 * while Name is a read-only view of the same field that is hidden from the grid and not
 * serialized.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using Engine.Framework;

namespace GartaLix.ObjectSystem.Model
{
	[SerializableType]
	public abstract class PatternBase
	{
		#region Public properties (serializable)
		[Category("(1) Pattern info"), DisplayName("Name")]
		public string PatternName { get { return name_; } set { name_ = value; } }
		#endregion

		#region Public properties
		[Browsable(false)]
		[NonSerializable]
		public string Name { get { return name_; } }
		#endregion

		#region HANDLE BY PROPERTIES
		string name_ = "";
		#endregion
	}
}
