/*
 * Defines one column of a band: its key, data type, default value, read-only and null-allowing
 * settings. Property changes are relayed to the parent columns collection. Changes that affect how
 * bound lists see the column also fire PropertyDescriptorChanged on the band, but only once a
 * property descriptor has been handed out. Changing the data type walks every cached cell value of
 * the column under its band twice: first to test that each value converts, then to store the
 * converted values. The column saves and loads its non-default settings through ISerializable and
 * can carry a generated identifier for matching columns across serialization. A type converter
 * produces an InstanceDescriptor that builds the column from its key.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Infragistics.Shared;
using Infragistics.Shared.Serialization;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
    /// Represents an item in the UltraDataColumnsCollection.
    /// </summary>
	[TypeConverter(typeof(Infragistics.Win.UltraWinDataSource.UltraDataColumn.UltraDataColumnTypeConverter))]	
	[Serializable()]
	public class UltraDataColumn : KeyedSubObjectBase, ISerializable, Infragistics.Win.UltraWinDataSource.IUltraDataColumn
	{
        #region Constructors

		/// <summary>
		/// Creates a new column.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public UltraDataColumn( string key )
            : base( key )
		{
			// The column starts detached, with no parent collection and no explicit type, so
			// DataType reports string until a type is set.
			this.Initialize( null, null );
		}

		internal UltraDataColumn( UltraDataColumnsCollection parentCollection, string key, System.Type dataType )
			: base( key )
		{
			this.Initialize( parentCollection, dataType );
		}

        #endregion //Constructors

        #region Public Members

		#region Key
		
		/// <summary>
		/// The key of the item.
		/// </summary>
		[MergableProperty(false)]
		[LocalizedDescription("LD_UltraDataColumn_P_Key")]
		public override string Key
		{
			get { return base.Key; }
			set 
			{
				// Only an actual key change goes further. Bound lists hear of it only when a
				// descriptor already exists and the column is in a band. Testing the field rather
				// than the property avoids creating a descriptor just to announce it.
				if (value != this.Key)
				{
					base.Key = value;

					if (null != this.propertyDescriptor && null != this.Band)
						this.Band.FireBindingList_DataStructureChanged( ListChangedType.PropertyDescriptorChanged, this.PropertyDescriptor );
				}
			}
		}

		#endregion // Key

		#region Band

		/// <summary>
		/// Returns the UltraDataBand that this column belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public UltraDataBand Band 
		{
			get
			{ 
				// if there isn't a parent collection, return null, this happens for bands not yet
				// added to a collection.
				if (null == this.ParentCollection)
					return null;

				return this.ParentCollection.Band;
			}
		}

		#endregion //Band

		#region DataType
		
		/// <summary>
        /// Returns/sets the System.Type that the column data can hold.
		/// </summary>
		[Editor(typeof(Infragistics.Win.Design.DataTypeUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_UltraDataColumn_P_DataType")]
        public System.Type DataType
		{
			get
			{
				// If the type was not explicitly set, just return a string type.
				if ( null != this.dataType )
					return this.dataType;
				else
					return typeof(string);
			}

            set
            {
                if (this.dataType != value)
                {
                    // The first pass only tests the conversion of every cached value. If any value
                    // fails, this throws before the default value, the cached cells or the type
                    // have been touched.
                    if (!this.CanChangeDataType(value))
                        throw new InvalidOperationException(Shared.SR.GetString("LER_InvalidOperationException_2"));

                    object newDefaultValue;
                    try
                    {
                        // The default value may need to be converted as well. It is stored once
                        // the new type is in place, since the DefaultValue setter converts to it.
                        newDefaultValue = UltraDataColumn.ConvertToDataType(this.DefaultValue, value);
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(Shared.SR.GetString("LER_InvalidOperationException_3"), e);
                    }

                    // Cached cells are rewritten while the dataType field still holds the old
                    // type. The field is assigned only after every row has been processed.
                    this.ChangeDataType(value);

                    this.dataType = value;
                    this.DefaultValue = newDefaultValue;

                    // if we've already fired off these events then we need to let any listeners know
                    // of this change
                    if (null != this.Band && this.HasPropertyDescriptorBeenAllocated)
                    {
                        // the property descriptor needs to be regenerated since the data type changed
                        this.propertyDescriptor = null;

						this.Band.FireBindingList_DataStructureChanged( ListChangedType.PropertyDescriptorChanged, this.PropertyDescriptor );
 
                    }

                    // Since our parent band always needs to respond to property changes in the 
                    // col, we should notify our parent in this case as well to prompt for the
                    // band events to be fired if needed.
                    //
                    this.NotifyPropChange(PropertyIds.DataType);
                }
            }
		}

		internal bool CanChangeDataType(System.Type newDataType)
		{
			// A column with no data source has no rows to check, so any type is accepted.
			if (null != this.DataSource)
			{
				ColumnChangeDataType_RowCallback cb = new ColumnChangeDataType_RowCallback(this, newDataType, true);
				this.DataSource.Rows.TraverseRowsCollections(cb, this.Band);
				return cb.canChangeDataType;
			}

			return true;
		}

		internal void ChangeDataType(System.Type newDataType)
		{
			if (null != this.DataSource)
			{
				ColumnChangeDataType_RowCallback cb = new ColumnChangeDataType_RowCallback(this, newDataType, false);
				this.DataSource.Rows.TraverseRowsCollections(cb, this.Band);
			}
		}

		/// <summary>
		/// One walker serves both passes. With testOnly set it only records whether every cached
		/// value converts and stops at the first failure. Without it, it writes the converted value
		/// back, or clears the cell.
		/// </summary>
		private class ColumnChangeDataType_RowCallback : IRowsCollectionCallback
		{
			private UltraDataColumn column;
			private System.Type newDataType;
			private bool testOnly;
			/// <summary>
			/// Starts true and is only ever set to false, so one failing value anywhere decides the
			/// result.
			/// </summary>
			internal bool canChangeDataType = true;
			internal ColumnChangeDataType_RowCallback(UltraDataColumn column, System.Type newDataType, bool testOnly)
			{
				this.column = column;
				this.testOnly = testOnly;
				this.newDataType = newDataType;
			}

			bool IRowsCollectionCallback.ProcessRowsCollection(UltraDataRowsCollection rows)
			{
				for (int i = 0; i < rows.Count; i++)
				{
					UltraDataRow row = rows.GetRowAt(i, false);

					// skip ones without a cached value
					if (null == row || false == row.IsCellValueCached(column))
						continue;

					object newValue = null;

					// get the cached value for the column
					object currentValue = row.GetCellValue(this.column, false, false);

					// try to convert it to the new type
					try
					{
						// Example: a cached "12" becomes 12 for typeof(int), while "abc" makes
						// Convert.ChangeType throw and lands in the catch below.
						newValue = UltraDataColumn.ConvertToDataType(currentValue, this.newDataType);
					}
					catch (Exception)
					{
						// if we're unable to convert it then we know the type cant be changed
						this.canChangeDataType = false;

						// if we're just testing the validity of changing the type then just aboort 
						// the operations
						if (this.testOnly)
							return false;
					}

					if (!this.testOnly)
					{
						// if the cell contains null then just clear the cached value
						if ( newValue != null )
						{
							row.ParentCollection.SetCellValue(row, this.column, newValue); 
						}
						else
						{
							row.ClearCellValue(this.column);
						}
					}
				}

				return true;
			}
		}
		
		#endregion //DataType

		#region DefaultValue

		/// <summary>
		/// Returns/sets the value that will be used when a new row is added.
		/// </summary>
		[TypeConverter(typeof(Infragistics.Shared.PrimitiveTypeConverter))]
		[Editor(typeof(Infragistics.Shared.PrimitiveTypeUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_UltraDataColumn_P_DefaultValue")]
		public object DefaultValue
		{
			get 
			{
				// An unset default reads as DBNull.Value, and ShouldSerializeDefaultValue treats
				// both null and DBNull as not worth saving.
				return (null == this.defaultValue) ? System.DBNull.Value : this.defaultValue;
			}
			set
			{
				// This is a reference comparison. Assigning a boxed 5 when another boxed 5 is
				// stored still runs the conversion and the notification.
				if ( this.defaultValue != value )
				{
                    // The value is converted to the current DataType. For example, "7" on an int
                    // column stores the int 7. A value that cannot convert throws from
                    // Convert.ChangeType and leaves the field unchanged.
                    this.defaultValue = this.ConvertToDataType(value);

					this.NotifyPropChange( PropertyIds.DefaultValue );
				}
			}
		}

		#endregion //DefaultValue

		#region ParentCollection

		/// <summary>
		/// The parent collection of this item.
		/// </summary>
		[Browsable( false )]
		public UltraDataColumnsCollection ParentCollection
		{
			get { return this.parentCollection; }
		}

		#endregion //ParentCollection
		
		#region ReadOnly

		/// <summary>
		/// Returns/sets whether any changes can be made to the data. Default is Uninitialized.
		/// </summary>
		[LocalizedDescription("LD_UltraDataColumn_P_ReadOnly")]
		public DefaultableBoolean ReadOnly
		{
			get { return this.readOnly; }
			set 
			{
				if (!Enum.IsDefined(typeof(Infragistics.Win.DefaultableBoolean),value))
					throw new System.ComponentModel.InvalidEnumArgumentException("AllowAdd",(int)value, typeof(Infragistics.Win.DefaultableBoolean));

				if (this.readOnly != value)
				{
					this.readOnly = value;

					// Bound lists are told only if they have already received this column's
					// descriptor. The parent collection is notified in every case.
					if (null != this.Band && this.HasPropertyDescriptorBeenAllocated)
					{
						this.Band.FireBindingList_DataStructureChanged( ListChangedType.PropertyDescriptorChanged, this.PropertyDescriptor );
					}

					this.NotifyPropChange( PropertyIds.ReadOnly );
				}
			}
		}

		#endregion //ReadOnly

		#region Index

		/// <summary>
		/// Returns the index of this column in the UltraDataColumnCollection.
		/// </summary>
		[MergableProperty(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Index
		{
			get
			{
				// Use the cached index value if the column is cached here.
				// 
				try
				{
					// The cached index is trusted only while the list still holds this column at
					// that slot. Example: if cachedIndex is 2 and another column is inserted in
					// front, slot 2 holds a different column, so IndexOf runs and caches 3.
					if ( this.cachedIndex >= 0
						&& this.cachedIndex < this.parentCollection.listInternal.Count
						&& this == this.parentCollection.listInternal[ this.cachedIndex ] )
						return this.cachedIndex;
				}
				catch ( Exception ) { }

				// Since we are finding the index of the column in the collection,
				// cache it so that we don't have to look it up next in the same loop.
				// 
				return this.cachedIndex = ( null != this.ParentCollection )
					? this.ParentCollection.IndexOf( this ) : -1;
			}
		}

		#endregion //Index

		#region AllowDBNull

		/// <summary>
		/// Control whether a value can be set to null for this column.
		/// </summary>
		[LocalizedDescription("LDR_UltraDataColumn_P_AllowDBNull")]
		public DefaultableBoolean AllowDBNull
		{
			get { return this.allowDBNull; }
			set
			{
				// Unlike ReadOnly, this change fires no descriptor event; it only notifies the
				// parent collection.
				if ( this.allowDBNull != value )
				{
					this.allowDBNull = value;
					this.NotifyPropChange( PropertyIds.AllowDBNull );
				}
			}
		}

		#endregion //AllowDBNull

        #region Methods

		/// <summary>
		/// Clears the cell values that have been cached for this column
		/// </summary>
		public void ResetCachedValues()
		{
			// make sure the datasource is valid
			if ( null != this.DataSource )
			{
				// ask the datasource to clear the cell contents for this column for all rows 
				// under the column's parent band
				this.DataSource.ResetCachedValues(this.Band, this);
			}
		}

		/// <summary>
		/// Restores the DefaultableBoolean values to their original settings
		/// </summary>
		public void ResetReadOnly()
		{
			this.ReadOnly = DefaultableBoolean.Default;
		}

		/// <summary>
		/// Restores the DefaultValue to its original setting
		/// </summary>
		public void ResetDefaultValue()
		{
			// Null passes through ConvertToDataType unchanged, so the field becomes null and
			// DefaultValue reads DBNull.Value again.
			this.DefaultValue = null;
		}

		/// <summary>
		/// Reset the DataType property
		/// </summary>
		public void ResetDataType()
		{
			// This goes through the DataType setter, so when a type was set, cached values are
			// tested and converted as for any other type change.
			this.DataType = null;
		}

		/// <summary>
		/// Reset the AllowDBNull property
		/// </summary>
		public void ResetAllowDBNull()
		{
			this.AllowDBNull = DefaultableBoolean.Default;
		}

		/// <summary>
		/// Resets all of the properties to their initial setting
		/// </summary>
		public void Reset()
		{
			this.ResetReadOnly();
			this.ResetDataType();
			this.ResetDefaultValue();
			this.ResetAllowDBNull();
		}

        /// <summary>
        /// This API is not supported.
        /// </summary>
        /// <param name="relativeColumn"></param>
        /// <param name="relativePosition"></param>
        public void Move(UltraDataColumn relativeColumn, Infragistics.Win.RelativePosition relativePosition)
        {
            // Needs the column to be in a collection; on a detached column parentCollection is
            // null and the call throws NullReferenceException.
            this.parentCollection.MoveColumn(this, relativeColumn, relativePosition);
        }

		#endregion // Methods

		#endregion // Public Members

		#region Internal Members

		internal UltraDataColumnPropertyDescriptor PropertyDescriptor
		{
			get
			{
				// Created on first request and kept until a DataType change discards it.
				// HasPropertyDescriptorBeenAllocated uses this to skip events when no descriptor
				// has been handed out.
				if (null == this.propertyDescriptor)
					this.propertyDescriptor = new UltraDataColumnPropertyDescriptor( this );

				return this.propertyDescriptor;
			}
		}

		internal bool HasPropertyDescriptorBeenAllocated
		{
			get { return null != this.propertyDescriptor; }
		}

		internal bool ReadOnlyResolved
		{
			// Resolution order: design mode is never read-only; then an explicit True or False on
			// the column; otherwise the band's resolved value. Example: Default on a column in a
			// read-only band gives true.
			get 
			{ 
				// never readonly when in design mode
				if ( null != this.DataSource && this.DataSource.DesignModeInternalResolved )
					return false;

				if (DefaultableBoolean.True == this.ReadOnly)
					return true;

				if (DefaultableBoolean.False == this.ReadOnly)
					return false;

				return this.Band.ReadOnlyResolved;
			}
		}

		internal UltraDataSource DataSource
		{
			get 
			{
				if (null == this.Band)
					return null;

				return this.Band.DataSource;
			}
		}

		internal bool IsStillValid
		{
			get
			{
				// Valid only while the column is in a band that is itself still valid and the
				// column can still be found in its collection.
				return ( null != this.Band && this.Band.IsStillValid ) && ( this.Index >= 0 );
			}
		}

		/// <summary>
		/// Returns whether AllowDBNull property value is resolved to allow DBNull.Value.
		/// </summary>
		internal bool AllowDBNullResolved
		{
			get
			{
				// Only an explicit False forbids DBNull; Default and True both allow it.
				return ( DefaultableBoolean.False != this.allowDBNull );
			}
		}

		internal string SerializedIdentifier
		{
			get { return this.serializedIdentifier; }
		}
		
		#endregion // Internal Members

		#region Private Members

        /// <summary>
        /// Sets only the parent link and leaves the data type alone. The overload below also
        /// replaces the type.
        /// </summary>
        internal void Initialize(UltraDataColumnsCollection parentCollection)
		{
			this.parentCollection = parentCollection; 
		}
		internal void Initialize( UltraDataColumnsCollection parentCollection, System.Type dataType )
		{
			this.dataType = dataType;
			this.Initialize( parentCollection );
		}

		internal void OnDeserializationComplete(UltraDataColumnsCollection parentCollection)
		{
			this.parentCollection = parentCollection;
		}

        internal static object ConvertToDataType(object value, System.Type dataType)
        {
            // Values that are null, DBNull or already of the target type are returned as they are.
            // Otherwise Convert.ChangeType is used, which throws when no conversion exists.
            // Example: "42" to typeof(int) gives 42, while the int 5 to typeof(object) is returned
            // unchanged. A null type stands for string, as DataType reports it.
            if (null == dataType)
                dataType = typeof(string);

            if (null == value || System.DBNull.Value == value || dataType.IsAssignableFrom(value.GetType()))
                return value;

            return Convert.ChangeType(value, dataType);
        }

        internal object ConvertToDataType(object value)
        {
            return UltraDataColumn.ConvertToDataType(value, this.DataType);
        }

		/// <summary>
		/// After this, Band and DataSource return null, so the methods that depend on them treat
		/// the column as detached.
		/// </summary>
		internal void ResetParentCollection()
		{
			this.parentCollection = null;
		}

        #endregion // Private Members

        #region ShouldSerialize...

        protected internal bool ShouldSerialize()
        {
			// True when any saved setting differs from its default. The key is left out because
			// ShouldSerializeKey returns false.
			return
				this.ShouldSerializeDataType() ||
                this.ShouldSerializeReadOnly() ||
				this.ShouldSerializeTag() ||
                this.ShouldSerializeDefaultValue() ||
                this.ShouldSerializeAllowDBNull() 
                ;
        }

        protected internal bool ShouldSerializeReadOnly()
        {
            return DefaultableBoolean.Default != this.readOnly;
        }

		/// <summary>
		/// Returns a value that indicates whether this object should serialize its properties.
		/// </summary>
		/// <remarks>
		/// <p class="body">This api is used programmatically by the Infragistics development tools to determine at design 
		/// time whether the specified key is in a non-default state and therefore needs to be serialized. Use the Reset API 
		/// to reset the key to its default state.</p>
		/// </remarks>
		public override bool ShouldSerializeKey()
		{
			// The key still reaches generated code as the constructor argument that
			// UltraDataColumnTypeConverter puts into the InstanceDescriptor.
			// ISerializable.GetObjectData always writes it as well.
			return false;
		}

        /// <summary>
        /// returns true if the DefaultValue property needs to be serialized
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeDefaultValue()
        {
            return
                null != this.defaultValue
                &&
                !System.DBNull.Value.Equals(this.defaultValue)
                ;
        }

        /// <summary>
        /// returns true if the DataType property needs to be serialized
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeDataType()
        {
            // Both an unset type and an explicit string type count as the default, since DataType
            // reports string for both.
            return null != this.dataType
                && typeof( string ) != this.dataType;
        }

        /// <summary>
        /// returns true if the AllowDBNull property needs to be serialized
        /// </summary>
        /// <returns></returns>
		protected bool ShouldSerializeAllowDBNull()
		{
			return DefaultableBoolean.Default != this.allowDBNull;
		}

        #endregion //ShouldSerialize...

		#region GetObjectData

		/// <summary>
		/// Obtains extra information for serialization (virtual method).
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Save the data type
			if ( this.ShouldSerializeDataType() )
			{
                // Only non-default settings are written. The constructor below calls Reset first,
                // so any entry left out loads as its default.
                Utils.SerializeProperty( info, "DataType", this.DataType );
			}

            // serialize the defaultvalue
            if (ShouldSerializeDefaultValue())
			{
                Utils.SerializeProperty( info, "DefaultValue", this.DefaultValue);
			}

			// serialize the key
            // We need to assume that whoever called getstate on
            // us needs the key as well so we'll always serialize it.
			Utils.SerializeProperty( info, "Key", this.Key );
			
			// serialize the readonly
            if (ShouldSerializeReadOnly())
			{
                Utils.SerializeProperty( info, "ReadOnly", this.ReadOnly );
			}

            // Serialize AllowDBNull property.
            //
            if ( ShouldSerializeAllowDBNull() )
            {
                Utils.SerializeProperty( info, "AllowDBNull", this.AllowDBNull );
            }

            // Serialized identifier.
            //
            if ( null != this.serializedIdentifier && this.serializedIdentifier.Length > 0 )
            {
				Utils.SerializeProperty( info, "SerializedIdentifier", this.SerializedIdentifier );
            }

			// serialize the tag
			this.SerializeTag(info);

            // this will actually write out its own entries
			this.GetObjectData( info, context );
		}

		#endregion //GetObjectData

		#region Custom Deserialization Constructor

		/// <summary>
		/// For IDeserialization support.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected UltraDataColumn(SerializationInfo info, StreamingContext context)
		{
			// Reset runs before any entry is read. Every setting missing from the stream therefore
			// keeps its default, which matches the writer skipping defaults.
			this.Reset();

			// start an enumerator going on the serialization stuff
			SerializationInfoEnumerator e = info.GetEnumerator();

			// loop through the list values in the serialization info object
			while ( e.MoveNext() )
			{
				SerializationEntry entry = e.Current;

				switch ( entry.Name  )
				{
					case "DataType":

						// Assigns the field directly, bypassing the setter, so no cached-value
						// conversion or notification runs while loading.
						this.dataType = 
                            (System.Type)Utils.DeserializeProperty( entry, 
                                                                    typeof( System.Type ),
                                                                    this.DataType );
						break;

					case "DefaultValue":

                        this.defaultValue = 
                            Utils.DeserializeProperty( entry,                                                            
                                                       typeof( System.Object ),
                                                       this.DefaultValue);                        
						break;

					case "Key":

						// Goes through the Key setter, but no descriptor exists yet, so no
						// structure-change event fires.
						this.Key = (string) Utils.DeserializeProperty( entry, typeof( string ),
							this.Key );
						break;

					case "ReadOnly":

                        this.readOnly = 
                            (Infragistics.Win.DefaultableBoolean)Utils.DeserializeProperty( entry,
                            typeof( Infragistics.Win.DefaultableBoolean ),
                            this.ReadOnly );
						break;
						
					case "Tag":

						this.DeserializeTag(entry);
						break;

                    case "AllowDBNull":

                        this.allowDBNull =
                            (Infragistics.Win.DefaultableBoolean)Utils.DeserializeProperty( entry,
                            typeof( Infragistics.Win.DefaultableBoolean ),
                            this.allowDBNull );
                        break;

                    case "SerializedIdentifier":

                        this.serializedIdentifier = ((string)Utils.DeserializeProperty(entry,
														typeof(string),
														this.serializedIdentifier));
                        
						break;
				}
			}
		}

		#endregion //Custom Deserialization Constructor

		#region OnObjectPropChanged

		/// <summary>
		/// Method that is called when the values of a property on this object changes (virtual method).
		/// </summary>
		/// <param name="propChange">Information about the property that changed.</param>
		/// <remarks>Derived classes should override this method to be notified of a change to any of their 
		/// properties. Any derived class that implements this method should call its base class implementation 
		/// or the parent collection will not be notified of the change.</remarks>
		protected override void OnObjectPropChanged(PropChangeInfo propChange)
		{
			// Every change is wrapped in PropertyIds.Column and passed to the parent collection; a
			// detached column notifies no one.
			if (null != this.parentCollection)
                this.parentCollection.NotifyPropChange( PropertyIds.Column, propChange );
		}

		#endregion //OnObjectPropChanged

		#region ToString

		/// <summary>
		/// Returns the string value of this object.
		/// </summary>
		/// <returns>An empty string.</returns>
		public override string ToString()
		{
			// Return an empty string.
			return string.Empty;
		}

		#endregion //ToString

		#region Private Members

		private UltraDataColumnsCollection				parentCollection;
		private System.Type							dataType;
		private object								defaultValue;
		private DefaultableBoolean					readOnly;
		/// <summary>
		/// Null until first requested through PropertyDescriptor, and reset to null when DataType
		/// changes.
		/// </summary>
		private UltraDataColumnPropertyDescriptor	propertyDescriptor;
		/// <summary>
		/// Starts at 0. The Index getter checks it before trusting it.
		/// </summary>
		private int									cachedIndex;
		private DefaultableBoolean					allowDBNull;
        private string serializedIdentifier;

        /// <summary>
        /// Generates the serialized identifier for this column if it doesn't already have one. 
        /// Note that this has to be called after the column has been deserialized and has been added to a UltraDataBand.
        /// </summary>
        public void GenerateSerializedIdentifier( )
        {            
			// An existing identifier is kept, so repeated calls do not change it. The value is a
			// new GUID string, and ISerializable.GetObjectData writes it whenever it is not empty.
			if ( null == this.serializedIdentifier || 0 == this.serializedIdentifier.Length )
				this.serializedIdentifier = System.Guid.NewGuid( ).ToString( );
        }

		/// <summary>
		/// Returns true if the specified column is same as this column from IOW standpoint. This basically means if the other
		/// column is the same one as this column prior to serialization.
		/// </summary>
		/// <param name="otherColumn"></param>
		/// <returns></returns>
        public bool IsSameIdentifier( UltraDataColumn otherColumn )
        {
			// Two columns match only when both carry a non-empty identifier and the strings are
			// equal. A column without one matches nothing, not even itself.
			if ( null == this.serializedIdentifier || 0 == this.serializedIdentifier.Length 
				|| null == otherColumn
				|| null == otherColumn.SerializedIdentifier || 0 == otherColumn.SerializedIdentifier.Length )
            {
                return false;
            }
            else
            {
                return this.serializedIdentifier == otherColumn.SerializedIdentifier;
            }
        }

        #endregion // Private Members

		// a type converter added to provide conversion to an InstanceDescriptor for
		// in CodeDom generation scenarious
		//
		/// <summary>
		/// Provides a type converter to convert ultradata column objects to other representations.
		/// </summary>		
		public sealed class UltraDataColumnTypeConverter : ExpandableObjectConverter
		{
			/// <summary>
			/// Determines if the column type converter is able to convert a column to the specified type
			/// </summary>
			/// <param name="context">An ITypeDescrptorContext that provides a format context.</param>
			/// <param name="destinationType">The Type to convert the <paramref name="value"/> parameter to.</param>
			/// <returns>True if this converter can perform the conversion.</returns>
			public override bool CanConvertTo( ITypeDescriptorContext context, System.Type destinationType )
			{
				if ( destinationType == typeof(InstanceDescriptor) )
					return true;
		
				return base.CanConvertTo( context, destinationType );
			}

			/// <summary>
			/// Converts a column to another type
			/// </summary>
			/// <param name="context">An ITypeDescrptorContext that provides a format context.</param>
			/// <param name="culture">A CultureInfo object. If null is passed, the current culture is assumed.</param>
			/// <param name="value">The object to convert.</param>
			/// <param name="destinationType">The Type to convert the <paramref name="value"/> parameter to.</param>
			/// <returns>An object that represents the converted value.</returns>
			public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType )
			{
				if ( destinationType == null )
				{
					throw new ArgumentNullException("destinationType"); 
				}

				if ( destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is UltraDataColumn )
				{
					UltraDataColumn col = value as UltraDataColumn;

					// This is the public single-string constructor, so generated code rebuilds the
					// column from its key alone.
					System.Reflection.ConstructorInfo cInfo = typeof(UltraDataColumn).GetConstructor (new Type[] { typeof(string)  } );

					if ( cInfo != null ) 
					{
						// Passing false marks the descriptor as incomplete, so the designer
						// serializer also writes the column's other non-default properties after
						// the constructor call.
						return new System.ComponentModel.Design.Serialization.InstanceDescriptor( cInfo, new object[] { col.Key } , false);
					}
				}					
				return base.ConvertTo( context, culture, value, destinationType );
			}
		}

        #region IUltraDataColumn Members

        bool IUltraDataColumn.AllowDBNull
        {
            get
            {
                // Callers through the interface get the resolved answer, with Default counting as
                // allowed.
                return this.AllowDBNullResolved;
            }
        }

        #endregion
    }

}
