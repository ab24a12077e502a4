/*
 * A band: a level of the data source with its own columns and child bands. A child band is shown
 * to bound lists as a property of its parent band's rows, which returns the child rows. The
 * binding source that bound controls attach to hears of every change of the band's structure,
 * unless the data source has suspended binding notifications.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Shared.Serialization;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
	/// A band of the data source.
	/// </summary>
	[Serializable()]
	public class UltraDataBand : KeyedSubObjectBase, ISerializable
	{
		private UltraDataBandsCollection parentCollection;
		private UltraDataSource dataSource;
		private UltraDataColumnsCollection columns;
		private UltraDataBandsCollection childBands;
		private DefaultableBoolean readOnly;
		private PropertyDescriptor propertyDescriptor;
		internal UltraDataBandBindingSource bindingSource;

		/// <summary>
		/// Creates a band outside any data source, to be added with AddRange.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public UltraDataBand(string key)
			: this(null, null, key)
		{
		}

		internal UltraDataBand(UltraDataBandsCollection parentCollection, UltraDataSource dataSource, string key)
			: base(key)
		{
			this.columns = new UltraDataColumnsCollection(this);
			this.childBands = new UltraDataBandsCollection(this);
			this.Initialize(parentCollection, dataSource);
		}

		/// <summary>
		/// The columns of the band.
		/// </summary>
		public UltraDataColumnsCollection Columns
		{
			get { return this.columns; }
		}

		/// <summary>
		/// The child bands of the band.
		/// </summary>
		public UltraDataBandsCollection ChildBands
		{
			get { return this.childBands; }
		}

		/// <summary>
		/// Returns true when the band has child bands.
		/// </summary>
		public bool HasChildBands
		{
			get { return this.childBands.Count > 0; }
		}

		/// <summary>
		/// The collection that holds this band; null for the root band.
		/// </summary>
		public UltraDataBandsCollection ParentCollection
		{
			get { return this.parentCollection; }
		}

		/// <summary>
		/// The data source of the band.
		/// </summary>
		public UltraDataSource DataSource
		{
			get { return this.dataSource; }
		}

		/// <summary>
		/// The depth of the band: 0 for the root band.
		/// </summary>
		public int BandLevel
		{
			get { return (null == this.parentCollection) ? 0 : this.parentCollection.ParentBand.BandLevel + 1; }
		}

		/// <summary>
		/// Returns/sets whether the values of the band's columns can be changed. A column left at
		/// Default follows it.
		/// </summary>
		public DefaultableBoolean ReadOnly
		{
			get { return this.readOnly; }
			set
			{
				if (this.readOnly != value)
				{
					this.readOnly = value;
					this.NotifyPropChange(PropertyIds.ReadOnly);
				}
			}
		}

		internal bool ReadOnlyResolved
		{
			get { return DefaultableBoolean.True == this.readOnly; }
		}

		/// <summary>
		/// The binding source that bound controls attach to; it is told of every change to the
		/// band's columns and child bands.
		/// </summary>
		public BindingSource BindingSource
		{
			get
			{
				if (null == this.bindingSource)
					this.bindingSource = new UltraDataBandBindingSource();

				return this.bindingSource;
			}
		}

		/// <summary>
		/// Moves the band before or after another band of its collection.
		/// </summary>
		public void Move(UltraDataBand relativeBand, RelativePosition relativePosition)
		{
			this.parentCollection.MoveBand(this, relativeBand, relativePosition);
		}

		/// <summary>
		/// Restores the band's settings to their defaults.
		/// </summary>
		public void Reset()
		{
			this.ReadOnly = DefaultableBoolean.Default;
		}

		internal void Initialize(UltraDataBandsCollection parentCollection, UltraDataSource dataSource)
		{
			this.parentCollection = parentCollection;
			this.dataSource = dataSource;
		}

		internal void OnDeserializationComplete(UltraDataBandsCollection parentCollection, UltraDataSource dataSource)
		{
			this.Initialize(parentCollection, dataSource);
			this.columns.OnDeserializationComplete(this);
			this.childBands.OnDeserializationComplete(this);
		}

		/// <summary>
		/// True while the band is reachable from its data source's root band.
		/// </summary>
		internal bool IsStillValid
		{
			get
			{
				if (null == this.parentCollection)
					return null != this.dataSource && this == this.dataSource.Band;

				return this.parentCollection.Contains(this) && this.parentCollection.ParentBand.IsStillValid;
			}
		}

		/// <summary>
		/// The property of the parent band's rows that returns this band's rows.
		/// </summary>
		internal PropertyDescriptor PropertyDescriptor
		{
			get
			{
				if (null == this.propertyDescriptor)
					this.propertyDescriptor = new ChildBandPropertyDescriptor(this);

				return this.propertyDescriptor;
			}
		}

		/// <summary>
		/// Tells the band's binding source that the structure changed.
		/// </summary>
		internal void FireBindingList_DataStructureChanged(ListChangedType listChangedType, PropertyDescriptor propertyDescriptor)
		{
			if (null != this.bindingSource && !(null != this.dataSource && this.dataSource.BindingNotificationsSuspended))
				this.bindingSource.FireListChanged(new ListChangedEventArgs(listChangedType, propertyDescriptor));
		}

		#region Serialization

		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Utils.SerializeProperty(info, "Key", this.Key);
			Utils.SerializeProperty(info, "Columns", this.columns);
			Utils.SerializeProperty(info, "ChildBands", this.childBands);

			if (DefaultableBoolean.Default != this.readOnly)
				Utils.SerializeProperty(info, "ReadOnly", this.readOnly);

			this.SerializeTag(info);
		}

		/// <summary>
		/// For IDeserialization support.
		/// </summary>
		protected UltraDataBand(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator e = info.GetEnumerator();

			while (e.MoveNext())
			{
				SerializationEntry entry = e.Current;

				switch (entry.Name)
				{
					case "Key":
						this.Key = (string)Utils.DeserializeProperty(entry, typeof(string), null);
						break;
					case "Columns":
						this.columns = (UltraDataColumnsCollection)Utils.DeserializeProperty(entry, typeof(UltraDataColumnsCollection), null);
						break;
					case "ChildBands":
						this.childBands = (UltraDataBandsCollection)Utils.DeserializeProperty(entry, typeof(UltraDataBandsCollection), null);
						break;
					case "ReadOnly":
						this.readOnly = (DefaultableBoolean)Utils.DeserializeProperty(entry, typeof(DefaultableBoolean), this.readOnly);
						break;
					case "Tag":
						this.DeserializeTag(entry);
						break;
				}
			}
		}

		#endregion // Serialization

		/// <summary>
		/// The binding source of a band, through which the band reports its structure changes.
		/// </summary>
		internal class UltraDataBandBindingSource : BindingSource
		{
			internal void FireListChanged(ListChangedEventArgs e)
			{
				this.OnListChanged(e);
			}
		}

		/// <summary>
		/// Returns a row's child rows of the band.
		/// </summary>
		private class ChildBandPropertyDescriptor : PropertyDescriptor
		{
			private UltraDataBand band;

			internal ChildBandPropertyDescriptor(UltraDataBand band)
				: base(band.Key, null)
			{
				this.band = band;
			}

			public override string Name
			{
				get { return this.band.Key; }
			}

			public override Type ComponentType
			{
				get { return typeof(UltraDataRow); }
			}

			public override bool IsReadOnly
			{
				get { return true; }
			}

			public override Type PropertyType
			{
				get { return typeof(UltraDataRowsCollection); }
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override object GetValue(object component)
			{
				return ((UltraDataRow)component).GetChildRows(this.band);
			}

			public override void ResetValue(object component)
			{
			}

			public override void SetValue(object component, object value)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
	}
}
