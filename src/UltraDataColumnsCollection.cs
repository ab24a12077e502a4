/*
 * Holds the columns of one band. A column key must be used neither by another column nor by a
 * child band of the same band. Adding and removing a column tells the band's bound lists of the
 * added or deleted property; changes of the collection and its columns reach the band under
 * PropertyIds.Columns. On load the columns are linked to the collection by
 * OnDeserializationComplete.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Infragistics.Shared;
using Infragistics.Shared.Serialization;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
	/// The columns of a band.
	/// </summary>
	[Serializable()]
	public class UltraDataColumnsCollection : KeyedSubObjectsCollectionBase, ISerializable
	{
		private UltraDataBand band;

		internal UltraDataColumnsCollection(UltraDataBand band)
		{
			this.band = band;
		}

		/// <summary>
		/// The band that owns the columns.
		/// </summary>
		public UltraDataBand Band
		{
			get { return this.band; }
		}

		internal ArrayList listInternal
		{
			get { return this.List; }
		}

		/// <summary>
		/// Returns the column with the key, or null.
		/// </summary>
		public UltraDataColumn this[string key]
		{
			get { return (UltraDataColumn)this.GetItem(key); }
		}

		/// <summary>
		/// Returns the column at the index.
		/// </summary>
		public UltraDataColumn this[int index]
		{
			get { return (UltraDataColumn)this.GetItem(index); }
		}

		/// <summary>
		/// Adds a column of type string.
		/// </summary>
		public UltraDataColumn Add(string key)
		{
			return this.Add(key, null);
		}

		/// <summary>
		/// Adds a column of the type.
		/// </summary>
		public UltraDataColumn Add(string key, Type dataType)
		{
			this.ValidateKey(key);

			UltraDataColumn column = new UltraDataColumn(this, key, dataType);
			this.InternalAdd(column);
			this.band.FireBindingList_DataStructureChanged(ListChangedType.PropertyDescriptorAdded, column.PropertyDescriptor);
			this.NotifyPropChange(PropertyIds.Added);

			return column;
		}

		/// <summary>
		/// Removes the column; a column of another collection is ignored.
		/// </summary>
		public void Remove(UltraDataColumn column)
		{
			if (this.Contains(column))
			{
				this.InternalRemove(column);
				column.ResetParentCollection();
				this.band.FireBindingList_DataStructureChanged(ListChangedType.PropertyDescriptorDeleted, column.PropertyDescriptor);
				this.NotifyPropChange(PropertyIds.Removed);
			}
		}

		/// <summary>
		/// Adds columns built outside a collection; null entries are skipped.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddRange(object[] columns)
		{
			foreach (UltraDataColumn column in columns)
			{
				if (null != column)
				{
					if (null != column.ParentCollection)
						throw new ArgumentException(SR.GetString("LER_ArgumentException_4"));

					column.Initialize(this);
					this.InternalAdd(column);
				}
			}
		}

		/// <summary>
		/// Checks that the key is used neither by another column nor by a child band of the band.
		/// </summary>
		protected override void ValidateKeyDoesNotExist(string key, IKeyedSubObject ignoreObject)
		{
			base.ValidateKeyDoesNotExist(key, ignoreObject);
			this.band.ChildBands.ValidateKeyDoesNotExistInternal(key, ignoreObject);
		}

		internal void ValidateKeyDoesNotExistInternal(string key, IKeyedSubObject ignoreObject)
		{
			base.ValidateKeyDoesNotExist(key, ignoreObject);
		}

		/// <summary>
		/// Passes the changes of the collection and its columns to the band.
		/// </summary>
		protected override void OnObjectPropChanged(PropChangeInfo propChange)
		{
			if (null != this.band)
				this.band.NotifyPropChange(PropertyIds.Columns, propChange);
		}

		/// <summary>
		/// Moves the column before or after the relative column; with none, beside the last one.
		/// </summary>
		internal void MoveColumn(UltraDataColumn column, UltraDataColumn relativeColumn, RelativePosition relativePosition)
		{
			this.InternalRemove(column);

			int newIndex = (null != relativeColumn) ? this.IndexOf(relativeColumn) : this.Count - 1;

			if (newIndex < 0)
				newIndex = 0;
			else if (RelativePosition.After == relativePosition)
				newIndex++;

			this.InternalInsert(newIndex, column);
		}

		internal void OnDeserializationComplete(UltraDataBand band)
		{
			this.band = band;

			foreach (UltraDataColumn column in this)
				column.OnDeserializationComplete(this);
		}

		#region Serialization

		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			for (int i = 0; i < this.Count; i++)
				Utils.SerializeProperty(info, i.ToString(), this[i]);

			this.SerializeTag(info);
		}

		/// <summary>
		/// For IDeserialization support.
		/// </summary>
		protected UltraDataColumnsCollection(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator e = info.GetEnumerator();

			while (e.MoveNext())
			{
				if (e.Current.Value is UltraDataColumn)
					this.InternalAdd((UltraDataColumn)e.Current.Value);
				else if ("Tag" == e.Current.Name)
					this.DeserializeTag(e.Current);
			}
		}

		#endregion // Serialization
	}
}
