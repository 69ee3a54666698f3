namespace CaldaVan.UIFramework
{
	#region LayoutType

	/// <summary>
	/// How pages are laid out; None is zero, the default value.
	/// </summary>
	public enum LayoutType
	{
		None,
		PropertyPage,
		Dialog,
		Custom
	}
	#endregion
}
