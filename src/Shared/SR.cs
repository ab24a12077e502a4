/*
 * The library's messages and property descriptions, read from the embedded SR resources.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Infragistics.Shared
{
	/// <summary>
	/// Reads the library's strings from its embedded resources.
	/// </summary>
	public sealed class SR
	{
		private static ResourceManager resources = new ResourceManager("Infragistics.Shared.SR", typeof(SR).Assembly);

		private SR()
		{
		}

		/// <summary>
		/// Returns the named string with the arguments formatted in.
		/// </summary>
		public static string GetString(string name, params object[] args)
		{
			string format = resources.GetString(name, CultureInfo.CurrentUICulture);

			return (null == args || 0 == args.Length) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
		}
	}

	/// <summary>
	/// A description read from the library's resources by its key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		/// <summary>
		/// Takes the resource key of the description.
		/// </summary>
		public LocalizedDescriptionAttribute(string key)
			: base(key)
		{
		}

		/// <summary>
		/// The description, read from the resources.
		/// </summary>
		public override string Description
		{
			get { return SR.GetString(this.DescriptionValue); }
		}
	}
}
