/*
 * Tests for UltraDataSource that work through its root band. Each test builds child bands and
 * columns, then checks keys, order, band levels, cell values and the events raised on a band's
 * binding source. Other tests cover saving and loading the structure, data type conversion,
 * read-only resolution, designer converters, key validation and suspended notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Xunit;

public class DataSourceTests
{
	/// <summary>
	/// xUnit creates a new test class instance for each Fact, so every test starts with its own
	/// data source whose root band is empty.
	/// </summary>
	private readonly UltraDataSource dataSource = new UltraDataSource();

	private UltraDataBand Root
	{
		get { return this.dataSource.Band; }
	}

	/// <summary>
	/// Only events raised after this subscription are recorded, in order. Tests that subscribe
	/// after their setup therefore count just the events from the steps under test.
	/// </summary>
	private static List<ListChangedEventArgs> ListenTo(UltraDataBand band)
	{
		List<ListChangedEventArgs> events = new List<ListChangedEventArgs>();
		band.BindingSource.ListChanged += delegate(object sender, ListChangedEventArgs e) { events.Add(e); };
		return events;
	}

	[Fact]
	public void AddAndInsertBandsTellTheParentAndBubbleUnderBands()
	{
		List<ListChangedEventArgs> events = ListenTo(this.Root);
		List<PropChangeInfo> changes = new List<PropChangeInfo>();
		this.Root.SubObjectPropChanged += changes.Add;

		// The Add of "Orders" produces event and change 0, so the assertions on index 1 look at
		// the Insert of "Notes".
		UltraDataBand orders = this.Root.ChildBands.Add("Orders");
		UltraDataBand notes = this.Root.ChildBands.Insert(0, "Notes");

		Assert.Same(notes, this.Root.ChildBands[0]);
		// The lowercase key still finds "Orders", so lookup by key ignores case.
		Assert.Same(orders, this.Root.ChildBands["orders"]);
		Assert.Equal(1, orders.BandLevel);
		Assert.Equal(ListChangedType.PropertyDescriptorAdded, events[1].ListChangedType);
		Assert.Equal("Notes", events[1].PropertyDescriptor.Name);
		Assert.Equal(PropertyIds.Bands, changes[1].PropId);
		Assert.Equal(PropertyIds.Added, changes[1].Trigger.PropId);
	}

	[Fact]
	public void RemoveTakesChildBandsFirstAndDisposesTheBindingSource()
	{
		UltraDataBand a = this.Root.ChildBands.Add("A");
		UltraDataBand child = a.ChildBands.Add("A1");
		this.Root.ChildBands.Add("B");
		this.Root.ChildBands.Add("C");
		this.Root.ChildBands.Add("D");
		List<ListChangedEventArgs> events = ListenTo(this.Root);
		bool disposed = false;
		a.BindingSource.Disposed += delegate { disposed = true; };

		// Removing A also takes its child A1, which the data source can then no longer find.
		this.Root.ChildBands.Remove(a);
		this.Root.ChildBands.Remove("b");
		// After A and B are gone the order is C, D, so index 0 removes C and D comes first.
		this.Root.ChildBands.RemoveAt(0);

		Assert.True(disposed);
		Assert.False(a.HasChildBands);
		Assert.Null(this.dataSource.GetBandByKey("A1"));
		Assert.Equal("D", this.Root.ChildBands[0].Key);
		Assert.Equal(ListChangedType.PropertyDescriptorDeleted, events[0].ListChangedType);
		// The listener was attached after the bands were added, so the three events are the three
		// removals.
		Assert.Equal(3, events.Count);

		this.Root.ChildBands.Clear();
		Assert.Equal(0, this.Root.ChildBands.Count);
		// After Clear the key "A" can be used again.
		this.Root.ChildBands.Add("A");
	}

	[Fact]
	public void AddRangeTakesBandsAndColumnsBuiltOutside()
	{
		UltraDataBand band = new UltraDataBand("Made");
		band.Columns.AddRange(new object[] { new UltraDataColumn("X"), null });
		// The null entries are passed on purpose; the test expects AddRange to skip them and
		// attach the band, with its columns, to this data source.
		this.Root.ChildBands.AddRange(new object[] { band, null });

		Assert.Same(this.Root.ChildBands, band.ParentCollection);
		Assert.Same(this.dataSource, band.DataSource);
		Assert.Same(band, band.Columns["X"].Band);
		band.ChildBands.Add("MadeChild");
	}

	[Fact]
	public void BandsAndColumnsMoveBeforeOrAfterAnother()
	{
		UltraDataBand a = this.Root.ChildBands.Add("A");
		UltraDataBand b = this.Root.ChildBands.Add("B");
		UltraDataBand c = this.Root.ChildBands.Add("C");
		// Trace: A, B, C becomes B, C, A, and then moving C before B gives C, B, A, so the indexes
		// of a, b and c are 2, 1 and 0.
		a.Move(c, RelativePosition.After);
		c.Move(b, RelativePosition.Before);
		Assert.Equal(new[] { 2, 1, 0 }, new[] { this.Root.ChildBands.IndexOf(a), this.Root.ChildBands.IndexOf(b), this.Root.ChildBands.IndexOf(c) });

		UltraDataColumn x = this.Root.Columns.Add("X");
		UltraDataColumn y = this.Root.Columns.Add("Y");
		Assert.Equal(1, y.Index);
		y.Move(x, RelativePosition.Before);
		Assert.Equal(0, y.Index);
		Assert.Equal(1, x.Index);
		// Z belongs to no collection; the test expects X to end at index 0 afterward.
		x.Move(new UltraDataColumn("Z"), RelativePosition.After);
		Assert.Equal(0, x.Index);
	}

	[Fact]
	public void SavedBandsAndColumnsLoadBack()
	{
		UltraDataBand orders = this.Root.ChildBands.Add("Orders");
		orders.ReadOnly = DefaultableBoolean.True;
		orders.ChildBands.Add("Lines").Columns.Add("Qty", typeof(int));
		UltraDataColumn amount = orders.Columns.Add("Amount", typeof(decimal));
		amount.DefaultValue = 2m;
		amount.AllowDBNull = DefaultableBoolean.False;
		amount.ReadOnly = DefaultableBoolean.False;
		amount.Tag = "kept";
		// An identifier is generated before saving so that IsSameIdentifier can later match the
		// loaded column to this one.
		amount.GenerateSerializedIdentifier();
		this.Root.Columns.Add("Id");

		MemoryStream stream = new MemoryStream();
		this.dataSource.SaveAsBinary(stream);
		// The stream is rewound because SaveAsBinary leaves it positioned at the end of what it
		// wrote.
		stream.Position = 0;
		UltraDataSource loaded = new UltraDataSource();
		loaded.LoadFromBinary(stream);

		UltraDataBand loadedOrders = loaded.Band.ChildBands["Orders"];
		UltraDataColumn loadedAmount = loadedOrders.Columns["Amount"];
		Assert.Equal("Id", loaded.Band.Columns[0].Key);
		Assert.Equal(DefaultableBoolean.True, loadedOrders.ReadOnly);
		Assert.Equal(typeof(int), loaded.GetBandByKey("Lines").Columns["Qty"].DataType);
		Assert.Equal(2, loaded.GetBandByKey("Lines").BandLevel);
		Assert.Equal(typeof(decimal), loadedAmount.DataType);
		Assert.Equal(2m, loadedAmount.DefaultValue);
		Assert.Equal(DefaultableBoolean.False, loadedAmount.AllowDBNull);
		Assert.Equal(DefaultableBoolean.False, loadedAmount.ReadOnly);
		Assert.Equal("kept", loadedAmount.Tag);
		Assert.True(loadedAmount.IsSameIdentifier(amount));
		Assert.Same(loadedOrders, loadedAmount.Band);
		// The loaded Orders band still rejects a band key that matches one of its columns,
		// ignoring case.
		Assert.Throws<ArgumentException>(() => loadedOrders.ChildBands.Add("amount"));
	}

	[Fact]
	public void SerializedIdentifierMatchesOnlyAGeneratedOne()
	{
		UltraDataColumn a = this.Root.Columns.Add("A");
		UltraDataColumn b = this.Root.Columns.Add("B");
		// Without a generated identifier a column does not match even itself.
		Assert.False(a.IsSameIdentifier(a));
		a.GenerateSerializedIdentifier();
		b.GenerateSerializedIdentifier();
		Assert.True(a.IsSameIdentifier(a));
		Assert.False(a.IsSameIdentifier(b));
	}

	[Fact]
	public void ColumnsAddAndRemove()
	{
		List<ListChangedEventArgs> events = ListenTo(this.Root);
		UltraDataColumn id = this.Root.Columns.Add("Id", typeof(int));
		UltraDataColumn name = this.Root.Columns.Add("Name");

		Assert.Equal(typeof(string), name.DataType);
		Assert.Same(this.Root, id.Band);
		// Event 0 comes from adding Id and carries a descriptor typed int; event 2 is the removal,
		// after the two adds.
		Assert.Equal(typeof(int), events[0].PropertyDescriptor.PropertyType);

		this.Root.Columns.Remove(id);
		Assert.Null(id.Band);
		Assert.Equal(ListChangedType.PropertyDescriptorDeleted, events[2].ListChangedType);
		Assert.Same(name, this.Root.Columns[0]);
	}

	[Fact]
	public void ColumnKeyChangeIsCheckedAndAnnounced()
	{
		UltraDataColumn a = this.Root.Columns.Add("A");
		this.Root.Columns.Add("B");
		this.Root.ChildBands.Add("Child");
		List<ListChangedEventArgs> events = ListenTo(this.Root);

		a.Key = "Renamed";
		Assert.Same(a, this.Root.Columns["Renamed"]);
		Assert.Equal(ListChangedType.PropertyDescriptorChanged, events[0].ListChangedType);
		Assert.Equal("Renamed", events[0].PropertyDescriptor.Name);
		// "b" collides with column B ignoring case and "Child" with a child band key; after both
		// failures the key remains "Renamed".
		Assert.Throws<ArgumentException>(() => a.Key = "b");
		Assert.Throws<ArgumentException>(() => a.Key = "Child");
		Assert.Equal("Renamed", a.Key);
	}

	[Fact]
	public void DataTypeChangeConvertsCachedCellsOrChangesNothing()
	{
		UltraDataBand orders = this.Root.ChildBands.Add("Orders");
		UltraDataColumn qty = orders.Columns.Add("Qty");
		qty.DefaultValue = "1";
		// Two root rows; row 1 gets three child rows in Orders. Row 0 sets "12", row 2 sets null,
		// and row 1 keeps the default.
		this.dataSource.Rows.SetCount(2);
		UltraDataRowsCollection lines = this.dataSource.Rows[1].GetChildRows(orders);
		lines.SetCount(3);
		lines[0].SetCellValue(qty, "12");
		lines[2].SetCellValue(qty, null);

		// Converting to int turns "12" into 12 and the default "1" into 1, which row 1 now
		// returns.
		qty.DataType = typeof(int);
		Assert.Equal(12, lines[0].GetCellValue(qty));
		Assert.Equal(1, qty.DefaultValue);
		Assert.Equal(1, lines[1].GetCellValue(qty));

		qty.DataType = typeof(string);
		lines[0].SetCellValue(qty, "abc");
		// "abc" cannot become an int, so the change throws and the type, the default and the cell
		// values all stay as they were.
		InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => qty.DataType = typeof(int));
		Assert.Equal(SR.GetString("LER_InvalidOperationException_2"), e.Message);
		Assert.Equal(typeof(string), qty.DataType);
		Assert.Equal("1", qty.DefaultValue);
		Assert.Equal("1", lines[1].GetCellValue(qty));

		lines[0].SetCellValue(qty, "2");
		qty.DefaultValue = "many";
		// This time every cell converts and only the default "many" fails, so the exception
		// carries a different message.
		e = Assert.Throws<InvalidOperationException>(() => qty.DataType = typeof(int));
		Assert.Equal(SR.GetString("LER_InvalidOperationException_3"), e.Message);
	}

	[Fact]
	public void DefaultValueIsConvertedToTheDataType()
	{
		UltraDataColumn column = this.Root.Columns.Add("N", typeof(int));
		column.DefaultValue = "7";
		Assert.Equal(7, column.DefaultValue);
		// The failed conversion leaves the earlier value 7 in place.
		Assert.Throws<FormatException>(() => column.DefaultValue = "seven");
		Assert.Equal(7, column.DefaultValue);
		column.DefaultValue = 5L;
		// The long 5 is converted along with the column, becoming the double 5.0.
		column.DataType = typeof(double);
		Assert.Equal(5.0, column.DefaultValue);
	}

	[Fact]
	public void ReadOnlyIsResolvedFromTheColumnThenTheBand()
	{
		UltraDataColumn column = this.Root.Columns.Add("C");
		List<ListChangedEventArgs> events = ListenTo(this.Root);

		this.Root.ReadOnly = DefaultableBoolean.True;
		// Setting Default when it is already Default raises no event.
		column.ReadOnly = DefaultableBoolean.Default;
		Assert.Empty(events);
		column.ReadOnly = DefaultableBoolean.True;
		// The descriptor is captured once, and its IsReadOnly then follows later changes: a column
		// set to Default falls back to the band's True, and False on the column overrides the
		// band.
		PropertyDescriptor descriptor = events[0].PropertyDescriptor;
		Assert.True(descriptor.IsReadOnly);
		column.ReadOnly = DefaultableBoolean.Default;
		Assert.True(descriptor.IsReadOnly);
		column.ReadOnly = DefaultableBoolean.False;
		Assert.False(descriptor.IsReadOnly);
		// 7 is not a defined DefaultableBoolean member.
		Assert.Throws<InvalidEnumArgumentException>(() => column.ReadOnly = (DefaultableBoolean)7);
	}

	[Fact]
	public void AllowDBNullResolvesDefaultAsAllowed()
	{
		UltraDataColumn column = this.Root.Columns.Add("C");
		// Left at Default, AllowDBNull resolves to allowed.
		Assert.True(((IUltraDataColumn)column).AllowDBNull);
		column.AllowDBNull = DefaultableBoolean.False;
		Assert.False(((IUltraDataColumn)column).AllowDBNull);
	}

	[Fact]
	public void IndexFollowsInsertsInFront()
	{
		UltraDataColumn b = this.Root.Columns.Add("B");
		Assert.Equal(0, b.Index);
		this.Root.Columns.Remove(b);
		// A removed column reports index -1; added back after A, it reports 1.
		Assert.Equal(-1, b.Index);
		this.Root.Columns.Add("A");
		this.Root.Columns.AddRange(new object[] { b });
		Assert.Equal(1, b.Index);
	}

	[Fact]
	public void ResetRestoresDefaultsAndClearsCachedValues()
	{
		UltraDataColumn column = this.Root.Columns.Add("C", typeof(int));
		column.DefaultValue = 3;
		column.ReadOnly = DefaultableBoolean.True;
		column.AllowDBNull = DefaultableBoolean.False;
		this.dataSource.Rows.SetCount(1);
		this.dataSource.Rows[0].SetCellValue(column, 9);

		// Clearing the cached 9 makes the row return the default value 3.
		column.ResetCachedValues();
		Assert.Equal(3, this.dataSource.Rows[0].GetCellValue(column));
		column.Reset();
		Assert.Equal(DBNull.Value, column.DefaultValue);
		Assert.Equal(DefaultableBoolean.Default, column.ReadOnly);
		Assert.Equal(DefaultableBoolean.Default, column.AllowDBNull);
		Assert.Equal(typeof(string), column.DataType);
	}

	[Fact]
	public void DesignerSeesBandsByIndexAndKeyAndColumnsByConstructor()
	{
		UltraDataBand orders = this.Root.ChildBands.Add("Orders");
		orders.ReadOnly = DefaultableBoolean.True;
		PropertyDescriptorCollection properties = TypeDescriptor.GetConverter(this.Root.ChildBands).GetProperties(this.Root.ChildBands);
		// The converter names each band property by its index and key.
		Assert.Equal("0 - Orders", properties[0].Name);
		properties[0].ResetValue(null);
		Assert.Equal(DefaultableBoolean.Default, orders.ReadOnly);

		UltraDataColumn column = orders.Columns.Add("Amount");
		// The designer rebuilds a column from this descriptor; invoking it gives a new column with
		// the same key.
		InstanceDescriptor descriptor = (InstanceDescriptor)TypeDescriptor.GetConverter(column).ConvertTo(column, typeof(InstanceDescriptor));
		Assert.Equal("Amount", ((UltraDataColumn)descriptor.Invoke()).Key);
	}

	[Fact]
	public void BandKeysAreCheckedBeforeAnythingChanges()
	{
		UltraDataBand orders = this.Root.ChildBands.Add("Orders");
		orders.ChildBands.Add("Lines");
		this.Root.Columns.Add("Id");
		this.Root.ChildBands.Add("Notes");

		Assert.Throws<ArgumentException>(() => this.Root.ChildBands.Add(""));
		// Lines exists under Orders, so a key must be unique across the whole data source,
		// ignoring case.
		ArgumentException e = Assert.Throws<ArgumentException>(() => this.Root.ChildBands["Notes"].ChildBands.Add("lines"));
		Assert.StartsWith(SR.GetString("LER_ArgumentException_1", "lines", 2), e.Message);
		// "ID" collides with the root column "Id".
		Assert.Throws<ArgumentException>(() => this.Root.ChildBands.Add("ID"));
		Assert.Throws<ArgumentException>(() => this.Root.ChildBands.AddRange(new object[] { orders }));
		// None of the failed calls added a band; only Orders and Notes remain.
		Assert.Equal(2, this.Root.ChildBands.Count);
	}

	[Fact]
	public void BandsCannotChangeWhileNotificationsAreSuspended()
	{
		UltraDataBand orders = this.Root.ChildBands.Add("Orders");
		List<ListChangedEventArgs> events = ListenTo(orders);
		this.dataSource.SuspendBindingNotifications();

		// While suspended, adding or removing a band throws.
		Assert.Throws<InvalidOperationException>(() => this.Root.ChildBands.Add("Notes"));
		Assert.Throws<InvalidOperationException>(() => this.Root.ChildBands.Remove(orders));
		// Adding a column is still allowed but raises no ListChanged event on the band.
		orders.Columns.Add("Silent");
		Assert.Empty(events);

		// A single Resume balances the single Suspend, so bands can be added again.
		this.dataSource.ResumeBindingNotifications();
		this.Root.ChildBands.Add("Notes");
	}
}
