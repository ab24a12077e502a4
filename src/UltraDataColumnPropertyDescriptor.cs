/*
 * The property of a band's rows that stands for one column: it reads and writes the row's cell
 * value and follows the column's key, type and read-only setting.
 */
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
	/// The property descriptor of a column.
	/// </summary>
	public class UltraDataColumnPropertyDescriptor : PropertyDescriptor
	{
		private UltraDataColumn column;

		internal UltraDataColumnPropertyDescriptor(UltraDataColumn column)
			: base(column.Key, null)
		{
			this.column = column;
		}

		/// <summary>
		/// The column's key.
		/// </summary>
		public override string Name
		{
			get { return this.column.Key; }
		}

		/// <summary>
		/// UltraDataRow.
		/// </summary>
		public override Type ComponentType
		{
			get { return typeof(UltraDataRow); }
		}

		/// <summary>
		/// Whether the column's values can be changed.
		/// </summary>
		public override bool IsReadOnly
		{
			get { return this.column.ReadOnlyResolved; }
		}

		/// <summary>
		/// The column's DataType.
		/// </summary>
		public override Type PropertyType
		{
			get { return this.column.DataType; }
		}

		/// <summary>
		/// Returns false.
		/// </summary>
		public override bool CanResetValue(object component)
		{
			return false;
		}

		/// <summary>
		/// Returns the row's value of the column.
		/// </summary>
		public override object GetValue(object component)
		{
			return ((UltraDataRow)component).GetCellValue(this.column);
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public override void ResetValue(object component)
		{
		}

		/// <summary>
		/// Sets the row's value of the column.
		/// </summary>
		public override void SetValue(object component, object value)
		{
			((UltraDataRow)component).SetCellValue(this.column, value);
		}

		/// <summary>
		/// Returns false.
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
