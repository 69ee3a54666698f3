/*
 * Offers a Left or Right placement choice, with Left as zero.
 */
namespace CaldaVan.UIFramework
{
	#region StatePositionType

	public enum StatePositionType
	{
		Left,
		Right
	}
	#endregion
}
