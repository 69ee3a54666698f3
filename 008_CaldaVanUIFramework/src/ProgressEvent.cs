/*
 * Callback signature for progress notifications, carrying the sender and a ProgressArgs.
 */
namespace CaldaVan.UIFramework
{
	public delegate void ProgressEvent (object sender, ProgressArgs args);
}
