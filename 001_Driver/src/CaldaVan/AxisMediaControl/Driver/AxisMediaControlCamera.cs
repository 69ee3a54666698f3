/*
 * Plays a camera stream through an ActiveX media control hosted in a WinForms panel. Init creates
 * the panel and the control and wires their events. Once the panel has a window handle, the
 * control is added to it and configured. Connect stops any current stream and stores the parent,
 * then either calls Start at once or waits for the control's own handle and runs Start from that
 * event. Start reads the camera properties, builds the media URL with CompleteURL and
 * AddProperProtocolDesignation, then calls Play, reporting the result through status, streaming or
 * connection-lost events. Size and location changes are applied to both the panel and the control.
 */
using CaldaVan.AxisMediaControl.Data;
using CaldaVan.CommonUtil;
using CaldaVan.VideoCommon;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CaldaVan.AxisMediaControl.Driver
{
    public class AxisMediaControlCamera : ISCameraBase
    {
        /// <summary>
        /// Backing field for the host panel, stored as Control; the _videoViewerPanel property
        /// casts it to Panel on every read.
        /// </summary>
        private Control videoViewerPanel;
        /// <summary>
        /// Backing field for the media control; _videoViewerWF casts it back to the ActiveX control
        /// type on every read.
        /// </summary>
        private Control videoViewer;

        /// <summary>
        /// The getter returns the host panel, not the inner control, so callers place the panel in
        /// their UI. The setter casts to Panel, so assigning a Control that is not a Panel throws
        /// InvalidCastException.
        /// </summary>
        public override Control VideoViewerWinForms { get => _videoViewerPanel; set => _videoViewerPanel = (Panel)value; }

        private Panel _videoViewerPanel { get => (Panel)videoViewerPanel; set => videoViewerPanel = value; }

        private AxAXISMEDIACONTROLLib.AxAxisMediaControl _videoViewerWF { get => (AxAXISMEDIACONTROLLib.AxAxisMediaControl)videoViewer; set => videoViewer = value; }

        /// <summary>
        /// Enum.TryParse accepts the enum name or a numeric string. A missing or unparsable
        /// MediaType falls back to MEDIA_TYPE_AUTODETECT, which makes CompleteURL return the
        /// address unchanged.
        /// </summary>
        private AxisMediaControl.Data.AXISMEDIACONTROL_MediaType GetPropertyMediaType()
        {
            if (!Enum.TryParse(CameraProperty("MediaType"), out AxisMediaControl.Data.AXISMEDIACONTROL_MediaType theMediaType))
                theMediaType = AxisMediaControl.Data.AXISMEDIACONTROL_MediaType.MEDIA_TYPE_AUTODETECT;
            return theMediaType;
        }

        /// <summary>
        /// Both viewer fields start null and nothing is created until Init, so Connect and Start
        /// return false before Init has run.
        /// </summary>
        public AxisMediaControlCamera(LoggerBase logger = null) : base(logger)
        {
            _videoViewerPanel = null;
            _videoViewerWF = null;
        }

        public override void Init()
        {
            if (Logger != null)
                Logger.Write("AxisMediaControl.Driver.AxisMediaControlCamera.Init()");

            base.Init();

            // Once the control exists, a repeated Init only repeats base.Init and leaves the
            // control and its event wiring as they are.
            if (_videoViewerWF == null)
            {
                try
                {
                    // A panel already assigned through VideoViewerWinForms is reused rather than
                    // replaced.
                    if (_videoViewerPanel == null)
                        _videoViewerPanel = new Panel();
                    _videoViewerPanel.BackColor = Color.AliceBlue;

                    _videoViewerWF = new AxAXISMEDIACONTROLLib.AxAxisMediaControl();
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToAddActiveX));
                    _videoViewerWF.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAxisMediaControl1.OcxState")));
                    _videoViewerWF.Visible = true;
                    _videoViewerWF.Enabled = true;
                    _videoViewerWF.Name = "amc IS";
                    _videoViewerWF.TabIndex = 0;
                    _videoViewerWF.TabStop = false;

                    // The panel's HandleCreated hooks the viewer into the panel. If the panel
                    // already has a handle when Init runs, the handler is called directly.
                    _videoViewerPanel.HandleCreated += new System.EventHandler(Panel_OnHandleCreated);
                    if (_videoViewerPanel.IsHandleCreated)
                        Panel_OnHandleCreated(_videoViewerPanel, EventArgs.Empty);

                    // The error handler clears IsConnected, the status handler raises OnStreaming
                    // on one specific status-bit transition, and the mouse-move handler forwards
                    // hovers to the parent.
                    _videoViewerWF.OnError += new AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnErrorEventHandler(AxisMediaControl_OnError);
                    _videoViewerWF.OnStatusChange += new AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnStatusChangeEventHandler(AxisMediaControl_OnStatusChange);
                    _videoViewerWF.OnMouseMove += new AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnMouseMoveEventHandler(AxisMediaControl_OnMouseMoveEventHandler);
                }
                catch (Exception e)
                {
                    // Failures here are only logged and never rethrown. If the control was never
                    // created, _videoViewerWF stays null and Connect and Start take their
                    // false-returning paths.
                    if (Logger != null)
                        Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.Init: Exception when initializing _videoViewerWF. e = {e.Message}");
                }
            }
        }

        /// <summary>
        /// Both fields are set to null after disposal, so a later Connect or Start sees a camera
        /// with no control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (videoViewerPanel != null)
                {
                    videoViewerPanel.Dispose();
                    videoViewerPanel = null;
                }

                if (_videoViewerWF != null)
                {
                    _videoViewerWF.Dispose();
                    _videoViewerWF = null;
                }
            }

            base.Dispose(disposing);
        }

        public override void ChangeCamera(object cameraInfo)
        {
            // When a logger is set, cameraInfo must not be null, because ToString is called on it
            // before the base call.
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.ChangeCamera( cameraInfo = {cameraInfo.ToString()} )");
            base.ChangeCamera(cameraInfo);
        }

        /// <summary>
        /// Both panel and viewer get the same size; the viewer sits at the panel's origin. Base state is updated first, so
        /// Start can reapply the size later.
        /// </summary>
        public override void ChangeSize(Size size)
        {
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.ChangeSize( size = {size.ToString()} )");
            base.ChangeSize(size);
            // The panel and the control must both exist, so calling this before Init throws on the
            // null panel.
            _videoViewerPanel.Size = size;
            _videoViewerWF.Size = size;
        }

        public override void ChangeLocation(Point point)
        {
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.ChangeLocation( point = {point.ToString()} )");
            base.ChangeLocation(point);
            // Only the panel moves. The control's location is relative to the panel, so it stays
            // pinned at the panel's origin.
            _videoViewerPanel.Location = point;
            _videoViewerWF.Location = Point.Empty;
        }

        /// <summary>
        /// Returns IsConnected. With an empty CameraName nothing is started, and the previous value
        /// of IsConnected is returned unchanged.
        /// </summary>
        public override bool Connect(object parent)
        {
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.Connect( parent = {parent.ToString()})");

            if (_videoViewerWF == null)
                return false;

            // Any running stream is stopped before the parent changes or a new URL is set.
            Stop();

            Parent = parent;
            if (!String.IsNullOrEmpty(CameraName))
            {
                _videoViewerWF.Visible = true;
                // Play cannot be issued without a handle, so IsConnected is set to true ahead of
                // time and Start is deferred to AxisMediaControl_OnHandleCreated.
                if (!_videoViewerWF.IsHandleCreated)
                {
                    IsConnected = true;

                    if (Logger != null)
                        Logger.Write("AxisMediaControlCamera.Connect: _videoViewerWF.IsHandleCreated = false. Waiting for a handle before Play can be issued.");

                    OnVideoStatus(this, new VideoStatusArgs("Waiting for Windows Handle."));
                    // The handler unsubscribes itself when it fires, so each subscription made
                    // here leads to one Start.
                    _videoViewerWF.HandleCreated += new EventHandler(AxisMediaControl_OnHandleCreated);
                }
                else
                    IsConnected = Start();
                // InPlaybackMode is cleared on both the immediate path and the deferred path.
                InPlaybackMode = false;
            }

            return IsConnected;
        }

        /// <summary>
        /// Hides the control and reports Disconnected before the base class resets its state. When
        /// there is no control, it returns without calling the base.
        /// </summary>
        public override void Disconnect()
        {
            if (Logger != null)
                Logger.Write("AxisMediaControl.Driver.AxisMediaControlCamera.Disconnect()");

            if (_videoViewerWF == null)
                return;

            Stop();

            _videoViewerWF.Visible = false;
            OnVideoStatus(this, new VideoStatusArgs("Disconnected"));

            base.Disconnect();
        }

        private String CompleteURL(String theMediaURL, AXISMEDIACONTROL_MediaType theMediaType)
        {
            String retVal = theMediaURL;

            if (theMediaType == AXISMEDIACONTROL_MediaType.MEDIA_TYPE_AUTODETECT)
                return retVal;

            // A slash is appended only when it is missing, so cam1 and cam1/ give the same URL. A
            // null address throws here; Start catches this and reports a parameter error.
            if (!retVal.EndsWith("/"))
                retVal += "/";
            // An enum value without a case here gets only the trailing slash before the scheme
            // step.
            switch (theMediaType)
            {
                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_MJPEG:
                    retVal += "axis-cgi/mjpg/video.cgi";
                    break;

                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_MPEG4:
                    retVal += "mpeg4/media.amp";
                    break;

                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_H264:
                    retVal += "axis-media/media.amp?videocodec=h264";
                    break;

                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_HEVC:
                    retVal += "axis-media/media.amp?videocodec=h265";
                    break;
            }

            retVal = AddProperProtocolDesignation(retVal, theMediaType);

            return retVal;
        }

        private String AddProperProtocolDesignation(String theMediaURL, AXISMEDIACONTROL_MediaType theMediaType)
        {
            if (theMediaURL.IndexOf("://") >= 0)
            {
                return theMediaURL;
            }

            String retVal = theMediaURL;

            switch (theMediaType)
            {
                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_MJPEG:
                    retVal = $"http://{retVal}";
                    break;

                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_H264:
                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_HEVC:
                case AXISMEDIACONTROL_MediaType.MEDIA_TYPE_MPEG4:
                    retVal = $"axrtsphttp://{retVal}";
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only when Play was issued without an exception. Every failure path raises
        /// OnVideoStatus and OnConnectionLost, then returns false.
        /// </summary>
        public override bool Start()
        {
            if (Logger != null)
                Logger.Write("AxisMediaControl.Driver.AxisMediaControlCamera.Start()");

            if (_videoViewerWF == null)
            {
                return false;
            }

            try
            {
                // Ensure the size/postion is set (may have been changed while not playing)
                _videoViewerWF.Size = _videoViewerPanel.Size;

                // The properties are read again on every Start, so changes to them take effect on
                // the next Connect or deferred start.
                String theIP = CameraProperty("Address");

                _videoViewerWF.MediaUsername = CameraProperty("Username");
                _videoViewerWF.MediaPassword = CameraProperty("Password");

                String theMediaType = CameraProperty("MediaType");
                AxisMediaControl.Data.AXISMEDIACONTROL_MediaType theType = GetPropertyMediaType();

                _videoViewerWF.MediaURL = CompleteURL(theIP, theType);
            }
            catch (Exception e)
            {
                if (Logger != null)
                    Logger.Write($@"AxisMediaControl.Driver.AxisMediaControlCamera.Start(): EXCEPTION setting _videoViewerWF parameters: e = {e.Message}");
                OnVideoStatus(this, new VideoStatusArgs("Error setting parameters. NotStreaming."));
                OnConnectionLost(this, new EventArgs());
                return false;
            }

            // MediaURL is read back from the control. Under AUTODETECT, CompleteURL passes an
            // empty address through unchanged, and such a URL takes the no-URL branch.
            if (!String.IsNullOrEmpty(_videoViewerWF.MediaURL))
            {
                try
                {
                    if (Logger != null)
                        Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.Start VideoViewerWF.Play({_videoViewerWF.MediaURL.ToString()})");
                    // Streaming is reported as soon as Play returns, and the status-change handler
                    // can raise OnStreaming again later.
                    _videoViewerWF.Play();
                    OnVideoStatus(this, new VideoStatusArgs("Streaming"));
                    OnStreaming(this, new EventArgs());
                    return true;
                }
                catch (Exception e)
                {
                    if (Logger != null)
                        Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.Start() EXCEPTION: e.GetType(): {e.GetType().ToString()}\n                                                                    e.Message: {e.Message})");
                    OnVideoStatus(this, new VideoStatusArgs("Error sending Play command. NotStreaming."));
                    OnConnectionLost(this, new EventArgs());
                    return false;
                }
            }
            else
            {
                OnVideoStatus(this, new VideoStatusArgs("No URL provided. NotStreaming."));
                OnConnectionLost(this, new EventArgs());
                return false;
            }
        }

        /// <summary>
        /// The control's Stop is sent only when the control has a handle; without one this returns
        /// true without doing anything. Exceptions are logged and turn into false.
        /// </summary>
        public override bool Stop()
        {
            if (Logger != null)
                Logger.Write("AxisMediaControl.Driver.AxisMediaControlCamera.Stop()");
            try
            {
                if (_videoViewerWF.IsHandleCreated)
                    _videoViewerWF.Stop();

                return true;
            }
            catch (Exception e)
            {
                if (Logger != null)
                    Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.Stop() EXCEPTION: e.GetType(): {e.GetType().ToString()}\n                                                                   e.Message: {e.Message})");
                return false;
            }
        }

        /// <summary>
        /// When the reported point lies inside the control's bounds, the move is forwarded as a
        /// hover. Parent, set by Connect, is cast to VideoControl.
        /// </summary>
        private void AxisMediaControl_OnMouseMoveEventHandler(object sender, AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnMouseMoveEvent e)
        {
            int fx = e.fX;
            int fy = e.fY;

            if (_videoViewerWF.Bounds.Contains(new Point(fx, fy)))
            {
                ((WinForms.VideoView.VideoControl)Parent).OnMouseHover(sender, new EventArgs());
            }
        }

        private void AxisMediaControl_MouseHover(object sender, EventArgs e)
        {
            if (Logger != null)
                Logger.Write($"Call AxisMediaControl.Driver.AxisMediaControlCamera.AxisMediaControl_MouseHover(sender:{sender.ToString()}, e:{e.ToString()})");

            if (Parent != null)
                ((WinForms.VideoView.VideoControl)Parent).OnMouseHover(sender, e);
        }

        /// <summary>
        /// Runs from the panel's HandleCreated event, or directly from Init when the handle already
        /// exists. Only once the panel has a handle is the control added to it and given its
        /// renderer and popup settings.
        /// </summary>
        private void Panel_OnHandleCreated(object sender, EventArgs e)
        {
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.Panel_OnHandleCreated(sender: {sender.ToString()}, \n                                                               e.ToString(): {e.ToString()})");

            if (_videoViewerPanel.IsHandleCreated)
            {
                _videoViewerPanel.Controls.Add(_videoViewerWF);

                try
                {
                    _videoViewerWF.VideoRenderer = 0x00010000;
                    _videoViewerWF.Popups = 0; //Clear what was in _videoViewerWF before changing it
                    // After the reset to 0, the three ORs of 1, 4 and 2 always leave Popups at 7.
                    _videoViewerWF.Popups |= 1;
                    _videoViewerWF.Popups |= 4;
                    _videoViewerWF.Popups |= 2;
                }
                catch (Exception exc)
                {
                    if (Logger != null)
                        Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.Panel_OnHandleCreated: Error setting _videoViewerWF properties. e.Message = {exc.Message}");
                }
            }
            else if (Logger != null)
                Logger.Write($@"AxisMediaControl.Drver.AxisMediaControlCamera.Panel_OnHandleCreated: CRAP!!!!!! No handle yet.");
        }

        /// <summary>
        /// Reports the control's error code and info as a status message and clears IsConnected,
        /// without stopping playback or raising OnConnectionLost.
        /// </summary>
        private void AxisMediaControl_OnError(object sender, AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnErrorEvent e)
        {
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Drver.AxisMediaControlCamera.AxisMediaControl_OnError(sender: {sender.ToString()},\r\n                                                               e.theErrorCode: {e.theErrorCode.ToString()},\r\n                                                               e.theErrorInfo: {e.theErrorInfo})");
            OnVideoStatus(this, new VideoStatusArgs("Error: Error Code= " + e.theErrorCode.ToString() + " Error Info= " + e.theErrorInfo));
            IsConnected = false;
        }

        private void AxisMediaControl_OnStatusChange(object sender, AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnStatusChangeEvent e)
        {
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Drver.AxisMediaControlCamera.AxisMediaControl_OnStatusChange(sender:{sender.ToString()}, e:{e.ToString()})");

            // OnStreaming fires only when bit 2 is set in both the old and new status and bit 16
            // goes from set to clear. For example, old 18 (2|16) to new 2 fires, while old 18 to
            // new 18, or old 2 to new 2, does not.
            if (((e.theOldStatus & 2) > 0) &&
                  ((e.theOldStatus & 16) > 0) &&
                  ((e.theNewStatus & 2) > 0) &&
                  ((e.theNewStatus & 16) == 0))
            {
                OnStreaming(this, new EventArgs());
            }
        }

        /// <summary>
        /// Completes a deferred Connect. It unsubscribes first, so a later re-creation of the
        /// handle does not restart the stream, then runs Start and stores its result in
        /// IsConnected.
        /// </summary>
        private void AxisMediaControl_OnHandleCreated(object sender, EventArgs e)
        {
            if (Logger != null)
                Logger.Write($"AxisMediaControl.Driver.AxisMediaControlCamera.AxisMediaControl_OnHandleCreated(sender:{sender.ToString()}, e:{e.ToString()})");

            _videoViewerWF.HandleCreated -= new EventHandler(AxisMediaControl_OnHandleCreated);
            IsConnected = Start();
        }
    }
}
