/*
 * Provides a borderless toolbar form for a VideoControl, with a timeline strip above a row of
 * buttons. Most button handlers call a method on Control and then UpdatePlayback, which sets
 * PlaybackMode, shows or hides the live button and repaints the timeline. The owner keeps the form
 * in step by calling ConnectedChanged, RecordingChanged, PlaybackTimeChanged and SetWidth. The
 * timeline maps each pixel to a time through SecondsPerPixel and draws ticks, the playback cursor
 * and alarm bars. The camera button rebuilds a context menu on every click, walking the view's
 * cameras and their children through reflection properties.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using CaldaVan.VideoCommon;
using System.ComponentModel;

namespace CaldaVan.WinForms.VideoView {
  public class ToolsForm : Form {
    /// <summary>
    /// Replaced by OnCameraCombo on each opening. OnCameraClick closes it, and only items of the
    /// current menu are wired to that handler.
    /// </summary>
    private ContextMenuStrip cameraMenu;
    public VideoControl Control { get; set; }
    /// <summary>
    /// Loaded from manifest resources in the constructor. RecordingChanged shows one of these two
    /// on the recording button.
    /// </summary>
    private Image RecordImage { get; set; }
    private Image StopRecordImage { get; set; }

    private IContainer components = null;

    /// <summary>
    /// control must be non-null. The three calls at the end read both Control and the buttons, so
    /// they must come after InitializeComponent. OnCameraChanged hides the live button, and
    /// EnableControls then sets its visibility again from the current playback state.
    /// </summary>
    public ToolsForm(VideoControl control) {
      Control = control;

      InitializeComponent();
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      BackColor = Color.Transparent;
      TransparencyKey = Color.Transparent;

      Assembly assembly = Assembly.GetAssembly(typeof(VideoControl));
      RecordImage = Image.FromStream(assembly.GetManifestResourceStream("CaldaVan.WinForms.VideoView.Images.record_24.png"));
      StopRecordImage = Image.FromStream(assembly.GetManifestResourceStream("CaldaVan.WinForms.VideoView.Images.record_disabled_24.png"));

      OnCameraChanged();

      RecordingChanged();

      EnableControls();
    }

    /// <summary>
    /// Left empty so no background is painted under the transparent toolbar.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e) {
    }

    /// <summary>
    /// The ruler spans 60 × 24 × 10 = 14400 seconds across the form's width. At a width of 512 that
    /// gives 28.125 seconds per pixel.
    /// </summary>
    public float SecondsPerPixel() {
      return 60f * 24 * 10 / Width;
    }

    public bool MouseInForm {
      get;
      set;
    }

    /// <summary>
    /// Playback buttons appear only when config changes are allowed and playback is enabled. The
    /// live button also needs PlaybackMode, the snapshot button needs a connection, and the PTZ,
    /// settings and camera buttons each depend on one flag.
    /// </summary>
    public void EnableControls() {
      liveButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled && Control.PlaybackMode);

      fastReverseButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      reverseButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      playButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      forwardButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      fastForwardButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      recordingButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      back30Button.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      calendarButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      alarmsButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);
      saveClipButton.Visible = (!Control.View.DisableConfigChange && Control.PlaybackEnabled);

      snapshotButton.Visible = Control.Connected;

      ptzButton.Visible = Control.PTZEnabled;
      settingsButton.Visible = !Control.View.DisableConfigChange;
      cameraButton.Visible = !Control.View.DisableCameraChange;

      Invalidate();
    }

    /// <summary>
    /// The panels are resized first, because centring reads the new controlsPanel.Width. Example:
    /// at a width of 512 with a 120-wide playback panel, it sits at x = 196, and the extra controls
    /// start 24 px right of its right edge.
    /// </summary>
    public void SetWidth(int width) {
      Size = new Size(width, Height);
      flowLayoutPanel.Size = new Size(width, flowLayoutPanel.Height);
      timelinePanel.Size = new Size(width, timelinePanel.Height);
      controlsPanel.Size = new Size(width, controlsPanel.Height);
      playbackControlsPanel.Location = new Point((controlsPanel.Width - playbackControlsPanel.Width) / 2, playbackControlsPanel.Top);
      additionalPlaybackControlsPanel.Location = new Point(playbackControlsPanel.Right + 24, additionalPlaybackControlsPanel.Top);
    }

    public void ConnectedChanged() {
      EnableControls();
    }

    public void RecordingChanged() {
      // While recording, the button shows the disabled image. Otherwise it shows the record image.
      recordingButton.Image = Control.Recording ? StopRecordImage : RecordImage;
    }

    public void PlaybackTimeChanged() {
      timelinePanel.Invalidate();
    }

    /// <summary>
    /// Uses the same gate as the playback buttons. Draws a dim grey band over y 0–20 and a blue
    /// band over y 20–40, then steps x from 0 through Width inclusive, turning each pixel into a
    /// time.
    /// </summary>
    private void OnPaintTimeLine(object sender, PaintEventArgs e) {
      if (Control.View.DisableConfigChange || !Control.PlaybackEnabled)
        return;

      if (Control.PlaybackEnabled) {
        DateTime start = Control.RulerStartTime();

        using (SolidBrush brush = new SolidBrush(Color.DimGray)) {
          e.Graphics.FillRectangle(brush, new Rectangle(0, 0, Width, 20));
        }

        using (SolidBrush brush = new SolidBrush(Color.CornflowerBlue)) {
          e.Graphics.FillRectangle(brush, new Rectangle(0, 20, Width, 20));
        }

        using (Pen pen = new Pen(Color.LightGray)) {
          DateTime prevDate = start;

          float secondsPerPixel = SecondsPerPixel();

          for (int x = 0; x <= Width; ++x) {
            // Seconds are cut to an int. At 28.125 s per pixel, x = 10 maps to 281 seconds after
            // the ruler start.
            DateTime date = start.AddSeconds((int)(secondsPerPixel * x));

            // A tick is drawn only on the pixel where the minute first becomes a multiple of five.
            // Later pixels in the same minute see a previous minute that is also a multiple of
            // five, so a tick is never drawn twice. Hour ticks run full height with an "H:00"
            // label, quarter hours start at y 25, and other ticks at y 35.
            if (prevDate.Minute % 5 > 0 && date.Minute % 5 == 0) {
              if (date.Minute == 0) {
                string str = date.Hour.ToString() + ":00";
                using (SolidBrush brush = new SolidBrush(Color.LightGray)) {
                  e.Graphics.DrawString(str, System.Windows.Forms.Control.DefaultFont, brush, new Point(x + 4, 3));
                }

                e.Graphics.DrawLine(pen, new Point(x + 2, 0), new Point(x + 2, timelinePanel.Height - 1));
              }
              else if (date.Minute % 15 == 0)
                e.Graphics.DrawLine(pen, new Point(x + 2, 25), new Point(x + 2, timelinePanel.Height - 1));
              else
                e.Graphics.DrawLine(pen, new Point(x + 2, 35), new Point(x + 2, timelinePanel.Height - 1));
            }

            // The yellow cursor goes on the first pixel whose time reaches PlaybackTime. At x = 0,
            // prevDate equals date, so a PlaybackTime equal to the ruler start gets no cursor.
            if (Control.PlaybackMode && prevDate < Control.PlaybackTime && date >= Control.PlaybackTime) {
              using (Pen yellowPen = new Pen(Color.Yellow)) {
                e.Graphics.DrawLine(yellowPen, new Point(x + 2, 0), new Point(x + 2, timelinePanel.Height - 1));
              }
            }

            if (Control.VideoAlarms != null) {
              foreach (VideoAlarm alarm in Control.VideoAlarms) {
                // Each alarm is drawn once, at the pixel where its StartTime is crossed. Unknown
                // alarm types keep the white default.
                if (prevDate < alarm.StartTime && date >= alarm.StartTime) {
                  Color alarmColor = Color.White;
                  switch (alarm.AlarmType) {
                    case VideoAlarmType.Alarm:
                      alarmColor = Color.Red;
                      break;
                    case VideoAlarmType.Bookmark:
                      alarmColor = Color.Green;
                      break;
                    case VideoAlarmType.Event:
                      alarmColor = Color.Blue;
                      break;
                    case VideoAlarmType.SystemAlarm:
                      alarmColor = Color.Salmon;
                      break;
                  }
                  // The bar's width comes from the alarm duration and is at least 7 px. At 28.125
                  // s per pixel, a 5-minute alarm is 10 px wide and a 1-minute alarm is raised
                  // from 2 to 7 px.
                  int width = Math.Max((int)((alarm.EndTime - alarm.StartTime).TotalSeconds / secondsPerPixel), 7);
                  // The drawn rectangle is stored on the alarm itself, between y 30 and 40.
                  alarm.Rect = new Rectangle(new Point(x + 2, 30), new Size(width, 10));
                  using (SolidBrush brush = new SolidBrush(alarmColor)) {
                    e.Graphics.FillRectangle(brush, alarm.Rect);
                  }
                }
              }
            }

            prevDate = date;
          }
        }
      }
    }

    private void OnSettings(object sender, EventArgs e) {
      Control.View.ShowSettingsContextMenu(
        PointToScreen(settingsButton.Location));
    }

    private void OnCameraComboDropDown(object sender, EventArgs e) {
      OnCameraCombo();
    }

    /// <summary>
    /// Shows the new camera's name on the button. Hides the live button until EnableControls or
    /// UpdatePlayback shows it again.
    /// </summary>
    internal void OnCameraChanged() {
      cameraButton.Text = Control.CameraName;
      liveButton.Visible = false;
    }

    /// <summary>
    /// Camera-type and preset objects are named through the reflected NameProperty and stay
    /// "&lt;unknown&gt;" if that property is null. Other objects, such as the text entries in
    /// OnCameraCombo, use ToString. Every item, including those text entries, is wired to
    /// OnCameraClick.
    /// </summary>
    public ToolStripMenuItem CreateCameraMenuItem(object camera) {
      string name = "<unknown>";
      if (Control.View.IsAvailableCameraType(camera) || Control.View.IsPreset(camera)) {
        if (Control.View.NameProperty != null)
          name = (string)Control.View.NameProperty.GetValue(camera, null);
      }
      else
        name = camera.ToString();

      ToolStripMenuItem menuItem = new ToolStripMenuItem(name);
      menuItem.Tag = camera;
      menuItem.Click += OnCameraClick;
      return menuItem;
    }

    public void AddMenuItems(ToolStripMenuItem menuItem, object camera) {
      // The first branch holds while menuItem.Tag is a camera. Recursion passes the same menuItem,
      // so presets found at any depth below a camera are added flat under that camera's item.
      if (Control.View.IsAvailableCameraType(menuItem.Tag) && (Control.View.IsCameraProperty == null || (bool)Control.View.IsCameraProperty.GetValue(menuItem.Tag)) && Control.View.ChildrenProperty != null) {
        IEnumerable children = Control.View.ChildrenProperty.GetValue(camera, null) as System.Collections.IEnumerable;
        if (children != null) {
          foreach (var child in children) {
            if (Control.View.IsPreset(child)) {
              ToolStripMenuItem childMenuItem = CreateCameraMenuItem(child);
              menuItem.DropDownItems.Add(childMenuItem);
            }
            else
              AddMenuItems(menuItem, child);
          }
        }
      }
      else if (Control.View.IsAvailableCameraType(camera) && Control.View.ChildrenProperty != null) {
        IEnumerable children = Control.View.ChildrenProperty.GetValue(camera, null) as System.Collections.IEnumerable;
        if (children != null) {
          foreach (var child in children) {
            ToolStripMenuItem childMenuItem = CreateCameraMenuItem(child);
            AddMenuItems(childMenuItem, child);
            menuItem.DropDownItems.Add(childMenuItem);
          }
        }
      }
    }

    /// <summary>
    /// With a camera selected, the menu starts with a Disconnect submenu ("All" and "This Camera")
    /// when connected, or with Connect when not. Without one it starts with the NoCamera entry. All
    /// available cameras follow.
    /// </summary>
    public void OnCameraCombo() {
      cameraMenu = new ContextMenuStrip();

      if (Control.CameraInfo != Control.NoCamera) {
        if (Control.Connected) {
          ToolStripMenuItem disconnectMenuItem = CreateCameraMenuItem("Disconnect");
          ToolStripMenuItem allMenuItem = CreateCameraMenuItem("All");
          allMenuItem.Click += OnDisconnectAll;
          disconnectMenuItem.DropDownItems.Add(allMenuItem);
          ToolStripMenuItem thisMenuItem = CreateCameraMenuItem("This Camera");
          thisMenuItem.Click += OnDisconnectThisCamera;
          disconnectMenuItem.DropDownItems.Add(thisMenuItem);
          cameraMenu.Items.Add(disconnectMenuItem);
        }
        else {
          ToolStripMenuItem connectMenuItem = CreateCameraMenuItem("Connect");
          connectMenuItem.Click += OnConnect;
          cameraMenu.Items.Add(connectMenuItem);
        }
      }
      else
        cameraMenu.Items.Add(CreateCameraMenuItem(Control.NoCamera));

      foreach (object camera in Control.View.AvailableCameras) {
        ToolStripMenuItem menuItem = CreateCameraMenuItem(camera);
        AddMenuItems(menuItem, camera);
        cameraMenu.Items.Add(menuItem);
      }

      Rectangle rect = cameraButton.ClientRectangle;
      // ClientRectangle starts at (0, 0), so the menu opens at the form's own Location.
      cameraMenu.Show(new Point(Location.X + rect.Location.X, Location.Y + rect.Location.Y));
    }

    private void OnCameraClick(object sender, EventArgs eventArgs) {
      // The menu is closed before the selection is acted on.
      cameraMenu.Close();
      ToolStripMenuItem item = sender as ToolStripMenuItem;
      object camera = item.Tag;

      // Choosing the current camera does nothing. Switching also needs IsCameraProperty to exist
      // and return true. A preset may be of the camera type too, so it is ruled out here.
      if (Control.View.IsAvailableCameraType(camera) && Control.CameraInfo != camera && !Control.View.IsPreset(camera)) {
        if (Control.View.IsCameraProperty != null && (bool)Control.View.IsCameraProperty.GetValue(camera, null)) {
          Control.CameraInfo = item.Tag;
          Invalidate();
        }
      }
      else if (Control.View.IsPreset(camera))
        Control.GoToPreset(Control.View.PresetAddress(camera));
    }

    private void OnConnect(object sender, EventArgs e) {
      Control.Connect();
    }
    private void OnDisconnectThisCamera(object sender, EventArgs e) {
      Control.Disconnect(true);
    }

    private void OnDisconnectAll(object sender, EventArgs e) {
      Control.View.DisconnectAll(true);
    }

    private void OnLive(object sender, EventArgs e) {
      Control.Live();
      // Live leaves playback mode. The other transport handlers below enter it through
      // UpdatePlayback(true).
      UpdatePlayback(false);
    }

    private void OnFastReverse(object sender, EventArgs e) {
      Control.FastReverse();
      UpdatePlayback(true);
    }

    private void OnReverse(object sender, EventArgs e) {
      Control.Reverse();
      UpdatePlayback(true);
    }

    private void OnPlay(object sender, EventArgs e) {
      // Starting from live, playback begins at the current time.
      if (!Control.PlaybackMode)
        Control.PlaybackTime = DateTime.Now;
      Control.Play();
      UpdatePlayback(true);
    }

    private void OnForward(object sender, EventArgs e) {
      Control.Forward();
      UpdatePlayback(true);
    }

    private void OnFastForward(object sender, EventArgs e) {
      Control.FastForward();
      UpdatePlayback(true);
    }

    private void OnRecord(object sender, EventArgs e) {
      Control.Record();
    }

    private void OnSaveClip(object sender, EventArgs e) {
      Control.SaveClip();
    }

    private void OnSnapshot(object sender, EventArgs e) {
      Control.Snapshot();
    }

    /// <summary>
    /// From live this jumps to now, not 30 seconds back. Only in playback mode are 30 seconds
    /// subtracted. OnPlaybackTimeChanged is then called so listeners see the new time.
    /// </summary>
    private void OnBack30(object sender, EventArgs e) {
      if (!Control.PlaybackMode)
        Control.PlaybackTime = DateTime.Now;
      else
        Control.PlaybackTime -= new TimeSpan(0, 0, 30);
      Control.OnPlaybackTimeChanged();
      UpdatePlayback(true);
    }

    /// <summary>
    /// The dialog opens on the current PlaybackTime and changes it only on OK. It is placed 2 px in
    /// from the bottom-right of the control's client area.
    /// </summary>
    private void OnCalendar(object sender, EventArgs e) {
      CalendarForm calendarForm = new CalendarForm();
      calendarForm.dateTimePicker.Value = Control.PlaybackTime;
      calendarForm.Location = new Point(Control.ClientRectangle.Left + Control.Size.Width - calendarForm.Width - 2, Control.ClientRectangle.Top + Control.Size.Height - calendarForm.Height - 2);
      if (calendarForm.ShowDialog(this) == DialogResult.OK) {
        Control.PlaybackTime = calendarForm.dateTimePicker.Value;
        Control.OnPlaybackTimeChanged();
        UpdatePlayback(true);
      }
    }

    private void OnAlarms(object sender, EventArgs e) {
      AlarmsForm alarmsForm = new AlarmsForm(Control, Control.VideoAlarms);
      alarmsForm.Show();
      // Passes the current mode back in, so the mode stays the same while the live button and
      // timeline are refreshed.
      UpdatePlayback(Control.PlaybackMode);
    }

    /// <summary>
    /// Only one PTZ form exists per control. A second click activates it instead of creating
    /// another.
    /// </summary>
    private void OnPTZ(object sender, EventArgs e) {
      if (Control.PTZForm == null) {
        Form form = Control.FindForm();
        Screen screen = Screen.FromControl(form);
        Rectangle workingArea = screen.WorkingArea;
        Control.PTZForm = new PTZForm(Control);
        // The form is placed right of the control. If it would pass the working area's width, it
        // moves to the left. If it would pass the height, it moves above. Any negative result
        // falls back to the control's client top-left.
        int left = Control.ClientRectangle.Right;
        int top = Control.ClientRectangle.Top;
        if (left + Control.PTZForm.Width > screen.WorkingArea.Width)
          left = Control.ClientRectangle.Left - Control.PTZForm.Width;
        if (top + Control.PTZForm.Height > screen.WorkingArea.Height)
          top = Control.ClientRectangle.Top - Control.PTZForm.Height;
        if (left < 0 || top < 0) {
          left = Control.ClientRectangle.Left;
          top = Control.ClientRectangle.Top;
        }
        Control.PTZForm.Location = new Point(left, top);
        Control.PTZForm.Show();
      }
      else
        Control.PTZForm.Activate();
    }

    private void OnTimelineMouseDown(object sender, MouseEventArgs e) {
      // Only where the timeline is painted.
      if (!Control.View.DisableConfigChange && Control.PlaybackEnabled) {
        // Turns the click's x into a time on the ruler. Example: x = 256 at 28.125 s per pixel is
        // 7200 seconds, two hours after the ruler start.
        Control.PlaybackTime = Control.RulerStartTime().AddSeconds((int)(e.X * SecondsPerPixel()));
        Control.OnPlaybackTimeChanged();
        UpdatePlayback(true);
      }
    }

    /// <summary>
    /// Shared by the transport handlers. The live button follows PlaybackMode directly here and
    /// does not check DisableConfigChange as EnableControls does.
    /// </summary>
    private void UpdatePlayback(bool newPlaybackMode) {
      Control.PlaybackMode = newPlaybackMode;
      liveButton.Visible = Control.PlaybackMode;
      timelinePanel.Invalidate();
    }

    /// <summary>
    /// Owner-draws the camera button as a push button, with a small down triangle in a 14 px strip
    /// on the right and centred text in the remaining space.
    /// </summary>
    private void OnPaintCameraButton(object sender, PaintEventArgs e) {
      base.OnPaint(e);

      Graphics g = e.Graphics;
      Rectangle r = cameraButton.ClientRectangle;
      // Inset on every side, equal to twice the 3D border width.
      int border = SystemInformation.Border3DSize.Width * 2;

      // Draw the button
      ButtonRenderer.DrawButton(g, r, System.Windows.Forms.VisualStyles.PushButtonState.Normal);

      int arrowWidth = 14;

      // Calculate the dimensions of the 2 rectangles used here
      Rectangle arrowRect = new Rectangle(r.Right - arrowWidth - 1, border, arrowWidth, r.Height - (border * 2));
      Rectangle textRect = new Rectangle(border, border, r.Width - arrowRect.Width - border, r.Height - (border * 2));

      // Calculate inner location of the arrow
      Point arrowPoint = new Point(Convert.ToInt32(arrowRect.Left + (arrowRect.Width / 2)), Convert.ToInt32(arrowRect.Top + (arrowRect.Height / 2)));
      // Adds one pixel for odd arrow widths. With arrowWidth 14 the shift is zero.
      arrowPoint.X = arrowPoint.X + (arrowRect.Width % 2);

      //now add pixel to X to center the image (modulo for impair pixels)
      // Create an array of points to make a triangle
      Point[] arrowPoints = new Point[] { new Point(arrowPoint.X - 2, arrowPoint.Y - 1), new Point(arrowPoint.X + 3, arrowPoint.Y - 1), new Point(arrowPoint.X, arrowPoint.Y + 2) };

      // Draw the arrow
      g.FillPolygon(System.Drawing.SystemBrushes.ControlText, arrowPoints);

      // Draw the text
      TextFormatFlags flags = TextFormatFlags.HidePrefix | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
      // Empty text is skipped. The text is the camera name set by OnCameraChanged.
      if (!string.IsNullOrEmpty(cameraButton.Text))
        TextRenderer.DrawText(g, cameraButton.Text, Font, textRect, System.Drawing.SystemColors.ControlText, flags);
    }

    private void OnCameraButtonClicked(object sender, EventArgs e) {
      OnCameraCombo();
    }

    /// <summary>
    /// components holds the tooltip, which is created with it in InitializeComponent.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a 512×68 layout: a 40 px timeline above a 28 px controls row, with 24×24 flat image
    /// buttons grouped into panels. It also wires every event handler. Layout is suspended until
    /// all children are added.
    /// </summary>
    private void InitializeComponent() {
      components = new Container();
      flowLayoutPanel = new FlowLayoutPanel();
      timelinePanel = new Panel();
      controlsPanel = new Panel();
      capturePTZPanel = new Panel();
      additionalPlaybackControlsPanel = new Panel();
      cameraButton = new Button();
      playbackControlsPanel = new Panel();
      toolTip = new ToolTip(components);
      liveButton = new Button();
      ptzButton = new Button();
      snapshotButton = new Button();
      saveClipButton = new Button();
      alarmsButton = new Button();
      calendarButton = new Button();
      back30Button = new Button();
      recordingButton = new Button();
      settingsButton = new Button();
      fastForwardButton = new Button();
      forwardButton = new Button();
      playButton = new Button();
      reverseButton = new Button();
      fastReverseButton = new Button();
      flowLayoutPanel.SuspendLayout();
      controlsPanel.SuspendLayout();
      capturePTZPanel.SuspendLayout();
      additionalPlaybackControlsPanel.SuspendLayout();
      playbackControlsPanel.SuspendLayout();
      SuspendLayout();
      //
      // flowLayoutPanel
      //
      flowLayoutPanel.BackColor = Color.Transparent;
      flowLayoutPanel.Controls.Add(timelinePanel);
      flowLayoutPanel.Controls.Add(controlsPanel);
      flowLayoutPanel.Dock = DockStyle.Fill;
      flowLayoutPanel.Location = new Point(0, 0);
      flowLayoutPanel.Name = "flowLayoutPanel";
      flowLayoutPanel.Size = new Size(512, 68);
      flowLayoutPanel.TabIndex = 0;
      //
      // timelinePanel
      //
      timelinePanel.BackColor = Color.Transparent;
      timelinePanel.Location = new Point(0, 0);
      timelinePanel.Margin = new Padding(0);
      timelinePanel.Name = "timelinePanel";
      timelinePanel.Size = new Size(512, 40);
      timelinePanel.TabIndex = 0;
      timelinePanel.Paint += new PaintEventHandler(OnPaintTimeLine);
      timelinePanel.MouseDown += new MouseEventHandler(OnTimelineMouseDown);
      //
      // controlsPanel
      //
      controlsPanel.BackColor = SystemColors.Control;
      controlsPanel.Controls.Add(liveButton);
      controlsPanel.Controls.Add(capturePTZPanel);
      controlsPanel.Controls.Add(additionalPlaybackControlsPanel);
      controlsPanel.Controls.Add(cameraButton);
      controlsPanel.Controls.Add(settingsButton);
      controlsPanel.Controls.Add(playbackControlsPanel);
      controlsPanel.Dock = DockStyle.Bottom;
      controlsPanel.Location = new Point(0, 40);
      controlsPanel.Margin = new Padding(0);
      controlsPanel.Name = "controlsPanel";
      controlsPanel.Size = new Size(512, 28);
      controlsPanel.TabIndex = 2;
      //
      // capturePTZPanel
      //
      capturePTZPanel.Controls.Add(ptzButton);
      capturePTZPanel.Controls.Add(snapshotButton);
      capturePTZPanel.Controls.Add(saveClipButton);
      capturePTZPanel.Dock = DockStyle.Right;
      capturePTZPanel.Location = new Point(440, 0);
      capturePTZPanel.Name = "capturePTZPanel";
      capturePTZPanel.Size = new Size(72, 28);
      capturePTZPanel.TabIndex = 9;
      //
      // additionalPlaybackControlsPanel
      //
      additionalPlaybackControlsPanel.Controls.Add(alarmsButton);
      additionalPlaybackControlsPanel.Controls.Add(calendarButton);
      additionalPlaybackControlsPanel.Controls.Add(back30Button);
      additionalPlaybackControlsPanel.Controls.Add(recordingButton);
      additionalPlaybackControlsPanel.Location = new Point(344, 0);
      additionalPlaybackControlsPanel.Margin = new Padding(0);
      additionalPlaybackControlsPanel.Name = "additionalPlaybackControlsPanel";
      additionalPlaybackControlsPanel.Size = new Size(96, 28);
      additionalPlaybackControlsPanel.TabIndex = 8;
      //
      // cameraButton
      //
      cameraButton.Location = new Point(28, 2);
      cameraButton.Name = "cameraButton";
      cameraButton.Size = new Size(151, 24);
      cameraButton.TabIndex = 11;
      cameraButton.UseVisualStyleBackColor = true;
      cameraButton.Click += new EventHandler(OnCameraButtonClicked);
      cameraButton.Paint += new PaintEventHandler(OnPaintCameraButton);
      //
      // playbackControlsPanel
      //
      playbackControlsPanel.Controls.Add(fastForwardButton);
      playbackControlsPanel.Controls.Add(forwardButton);
      playbackControlsPanel.Controls.Add(playButton);
      playbackControlsPanel.Controls.Add(reverseButton);
      playbackControlsPanel.Controls.Add(fastReverseButton);
      playbackControlsPanel.Location = new Point(206, 0);
      playbackControlsPanel.Name = "playbackControlsPanel";
      playbackControlsPanel.Size = new Size(120, 28);
      playbackControlsPanel.TabIndex = 7;
      //
      // liveButton
      //
      liveButton.FlatAppearance.BorderSize = 0;
      liveButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      liveButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      liveButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      liveButton.FlatStyle = FlatStyle.Flat;
      liveButton.Image = Resources.reload_24;
      liveButton.Location = new Point(180, 2);
      liveButton.Margin = new Padding(0);
      liveButton.Name = "liveButton";
      liveButton.Size = new Size(24, 24);
      liveButton.TabIndex = 10;
      toolTip.SetToolTip(liveButton, "Return to Live");
      liveButton.UseVisualStyleBackColor = true;
      liveButton.Click += new EventHandler(OnLive);
      //
      // ptzButton
      //
      ptzButton.FlatAppearance.BorderSize = 0;
      ptzButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      ptzButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      ptzButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      ptzButton.FlatStyle = FlatStyle.Flat;
      ptzButton.Image = Resources.ptz_24;
      ptzButton.Location = new Point(48, 2);
      ptzButton.Margin = new Padding(0);
      ptzButton.Name = "ptzButton";
      ptzButton.Size = new Size(24, 24);
      ptzButton.TabIndex = 13;
      toolTip.SetToolTip(ptzButton, "PTZ");
      ptzButton.UseVisualStyleBackColor = true;
      ptzButton.Click += new EventHandler(OnPTZ);
      //
      // snapshotButton
      //
      snapshotButton.FlatAppearance.BorderSize = 0;
      snapshotButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      snapshotButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      snapshotButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      snapshotButton.FlatStyle = FlatStyle.Flat;
      snapshotButton.Image = Resources.digital_camera_24;
      snapshotButton.Location = new Point(24, 2);
      snapshotButton.Margin = new Padding(0);
      snapshotButton.Name = "snapshotButton";
      snapshotButton.Size = new Size(24, 24);
      snapshotButton.TabIndex = 12;
      toolTip.SetToolTip(snapshotButton, "Snapshot");
      snapshotButton.UseVisualStyleBackColor = true;
      snapshotButton.Click += new EventHandler(OnSnapshot);
      //
      // saveClipButton
      //
      saveClipButton.FlatAppearance.BorderSize = 0;
      saveClipButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      saveClipButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      saveClipButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      saveClipButton.FlatStyle = FlatStyle.Flat;
      saveClipButton.Image = Resources.camera_24;
      saveClipButton.Location = new Point(0, 2);
      saveClipButton.Margin = new Padding(0);
      saveClipButton.Name = "saveClipButton";
      saveClipButton.Size = new Size(24, 24);
      saveClipButton.TabIndex = 11;
      toolTip.SetToolTip(saveClipButton, "Save Clip");
      saveClipButton.UseVisualStyleBackColor = true;
      saveClipButton.Click += new EventHandler(OnSaveClip);
      //
      // alarmsButton
      //
      alarmsButton.FlatAppearance.BorderSize = 0;
      alarmsButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      alarmsButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      alarmsButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      alarmsButton.FlatStyle = FlatStyle.Flat;
      alarmsButton.Image = Resources.alarm_24;
      alarmsButton.Location = new Point(72, 2);
      alarmsButton.Margin = new Padding(0);
      alarmsButton.Name = "alarmsButton";
      alarmsButton.Size = new Size(24, 24);
      alarmsButton.TabIndex = 10;
      toolTip.SetToolTip(alarmsButton, "Alarms");
      alarmsButton.UseVisualStyleBackColor = true;
      alarmsButton.Click += new EventHandler(OnAlarms);
      //
      // calendarButton
      //
      calendarButton.FlatAppearance.BorderSize = 0;
      calendarButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      calendarButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      calendarButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      calendarButton.FlatStyle = FlatStyle.Flat;
      calendarButton.Image = Resources.calendar_24;
      calendarButton.Location = new Point(48, 2);
      calendarButton.Margin = new Padding(0);
      calendarButton.Name = "calendarButton";
      calendarButton.Size = new Size(24, 24);
      calendarButton.TabIndex = 9;
      toolTip.SetToolTip(calendarButton, "Go to Date/Time");
      calendarButton.UseVisualStyleBackColor = true;
      calendarButton.Click += new EventHandler(OnCalendar);
      //
      // back30Button
      //
      back30Button.FlatAppearance.BorderSize = 0;
      back30Button.FlatAppearance.CheckedBackColor = Color.Transparent;
      back30Button.FlatAppearance.MouseDownBackColor = Color.Transparent;
      back30Button.FlatAppearance.MouseOverBackColor = Color.Transparent;
      back30Button.FlatStyle = FlatStyle.Flat;
      back30Button.Image = Resources.loop_24;
      back30Button.Location = new Point(24, 2);
      back30Button.Margin = new Padding(0);
      back30Button.Name = "back30Button";
      back30Button.Size = new Size(24, 24);
      back30Button.TabIndex = 8;
      toolTip.SetToolTip(back30Button, "Back 30s");
      back30Button.UseVisualStyleBackColor = true;
      back30Button.Click += new EventHandler(OnBack30);
      //
      // recordingButton
      //
      recordingButton.FlatAppearance.BorderSize = 0;
      recordingButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      recordingButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      recordingButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      recordingButton.FlatStyle = FlatStyle.Flat;
      recordingButton.Image = Resources.record_24;
      recordingButton.Location = new Point(0, 2);
      recordingButton.Margin = new Padding(0);
      recordingButton.Name = "recordingButton";
      recordingButton.Size = new Size(24, 24);
      recordingButton.TabIndex = 7;
      toolTip.SetToolTip(recordingButton, "Recording");
      recordingButton.UseVisualStyleBackColor = true;
      recordingButton.Click += new EventHandler(OnRecord);
      //
      // settingsButton
      //
      settingsButton.FlatAppearance.BorderSize = 0;
      settingsButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      settingsButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      settingsButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      settingsButton.FlatStyle = FlatStyle.Flat;
      settingsButton.Image = Properties.Resources.settings_24;
      settingsButton.Location = new Point(2, 2);
      settingsButton.Margin = new Padding(0);
      settingsButton.Name = "settingsButton";
      settingsButton.Size = new Size(24, 24);
      settingsButton.TabIndex = 0;
      toolTip.SetToolTip(settingsButton, "Settings");
      settingsButton.UseVisualStyleBackColor = true;
      settingsButton.Click += new EventHandler(OnSettings);
      //
      // fastForwardButton
      //
      fastForwardButton.FlatAppearance.BorderSize = 0;
      fastForwardButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      fastForwardButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      fastForwardButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      fastForwardButton.FlatStyle = FlatStyle.Flat;
      fastForwardButton.Image = Resources.fast_forward_24;
      fastForwardButton.Location = new Point(96, 2);
      fastForwardButton.Margin = new Padding(0);
      fastForwardButton.Name = "fastForwardButton";
      fastForwardButton.Size = new Size(24, 24);
      fastForwardButton.TabIndex = 6;
      toolTip.SetToolTip(fastForwardButton, "Fast Forward");
      fastForwardButton.UseVisualStyleBackColor = true;
      fastForwardButton.Click += new EventHandler(OnFastForward);
      //
      // forwardButton
      //
      forwardButton.FlatAppearance.BorderSize = 0;
      forwardButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      forwardButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      forwardButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      forwardButton.FlatStyle = FlatStyle.Flat;
      forwardButton.Image = Resources.button_last_24;
      forwardButton.Location = new Point(72, 2);
      forwardButton.Margin = new Padding(0);
      forwardButton.Name = "forwardButton";
      forwardButton.Size = new Size(24, 24);
      forwardButton.TabIndex = 5;
      toolTip.SetToolTip(forwardButton, "Forward One Frame");
      forwardButton.UseVisualStyleBackColor = true;
      forwardButton.Click += new EventHandler(OnForward);
      //
      // playButton
      //
      playButton.FlatAppearance.BorderSize = 0;
      playButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      playButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      playButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      playButton.FlatStyle = FlatStyle.Flat;
      playButton.Image = Resources.button_play_24;
      playButton.Location = new Point(48, 2);
      playButton.Margin = new Padding(0);
      playButton.Name = "playButton";
      playButton.Size = new Size(24, 24);
      playButton.TabIndex = 4;
      toolTip.SetToolTip(playButton, "Play");
      playButton.UseVisualStyleBackColor = true;
      playButton.Click += new EventHandler(OnPlay);
      //
      // reverseButton
      //
      reverseButton.FlatAppearance.BorderSize = 0;
      reverseButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      reverseButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      reverseButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      reverseButton.FlatStyle = FlatStyle.Flat;
      reverseButton.Image = Resources.button_first_24;
      reverseButton.Location = new Point(24, 2);
      reverseButton.Margin = new Padding(0);
      reverseButton.Name = "reverseButton";
      reverseButton.Size = new Size(24, 24);
      reverseButton.TabIndex = 3;
      toolTip.SetToolTip(reverseButton, "Rewind One Frame");
      reverseButton.UseVisualStyleBackColor = true;
      reverseButton.Click += new EventHandler(OnReverse);
      //
      // fastReverseButton
      //
      fastReverseButton.FlatAppearance.BorderSize = 0;
      fastReverseButton.FlatAppearance.CheckedBackColor = Color.Transparent;
      fastReverseButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      fastReverseButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      fastReverseButton.FlatStyle = FlatStyle.Flat;
      fastReverseButton.Image = Resources.rewinding_24;
      fastReverseButton.Location = new Point(0, 2);
      fastReverseButton.Margin = new Padding(0);
      fastReverseButton.Name = "fastReverseButton";
      fastReverseButton.Size = new Size(24, 24);
      fastReverseButton.TabIndex = 2;
      toolTip.SetToolTip(fastReverseButton, "Fast Rewind");
      fastReverseButton.UseVisualStyleBackColor = true;
      fastReverseButton.Click += new EventHandler(OnFastReverse);
      //
      // ToolsForm
      //
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(512, 68);
      Controls.Add(flowLayoutPanel);
      FormBorderStyle = FormBorderStyle.None;
      Name = "ToolsForm";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
      Text = "ToolsForm";
      flowLayoutPanel.ResumeLayout(false);
      controlsPanel.ResumeLayout(false);
      capturePTZPanel.ResumeLayout(false);
      additionalPlaybackControlsPanel.ResumeLayout(false);
      playbackControlsPanel.ResumeLayout(false);
      ResumeLayout(false);
    }

    /// <summary>
    /// Fills the form and stacks timelinePanel above controlsPanel.
    /// </summary>
    private FlowLayoutPanel flowLayoutPanel;
    private Panel timelinePanel;
    private Panel controlsPanel;
    private Button settingsButton;
    private Button fastReverseButton;
    private Button reverseButton;
    private Button playButton;
    private Button forwardButton;
    private Button fastForwardButton;
    private Panel playbackControlsPanel;
    private Panel additionalPlaybackControlsPanel;
    private Button recordingButton;
    private Button back30Button;
    private Button calendarButton;
    private Button alarmsButton;
    private Panel capturePTZPanel;
    private Button saveClipButton;
    private Button snapshotButton;
    private Button ptzButton;
    private Button liveButton;
    private ToolTip toolTip;
    /// <summary>
    /// Painted by OnPaintCameraButton. Clicking it opens the camera menu.
    /// </summary>
    private Button cameraButton;
  }
}
