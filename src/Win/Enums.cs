namespace Infragistics.Win
{
	/// <summary>
	/// A boolean that can also be left at its default.
	/// </summary>
	public enum DefaultableBoolean
	{
		/// <summary>Not set: the owner's setting applies.</summary>
		Default,
		/// <summary>True.</summary>
		True,
		/// <summary>False.</summary>
		False
	}

	/// <summary>
	/// Where an item goes beside another.
	/// </summary>
	public enum RelativePosition
	{
		/// <summary>In front of the other item.</summary>
		Before,
		/// <summary>Behind the other item.</summary>
		After
	}
}
