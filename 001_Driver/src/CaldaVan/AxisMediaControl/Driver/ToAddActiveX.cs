using System.Windows.Forms;

namespace CaldaVan.AxisMediaControl.Driver
{
    /// <summary>
    /// The form that holds the viewer at design time. Its resources keep the viewer's saved state
    /// under "axAxisMediaControl1.OcxState", which AxisMediaControlCamera.Init reads.
    /// </summary>
    public class ToAddActiveX : Form
    {
        private AxAXISMEDIACONTROLLib.AxAxisMediaControl axAxisMediaControl1;

        public ToAddActiveX()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToAddActiveX));
            this.axAxisMediaControl1 = new AxAXISMEDIACONTROLLib.AxAxisMediaControl();
            this.SuspendLayout();
            // 
            // axAxisMediaControl1
            // 
            this.axAxisMediaControl1.Dock = DockStyle.Fill;
            this.axAxisMediaControl1.Name = "axAxisMediaControl1";
            this.axAxisMediaControl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAxisMediaControl1.OcxState")));
            this.axAxisMediaControl1.TabIndex = 0;
            // 
            // ToAddActiveX
            // 
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.axAxisMediaControl1);
            this.Name = "ToAddActiveX";
            this.Text = "ToAddActiveX";
            this.ResumeLayout(false);
        }
    }
}
