namespace CaldaVan.UIFramework
{
	#region CheckBoxPositionType

	/// <summary>
	/// Position to display checkbox.
	/// </summary>
	public enum CheckBoxPositionType
	{
		/// <summary>
		/// Left.
		/// </summary>
		Left,
		/// <summary>
		/// Right.
		/// </summary>
		Right
	}
	#endregion
}
