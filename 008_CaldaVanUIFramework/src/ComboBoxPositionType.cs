namespace CaldaVan.UIFramework
{
	#region ComboBoxPositionType

	/// <summary>
	/// Position to display ComboBox.
	/// </summary>
	public enum ComboBoxPositionType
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
