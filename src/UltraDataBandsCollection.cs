/*
 * Holds the child bands of one band and keeps their keys unique. Insert checks a new key against
 * every band in the data source and, through the ValidateKeyDoesNotExist override, against the
 * parent band's columns. It then tells the parent band's bound lists that a property was added,
 * and Remove reports a deleted property after first clearing the band's own children. Changes of
 * the collection and its bands are relayed to the parent band under PropertyIds.Bands. On load the
 * deserialization constructor parks bands in a side list,
 * IDeserializationCallback.OnDeserialization moves them into the collection, and
 * OnDeserializationComplete then links the parent and the children.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ComponentModel;
using Infragistics.Shared;
using Infragistics.Shared.Serialization;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
    /// Class that represents a collection of UltraDataBand objects.
	/// </summary>
	[TypeConverter(typeof(Infragistics.Win.UltraWinDataSource.UltraDataBandsCollection.UltraDataBandsCollectionConverter))]
	[Editor(typeof(Infragistics.Win.UltraWinDataSource.UltraDataBandsCollection.UltraDataBandsCollectionUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
	[Serializable()]
	public class UltraDataBandsCollection : KeyedSubObjectsCollectionBase, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// The parent band is required here. Only the deserialization constructor leaves it null,
		/// until OnDeserializationComplete supplies it.
		/// </summary>
		internal UltraDataBandsCollection( UltraDataBand parentBand )
		{
			if (parentBand == null)
				throw new ArgumentNullException("parentBand");

			this.parentBand = parentBand;
		}

        #region Base Class Overrides

        /// <summary>
        /// Returns the initial capacity of the KeyedSubObjectsCollectionBase.
        /// </summary>
        protected override int InitialCapacity
        {
            // Starts at 5. The deserialization constructor raises it to at least the stored Count.
            get { return this.initialCapacity; }
        }

        /// <summary>
        /// Indicates whether this is a modifiable collection
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Determines if duplicate keys are allowed
        /// </summary>
        public override bool AllowDuplicateKeys
        {
            get { return false; }
        }

        /// <summary>
        /// Determines if null keys are allowed for this collection
        /// </summary>
        public override bool AllowEmptyKeys
        {
            get { return false; }
        }

		/// <summary>
		/// Notifies the parent band when a property of the collection or one of its items changes.
		/// </summary>
		/// <param name="propChange">Information about the property that changed.</param>
		protected override void OnObjectPropChanged(PropChangeInfo propChange)
		{
			// Changes bubble upward. A change to this collection or to one of its bands reaches
			// the parent band wrapped in PropertyIds.Bands, so the parent's listeners can tell a
			// child-band change from one of the parent's own.
			if (null != this.parentBand)
				this.parentBand.NotifyPropChange( PropertyIds.Bands, propChange );
		}

		/// <summary>
		/// Returns an empty string.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}

		/// <summary>
		/// Checks that the key is used neither by another band nor by a column of the parent band.
		/// </summary>
		protected override void ValidateKeyDoesNotExist(string key, IKeyedSubObject ignoreObject)
		{
			// The base check covers the keys of sibling bands. The second check also rejects a key
			// held by a column of the parent band, so the child bands and columns of one band
			// never share a key.
			base.ValidateKeyDoesNotExist(key, ignoreObject);

			if (this.ParentBand != null && this.ParentBand.Columns != null)
				this.ParentBand.Columns.ValidateKeyDoesNotExistInternal(key, ignoreObject);
		}

        #endregion // Base Class Overrides

        #region Public Members

		/// <summary>
		/// Returns a reference to the object that owns the collection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UltraDataBand ParentBand
		{
			get { return this.parentBand; }
		}

        /// <summary>
        /// Returns an UltraDataBand with the specified bandkey.
        /// </summary>
        public UltraDataBand this[string key]
        {
            get
            {
                return (UltraDataBand)this.GetItem(key);
            }
        }

        /// <summary>
        /// Returns an UltraDataBand at the specified index.
        /// </summary>
        public UltraDataBand this[int index]
        {
            get
            {
                return (UltraDataBand)this.GetItem(index);
            }
        }
 
        /// <summary>
        /// Creates a new data band.
        /// </summary>
        public UltraDataBand Add( string bandKey )
        {
            // Appending is an insert at Count, so it goes through every check and notification of
            // Insert.
            return this.Insert(this.Count, bandKey);
        }

        /// <summary>
        /// Creates a new band and inserts it at the specified index in the collection.
        /// </summary>
        public UltraDataBand Insert( int index, string bandKey)
        {
            // Both checks run before anything changes, so a failure leaves the collection as it
            // was.
            UltraDataSource.ValidateBindingNotificationsNotSuspended(this.DataSource);
            this.ValidateKey(bandKey);

            // Band keys must be unique throughout the entire data source.
            UltraDataBand existingBand = this.DataSource.GetBandByKey(bandKey);
            // The message names the band level of the conflicting band, which can sit anywhere in
            // the band hierarchy, not only in this collection.
            if (null != existingBand)
                throw new ArgumentException(Shared.SR.GetString("LER_ArgumentException_1", bandKey, existingBand.BandLevel), "bandKey");

            UltraDataBand band = new UltraDataBand(this, this.DataSource, bandKey );
            this.InternalInsert( index, band );

            // The new band is exposed to bound lists as a property of its parent band, so lists
            // bound to the parent are told of the added descriptor first. The general Added
            // notification follows.
            if ( this.ParentBand != null )
                this.ParentBand.FireBindingList_DataStructureChanged( System.ComponentModel.ListChangedType.PropertyDescriptorAdded, 
                                                                      band.PropertyDescriptor );

            this.NotifyPropChange( PropertyIds.Added );


            return band;
        }

        /// <summary>
		/// Removes an item from the collection.
		/// </summary>
		public void Remove( string bandKey )
		{
			// The band is looked up through the string indexer and then removed exactly as in the
			// overload below.
			this.Remove(this[bandKey]);
		}

		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		public void Remove( UltraDataBand band )
		{
            // This check runs even when the band turns out not to belong to this collection; such
            // a band is otherwise ignored.
            UltraDataSource.ValidateBindingNotificationsNotSuspended(this.DataSource);
			if (this.Contains(band))
			{
				// Nested bands are removed first through Clear. Each of them passes through the
				// same unhooking, disposal and notification before its parent leaves.
				if (band.HasChildBands)
				{
					band.ChildBands.Clear();
				}
				// Unhooking stops the removed band from still relaying its property changes to
				// this collection.
				band.SubObjectPropChanged -= this.SubObjectPropChangeHandler;
				this.InternalRemove(band);

				// The binding source is disposed and the field cleared, so the detached band keeps
				// no live binding.
				if (band.bindingSource != null)
				{
					band.bindingSource.Dispose();
					band.bindingSource = null;
				}

                if (this.ParentBand != null)
                    this.ParentBand.FireBindingList_DataStructureChanged(System.ComponentModel.ListChangedType.PropertyDescriptorDeleted,
                        band.PropertyDescriptor);

				this.NotifyPropChange(PropertyIds.Removed);
			}

		}

		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		public void RemoveAt( int index )
		{
			this.Remove(this[index]);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void Clear()
		{
			if (this.Count > 0)
			{
				// The loop runs backwards so that removing item i does not shift the items still
				// to visit. With Count 3 it removes indexes 2, 1 and 0.
				for (int i = this.Count - 1; i >= 0; i--)
				{
					this.Remove(this[i]);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddRange(object[] bands)
		{
			// Takes bands that were built outside the collection. Null entries are skipped, and a
			// band that already has a parent collection causes an ArgumentException. Unlike
			// Insert, there is no key check against the data source and no change notification.
			for (int i = 0; i < bands.Length; i++)
			{
				UltraDataBand band;
				band = (UltraDataBand)bands[i];		

				if (band != null)
				{
					if (band.ParentCollection != null)
						throw new System.ArgumentException(Shared.SR.GetString("LER_ArgumentException_4"));

					// Initialize comes before InternalAdd, so the band knows its collection and
					// data source by the time it enters the list.
					band.Initialize(this, this.DataSource);
					this.InternalAdd(band);
				}
			}
		}

		#endregion // Public Members

        #region Internal Members

		internal UltraDataSource DataSource
		{
			get
			{
				// if there isn't a parent band, return null, this happens for bands not yet
				// added to a collection.
				if (this.ParentBand == null)
					return null;

				return this.ParentBand.DataSource;
			}
		}

        /// <summary>
        /// When we serialize the UltraDataBand we serialize this collection as well and we serialize the tag of the base key
        /// collection object but we don't write the parent property for the band object that was serialized. So instead when that
        /// collection is deserialize we need to add the deserialize sub bands to a temporary collection that we won't dispoase when
        /// we call the constructor and then in our parent band collection deserialization callback function we will then add this band
        /// to our list directly so we don't have band's reference AddRange method.
        /// </summary>
        private System.Collections.ArrayList BandsForDeserializationCallBack
        {
			get 
			{ 
				// The list is created lazily. OnDeserialization empties it and sets the field to
				// null, so a later read gets a fresh empty list.
				if (this.bandsForDeserializationCallBack == null)
					this.bandsForDeserializationCallBack = new System.Collections.ArrayList();

				return this.bandsForDeserializationCallBack;
			}
			set { this.bandsForDeserializationCallBack = value; }
        }

        /// <summary>
        /// The foreach only sees bands that IDeserializationCallback.OnDeserialization has already
        /// moved in, so that callback has to run first. Each child receives this collection and the
        /// data source reached through the new parent band.
        /// </summary>
        internal void OnDeserializationComplete(UltraDataBand parentBand)
        {
			this.parentBand = parentBand;

			foreach (UltraDataBand childBand in this)
			{
				childBand.OnDeserializationComplete(this, this.parentBand.DataSource);
			}
        }

		/// <summary>
		/// Works on Band.ParentCollection rather than this, and computes the target index after the
		/// removal. Example: [A,B,C] moving A after C removes A to give [B,C], finds C at 1, adds 1
		/// for After and inserts at 2, giving [B,C,A].
		/// </summary>
		internal void MoveBand(UltraDataBand Band, UltraDataBand relativeBand, RelativePosition relativePosition)
		{
			// Remove the item from the list
			//
			UltraDataBandsCollection srcCollection = Band.ParentCollection;

			srcCollection.InternalRemove( Band );

			int newIndex = -1;

			// With no relative band the anchor is the last remaining item. For [B,C] that gives 1,
			// so After appends at 2 and Before inserts at 1.
			if ( null != relativeBand )
				newIndex = srcCollection.IndexOf( relativeBand );
			else
				newIndex = srcCollection.Count - 1;

			// A relative band that is not found gives -1 and sends the moved band to the front,
			// whatever the position asked for.
			if ( newIndex < 0 )
				newIndex = 0;
			else if ( RelativePosition.After == relativePosition )
				newIndex++;

			srcCollection.InternalInsert( newIndex, Band );
		}

		/// <summary>
		/// Checks to see if the key is already in the collection, but ignores the specified object
		/// </summary>
		internal void ValidateKeyDoesNotExistInternal(string key, IKeyedSubObject ignoreObject)
		{
			// Runs only the base check, without the column check that the override adds.
			base.ValidateKeyDoesNotExist(key, ignoreObject);
		}

        #endregion // Internal Members

		#region Serialization

		#region GetObjectData

		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Count is written first, then each band under its index as the entry name ("0", "1",
			// ...), then the tag. The reader recognizes bands by their value type, not by these
			// names.
			Utils.SerializeProperty( info, "Count", this.Count );

			for ( int i = 0; i < this.Count; i++ )
				Utils.SerializeProperty( info, i.ToString(), this[i] );

			// serialize the tag
			this.SerializeTag(info);
		}

		#endregion // GetObjectData

		#region Custom Deserialization Constructor

		/// <summary>
		/// For IDeserialization support.
		/// </summary>
		protected UltraDataBandsCollection(SerializationInfo info, StreamingContext context)
			: base()
		{
			// Entries are read in stored order. Bands are parked in the side list rather than
			// added, because the collection has no parent band yet.
			SerializationInfoEnumerator e = info.GetEnumerator();

			while ( e.MoveNext() )
			{
				SerializationEntry entry = e.Current;

				if ( entry.Value is UltraDataBand )
				{
					UltraDataBand band = (UltraDataBand)Utils.DeserializeProperty( entry, typeof ( UltraDataBand ), null );

					if ( null != band )
						this.BandsForDeserializationCallBack.Add( band );
				}
				else
				{
					switch ( entry.Name )
					{
						case "Count":
					
							// Count shouldn't be lesser than initialCapacity
							//
							this.initialCapacity = Math.Max( this.initialCapacity, (int)Utils.DeserializeProperty( entry, typeof ( int ), this.initialCapacity ) );
							break;

						case "Tag":
					
							this.DeserializeTag( entry );
							break;
					}
				}
			}
		}

		#endregion // Custom Deserialization Constructor

        /// <summary>
        /// InternalAdd puts each parked band into the list in stored order without calling
        /// Initialize. Linking the bands to their collection and data source is left to
        /// OnDeserializationComplete.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
			// Add the bands from the BandsForDeserializationCallback array to our list directly
			// so we don't have band's reference AddRange method.
			//
			foreach ( UltraDataBand band in this.BandsForDeserializationCallBack )
				this.InternalAdd( band );

			this.BandsForDeserializationCallBack.Clear();

			// Setting the field to null releases the list; the property would create a new empty
			// one if it were read again.
			this.BandsForDeserializationCallBack = null;
        }
        
		#endregion //Serialization

		private UltraDataBand			parentBand;
		private System.Collections.ArrayList	bandsForDeserializationCallBack;
		private int initialCapacity = 5;

        #region Helper Class: UltraDataBandPropertyDescriptor

        /// <summary>
        /// Helper class for CollectionConverter. Used to return descriptors from TypeConverter.GetProperties function.
        /// </summary>
        private class UltraDataBandPropertyDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// Stands for one band as a sub-entry in the property grid. GetValue ignores the
            /// component and returns the band, SetValue does nothing, and ResetValue calls the
            /// band's Reset. ShouldSerializeValue returns false, so the designer never persists a
            /// band through these entries.
            /// </summary>
            private UltraDataBand band;
            private string name;

            public UltraDataBandPropertyDescriptor(UltraDataBand band, string name)
                : base(name, null)
            {
                this.band = band;
                this.name = name;
            }

            public override System.Type ComponentType
            {
                get { return typeof(UltraDataBand); }
            }

            public override string Category
            {
                get { return typeof(UltraDataBand).Name; }
            }

            public string ResourceName
            {
                get { return this.name; }
                set { this.name = value; }
            }

            public object ResourceValue
            {
                get { return this.band; }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override System.Type PropertyType
            {
                get { return typeof(UltraDataBand); }
            }

            public override bool CanResetValue(object component)
            {
                return true;
            }

            public override object GetValue(object component)
            {
                return this.band;
            }

            public override void ResetValue(object component)
            {
                this.band.Reset();
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
        #endregion  // Helper Class: UltraDataBandPropertyDescriptor

        #region Helper Class: UltraDataBandsCollectionConverter

        /// <summary>
        /// Provides a type converter to convert UltraDataBandsCollection objects to and from various other representations.
        /// </summary>
        public sealed class UltraDataBandsCollectionConverter : TypeConverter
        {
            #region GetPropertiesSupported

            /// <summary>
            /// Returns whether this object supports properties, using the specified context.
            /// </summary>
            /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
            /// <returns></returns>
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            #endregion  // GetPropertiesSupported

            #region GetProperties

            /// <summary>
            /// In order to provide the property grid with a expandable list of bands, we are overriding this method to create properties for the property grid 'plus sign'.
            /// </summary>
            /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
            /// <param name="value">Specifies the UltraDataBandsCollection.</param>
            /// <param name="attributes">An array of type Attribute that is used as a filter.</param>
            /// <returns></returns>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
            {
                // Stays null when the value is not this collection type or holds no bands, so no
                // sub-entries are returned.
                PropertyDescriptorCollection bandInfo = null;

                UltraDataBandsCollection bands = value as UltraDataBandsCollection;

                if (bands != null && bands.Count > 0)
                {
                    int count = bands.Count;
                    PropertyDescriptor[] descriptors = new PropertyDescriptor[count];
                    int i = 0;
                    foreach (UltraDataBand band in bands)
                    {
                        // Each entry is labeled with its position and the key. A band at index 0
                        // keyed "Orders" becomes "0 - Orders", and a band with an empty key
                        // becomes "0".
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(3);
                        sb.Append(i);
                        string name = band.Key;
                        if (name != null && name.Length > 0)
                        {
                            sb.Append(" - ");
                            sb.Append(name);
                        }
                        descriptors[i] = new UltraDataBandPropertyDescriptor(band, sb.ToString());
                        ++i;
                    }
                    bandInfo = new PropertyDescriptorCollection(descriptors);
                }

                return bandInfo;
            }

            #endregion  // GetProperties

        }

        #endregion  // Helper Class: UltraDataBandsCollectionConverter

        #region Helper Class: UltraDataBandsCollectionUITypeEditor

        /// <summary>
        /// The UITypeEditor object that disables all UI inspection of the UltraDataBandsCollection child objects since they don't have anything interesting.
        /// </summary>
        public sealed class UltraDataBandsCollectionUITypeEditor : UITypeEditor
        {
            #region GetEditStyle

            /// <summary>
            /// Returns the editor style supported by this UITypeEditor.
            /// </summary>
            /// <param name="context">Information about the context of the type editor.</param>
            /// <returns></returns>
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                // With the None style the property grid offers no editor button for the
                // collection; the bands appear only as the expandable entries from the converter.
                return UITypeEditorEditStyle.None;
            }

            #endregion  // GetEditStyle
        }

        #endregion  // Helper Class: UltraDataBandsCollectionUITypeEditor
    }

}
