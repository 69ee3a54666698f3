/*
 * Lists the named layout kinds a layout setting can take, as a plain enum with no explicit values.
 */
namespace CaldaVan.UIFramework
{
	#region LayoutType

	public enum LayoutType
	{
		/// <summary>
		/// Being first, None is zero, so it is the default value.
		/// </summary>
		None,
		PropertyPage,
		Dialog,
		Custom,
		Container,
		Custom_Border,
		Default,
		Generic,
		Grid,
		Horizontal,
		HorizontalScrollWithButtons,
		ISAction,
		LayoutAllInOneColumn,
		Left,
		List,
		ListVertical,
		OneColumn,
		OneColumnScrolledLabelAlignedLeft,
		OneSection,
		Property,
		Scrolled,
		Single,
		Slim,
		StackedControl,
		StackedItemControl,
		Standard,
		StandardScrolled,
		TTABLES,
		Tabbed,
		TableHorizontal,
		ThreeColumn,
		Tile,
		Tree,
		TwoColumn,
		Vertical,
		Wide,
		XML
	}
	#endregion
}
