/*
 * Turns mouse presses on the form's buttons into camera pan, tilt, zoom, focus and iris commands
 * sent through the VideoControl passed to the constructor. The constructor opens the PTZ
 * connection and sets the controls to match whether it is connected; closing the form calls
 * PTZDisconnect. Each button has a MouseDown handler that sends its command with true and a
 * MouseUp handler that sends the same command with false, so an action lasts as long as the left
 * button is held. EnableControls switches the title, the background and the buttons between a
 * ready look and an offline look.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CaldaVan.VideoCommon;
using CaldaVan.WinForms.VideoView.Properties;

namespace CaldaVan.WinForms.VideoView
{
	public partial class PTZForm : Form
	{

		public PTZForm(VideoControl videoControl)
		{
			// InitializeComponent has to run first because it creates the buttons that
			// EnableControls writes to. VideoControl has to be set before PTZConnect, and a null
			// argument fails at that call.
			InitializeComponent();
			VideoControl = videoControl;

			// The state is read straight after PTZConnect returns. If IsPTZConnected is still
			// false then, the title reads "Initializing" and the buttons stay disabled until
			// EnableControls is called again with true.
			VideoControl.PTZConnect();
			EnableControls(VideoControl.IsPTZConnected);
		}

		/// <summary>
		/// Every handler and the closing handler use whatever object this property holds when they
		/// run, not necessarily the one that was connected in the constructor.
		/// </summary>
		public VideoControl VideoControl { get; set; }

		/// <summary>
		/// Runs for every close reason and never sets e.Cancel, so the form always disconnects when
		/// it closes.
		/// </summary>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			VideoControl.PTZDisconnect();
		}

		/// <summary>
		/// Has the same signature as EnableControls, so EnableControls can be marshalled onto the
		/// UI thread with Control.Invoke when the connection state arrives on another thread.
		/// </summary>
		public delegate void EnableControlsDelegate(bool enabled);

		/// <summary>
		/// Switches 23 buttons together: stop, zoom, focus, iris, the eight speed buttons and the
		/// eight direction buttons. hidePresetLabel is not switched, and the preset combo stays
		/// hidden whatever the state.
		/// </summary>
		public void EnableControls(bool enabled)
		{
			// For example, enabled true with a null NameProperty gives "PTZ Ready". With a
			// NameProperty set, the value it reads from CameraInfo is appended after " - ". A null
			// value leaves the title ending in " - ", because C# string concatenation treats null
			// as empty.
			string title = "PTZ " + (enabled ? "Ready" : "Initializing");
			if (VideoControl.View.NameProperty != null)
				title += " - " + VideoControl.View.NameProperty.GetValue(VideoControl.CameraInfo, null);
			Text = title;

			// The offline pad image and the light gray back colour show the disconnected state.
			// Black matches the colour the designer sets for the connected pad.
			BackgroundImage = enabled ? Properties.Resources.ptz_pad : Properties.Resources.ptz_pad_offline;
			BackColor = enabled ? Color.Black : Color.LightGray;

			stopButton.Enabled = enabled;

			zoomInButton.Enabled = enabled;
			zoomOutButton.Enabled = enabled;

			focusFarButton.Enabled = enabled;
			focusNearButton.Enabled = enabled;

			irisCloseButton.Enabled = enabled;
			irisOpenButton.Enabled = enabled;

			ptzSpeedDecreasebutton.Enabled = enabled;
			ptzSpeedIncreaseButton.Enabled = enabled;

			zoomSpeedDecreaseButton.Enabled = enabled;
			zoomSpeedIncreaseButton.Enabled = enabled;

			focusSpeedDecreaseButton.Enabled = enabled;
			focusSpeedIncreaseButton.Enabled = enabled;

			irisSpeedDecreaseButton.Enabled = enabled;
			irisSpeedIncreaseButton.Enabled = enabled;

			downRghtButton.Enabled = enabled;
			downButton.Enabled = enabled;
			downLeftButton.Enabled = enabled;
			rightButton.Enabled = enabled;
			leftButton.Enabled = enabled;
			upRightButton.Enabled = enabled;
			upButton.Enabled = enabled;
			upLeftbutton.Enabled = enabled;

			// Always shows the preset placeholder and hides and disables the combo, whatever the
			// enabled value.
			hidePresetLabel.Visible = true;
			presetCombo.Visible = false;
			presetCombo.Enabled = false;
		}

		#region PTZ Control
		/// <summary>
		/// Each MouseDown handler sends its command with true to start the action. The matching
		/// MouseUp handler sends the same command with false to end it. Both act on the left
		/// button only.
		/// </summary>
		private void OnPTZNW(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZUpLeft, true);
		}

		private void OnPTZN(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZUp, true);
		}

		private void OnPTZNE(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZUpRight, true);
		}

		private void OnPTZW(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZLeft, true);
		}

		private void OnPTZE(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZRight, true);
		}

		private void OnPTZSW(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZDownLeft, true);
		}

		private void OnPTZS(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZDown, true);
		}

		private void OnPTZSE(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZDownRight, true);
		}

		/// <summary>
		/// The centre button, stopButton, is wired to this handler, so pressing it sends PTZHome
		/// with true. Its release goes to OnStopUp.
		/// </summary>
		private void OnHome(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZHome, true);
		}

		/// <summary>
		/// The speed buttons follow the same press and release pairing as the movement buttons. How
		/// far the speed changes per press is decided inside VideoControl.PTZ.
		/// </summary>
		private void OnPTZSpeedUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZSpeedUp, true);
		}

		private void OnPTZSpeedDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZSpeedDown, true);
		}
		#endregion

		#region PTZ zoom
		/// <summary>
		/// Zoom in and zoom out use separate commands, so releasing one button never ends the other
		/// button's action.
		/// </summary>
		private void OnZoomIn(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomIn, true);
		}

		private void OnZoomOut(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomOut, true);
		}

		private void OnZoomSpeedUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomSpeedUp, true);
		}

		private void OnZoomSpeedDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomSpeedDown, true);
		}
		#endregion

		#region PTZ focus
		/// <summary>
		/// Focus handlers mirror the zoom ones. The designer wires focusNearButton to OnFocusNear
		/// and focusFarButton to OnFocusFar.
		/// </summary>
		private void OnFocusNear(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusNear, true);
		}

		private void OnFocusFar(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusFar, true);
		}

		private void OnFocusSpeedUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusSpeedUp, true);
		}

		private void OnFocusSpeedDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusSpeedDown, true);
		}
		#endregion

		#region PTZ iris
		/// <summary>
		/// Iris handlers use the same true/false pairing, with separate commands for opening and
		/// closing.
		/// </summary>
		private void OnIrisOpen(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisOpen, true);
		}

		private void OnIrisClose(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisClose, true);
		}

		private void OnIrisSpeedUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisSpeedUp, true);
		}

		private void OnIrisSpeedDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisSpeedDown, true);
		}
		#endregion

		#region PTZ Control - Up
		/// <summary>
		/// A Windows Forms button captures the mouse when it is pressed, so its MouseUp still
		/// arrives if the pointer is released outside it. That lets these handlers end the action
		/// sent on press.
		/// </summary>
		private void OnPTZNWUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZUpLeft, false);
		}

		private void OnPTZNUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZUp, false);
		}

		private void OnPTZNEUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZUpRight, false);
		}

		private void OnPTZWUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZLeft, false);
		}

		private void OnPTZEUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZRight, false);
		}

		private void OnPTZSWUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZDownLeft, false);
		}

		private void OnPTZSUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZDown, false);
		}

		private void OnPTZSEUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZDownRight, false);
		}

		/// <summary>
		/// Ends the PTZHome command that OnHome started with true.
		/// </summary>
		private void OnStopUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZHome, false);
		}

		private void OnPTZSpeedUpUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZSpeedUp, false);
		}

		private void OnPTZSpeedDownUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.PTZSpeedDown, false);
		}
		#endregion

		#region PTZ zoom - Up

		/// <summary>
		/// Sends the same ZoomIn command as OnZoomIn, now with false, to end the zoom.
		/// </summary>
		private void OnZoomInUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomIn, false);
		}

		private void OnZoomOutUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomOut, false);
		}

		private void OnZoomSpeedUpUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomSpeedUp, false);
		}

		private void OnZoomSpeedDownUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.ZoomSpeedDown, false);
		}
		#endregion

		#region PTZ focus - Up

		/// <summary>
		/// Each focus release sends the command its matching press handler sent, with false.
		/// </summary>
		private void OnFocusNearUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusNear, false);
		}

		private void OnFocusFarUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusFar, false);
		}

		private void OnFocusSpeedUpUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusSpeedUp, false);
		}

		private void OnFocusSpeedDownUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.FocusSpeedDown, false);
		}
		#endregion

		#region PTZ iris - Up
		/// <summary>
		/// The iris release handlers close each command pair. A press with any other mouse button
		/// sends nothing, and neither does its release.
		/// </summary>
		private void OnIrisOpenUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisOpen, false);
		}

		private void OnIrisCloseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisClose, false);
		}

		private void OnIrisSpeedUpUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisSpeedUp, false);
		}

		private void OnIrisSpeedDownUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				VideoControl.PTZ(PTZCommands.IrisSpeedDown, false);
		}
		#endregion
	}
}
