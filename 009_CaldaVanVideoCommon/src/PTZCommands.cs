/*
 * Names the pan-tilt, zoom, focus and iris commands, each with speed up and down steps, in one
 * enum.
 */
namespace CaldaVan.VideoCommon
{
    public enum PTZCommands
    {
        /// <summary>
        /// Values run implicitly from zero in declaration order, so inserting a member renumbers
        /// all those after it.
        /// </summary>
        PTZUp,
        PTZDown,
        PTZLeft,
        PTZRight,
        PTZUpLeft,
        PTZUpRight,
        PTZDownLeft,
        PTZDownRight,
        PTZHome,
        PTZSpeedUp,
        PTZSpeedDown,
        ZoomIn,
        ZoomOut,
        ZoomSpeedUp,
        ZoomSpeedDown,
        FocusNear,
        FocusFar,
        FocusSpeedUp,
        FocusSpeedDown,
        IrisOpen,
        IrisClose,
        IrisSpeedUp,
        IrisSpeedDown
    }
}
