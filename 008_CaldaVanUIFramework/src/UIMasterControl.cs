using System.Collections.Generic;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// A property page as read from its XML file or resource: the controls it holds, in order.
    /// </summary>
    public class UIMasterControl
    {
        public List<UIControl> Controls { get; set; }

        public UIMasterControl()
        {
            Controls = new List<UIControl>();
        }
    }
}
