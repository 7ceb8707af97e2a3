// Stand-in for the absent engine: the editor's type converters and editors (values pass through unchanged).
using System.ComponentModel;
using System.Drawing.Design;

namespace Engine
{
    /// <summary>
    /// Shows a list's items in the editor.
    /// </summary>
    public class ExpandableListConverter : TypeConverter
    {
    }

    /// <summary>
    /// Shows an angle in degrees in the editor.
    /// </summary>
    public class DegreeConverter : TypeConverter
    {
    }

    /// <summary>
    /// Shows a fraction as a percentage in the editor.
    /// </summary>
    public class PercentageConverter : TypeConverter
    {
    }
}

namespace Engine.Framework
{
    /// <summary>
    /// Offers the names of the world's game objects in the editor.
    /// </summary>
    public class GameObjectNameConverter : TypeConverter
    {
    }
}

namespace Gde.Editors
{
    /// <summary>
    /// The editor's check box.
    /// </summary>
    public class BooleanEditor : UITypeEditor
    {
    }

    /// <summary>
    /// The editor's number field.
    /// </summary>
    public class NumberEditor : UITypeEditor
    {
    }

    /// <summary>
    /// The editor's file path picker.
    /// </summary>
    public class PathEditor : UITypeEditor
    {
    }
}
