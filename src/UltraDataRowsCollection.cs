/*
 * The rows of one band under one parent row (the root band's rows have none). A row is created
 * when it is first asked for, and keeps the cell values set on it, or read from it, in a cache;
 * its child bands' rows are created the same way.
 */
using System.Collections;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
	/// Visits the rows collections of one band.
	/// </summary>
	internal interface IRowsCollectionCallback
	{
		/// <summary>
		/// Processes one rows collection; returning false stops the traversal.
		/// </summary>
		bool ProcessRowsCollection(UltraDataRowsCollection rows);
	}

	/// <summary>
	/// The rows of a band under one parent row.
	/// </summary>
	public class UltraDataRowsCollection
	{
		private UltraDataBand band;
		private ArrayList rows = new ArrayList();

		internal UltraDataRowsCollection(UltraDataBand band)
		{
			this.band = band;
		}

		/// <summary>
		/// The number of rows.
		/// </summary>
		public int Count
		{
			get { return this.rows.Count; }
		}

		/// <summary>
		/// Sets the number of rows, adding new rows at the end or dropping the last ones.
		/// </summary>
		public void SetCount(int count)
		{
			if (count < this.rows.Count)
				this.rows.RemoveRange(count, this.rows.Count - count);

			while (this.rows.Count < count)
				this.rows.Add(null);
		}

		/// <summary>
		/// Returns the row at the index.
		/// </summary>
		public UltraDataRow this[int index]
		{
			get { return this.GetRowAt(index, true); }
		}

		/// <summary>
		/// Returns the row at the index; a row not yet created is created only when allocate is
		/// true, and is null otherwise.
		/// </summary>
		internal UltraDataRow GetRowAt(int index, bool allocate)
		{
			if (null == this.rows[index] && allocate)
				this.rows[index] = new UltraDataRow(this);

			return (UltraDataRow)this.rows[index];
		}

		/// <summary>
		/// Caches the value of the cell as it is given.
		/// </summary>
		internal void SetCellValue(UltraDataRow row, UltraDataColumn column, object value)
		{
			row.cellValues[column] = value;
		}

		/// <summary>
		/// Calls back with every rows collection of the band under these rows, until the
		/// callback returns false.
		/// </summary>
		internal bool TraverseRowsCollections(IRowsCollectionCallback callback, UltraDataBand band)
		{
			if (this.band == band)
				return callback.ProcessRowsCollection(this);

			foreach (UltraDataRow row in this.rows)
			{
				if (null == row)
					continue;

				foreach (UltraDataRowsCollection childRows in row.childRows.Values)
				{
					if (!childRows.TraverseRowsCollections(callback, band))
						return false;
				}
			}

			return true;
		}
	}

	/// <summary>
	/// A row of a band.
	/// </summary>
	public class UltraDataRow
	{
		private UltraDataRowsCollection parentCollection;
		internal Hashtable cellValues = new Hashtable();
		internal Hashtable childRows = new Hashtable();

		internal UltraDataRow(UltraDataRowsCollection parentCollection)
		{
			this.parentCollection = parentCollection;
		}

		/// <summary>
		/// The rows collection that holds this row.
		/// </summary>
		public UltraDataRowsCollection ParentCollection
		{
			get { return this.parentCollection; }
		}

		/// <summary>
		/// Returns the rows of the child band under this row.
		/// </summary>
		public UltraDataRowsCollection GetChildRows(UltraDataBand childBand)
		{
			UltraDataRowsCollection rows = (UltraDataRowsCollection)this.childRows[childBand];

			if (null == rows)
				this.childRows[childBand] = rows = new UltraDataRowsCollection(childBand);

			return rows;
		}

		/// <summary>
		/// Returns the value of the cell; a cell never set takes the column's DefaultValue.
		/// </summary>
		public object GetCellValue(UltraDataColumn column)
		{
			return this.GetCellValue(column, true, true);
		}

		/// <summary>
		/// Returns the cached value of the cell. When none is cached: with useDefaultValue the
		/// column's DefaultValue, kept in the cache when cacheDefaultValue is set, else null.
		/// </summary>
		internal object GetCellValue(UltraDataColumn column, bool useDefaultValue, bool cacheDefaultValue)
		{
			if (this.IsCellValueCached(column) || !useDefaultValue)
				return this.cellValues[column];

			object value = column.DefaultValue;

			if (cacheDefaultValue)
				this.parentCollection.SetCellValue(this, column, value);

			return value;
		}

		/// <summary>
		/// Sets the value of the cell, converted to the column's DataType.
		/// </summary>
		public void SetCellValue(UltraDataColumn column, object value)
		{
			this.parentCollection.SetCellValue(this, column, column.ConvertToDataType(value));
		}

		internal bool IsCellValueCached(UltraDataColumn column)
		{
			return this.cellValues.ContainsKey(column);
		}

		internal void ClearCellValue(UltraDataColumn column)
		{
			this.cellValues.Remove(column);
		}
	}
}
