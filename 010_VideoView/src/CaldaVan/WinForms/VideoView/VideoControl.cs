/*
 * A WinForms tile that shows one camera's video inside a VideoView and relays user actions to a
 * camera driver. Assigning CameraInfo drives the lifecycle: any playback is ended, the old camera
 * is disconnected, a driver matching the camera's "Driver" property is reused or created, and then
 * Connect embeds the driver's viewer control as a child. Camera details are read by reflection
 * through PropertyInfo objects held by the View. Driver events update the status text, the setup
 * string and the embedded viewer, and some are moved onto the UI thread with BeginInvoke. Mouse
 * handling keeps one tile per view marked active and shows a floating toolbar while the pointer is
 * over the tile.
 */
using CaldaVan.CommonUtil;
using CaldaVan.VideoCommon;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CaldaVan.WinForms.VideoView
{
	public class VideoControl : Control
	{
		/// <summary>
		/// Backing store for CameraInfo; only ChangeCameras writes it, so that the old camera is
		/// disconnected before the new one is stored.
		/// </summary>
		private object _cameraInfo;

		public VideoView View { get; set; }
		public object CameraInfo 
		{
			get { return _cameraInfo; }
			set { ChangeCameras(value); }
		}
		public object NoCamera { get; set; }
		public bool Hover { get; set; }
		public bool LastActive { get; set; }
		public Point MouseLocation { get; set; }

		public DateTime PlaybackStartTime { get; set; }
		public DateTime PlaybackTime { get; set; }
		public bool PlaybackMode { get; set; }
		public string VideoStatusText { get; set; }
		public List<VideoAlarm> VideoAlarms { get; set; }
		internal ToolsForm Tools { get; set; }
		internal PTZForm PTZForm { get; set; }

		private ISCameraBase CameraDriver { get; set; }

		/// <summary>
		/// NoCamera must be set before CameraInfo, because the setter runs ChangeCameras, which
		/// compares against NoCamera. The default playback window starts four hours ago, with the
		/// position two hours ago.
		/// </summary>
		public VideoControl(VideoView view)
		{
			View = view;
			NoCamera = "None";
			CameraInfo = NoCamera;
			CameraDriver = null;
			VideoStatusText = string.Empty;
			PlaybackStartTime = DateTime.Now.AddHours(-4);
			PlaybackTime = DateTime.Now.AddHours(-2);

			Paint += new PaintEventHandler(OnPaint);
			MouseDown += new MouseEventHandler(OnMouseDown);
			MouseMove += new MouseEventHandler(OnMouseMove);
			MouseHover += new EventHandler(OnMouseHover);
			MouseLeave += new EventHandler(OnMouseLeave);
			KeyDown += new KeyEventHandler(OnKeyDown);
			KeyUp += new KeyEventHandler(OnKeyUp);
			SizeChanged += new EventHandler(OnSizeChanged);
		}
		public void Init()
		{		
		}

		/// <summary>
		/// Returns the Value of the first item whose Name equals name, from the collection the
		/// View's PropertiesProperty reads off the camera info. It returns an empty string when no
		/// camera is set or no item matches.
		/// </summary>
		public string CameraProperty(string name)
		{
			// Both operands are typed object, so != compares references and matches only the exact
			// NoCamera instance.
			if (CameraInfo != null && CameraInfo != NoCamera)
			{
				if (View.PropertiesProperty != null)
				{
					var properties = View.PropertiesProperty.GetValue(CameraInfo, null) as System.Collections.IEnumerable;
					System.Reflection.PropertyInfo nameProperty = null;
					System.Reflection.PropertyInfo valueProperty = null;
					foreach (var property in properties)
					{
						// The Name and Value accessors are looked up once, on the first item's
						// type, and then used for every item.
						if (nameProperty == null)
						{
							nameProperty = property.GetType().GetProperty("Name");
							valueProperty = property.GetType().GetProperty("Value");
						}
						string propertyName = string.Empty;
						if (nameProperty != null)
							propertyName = (string)nameProperty.GetValue(property, null);
						if (propertyName == name)
						{
							string value = string.Empty;
							if (valueProperty != null)
								value = (string)valueProperty.GetValue(property, null);
							return value;
						}
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// With a driver for an available camera type, this reports the driver's state. Otherwise
		/// any camera other than NoCamera counts as connected, so a camera of an unavailable type
		/// reports true.
		/// </summary>
		public bool Connected
		{
			get
			{
				if (CameraInfo != null && CameraInfo != NoCamera && View.IsAvailableCameraType(CameraInfo) && CameraDriver != null)
						return CameraDriver.IsConnected;
				return (CameraInfo != NoCamera && CameraInfo != null);
			}
		}
		public bool Recording
		{
			get
			{
				if (View.IsAvailableCameraType(CameraInfo) && CameraDriver != null)
					return CameraDriver.IsRecording;
				return false;
			}
		}
		/// <summary>
		/// The final operand unboxes a bool read by reflection from the camera info. It is
		/// evaluated only when every earlier check passes.
		/// </summary>
		public bool PlaybackEnabled 
		{
			get 
			{
				return (
					Connected &&
					View.IsAvailableCameraType(CameraInfo) &&
					View.PlaybackEnabledProperty != null && 
					(bool)View.PlaybackEnabledProperty.GetValue(CameraInfo, null));
			}
		}
		/// <summary>
		/// Same checks as PlaybackEnabled, plus the View-wide DisablePTZ switch.
		/// </summary>
		public bool PTZEnabled
		{
			get 
			{
				return (
					Connected && !View.DisablePTZ &&
					View.IsAvailableCameraType(CameraInfo) &&
					View.PTZEnabledProperty != null && 
					(bool)View.PTZEnabledProperty.GetValue(CameraInfo, null));
			}
		}
		public string CameraName
		{
			get
			{
				if (CameraInfo != NoCamera)
				{
					if (View.IsAvailableCameraType(CameraInfo))
					{
						if (View.NameProperty != null)
							return (string)View.NameProperty.GetValue(CameraInfo, null);
					}
				}
				return string.Empty;
			}
		}

		/* abstractions to support multi player types */
		public string CameraDriverName { get { return CameraProperty("Driver"); } }
		/// <summary>
		/// In playback the ruler starts at PlaybackStartTime; in live mode it starts two hours
		/// before now.
		/// </summary>
		public DateTime RulerStartTime() { return PlaybackMode ? PlaybackStartTime : DateTime.Now.AddHours(-2); }

		public event EventHandler<GetAlarmsArgs> ProcessGetAlarms;
		public event EventHandler<ErrorArgs> Exception;

		/// <summary>
		/// The order matters: playback is ended and the old camera disconnected while _cameraInfo
		/// still refers to it, and only then is the new camera stored.
		/// </summary>
		private void ChangeCameras(object newCameraInfo)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				if (PlaybackEnabled)
					Live();

				if (Connected)
					Disconnect();

				_cameraInfo = newCameraInfo;

				if (CameraInfo != null && CameraInfo != NoCamera)
				{
					string driverName = CameraDriverName;
					// With an empty driver name, any existing driver is kept and handed the new
					// camera.
					if (!string.IsNullOrEmpty(driverName))
					{
						if (CameraDriver != null)
						{
							// The driver is reused when its type name contains the driver name;
							// otherwise it is disposed and replaced.
							if (!CameraDriver.GetType().ToString().Contains(driverName))
							{
								CameraDriver.Dispose();
								CameraDriver = null;
							}
						}
						if (CameraDriver == null)
						{
							CameraDriver = ISCameraBase.CreateDriver(driverName, View.Logger);
							if (CameraDriver != null)
							{
								CameraDriver.VideoStatus += new EventHandler<VideoStatusArgs>(VideoStatus);
								CameraDriver.Exception += new EventHandler<ErrorArgs>(OnException);
							}
						}
					}
					if (CameraDriver != null)
					{
						CameraDriver.ChangeCamera(CameraInfo);
						Connect();
					}
				}
			}
			catch (Exception e)
			{
				if (CameraDriver != null)
					CameraDriver.Message = e.Message + "\n\nPlease check your connection parameters.";
				Console.WriteLine("CameraChanged exception, " + e.ToString());
			}
			finally
			{
				// Runs on both success and failure, so the wait cursor set above is always
				// restored.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns true on every path; the outcome of the driver's Connect is seen through
		/// Connected.
		/// </summary>
		public bool Connect()
		{
			if (View.IsAvailableCameraType(CameraInfo) && CameraDriver != null)
			{
				bool connected = CameraDriver.Connect(this);
				if (connected)
				{
					// The viewer fills the tile, and its mouse events are forwarded so that clicks
					// and hovering over the video still activate the tile and show the toolbar.
					CameraDriver.VideoViewerWinForms.Location = new Point(0, 0);
					CameraDriver.VideoViewerWinForms.Size = this.Size;
					CameraDriver.VideoViewerWinForms.MouseDown += new MouseEventHandler(OnMouseDown);
					CameraDriver.VideoViewerWinForms.MouseHover += new EventHandler(OnMouseHover);
					CameraDriver.VideoViewerWinForms.MouseLeave += new EventHandler(OnMouseLeave);
					// Each handler is removed before it is added, so repeated Connect calls leave
					// one subscription. Removing a handler that is not subscribed does nothing.
					CameraDriver.VideoStatus -= new EventHandler<VideoStatusArgs>(VideoStatus);
					CameraDriver.VideoStatus += new EventHandler<VideoStatusArgs>(VideoStatus);
					CameraDriver.VideoSetupInfo -= new EventHandler<VideoStatusArgs>(VideoSetupInfo);
					CameraDriver.VideoSetupInfo += new EventHandler<VideoStatusArgs>(VideoSetupInfo);
					CameraDriver.Streaming -= new EventHandler<EventArgs>(Streaming);
					CameraDriver.Streaming += new EventHandler<EventArgs>(Streaming);
					CameraDriver.ConnectionLost -= new EventHandler(ConnectionLost);
					CameraDriver.ConnectionLost += new EventHandler(ConnectionLost);
					// The viewer is added later through the control's message queue rather than
					// immediately.
					BeginInvoke(new AddControlDelegate(AddControl), CameraDriver.VideoViewerWinForms);
				}

				if (Tools != null)
					Tools.ConnectedChanged();
			}
			return true;
		}

		/// <summary>
		/// Queues Reconnect onto the thread that owns this control's handle instead of running it
		/// inside the event.
		/// </summary>
		private void ConnectionLost(object sender, EventArgs e)
		{
			BeginInvoke(new ReconnectDelegate(Reconnect));
		}
		private delegate void ReconnectDelegate();
		private void Reconnect()
		{
			CameraDriver.Reconnect();
		}

		/// <summary>
		/// Stores the driver's setup text in the camera's Setup property only when that property is
		/// empty, then tells the View so it can react.
		/// </summary>
		private void VideoSetupInfo(object sender, VideoStatusArgs e)
		{
			if (View.IsAvailableCameraType(CameraInfo) && CameraDriver != null)
			{
				var setupProperty = CameraInfo.GetType().GetProperty("Setup");
				if (setupProperty != null)
				{
					string setup = (string)setupProperty.GetValue(CameraInfo);
					if (string.IsNullOrEmpty(setup))
					{
						setupProperty.SetValue(CameraInfo, e.Text);
						View.OnSetupChanged(CameraInfo);
					}
				}
			}
		}
		/// <summary>
		/// Keeps the text and repaints; OnPaint draws it at the top-left corner.
		/// </summary>
		private void VideoStatus(object sender, VideoStatusArgs e)
		{
			VideoStatusText = e.Text;
			Invalidate();
		}
		private void OnException(object sender, ErrorArgs e)
		{
			if (Exception != null)
				Exception(sender, e);
		}

		private delegate void AddControlDelegate(Control control);
		private void AddControl(Control control)
		{
			Controls.Add(control);
		}

		private delegate void RemoveControlDelegate(Control control);
		private void RemoveControl(Control control)
		{
			Controls.Remove(control);
		}

		/// <summary>
		/// Puts the viewer back as a child when streaming reports and the viewer is not one
		/// already.
		/// </summary>
		public void Streaming(object sender, System.EventArgs e)
		{
			if (!this.Controls.Contains(CameraDriver.VideoViewerWinForms))
				BeginInvoke(new AddControlDelegate(AddControl), CameraDriver.VideoViewerWinForms);
		}
		public void Disconnect()
		{
			Disconnect(false);
		}
		/// <summary>
		/// The toolbar and PTZ forms are closed first. The viewer is unhooked and removed at once,
		/// and a second removal is queued with BeginInvoke. With dereferenceCamera the driver is
		/// also unsubscribed, disposed and cleared.
		/// </summary>
		public void Disconnect(bool dereferenceCamera)
		{
			Cursor.Current = Cursors.WaitCursor;

			if (this.PTZForm != null)
			{
				this.PTZForm.Close();
				this.PTZForm = null;
			}

			if (Tools != null)
			{
				Tools.Close();
				Tools = null;
				Hover = false;
			}

			if (View.IsAvailableCameraType(CameraInfo) && this.CameraDriver != null)
			{
				if (this.CameraDriver.VideoViewerWinForms != null)
				{
					this.CameraDriver.VideoViewerWinForms.MouseDown -= new MouseEventHandler(this.OnMouseDown);
					this.CameraDriver.VideoViewerWinForms.MouseHover -= new EventHandler(this.OnMouseHover);
					this.CameraDriver.VideoViewerWinForms.MouseLeave -= new EventHandler(this.OnMouseLeave);
					this.Controls.Remove(CameraDriver.VideoViewerWinForms);
				}
				CameraDriver.Disconnect();
				if (Tools != null)
					Tools.ConnectedChanged();

				if (this.CameraDriver.VideoViewerWinForms != null)
				{
					BeginInvoke(new RemoveControlDelegate(RemoveControl), CameraDriver.VideoViewerWinForms);
				}
				if (dereferenceCamera)
				{
					// Going through the CameraInfo setter runs ChangeCameras with NoCamera.
					this.CameraInfo = this.NoCamera;
					this.CameraDriver.VideoStatus -= new EventHandler<VideoStatusArgs>(this.VideoStatus);
					this.CameraDriver.VideoSetupInfo -= new EventHandler<VideoStatusArgs>(this.VideoSetupInfo);
					this.CameraDriver.Exception -= new EventHandler<ErrorArgs>(this.OnException);
					this.CameraDriver.Streaming -= new EventHandler<System.EventArgs>(this.Streaming);
					this.CameraDriver.ConnectionLost -= new System.EventHandler(this.ConnectionLost);
					this.CameraDriver.Dispose();
					this.CameraDriver = null;
				}
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// This and the playback, recording and snapshot methods below call CameraDriver directly,
		/// so they need a driver to exist.
		/// </summary>
		public void Live()
		{
			CameraDriver.Live();
			PlaybackMode = false;
			Invalidate();
		}
		/// <summary>
		/// The event carries the driver's previous position as OldTime and PlaybackTime as NewTime.
		/// The driver's position is set before the event is raised.
		/// </summary>
		public void PlaybackTimeChanged()
		{
			TimeChangeEventArgs args = new TimeChangeEventArgs();
			args.OldTime = CameraDriver.PlaybackCurrentTime;
			args.NewTime = PlaybackTime;
			CameraDriver.PlaybackCurrentTime = PlaybackTime;
			CameraDriver.OnPlaybackCurrentTimeChanged(this, args);
		}
		public void Play()
		{
			CameraDriver.Play();
		}

		public void Forward()
		{
			CameraDriver.Forward();
		}
		public void Reverse()
		{
			CameraDriver.Reverse();
		}

		public void FastForward()
		{
			CameraDriver.FastFoward();
		}
		public void FastReverse()
		{
			CameraDriver.FastReverse();
		}

		public void Record()
		{
			CameraDriver.Record();
			if (Tools != null)
				Tools.RecordingChanged();
			Invalidate();
		}

		public void Snapshot()
		{
			CameraDriver.Snapshot();
		}

		public void SaveClip()
		{
			CameraDriver.SaveClip();
		}

		/// <summary>
		/// PTZAvailable is subscribed before PTZConnect, so a notification raised during the call
		/// reaches it.
		/// </summary>
		public void PTZConnect()
		{
			if (!CameraDriver.IsPTZConnected)
			{
				CameraDriver.PTZAvailable += new EventHandler<EventArgs>(PTZAvailable);
				CameraDriver.PTZConnect();
			}
		}
		/// <summary>
		/// PTZForm is cleared whether or not PTZ was connected; the form is not closed here.
		/// </summary>
		public void PTZDisconnect()
		{
			if (CameraDriver.IsPTZConnected)
			{
				CameraDriver.PTZAvailable -= new EventHandler<EventArgs>(PTZAvailable);
				CameraDriver.PTZDisconnect();
			}
			PTZForm = null;
		}
		public bool IsPTZConnected
		{
			get { return CameraDriver != null ? CameraDriver.IsPTZConnected : false; }
		}
		public void PTZ(PTZCommands command, bool start)
		{
			if (CameraDriver.IsPTZConnected)
				CameraDriver.PTZ(command, start);
		}
		public void GoToPreset(string presetInfo)
		{
			if (CameraDriver != null)
				CameraDriver.GoToPreset(presetInfo);
		}
		/// <summary>
		/// Enables the PTZ form's controls through BeginInvoke, on the thread that owns this
		/// control.
		/// </summary>
		private void PTZAvailable(object sender, EventArgs e)
		{
			if (PTZForm != null)
				BeginInvoke(new PTZForm.EnableControlsDelegate(PTZForm.EnableControls), true);
		}

		/// <summary>
		/// When a client handles the view's ProcessGetAlarms, it gets this control as sender and is
		/// expected to assign VideoAlarms; otherwise the driver is asked.
		/// </summary>
		public List<VideoAlarm> GetAlarms(DateTime startTime, DateTime endTime, bool systemAlarms, bool bookmarks, bool events, bool alarms)
		{
			/* allow a client program to override the alarm retrieval functions */
			if (View.HandlesGetAlarms)
				ProcessGetAlarms(this, new GetAlarmsArgs(startTime, endTime, systemAlarms, bookmarks, events, alarms));
			else
				VideoAlarms = CameraDriver.GetAlarms(startTime, endTime, systemAlarms, bookmarks, events, alarms);
			// On the handler path this returns whatever VideoAlarms holds after the handlers run,
			// which is the previous list if none assigns it.
			return VideoAlarms;
		}

		/// <summary>
		/// The toolbar is 4 pixels narrower than the tile, leaving 2 pixels on each side to match
		/// its offset in OnMouseHover.
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			if (Tools != null)
				Tools.SetWidth(ClientRectangle.Width - 4);

			if (CameraDriver != null)
			{
				if (CameraDriver.VideoViewerWinForms != null)
				{
					CameraDriver.VideoViewerWinForms.Location = new Point(0, 0);
					CameraDriver.VideoViewerWinForms.Size = this.Size;
				}
				CameraDriver.ChangeSize(this.Size);
			}
		}

		/// <summary>
		/// The active tile gets a 3-pixel dashed border; the others get a solid one.
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs e)
		{
			e.Graphics.FillRectangle(new SolidBrush(Color.Black), ClientRectangle);

			if (LastActive)
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.LightGray, 3, ButtonBorderStyle.Dashed, Color.LightGray, 3, ButtonBorderStyle.Dashed, Color.LightGray, 3, ButtonBorderStyle.Dashed, Color.LightGray, 3, ButtonBorderStyle.Dashed);
			else
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.LightGray, ButtonBorderStyle.Solid);

			if (!string.IsNullOrEmpty(VideoStatusText))
			{
				using (SolidBrush brush = new SolidBrush(Color.White))
				{
					e.Graphics.DrawString(VideoStatusText, SystemFonts.DialogFont, brush, new Point(5, 5));
				}
			}
		}

		/// <summary>
		/// A left click makes this tile the active one and clears LastActive on every other tile.
		/// Every child of View must be a VideoControl for the loop's cast.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (!LastActive)
				{
					LastActive = true;
					this.Invalidate();

					foreach (VideoControl control in View.Controls)
					{
						if (control != this && control.LastActive)
						{
							control.LastActive = false;
							control.Invalidate();
						}
					}
				}
			}
		}

		/// <summary>
		/// Other tiles hide their toolbars first. Example: a tile at screen (100,200), 300 high,
		/// with a 40-high toolbar, places the toolbar at (102, 200+300-40-2) = (102,458).
		/// </summary>
		public void OnMouseHover(object sender, EventArgs e)
		{
			foreach (VideoControl control in View.Controls)
			{
				if (control != this)
					control.OnMouseLeave(sender, e);
			}

			if (!Hover && !View.DisableToolbar)
			{
				Point screen = this.PointToScreen(Point.Empty);
				Tools = new ToolsForm(this);
				Tools.Location = new Point(screen.X + 2, screen.Y + this.Height - Tools.Height - 2);
				Tools.SetWidth(ClientRectangle.Width - 4);
				Tools.Show();
				Hover = true;
			}
		}
		/// <summary>
		/// The toolbar closes only when the pointer is outside the tile's screen rectangle.
		/// Entering the embedded viewer, which lies inside that rectangle, also raises MouseLeave.
		/// </summary>
		public void OnMouseLeave(object sender, EventArgs e)
		{
			Rectangle rect = new Rectangle(PointToScreen(Point.Empty), Size);
			if (Hover && !View.DisableToolbar && !rect.Contains(MousePosition))
			{
				if (Tools != null)
				{
					Tools.Close();
					Tools = null;
					Hover = false;
				}
			}
		}
		/// <summary>
		/// Every mouse move counts as a hover, so the toolbar appears without waiting for the hover
		/// delay.
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			OnMouseHover(sender, new EventArgs());
		}
		/// <summary>
		/// Escape and the arrow keys, with or without Shift, are marked as input keys so that
		/// KeyDown and KeyUp receive them.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
			case Keys.Escape:
			case Keys.Left:
			case Keys.Up:
			case Keys.Right:
			case Keys.Down:
			case (Keys.Left | Keys.Shift):
			case (Keys.Up | Keys.Shift):
			case (Keys.Right | Keys.Shift):
			case (Keys.Down | Keys.Shift):
				return true;
			}
			return base.IsInputKey(keyData);
		}
		/// <summary>
		/// Escape calls View.OnFullScreen only when the hosting form is borderless. FindForm must
		/// return a form here.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape && this.FindForm().FormBorderStyle == FormBorderStyle.None) 
				View.OnFullScreen(sender, new EventArgs());
		}
		public void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape && this.FindForm().FormBorderStyle == FormBorderStyle.None)
			{
				View.OnFullScreen(sender, new EventArgs());
			}
		}
		/// <summary>
		/// When live and PlaybackTime is after the ruler start, the window start first moves to
		/// now. If PlaybackTime then falls outside the four-hour window, it is recentred two hours
		/// earlier. Example: at 12:00, live, with PlaybackTime 11:00: 11:00 is after 10:00, so the
		/// start becomes 12:00. Since 11:00 &lt;= 12:00, the start becomes 09:00, giving a
		/// 09:00–13:00 window.
		/// </summary>
		internal void OnPlaybackTimeChanged()
		{
			if (!PlaybackMode && PlaybackTime > RulerStartTime())
				PlaybackStartTime = DateTime.Now;
			if (PlaybackTime <= PlaybackStartTime || PlaybackTime >= PlaybackStartTime.AddHours(4))
				PlaybackStartTime = PlaybackTime.AddHours(-2);

			PlaybackMode = true;
			if (Tools != null)
				Tools.PlaybackTimeChanged();
			PlaybackTimeChanged();

			Invalidate();
		}
	}

	/// <summary>
	/// Carries the time range and the alarm categories requested in GetAlarms to ProcessGetAlarms
	/// handlers.
	/// </summary>
	public class GetAlarmsArgs : EventArgs
	{
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		public bool SystemAlarms;
		public bool Bookmarks;
		public bool Events;
		public bool Alarms;
		public GetAlarmsArgs(DateTime startTime, DateTime endTime, bool systemAlarms, bool bookmarks, bool events, bool alarms)
		{
			StartTime = startTime;
			EndTime = endTime;
			SystemAlarms = systemAlarms;
			Bookmarks = bookmarks;
			Events = events;
			Alarms = alarms;
		}
		/// <summary>
		/// Lists the range as culture-dependent short times, followed by the name of each flag that
		/// is set.
		/// </summary>
		public override string ToString()
		{
			string args = "GetAlarmsArgs: " + StartTime.ToShortTimeString() + " - " + EndTime.ToShortTimeString();
			if (SystemAlarms) args += " SystemAlarms";
			if (Bookmarks) args += " Bookmarks";
			if (Events) args += " Events";
			if (Alarms) args += " Alarms";
			return args;
		}
	}
}
