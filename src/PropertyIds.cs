namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
	/// The properties and events that change notifications of the data source name.
	/// </summary>
	public enum PropertyIds
	{
		/// <summary>An item was added to a collection.</summary>
		Added,
		/// <summary>An item was removed from a collection.</summary>
		Removed,
		/// <summary>The child bands of a band, or one of them, changed.</summary>
		Bands,
		/// <summary>The columns of a band changed.</summary>
		Columns,
		/// <summary>A column changed.</summary>
		Column,
		/// <summary>The DataType of a column.</summary>
		DataType,
		/// <summary>The DefaultValue of a column.</summary>
		DefaultValue,
		/// <summary>The ReadOnly setting of a column or band.</summary>
		ReadOnly,
		/// <summary>The AllowDBNull setting of a column.</summary>
		AllowDBNull
	}

	/// <summary>
	/// A column as the bound lists see it.
	/// </summary>
	public interface IUltraDataColumn
	{
		/// <summary>
		/// Whether a cell of the column can hold DBNull.
		/// </summary>
		bool AllowDBNull { get; }
	}
}
