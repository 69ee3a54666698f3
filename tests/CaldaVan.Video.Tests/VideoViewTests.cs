/*
 * UI tests that drive VideoView through its panes' toolbars, menus and dialogs with the Wall and
 * Ui helpers. They cover layout geometry, full screen, hover and activation, camera connect and
 * disconnect, presets, PTZ, playback, alarms, recording and setup reports. Most tests show a
 * camera whose driver is RecordingCamera and then compare its Calls list; Skip(1) drops the
 * Connect entry that the connection always records first. Each test disposes its Wall, so other
 * forms are closed and cameras disconnected before the next one runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaldaVan.VideoCommon;
using CaldaVan.WinForms.VideoView;
using StandaloneVideoView;
using Xunit;

namespace CaldaVan.Video.Tests
{
    public class VideoViewTests
    {
        [Fact]
        public void Layouts_GiveTheirPaneCount_AndTileTheWallWithoutOverlap()
        {
            // Pane count per layout, checked in enum order at the end.
            var counts = new Dictionary<VideoView.VideoLayouts, int>();
            using (var wall = new Wall())
            {
                wall.Form.ClientSize = new Size(720, 720);   // divisible by 2, 3, 4, 5 and 6
                foreach (VideoView.VideoLayouts layout in Enum.GetValues(typeof(VideoView.VideoLayouts)))
                {
                    wall.View.SetLayout(layout);
                    var panes = wall.View.Controls.Cast<Control>().Select(c => c.Bounds).ToList();
                    counts[layout] = panes.Count;
                    // The areas sum to the whole wall. With each pane inside the wall and no two
                    // overlapping, this proves the panes tile it exactly.
                    Assert.Equal(720 * 720, panes.Sum(p => p.Width * p.Height));
                    for (int i = 0; i < panes.Count; i++)
                    {
                        Assert.True(new Rectangle(0, 0, 720, 720).Contains(panes[i]), layout + " pane " + i);
                        for (int j = i + 1; j < panes.Count; j++)
                            Assert.False(panes[i].IntersectsWith(panes[j]), layout + " panes " + i + " and " + j);
                    }
                }
                Assert.Equal(new[] { 1, 2, 4, 8, 9, 10, 13, 16, 25, 36 }, counts.Values);
                wall.View.SetLayout(VideoView.VideoLayouts.OnePlusSeven);
                // OnePlusSeven uses a 4 by 4 grid of 180 px units. The large pane takes 3 units,
                // so 540 px, and the 7 small panes (3 down the right side, 4 along the bottom)
                // fill the rest, for 8 in all.
                Assert.Equal(new Rectangle(0, 0, 540, 540), wall.Pane(0).Bounds);   // the large pane, 3 of 4 units

                // Chosen from a pane's toolbar, the layout closes it, and hovering brings it back.
                ToolsForm tools = wall.Show(0, null);
                // The toolbar's settings button opens the view's settingsMenuStrip.
                Ui.Click(tools, "settingsButton");
                ContextMenuStrip menu = Ui.Get<ContextMenuStrip>(wall.View, "settingsMenuStrip");
                Ui.Item(menu.Items, "9 Windows").PerformClick();
                Assert.Equal(VideoView.VideoLayouts.ThreeByThree, wall.View.VideoLayout);
                Assert.Equal(9, wall.View.Controls.Count);
                Assert.False(tools.Visible);
                Assert.True(wall.Show(0, null).Visible);
            }
        }

        [Fact]
        public void FullScreen_FromTheSettingsMenu_AndEscapeBack()
        {
            using (var wall = new Wall())
            {
                // As in MainForm, the menu docks above the wall.
                wall.Form.Controls.Add(new MenuStrip { Items = { "Cameras..." } });
                // Kept to check that Escape puts the view back where it was.
                Rectangle wallBounds = wall.View.Bounds;
                ToolsForm tools = wall.Show(0, new AvailableCamera("Empty", true));
                Ui.Click(tools, "settingsButton");
                ContextMenuStrip menu = Ui.Get<ContextMenuStrip>(wall.View, "settingsMenuStrip");
                Ui.Item(menu.Items, "Full Screen").PerformClick();
                Ui.Pump();

                // Full screen moves the view into a separate borderless form covering the primary
                // screen.
                Form fullScreen = wall.View.FindForm();
                Assert.NotSame(wall.Form, fullScreen);
                Assert.Equal(FormBorderStyle.None, fullScreen.FormBorderStyle);
                Assert.Equal(Screen.PrimaryScreen.Bounds, fullScreen.Bounds);

                // Escape is delivered through the protected OnKeyDown, which returns the view to
                // its own form and hides the full-screen one.
                Ui.Call(wall.View, typeof(Control), "OnKeyDown", new KeyEventArgs(Keys.Escape));
                Ui.Pump();
                Assert.Same(wall.Form, wall.View.FindForm());
                Assert.Equal(wallBounds, wall.View.Bounds);
                Assert.False(fullScreen.Visible);
            }
        }

        [Fact]
        public void Hover_ShowsOnePaneToolbar_AndAClickMakesThePaneTheActiveOne()
        {
            using (var wall = new Wall())
            {
                wall.Pane(0).OnMouseHover(wall.Pane(0), EventArgs.Empty);
                ToolsForm first = Ui.Get<ToolsForm>(wall.Pane(0), "Tools");
                Assert.True(first.Visible);
                // The toolbar sits 2 px above the pane's bottom edge, in screen coordinates.
                Assert.Equal(wall.Pane(0).PointToScreen(Point.Empty).Y + wall.Pane(0).Height - first.Height - 2, first.Top);

                wall.Pane(1).OnMouseHover(wall.Pane(1), EventArgs.Empty);
                // Hovering a second pane closes the first pane's toolbar and clears its Tools
                // field.
                Assert.Null(Ui.Get<ToolsForm>(wall.Pane(0), "Tools"));
                Assert.True(wall.Pane(1).Hover);

                Ui.Press(wall.Pane(2));
                Ui.Press(wall.Pane(3));
                // Only the last pressed pane stays marked as the active one.
                Assert.Equal(new[] { false, false, false, true }, wall.View.Controls.Cast<VideoControl>().Select(p => p.LastActive));
            }
        }

        [Fact]
        public void TimelineClick_WithoutPlayback_LeavesThePaneLive()
        {
            using (var wall = new Wall())
            {
                ToolsForm tools = wall.Show(0, null);
                // A click on the timeline at (10, 30) for a pane with no camera does not start
                // playback.
                Ui.Call(tools, typeof(ToolsForm), "OnTimelineMouseDown", tools, new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
                Assert.False(wall.Pane(0).PlaybackMode);
            }
        }

        [Fact]
        public void CameraMenu_ListsTheTree_ConnectsTheChosenCamera_AndDisconnects()
        {
            // The tree is Site, with the camera Gate below it, and the preset Home below Gate.
            AvailableCamera site = new AvailableCamera("Site");
            AvailableCamera gate = Wall.Camera("Gate", RecordingCamera.DriverName);
            site.Children.Add(gate);
            gate.AddAvailableCamera("Home").IsPreset = true;
            using (var wall = new Wall(site))
            {
                ToolsForm tools = wall.Show(0, null);
                tools.OnCameraCombo();
                ContextMenuStrip menu = Ui.Get<ContextMenuStrip>(tools, "cameraMenu");
                // The menu's top level is "None" followed by the root cameras.
                Assert.Equal(new[] { "None", "Site" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // Presets appear as items under their camera.
                Assert.Equal("Home", Ui.Item(menu.Items, "Site", "Gate", "Home").Text);

                Ui.Item(menu.Items, "Site", "Gate").PerformClick();
                Ui.Pump();
                RecordingCamera driver = RecordingCamera.Last;
                Assert.Same(gate, wall.Pane(0).CameraInfo);
                Assert.True(wall.Pane(0).Connected);
                Assert.Contains(driver.VideoViewerWinForms, wall.Pane(0).Controls.Cast<Control>());

                // After the driver reports lost, the menu offers "Connect", and choosing it
                // reconnects; hence the second Connect call.
                driver.IsConnected = false;   // the driver lost its camera
                tools.OnCameraCombo();
                Ui.Item(Ui.Get<ContextMenuStrip>(tools, "cameraMenu").Items, "Connect").PerformClick();
                Assert.Equal(new[] { "Connect", "Connect" }, driver.Calls);
                Assert.True(wall.Pane(0).Connected);

                tools.OnCameraCombo();
                Ui.Item(Ui.Get<ContextMenuStrip>(tools, "cameraMenu").Items, "Disconnect", "This Camera").PerformClick();
                Ui.Pump();
                // Disconnecting puts the pane's NoCamera placeholder in place and removes the
                // viewer control.
                Assert.Same(wall.Pane(0).NoCamera, wall.Pane(0).CameraInfo);
                Assert.Empty(wall.Pane(0).Controls);

                tools = wall.Show(0, gate);
                wall.Show(1, gate);
                tools.OnCameraCombo();
                // "All" disconnects every pane, both of which show Gate here.
                Ui.Item(Ui.Get<ContextMenuStrip>(tools, "cameraMenu").Items, "Disconnect", "All").PerformClick();
                Assert.All(wall.View.Controls.Cast<VideoControl>(), p => Assert.Same(p.NoCamera, p.CameraInfo));
            }
        }

        [Fact]
        public void Preset_GoesToTheDriver()
        {
            AvailableCamera gate = Wall.Camera("Gate", RecordingCamera.DriverName);
            AvailableCamera home = gate.AddAvailableCamera("Home");
            home.IsPreset = true;
            // The preset's Address "3" is what GoToPreset receives; choosing the preset keeps Gate
            // as the pane's camera.
            home.Properties = new List<EditProperty> { new EditProperty("Address", "3") };
            using (var wall = new Wall(gate))
            {
                ToolsForm tools = wall.Show(0, gate);
                tools.OnCameraCombo();
                Ui.Item(Ui.Get<ContextMenuStrip>(tools, "cameraMenu").Items, "Gate", "Home").PerformClick();

                Assert.Equal("Preset 3", RecordingCamera.Last.Calls.Last());
                Assert.Same(gate, wall.Pane(0).CameraInfo);
            }
        }

        [Fact]
        public void PTZPad_ShowsTheDriverState_AndSendsPressAndRelease()
        {
            using (var wall = new Wall())
            {
                ToolsForm tools = wall.Show(0, Wall.Camera("Dome", RecordingCamera.DriverName));
                RecordingCamera driver = RecordingCamera.Last;
                Ui.Click(tools, "ptzButton");
                PTZForm pad = Ui.Get<PTZForm>(wall.Pane(0), "PTZForm");
                // The pad's title shows the driver's PTZ state and the camera name.
                Assert.Equal("PTZ Ready - Dome", pad.Text);

                // Left press and release send start and stop for the same movement.
                Ui.Press(Ui.Get<Button>(pad, "upLeftbutton"));
                Ui.Release(Ui.Get<Button>(pad, "upLeftbutton"));
                // The right button neither starts nor stops a movement.
                Ui.Press(Ui.Get<Button>(pad, "upButton"), MouseButtons.Right);
                Ui.Release(Ui.Get<Button>(pad, "upButton"), MouseButtons.Right);
                Ui.Press(Ui.Get<Button>(pad, "zoomInButton"));
                Assert.Equal(new[] { "PTZUpLeft True", "PTZUpLeft False", "ZoomIn True" }, driver.Calls.Skip(1));

                pad.Close();
                // Closing the pad tells the driver to drop PTZ.
                Assert.Equal("PTZDisconnect", driver.Calls.Last());

                // The Axis driver has no PTZ: its pad waits, disabled.
                tools = wall.Show(1, Wall.Camera("Fixed", "AxisMediaControl", "Address", "localhost", "MediaType", "MEDIA_TYPE_MJPEG"));
                Ui.Click(tools, "ptzButton");
                Assert.Equal("PTZ Initializing - Fixed", Ui.Get<PTZForm>(wall.Pane(1), "PTZForm").Text);
                Assert.False(Ui.Get<Button>(Ui.Get<PTZForm>(wall.Pane(1), "PTZForm"), "upButton").Enabled);
            }
        }

        [Fact]
        public void PlaybackToolbar_MovesThePlaybackTime_AndDrivesTheDriver()
        {
            using (var wall = new Wall())
            {
                ToolsForm tools = wall.Show(0, Wall.Camera("Gate", RecordingCamera.DriverName));
                VideoControl pane = wall.Pane(0);
                RecordingCamera driver = RecordingCamera.Last;
                DateTime rulerStart = pane.RulerStartTime();

                // Clicking at half the toolbar's width lands about 120 minutes after the ruler's
                // start, so the ruler spans about four hours. The driver is moved to the same
                // time.
                Ui.Call(tools, typeof(ToolsForm), "OnTimelineMouseDown", tools, new MouseEventArgs(MouseButtons.Left, 1, tools.Width / 2, 30, 0));
                Assert.True(pane.PlaybackMode);
                Assert.InRange((pane.PlaybackTime - rulerStart).TotalMinutes, 119, 121);
                Assert.Equal(pane.PlaybackTime, driver.PlaybackCurrentTime);

                DateTime before = pane.PlaybackTime;
                Ui.Click(tools, "back30Button");
                // The back-30 button moves the driver's time 30 s before the time held just before
                // the click.
                Assert.Equal(before.AddSeconds(-30), driver.PlaybackCurrentTime);

                foreach (string button in new[] { "playButton", "forwardButton", "reverseButton", "fastForwardButton", "fastReverseButton" })
                    Ui.Click(tools, button);
                // The live button is visible only while in playback.
                Assert.True(Ui.Get<Button>(tools, "liveButton").Visible);
                Ui.Click(tools, "liveButton");
                Assert.False(pane.PlaybackMode);
                Assert.Equal(new[] { "Play", "Forward", "Reverse", "FastForward", "FastReverse", "Live" }, driver.Calls.Skip(1));

                DateTime chosen = DateTime.Today.AddHours(-30);
                // The queued action runs once the calendar button's click has opened the calendar
                // and messages are pumped. It finds the open CalendarForm, sets the date and
                // confirms.
                tools.BeginInvoke((Action)(() =>
                {
                    CalendarForm calendar = Ui.OpenForm<CalendarForm>();
                    calendar.dateTimePicker.Value = chosen;
                    Ui.Click(calendar, "okButton");
                }));
                Ui.Click(tools, "calendarButton");
                Assert.Equal(chosen, driver.PlaybackCurrentTime);
                // The playback window starts two hours before the chosen time.
                Assert.Equal(chosen.AddHours(-2), pane.PlaybackStartTime);
                Assert.True(pane.PlaybackMode);
            }
        }

        [Fact]
        public void AlarmsWindow_AsksTheDriver_WhenNoClientHandlesAlarms()
        {
            using (var wall = new Wall())
            {
                ToolsForm tools = wall.Show(0, Wall.Camera("Gate", RecordingCamera.DriverName));
                Ui.Click(tools, "alarmsButton");
                // With no ProcessGetAlarms handler on the view, the alarms window asks the driver
                // directly.
                Ui.Click(Ui.OpenForm<AlarmsForm>(), "getAlarmsButton");
                Assert.Contains("GetAlarms", RecordingCamera.Last.Calls);
            }
        }

        [Fact]
        public void AlarmsWindow_AsksForAlarms_AndMovesPlaybackToTheChosenOne()
        {
            DateTime start = DateTime.Now.AddHours(-1);
            GetAlarmsArgs asked = null;
            using (var wall = new Wall())
            {
                // The handler supplies alarms by setting VideoAlarms on the sending pane and
                // records the request it got.
                wall.View.ProcessGetAlarms += (sender, e) =>
                {
                    asked = e;
                    ((VideoControl)sender).VideoAlarms = new List<VideoAlarm> { new VideoAlarm(VideoAlarmType.Event, "Door forced", start, start.AddMinutes(1)) };
                };
                ToolsForm tools = wall.Show(0, Wall.Camera("Gate", RecordingCamera.DriverName));
                Ui.Click(tools, "alarmsButton");
                AlarmsForm alarms = Ui.OpenForm<AlarmsForm>();
                ListView list = Ui.Get<ListView>(alarms, "alarmsList");
                // The list stays empty until alarms are requested.
                Assert.Empty(list.Items);

                Ui.Get<CheckBox>(alarms, "bookmarksCheckBox").Checked = false;
                Ui.Click(alarms, "getAlarmsButton");
                Assert.True(asked.SystemAlarms && !asked.Bookmarks && asked.Events && asked.Alarms);
                // The request covers a window of four hours.
                Assert.Equal(4, (asked.EndTime - asked.StartTime).TotalHours);
                // The columns are kind, text, and start and end times, formatted as month/day/year
                // with 24-hour time.
                Assert.Equal(new[] { "Event", "Door forced", start.ToString("MM/dd/yyyy HH:mm:ss"), start.AddMinutes(1).ToString("MM/dd/yyyy HH:mm:ss") },
                             list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));

                // Selecting an alarm moves the pane and the driver to its start time and switches
                // to playback.
                list.Items[0].Selected = true;
                Assert.Equal(start, wall.Pane(0).PlaybackTime);
                Assert.Equal(start, RecordingCamera.Last.PlaybackCurrentTime);
                Assert.True(wall.Pane(0).PlaybackMode);

                // The timeline marks the alarm in its kind's colour.
                Panel timeline = Ui.Get<Panel>(tools, "timelinePanel");
                using (var bitmap = new Bitmap(timeline.Width, timeline.Height))
                {
                    timeline.DrawToBitmap(bitmap, new Rectangle(Point.Empty, timeline.Size));
                    Rectangle mark = wall.Pane(0).VideoAlarms[0].Rect;
                    // An Event alarm is drawn in blue; the pixel checked is 5 px below the top of
                    // the alarm's mark.
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(mark.X, mark.Y + 5).ToArgb());
                }
            }
        }

        [Fact]
        public void SnapshotRecordAndClip_ReachTheDriver()
        {
            using (var wall = new Wall())
            {
                ToolsForm tools = wall.Show(0, Wall.Camera("Gate", RecordingCamera.DriverName));
                Button record = Ui.Get<Button>(tools, "recordingButton");
                // The idle image is kept to show that recording swaps the button image.
                Image idle = record.Image;

                Ui.Click(tools, "snapshotButton");
                Ui.Click(tools, "recordingButton");
                Assert.True(wall.Pane(0).Recording);
                Assert.NotSame(idle, record.Image);
                Ui.Click(tools, "saveClipButton");

                Assert.Equal(new[] { "Snapshot", "Record", "SaveClip" }, RecordingCamera.Last.Calls.Skip(1));
            }
        }

        [Fact]
        public void SetupInfo_FillsAnEmptySetupOnce_AndRaisesSetupChanged()
        {
            // Borrows the Driver property list from a Wall.Camera so this SetupCamera connects
            // with RecordingCamera.
            var camera = new SetupCamera("Gate");
            camera.Properties = Wall.Camera("Gate", RecordingCamera.DriverName).Properties;
            var changed = new List<object>();
            using (var wall = new Wall())
            {
                wall.View.SetupChanged += (sender, e) => changed.Add(e.CameraInfo);
                wall.Show(0, camera);

                // The first report fills the empty Setup; the second is ignored because Setup is
                // no longer empty, so SetupChanged fires only once.
                RecordingCamera.Last.ReportSetup("channel=1");
                RecordingCamera.Last.ReportSetup("channel=2");

                Assert.Equal("channel=1", camera.Setup);
                Assert.Equal(new object[] { camera }, changed);
            }
        }
    }
}
