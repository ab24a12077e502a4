/*
 * Base types of the bands, columns and their collections: an object with a key, change
 * notification and a Tag, and a collection that keeps such objects under unique keys.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Infragistics.Shared.Serialization;

namespace Infragistics.Shared
{
	/// <summary>
	/// An object that a KeyedSubObjectsCollectionBase can hold.
	/// </summary>
	public interface IKeyedSubObject
	{
		/// <summary>
		/// The key of the object.
		/// </summary>
		string Key { get; }
	}

	/// <summary>
	/// Describes a property change: the object it happened on, the property, and the change that
	/// triggered it when the change was relayed from a sub object.
	/// </summary>
	public class PropChangeInfo
	{
		private object source;
		private Enum propId;
		private PropChangeInfo trigger;

		/// <summary>
		/// Creates the description of a change.
		/// </summary>
		public PropChangeInfo(object source, Enum propId, PropChangeInfo trigger)
		{
			this.source = source;
			this.propId = propId;
			this.trigger = trigger;
		}

		/// <summary>
		/// The object whose property changed.
		/// </summary>
		public object Source { get { return this.source; } }

		/// <summary>
		/// The property that changed.
		/// </summary>
		public Enum PropId { get { return this.propId; } }

		/// <summary>
		/// The change of a sub object that caused this one, or null.
		/// </summary>
		public PropChangeInfo Trigger { get { return this.trigger; } }
	}

	/// <summary>
	/// Handles the change of a property of a sub object.
	/// </summary>
	public delegate void SubObjectPropChangeEventHandler(PropChangeInfo propChange);

	/// <summary>
	/// Holds the Tag and the change notification shared by the sub objects and their collections.
	/// </summary>
	public abstract class SubObjectBase
	{
		private object tag;

		/// <summary>
		/// Fires when a property of this object or of one of its sub objects changes.
		/// </summary>
		public event SubObjectPropChangeEventHandler SubObjectPropChanged;

		/// <summary>
		/// Any object the caller wants to keep with this one.
		/// </summary>
		public object Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		/// <summary>
		/// Returns true when the Tag is set and needs to be serialized.
		/// </summary>
		protected virtual bool ShouldSerializeTag()
		{
			return null != this.tag;
		}

		/// <summary>
		/// Writes the Tag under the name "Tag" when it is set.
		/// </summary>
		protected void SerializeTag(SerializationInfo info)
		{
			if (this.ShouldSerializeTag())
				Utils.SerializeProperty(info, "Tag", this.tag);
		}

		/// <summary>
		/// Reads the Tag written by SerializeTag.
		/// </summary>
		protected void DeserializeTag(SerializationEntry entry)
		{
			this.tag = Utils.DeserializeProperty(entry, typeof(object), null);
		}

		/// <summary>
		/// Reports a change of one of this object's properties.
		/// </summary>
		protected internal void NotifyPropChange(Enum propId)
		{
			this.NotifyPropChange(propId, null);
		}

		/// <summary>
		/// Reports a change of one of this object's properties, caused by the trigger change.
		/// </summary>
		protected internal void NotifyPropChange(Enum propId, PropChangeInfo trigger)
		{
			this.OnObjectPropChanged(new PropChangeInfo(this, propId, trigger));
		}

		/// <summary>
		/// Called for every change of this object; fires SubObjectPropChanged, through which the
		/// collection holding this object hears of it.
		/// </summary>
		protected virtual void OnObjectPropChanged(PropChangeInfo propChange)
		{
			if (null != this.SubObjectPropChanged)
				this.SubObjectPropChanged(propChange);
		}
	}

	/// <summary>
	/// A sub object with a key.
	/// </summary>
	public abstract class KeyedSubObjectBase : SubObjectBase, IKeyedSubObject
	{
		private string key;

		/// <summary>
		/// Set while the object is in a collection, which then checks every new key.
		/// </summary>
		internal KeyedSubObjectsCollectionBase collection;

		/// <summary>
		/// For deserialization, which sets the key afterwards.
		/// </summary>
		protected KeyedSubObjectBase()
		{
		}

		/// <summary>
		/// Creates the object with the key.
		/// </summary>
		protected KeyedSubObjectBase(string key)
		{
			this.key = key;
		}

		/// <summary>
		/// The key of the object, unique in the collection that holds it.
		/// </summary>
		public virtual string Key
		{
			get { return this.key; }
			set
			{
				if (null != this.collection)
					this.collection.ValidateKey(value, this);

				this.key = value;
			}
		}

		/// <summary>
		/// Returns true when the key is set.
		/// </summary>
		public virtual bool ShouldSerializeKey()
		{
			return null != this.key && this.key.Length > 0;
		}
	}

	/// <summary>
	/// A collection of keyed sub objects. Keys are compared ignoring case.
	/// </summary>
	public abstract class KeyedSubObjectsCollectionBase : SubObjectBase, IEnumerable
	{
		private ArrayList list;

		/// <summary>
		/// The capacity of the list when it is created.
		/// </summary>
		protected virtual int InitialCapacity
		{
			get { return 10; }
		}

		/// <summary>
		/// Indicates whether this is a modifiable collection.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Determines if duplicate keys are allowed.
		/// </summary>
		public virtual bool AllowDuplicateKeys
		{
			get { return false; }
		}

		/// <summary>
		/// Determines if empty keys are allowed.
		/// </summary>
		public virtual bool AllowEmptyKeys
		{
			get { return false; }
		}

		/// <summary>
		/// The items. Created on first use, so that a deserialization constructor can raise
		/// InitialCapacity first.
		/// </summary>
		protected ArrayList List
		{
			get
			{
				if (null == this.list)
					this.list = new ArrayList(this.InitialCapacity);

				return this.list;
			}
		}

		/// <summary>
		/// The number of items.
		/// </summary>
		public int Count
		{
			get { return this.List.Count; }
		}

		/// <summary>
		/// Returns true when the item is in the collection.
		/// </summary>
		public bool Contains(IKeyedSubObject item)
		{
			return this.List.Contains(item);
		}

		/// <summary>
		/// Returns the index of the item, or -1.
		/// </summary>
		public int IndexOf(IKeyedSubObject item)
		{
			return this.List.IndexOf(item);
		}

		/// <summary>
		/// Returns an enumerator over the items.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.List.GetEnumerator();
		}

		/// <summary>
		/// Returns the item with the key, compared ignoring case, or null.
		/// </summary>
		protected IKeyedSubObject GetItem(string key)
		{
			foreach (IKeyedSubObject item in this.List)
			{
				if (string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase))
					return item;
			}

			return null;
		}

		/// <summary>
		/// Returns the item at the index.
		/// </summary>
		protected IKeyedSubObject GetItem(int index)
		{
			return (IKeyedSubObject)this.List[index];
		}

		/// <summary>
		/// Appends the item.
		/// </summary>
		protected void InternalAdd(KeyedSubObjectBase item)
		{
			this.InternalInsert(this.Count, item);
		}

		/// <summary>
		/// Inserts the item and starts relaying its changes.
		/// </summary>
		protected void InternalInsert(int index, KeyedSubObjectBase item)
		{
			this.List.Insert(index, item);
			item.collection = this;
			item.SubObjectPropChanged += this.SubObjectPropChangeHandler;
		}

		/// <summary>
		/// Removes the item and stops relaying its changes.
		/// </summary>
		protected void InternalRemove(KeyedSubObjectBase item)
		{
			this.List.Remove(item);
			item.collection = null;
			item.SubObjectPropChanged -= this.SubObjectPropChangeHandler;
		}

		/// <summary>
		/// Checks a key for a new item.
		/// </summary>
		protected internal void ValidateKey(string key)
		{
			this.ValidateKey(key, null);
		}

		/// <summary>
		/// Checks a key for the item ignoreObject: it may be empty only where AllowEmptyKeys,
		/// and used by another item only where AllowDuplicateKeys.
		/// </summary>
		internal void ValidateKey(string key, IKeyedSubObject ignoreObject)
		{
			if ((null == key || 0 == key.Length) && !this.AllowEmptyKeys)
				throw new ArgumentException(SR.GetString("LER_ArgumentException_2"), "key");

			if (!this.AllowDuplicateKeys)
				this.ValidateKeyDoesNotExist(key, ignoreObject);
		}

		/// <summary>
		/// Throws an ArgumentException when an item other than ignoreObject has the key.
		/// </summary>
		protected virtual void ValidateKeyDoesNotExist(string key, IKeyedSubObject ignoreObject)
		{
			IKeyedSubObject item = this.GetItem(key);

			if (null != item && item != ignoreObject)
				throw new ArgumentException(SR.GetString("LER_ArgumentException_3", key), "key");
		}

		/// <summary>
		/// Receives the changes of the items.
		/// </summary>
		protected void SubObjectPropChangeHandler(PropChangeInfo propChange)
		{
			this.OnObjectPropChanged(propChange);
		}
	}
}
