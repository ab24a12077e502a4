/*
 * Writes and reads the named values of ISerializable objects.
 */
using System;
using System.Runtime.Serialization;

namespace Infragistics.Shared.Serialization
{
	/// <summary>
	/// Helpers for ISerializable implementations.
	/// </summary>
	public sealed class Utils
	{
		private Utils()
		{
		}

		/// <summary>
		/// Writes the value under the name.
		/// </summary>
		public static void SerializeProperty(SerializationInfo info, string name, object value)
		{
			info.AddValue(name, value);
		}

		/// <summary>
		/// Returns the stored value converted to the type, or defaultValue when none is stored.
		/// </summary>
		public static object DeserializeProperty(SerializationEntry entry, Type type, object defaultValue)
		{
			object value = entry.Value;

			if (null == value)
				return defaultValue;

			if (type.IsInstanceOfType(value))
				return value;

			return Convert.ChangeType(value, type);
		}
	}
}
