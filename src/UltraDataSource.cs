/*
 * The component: it owns the root band, whose columns and child bands make up the structure,
 * and the root band's rows. The structure can be saved to a stream and loaded back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinDataSource
{
	/// <summary>
	/// A data source made of bands with columns and rows.
	/// </summary>
	public class UltraDataSource : Component
	{
		private UltraDataBand band;
		private UltraDataRowsCollection rows;
		private int bindingNotificationsSuspended;

		/// <summary>
		/// Creates the data source with an empty root band.
		/// </summary>
		public UltraDataSource()
		{
			this.SetBand(new UltraDataBand(null, this, "Band 0"));
		}

		private void SetBand(UltraDataBand band)
		{
			this.band = band;
			this.rows = new UltraDataRowsCollection(band);
		}

		/// <summary>
		/// The root band.
		/// </summary>
		public UltraDataBand Band
		{
			get { return this.band; }
		}

		/// <summary>
		/// The rows of the root band.
		/// </summary>
		public UltraDataRowsCollection Rows
		{
			get { return this.rows; }
		}

		/// <summary>
		/// Returns the band with the key, compared ignoring case, anywhere in the data source, or
		/// null.
		/// </summary>
		public UltraDataBand GetBandByKey(string key)
		{
			return GetBandByKey(this.band, key);
		}

		private static UltraDataBand GetBandByKey(UltraDataBand band, string key)
		{
			if (string.Equals(band.Key, key, StringComparison.OrdinalIgnoreCase))
				return band;

			foreach (UltraDataBand childBand in band.ChildBands)
			{
				UltraDataBand found = GetBandByKey(childBand, key);

				if (null != found)
					return found;
			}

			return null;
		}

		/// <summary>
		/// Stops the notifications to bound lists until ResumeBindingNotifications is called as
		/// often. Meanwhile bands can be neither added nor removed.
		/// </summary>
		public void SuspendBindingNotifications()
		{
			this.bindingNotificationsSuspended++;
		}

		/// <summary>
		/// Undoes one SuspendBindingNotifications.
		/// </summary>
		public void ResumeBindingNotifications()
		{
			if (this.bindingNotificationsSuspended > 0)
				this.bindingNotificationsSuspended--;
		}

		internal bool BindingNotificationsSuspended
		{
			get { return this.bindingNotificationsSuspended > 0; }
		}

		internal static void ValidateBindingNotificationsNotSuspended(UltraDataSource dataSource)
		{
			if (null != dataSource && dataSource.BindingNotificationsSuspended)
				throw new InvalidOperationException(SR.GetString("LER_InvalidOperationException_1"));
		}

		/// <summary>
		/// Clears the cached values of the column in every row of the band.
		/// </summary>
		internal void ResetCachedValues(UltraDataBand band, UltraDataColumn column)
		{
			this.rows.TraverseRowsCollections(new ClearCellValues_RowCallback(column), band);
		}

		private class ClearCellValues_RowCallback : IRowsCollectionCallback
		{
			private UltraDataColumn column;

			internal ClearCellValues_RowCallback(UltraDataColumn column)
			{
				this.column = column;
			}

			bool IRowsCollectionCallback.ProcessRowsCollection(UltraDataRowsCollection rows)
			{
				for (int i = 0; i < rows.Count; i++)
				{
					UltraDataRow row = rows.GetRowAt(i, false);

					if (null != row)
						row.ClearCellValue(this.column);
				}

				return true;
			}
		}

		internal bool DesignModeInternalResolved
		{
			get { return this.DesignMode; }
		}

		/// <summary>
		/// Writes the bands and columns, not the rows, to the stream.
		/// </summary>
		public void SaveAsBinary(Stream stream)
		{
			new BinaryFormatter().Serialize(stream, this.band);
		}

		/// <summary>
		/// Replaces the bands and columns with those read from the stream; the data source then
		/// has no rows.
		/// </summary>
		public void LoadFromBinary(Stream stream)
		{
			UltraDataBand band = (UltraDataBand)new BinaryFormatter().Deserialize(stream);

			band.OnDeserializationComplete(null, this);
			this.SetBand(band);
		}
	}
}
