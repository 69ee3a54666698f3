using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A system-wide schedule: a virtual point the engine sets as the schedule turns on and off.
    /// </summary>
    [LayoutAttribute(LayoutType.Horizontal, false)]
    public class ISSystemSchedule : ISIOPoint
    {
        public ISSystemSchedule()
            : base()
        {
            Name = "New System Schedule";
        }
    }
}
