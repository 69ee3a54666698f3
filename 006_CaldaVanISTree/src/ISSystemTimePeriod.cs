using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A system-wide time period: a virtual point the engine holds high while the period is in
    /// force. It serves as a time zone, for example in access groups and APB zones.
    /// </summary>
    [LayoutAttribute(LayoutType.Horizontal, false)]
    public class ISSystemTimePeriod : ISIOPoint
    {
        public ISSystemTimePeriod()
            : base()
        {
            Name = "New System Time Period";
        }

        public override bool IsTimeZone
        {
            get { return true; }
        }

        /// <summary>
        /// True while the period is in force, which is the point's state.
        /// </summary>
        public bool IsActive
        {
            get { return State; }
        }
    }
}
