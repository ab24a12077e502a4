// Builds a small band structure, changes it, saves it and loads it back, printing each step.
using System;
using System.IO;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;

class Program
{
	/// <summary>
	/// Prints a heading for the step, then the whole band tree starting at the given band with no
	/// indent.
	/// </summary>
	static void Print(string step, UltraDataBand band)
	{
		Console.WriteLine("== " + step);
		Print(band, "");
	}

	/// <summary>
	/// Recurses into each child band with two more spaces of indent, so the indent grows with depth
	/// just as BandLevel does (0 for the root, 1 for Orders and Notes).
	/// </summary>
	static void Print(UltraDataBand band, string indent)
	{
		Console.WriteLine("{0}band {1} (level {2})", indent, band.Key, band.BandLevel);

		foreach (UltraDataColumn column in band.Columns)
			Console.WriteLine("{0}  column {1}: {2} {3}, default {4}", indent, column.Index, column.Key, column.DataType.Name, column.DefaultValue);

		foreach (UltraDataBand childBand in band.ChildBands)
			Print(childBand, indent + "  ");
	}

	static void Main()
	{
		UltraDataSource dataSource = new UltraDataSource();
		UltraDataBand root = dataSource.Band;
		root.Columns.Add("Id", typeof(int));
		root.Columns.Add("Name");

		UltraDataBand orders = root.ChildBands.Add("Orders");
		// Each column key is checked, ignoring case, against this band's other columns and against
		// its child bands.
		orders.Columns.Add("OrderId", typeof(int));
		orders.Columns.Add("Amount", typeof(decimal));
		root.ChildBands.Add("Notes").Columns.Add("Text");
		Print("built", root);

		orders.Columns["OrderId"].DataType = typeof(long);
		orders.Columns["Amount"].DefaultValue = "9.5";
		Print("OrderId is long, Amount defaults to 9.5", root);

		orders.Columns["Amount"].Move(orders.Columns["OrderId"], RelativePosition.Before);
		orders.Move(null, RelativePosition.After);
		Print("Amount moved before OrderId, Orders moved last", root);

		root.ChildBands.Remove("Notes");
		Print("Notes removed", root);

		MemoryStream stream = new MemoryStream();
		dataSource.SaveAsBinary(stream);
		// Rewinds the stream after writing, so LoadFromBinary reads from the start instead of from
		// the end.
		stream.Position = 0;
		UltraDataSource loaded = new UltraDataSource();
		loaded.LoadFromBinary(stream);
		Print("saved and loaded into a new data source", loaded.Band);
	}
}
