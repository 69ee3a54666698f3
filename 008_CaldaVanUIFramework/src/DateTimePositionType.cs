namespace CaldaVan.UIFramework
{
	#region DateTimePositionType

	/// <summary>
	/// Position to display DateTimePicker.
	/// </summary>
	public enum DateTimePositionType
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
