// Stand-in for the vendor's Axis media viewer ActiveX control (AxAXISMEDIACONTROLLib), which
// cannot be had here. A plain WinForms control with only the members the Axis driver uses: Play
// shows the URL it was given and reports its status changes; it sends nothing to the network.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AxAXISMEDIACONTROLLib
{
    public class _IAxisMediaControlEvents_OnErrorEvent
    {
        public int theErrorCode;
        public string theErrorInfo;

        public _IAxisMediaControlEvents_OnErrorEvent(int theErrorCode, string theErrorInfo)
        {
            this.theErrorCode = theErrorCode;
            this.theErrorInfo = theErrorInfo;
        }
    }

    public class _IAxisMediaControlEvents_OnStatusChangeEvent
    {
        public int theNewStatus;
        public int theOldStatus;

        public _IAxisMediaControlEvents_OnStatusChangeEvent(int theNewStatus, int theOldStatus)
        {
            this.theNewStatus = theNewStatus;
            this.theOldStatus = theOldStatus;
        }
    }

    public class _IAxisMediaControlEvents_OnMouseMoveEvent
    {
        public int fX;
        public int fY;

        public _IAxisMediaControlEvents_OnMouseMoveEvent(int fX, int fY)
        {
            this.fX = fX;
            this.fY = fY;
        }
    }

    public delegate void _IAxisMediaControlEvents_OnErrorEventHandler(object sender, _IAxisMediaControlEvents_OnErrorEvent e);
    public delegate void _IAxisMediaControlEvents_OnStatusChangeEventHandler(object sender, _IAxisMediaControlEvents_OnStatusChangeEvent e);
    public delegate void _IAxisMediaControlEvents_OnMouseMoveEventHandler(object sender, _IAxisMediaControlEvents_OnMouseMoveEvent e);

    public class AxAxisMediaControl : Control
    {
        // Status bits: a stream is playing, and it is still being opened.
        private const int StatusPlaying = 2;
        private const int StatusOpening = 16;

        private int status;

        public event _IAxisMediaControlEvents_OnErrorEventHandler OnError;
        public event _IAxisMediaControlEvents_OnStatusChangeEventHandler OnStatusChange;
        public new event _IAxisMediaControlEvents_OnMouseMoveEventHandler OnMouseMove;

        public AxAxisMediaControl()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
            MouseMove += (sender, e) => OnMouseMove?.Invoke(this, new _IAxisMediaControlEvents_OnMouseMoveEvent(e.X, e.Y));
        }

        public AxHost.State OcxState { get; set; }
        public string MediaURL { get; set; }
        public string MediaUsername { get; set; }
        public string MediaPassword { get; set; }
        public int VideoRenderer { get; set; }
        public int Popups { get; set; }

        /// <summary>
        /// Like the viewer, needs a window handle and reports back later, through the message loop:
        /// opening and then playing.
        /// </summary>
        public void Play()
        {
            BeginInvoke((Action)(() =>
            {
                SetStatus(StatusPlaying | StatusOpening);
                SetStatus(StatusPlaying);
            }));
        }

        public void Stop()
        {
            SetStatus(0);
        }

        private void SetStatus(int newStatus)
        {
            int oldStatus = status;
            status = newStatus;
            Invalidate();
            OnStatusChange?.Invoke(this, new _IAxisMediaControlEvents_OnStatusChangeEvent(newStatus, oldStatus));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = (status & StatusPlaying) > 0 ? MediaURL : "Stopped";
            using (SolidBrush brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(text ?? string.Empty, Font, brush, new PointF(5, 20));
        }
    }
}
