/*
 * Builds a small date-time dialog whose buttons set DialogResult themselves, with Enter and Escape
 * mapped to OK and Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CaldaVan.WinForms.VideoView {
  /// <summary>
  /// The date and time dialog of the playback toolbar. ToolsForm sets dateTimePicker, shows the
  /// dialog and reads dateTimePicker back when it returns OK.
  /// </summary>
  public class CalendarForm : Form {
    public DateTimePicker dateTimePicker;
    private Button okButton;
    private Button cancelButton;

    public CalendarForm() {
      InitializeComponent();
    }

    private void InitializeComponent() {
      dateTimePicker = new DateTimePicker();
      okButton = new Button();
      cancelButton = new Button();
      SuspendLayout();
      //
      // dateTimePicker
      //
      dateTimePicker.CustomFormat = "MM/dd/yyyy HH:mm:ss";
      dateTimePicker.Format = DateTimePickerFormat.Custom;
      dateTimePicker.Location = new Point(8, 8);
      dateTimePicker.Name = "dateTimePicker";
      dateTimePicker.Size = new Size(184, 20);
      dateTimePicker.TabIndex = 0;
      //
      // okButton
      //
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new Point(36, 36);
      okButton.Name = "okButton";
      okButton.Size = new Size(75, 23);
      okButton.TabIndex = 1;
      okButton.Text = "OK";
      //
      // cancelButton
      //
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Location = new Point(117, 36);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new Size(75, 23);
      cancelButton.TabIndex = 2;
      cancelButton.Text = "Cancel";
      //
      // CalendarForm
      //
      AcceptButton = okButton;
      CancelButton = cancelButton;
      ClientSize = new Size(200, 67);
      Controls.Add(dateTimePicker);
      Controls.Add(okButton);
      Controls.Add(cancelButton);
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      Name = "CalendarForm";
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
      Text = "Go to Date/Time";
      ResumeLayout(false);
    }
  }
}
