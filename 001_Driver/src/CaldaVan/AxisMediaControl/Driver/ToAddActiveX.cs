using System.Windows.Forms;

namespace CaldaVan.AxisMediaControl.Driver
{
    /// <summary>
    /// The form that holds the viewer at design time. Its resources keep the viewer's saved state
    /// under "axAxisMediaControl1.OcxState", which AxisMediaControlCamera.Init reads.
    /// </summary>
    public class ToAddActiveX : Form
    {
    }
}
