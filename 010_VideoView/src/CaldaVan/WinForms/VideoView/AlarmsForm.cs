/*
 * Shows video alarms in a details list and can query the VideoControl again for the range and
 * kinds the user picks. Each row keeps its VideoAlarm in Tag, so a selected row leads straight
 * back to its alarm and its start time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CaldaVan.VideoCommon;

namespace CaldaVan.WinForms.VideoView {
  /// <summary>
  /// Lists the alarms it is given and asks the video control again for a time range and the four
  /// kinds. Choosing an alarm moves the control's playback to the alarm's start.
  /// </summary>
  public class AlarmsForm : Form {
    public VideoControl Control { get; private set; }

    public AlarmsForm(VideoControl control, List<VideoAlarm> alarms) {
      Control = control;

      InitializeComponent();

      // The range starts as the toolbar's four-hour ruler.
      startPicker.Value = Control.RulerStartTime();
      endPicker.Value = startPicker.Value.AddHours(4);

      ShowAlarms(alarms);
    }

    private void ShowAlarms(List<VideoAlarm> alarms) {
      // Clearing first means a null result leaves an empty list instead of the previous query's
      // rows.
      alarmsList.Items.Clear();
      if (alarms == null)
        return;

      foreach (VideoAlarm alarm in alarms) {
        // The cell order must match the Type, Description, Start and End columns added in
        // InitializeComponent.
        ListViewItem item = new ListViewItem(new string[] { alarm.AlarmType.ToString(), alarm.Description, alarm.Start, alarm.End });
        item.Tag = alarm;
        alarmsList.Items.Add(item);
      }
    }

    private void OnGetAlarms(object sender, EventArgs e) {
      // The four check box flags go positionally in this order, so keep it in step with the
      // parameters of GetAlarms.
      ShowAlarms(Control.GetAlarms(startPicker.Value, endPicker.Value, systemAlarmsCheckBox.Checked, bookmarksCheckBox.Checked, eventsCheckBox.Checked, alarmsCheckBox.Checked));
    }

    private void OnAlarmSelected(object sender, EventArgs e) {
      // SelectedIndexChanged also fires when a selection is cleared, so an empty selection does
      // nothing.
      if (alarmsList.SelectedItems.Count == 0)
        return;

      VideoAlarm alarm = (VideoAlarm)alarmsList.SelectedItems[0].Tag;
      Control.PlaybackTime = alarm.StartTime;
      // The time is set first so that OnPlaybackTimeChanged acts on the new value.
      Control.OnPlaybackTimeChanged();
    }

    private void InitializeComponent() {
      startPicker = new DateTimePicker();
      endPicker = new DateTimePicker();
      systemAlarmsCheckBox = new CheckBox();
      bookmarksCheckBox = new CheckBox();
      eventsCheckBox = new CheckBox();
      alarmsCheckBox = new CheckBox();
      getAlarmsButton = new Button();
      alarmsList = new ListView();
      SuspendLayout();
      //
      // startPicker
      //
      startPicker.CustomFormat = "MM/dd/yyyy HH:mm:ss";
      startPicker.Format = DateTimePickerFormat.Custom;
      startPicker.Location = new Point(8, 8);
      startPicker.Name = "startPicker";
      startPicker.Size = new Size(160, 20);
      startPicker.TabIndex = 0;
      //
      // endPicker
      //
      endPicker.CustomFormat = "MM/dd/yyyy HH:mm:ss";
      endPicker.Format = DateTimePickerFormat.Custom;
      endPicker.Location = new Point(176, 8);
      endPicker.Name = "endPicker";
      endPicker.Size = new Size(160, 20);
      endPicker.TabIndex = 1;
      //
      // check boxes
      //
      systemAlarmsCheckBox.Checked = true;
      systemAlarmsCheckBox.Location = new Point(8, 34);
      systemAlarmsCheckBox.Name = "systemAlarmsCheckBox";
      systemAlarmsCheckBox.Size = new Size(100, 20);
      systemAlarmsCheckBox.TabIndex = 2;
      systemAlarmsCheckBox.Text = "System Alarms";
      bookmarksCheckBox.Checked = true;
      bookmarksCheckBox.Location = new Point(108, 34);
      bookmarksCheckBox.Name = "bookmarksCheckBox";
      bookmarksCheckBox.Size = new Size(84, 20);
      bookmarksCheckBox.TabIndex = 3;
      bookmarksCheckBox.Text = "Bookmarks";
      eventsCheckBox.Checked = true;
      eventsCheckBox.Location = new Point(192, 34);
      eventsCheckBox.Name = "eventsCheckBox";
      eventsCheckBox.Size = new Size(64, 20);
      eventsCheckBox.TabIndex = 4;
      eventsCheckBox.Text = "Events";
      alarmsCheckBox.Checked = true;
      alarmsCheckBox.Location = new Point(256, 34);
      alarmsCheckBox.Name = "alarmsCheckBox";
      alarmsCheckBox.Size = new Size(64, 20);
      alarmsCheckBox.TabIndex = 5;
      alarmsCheckBox.Text = "Alarms";
      //
      // getAlarmsButton
      //
      getAlarmsButton.Location = new Point(344, 7);
      getAlarmsButton.Name = "getAlarmsButton";
      getAlarmsButton.Size = new Size(88, 23);
      getAlarmsButton.TabIndex = 6;
      getAlarmsButton.Text = "Get Alarms";
      getAlarmsButton.Click += new EventHandler(OnGetAlarms);
      //
      // alarmsList
      //
      alarmsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      alarmsList.Columns.Add("Type", 80);
      alarmsList.Columns.Add("Description", 180);
      alarmsList.Columns.Add("Start", 120);
      alarmsList.Columns.Add("End", 120);
      alarmsList.FullRowSelect = true;
      alarmsList.HideSelection = false;
      alarmsList.Location = new Point(8, 60);
      alarmsList.MultiSelect = false;
      alarmsList.Name = "alarmsList";
      alarmsList.Size = new Size(504, 232);
      alarmsList.TabIndex = 7;
      alarmsList.View = View.Details;
      alarmsList.SelectedIndexChanged += new EventHandler(OnAlarmSelected);
      //
      // AlarmsForm
      //
      ClientSize = new Size(520, 300);
      Controls.Add(startPicker);
      Controls.Add(endPicker);
      Controls.Add(systemAlarmsCheckBox);
      Controls.Add(bookmarksCheckBox);
      Controls.Add(eventsCheckBox);
      Controls.Add(alarmsCheckBox);
      Controls.Add(getAlarmsButton);
      Controls.Add(alarmsList);
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      Name = "AlarmsForm";
      ShowInTaskbar = false;
      Text = "Alarms";
      ResumeLayout(false);
    }

    private DateTimePicker startPicker;
    private DateTimePicker endPicker;
    private CheckBox systemAlarmsCheckBox;
    private CheckBox bookmarksCheckBox;
    private CheckBox eventsCheckBox;
    private CheckBox alarmsCheckBox;
    private Button getAlarmsButton;
    private ListView alarmsList;
  }
}
