using System.Windows.Forms;

namespace CaldaVan.AxisMediaControl.Driver
{
    /// <summary>
    /// The form that holds the viewer at design time. AxisMediaControlCamera.Init reads the viewer's
    /// saved state from its resources under "axAxisMediaControl1.OcxState"; the .resx is empty
    /// here, so OcxState reads as null.
    /// </summary>
    public class ToAddActiveX : Form
    {
    }
}
