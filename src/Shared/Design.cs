/*
 * The designer's converter and editors named by the column's property attributes. They add
 * nothing to what their framework bases do: the converter lets a value be typed as text, which
 * the DefaultValue setter converts to the column's DataType, and the editors show no dialog.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace Infragistics.Shared
{
	/// <summary>
	/// Lets a value of a primitive type be entered as text.
	/// </summary>
	public class PrimitiveTypeConverter : StringConverter
	{
	}

	/// <summary>
	/// The editor of a value of a primitive type.
	/// </summary>
	public class PrimitiveTypeUITypeEditor : UITypeEditor
	{
	}
}

namespace Infragistics.Win.Design
{
	/// <summary>
	/// The editor of a column's DataType.
	/// </summary>
	public class DataTypeUITypeEditor : UITypeEditor
	{
	}
}
