/*
 * Hosts a grid of VideoControl children inside one WinForms control and arranges them in one of
 * ten fixed layouts. SetLayout stores the layout, and VideoLayoutChanged then disconnects and
 * removes children from the end, or creates new ones, until the count matches. ResizeControls then
 * places them, and it runs again on every size change. Camera and preset objects stay untyped:
 * SetAvailableCameraType and SetPresetType look up PropertyInfo members by name, and the helpers
 * here read values through them by reflection. Alarm requests and errors raised by children are
 * re-raised through this control's own events. A context menu switches layouts and toggles full
 * screen, which moves this control into a borderless form covering the primary screen and later
 * back to its saved parent and child index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using CaldaVan.CommonUtil;

/***
 * This class is decoupled from the concrete camera info class thanks to Type
 * and reflection. The camera properties are read through PropertyInfo
 * members that are looked up by name.
 * Here are the steps to use this method in your UI:
 * 1) In your control constructor, call SetAvailableCameraType:
 * <code>
 * VideoView1.SetAvailableCameraType(typeof(CameraInfo));</code>
 * 2) Read the camera properties through the PropertyInfo members here,
 *    and get values using Reflection.
 */
namespace CaldaVan.WinForms.VideoView
{
    public class VideoView : Control, IDisposable
    {   
        #region Video Layout - all the attributes and methods needed to manage how many and what size video controls are displayed

        /// <summary>
        /// Each value maps to a fixed child count in ControlCount and to a fixed placement in
        /// ResizeControls, so adding a value needs a case in both.
        /// </summary>
        public enum VideoLayouts
        {
            One,
            OneByTwo,
            TwoByTwo,
            OnePlusSeven,
            ThreeByThree,
            TwoPlusEight,
            OnePlusTwelve,
            FourByFour,
            FiveByFive,
            SixBySix
        }
        /// <summary>
        /// Changed only through SetLayout, which also rebuilds the children, so the child count
        /// always follows this value after a layout change.
        /// </summary>
        public VideoLayouts VideoLayout { get; private set; }

        public List<object> AvailableCameras { get; set; }

        #region AvailableCameras Reflection
        /***
         * The concrete camera type is only known at run time.
         * Marking this private because it is not very useful to the outside world,
         * whereas AvailableCameras is useful in allowing changing of the
         * AvailableCameras from setup, so it cannot be private.
         */
        private Type AvailableCameraType { get; set; }

        /// <summary>
        /// Type.GetProperty returns null when the type has no public property of that name, so any
        /// of these may be null after setup.
        /// </summary>
        internal PropertyInfo NameProperty { get; set; }
        internal PropertyInfo ChildrenProperty { get; set; }
        internal PropertyInfo IsCameraProperty { get; set; }
        #endregion
        internal PropertyInfo PlaybackEnabledProperty { get; set; }
        internal PropertyInfo PTZEnabledProperty { get; set; }
        internal PropertyInfo PropertiesProperty { get; set; }

        #region PresetType Reflection
        /***
         * The concrete preset type is only known at run time.
         */
        private Type PresetType { get; set; }


        internal PropertyInfo PresetChildrenProperty { get; set; }
        internal PropertyInfo IsPresetProperty { get; set; }
        /// <summary>
        /// IsPresetProperty and PresetAddressProperty are also assigned by SetAvailableCameraType,
        /// so whichever of the two setup methods runs last decides their values.
        /// </summary>
        internal PropertyInfo PresetAddressProperty { get; set; }
        #endregion

        public bool DisableFullScreen { get; set; }
        public bool DisableToolbar { get; set; }
        public bool DisablePTZ { get; set; }
        public bool DisableCameraChange { get; set; }
        public bool DisableConfigChange { get; set; }
        public bool DisablePlayback { get; set; }

        public bool ToolTipsDisabled { get; set; }

        private ContextMenuStrip settingsMenuStrip;
        private ToolStripMenuItem oneMenuItem;
        private ToolStripMenuItem twoByTwoMenuItem;
        private ToolStripMenuItem onePlusSevenMenuItem;
        private ToolStripMenuItem threeByThreeMenuItem;
        private ToolStripMenuItem twoPlusEightMenuItem;
        private ToolStripMenuItem onePlusTwelveMenuItem;
        private ToolStripMenuItem fourByFourMenuItem;
        private ToolStripMenuItem fiveByFiveMenuItem;
        private ToolStripMenuItem sixBySixMenuItem;
        private ToolStripMenuItem fullScreenMenuItem;
        private ToolStripMenuItem savedConfigurationsMenuItem;
        private ToolStripMenuItem addConfigurationMenuItem;

        #endregion

        #region Process Get Alarms

        /**
         * The VideoView does not handle alarms itself. It forwards the alarm
         * requests of its video controls to whoever subscribes to this event.
         */
        public event EventHandler<GetAlarmsArgs> ProcessGetAlarms;

        /// <summary>
        /// True as soon as any handler is subscribed to ProcessGetAlarms, since that event starts
        /// out null.
        /// </summary>
        internal bool HandlesGetAlarms { get { return ProcessGetAlarms != null; } }
        #endregion

        #region SetupChanged Event
        /// <summary>
        /// Starts with an empty handler so OnSetupChanged can raise it without a null check.
        /// </summary>
        public event EventHandler<SetupChangedArgs> SetupChanged = delegate { };
        #endregion

        #region Exception Event
        /// <summary>
        /// Starts with an empty handler so OnException can forward child errors without a null
        /// check.
        /// </summary>
        public event EventHandler<ErrorArgs> Exception = delegate { };
        #endregion

        #region Logger
        public LoggerBase Logger { get; set; }
        #endregion

        /// <summary>
        /// Non-null only while full screen is active; OnFullScreen and OnParentChanged both use it
        /// as the full screen flag.
        /// </summary>
        private Form FullScreenForm { get; set; }
        /// <summary>
        /// The container to return to when full screen ends; kept by OnParentChanged.
        /// </summary>
        private Control ParentControl { get; set; }
        /// <summary>
        /// Position of this control among its parent's children, saved on entering full screen and
        /// restored on leaving it.
        /// </summary>
        private int ParentIndex { get; set; }

        public VideoView(LoggerBase logger)
        {
            // Runs first so the context menu and its items exist before anything else uses them.
            InitializeComponent();

            AvailableCameras = new List<object>();

            // Assigned before SetLayout because VideoLayoutChanged writes any caught exception to
            // Logger.
            Logger = logger;
            KeyDown += OnKeyDown;

            ParentChanged += OnParentChanged;
            SizeChanged += OnSizeChanged;

            FullScreenForm = null;
            ParentControl = null;

            // Creates the four starting children, so Controls is never empty after construction.
            SetLayout(VideoLayouts.TwoByTwo);
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            ResizeControls();
        }

        /// <summary>
        /// Each lookup gives a null PropertyInfo when the type lacks a property of that name; the
        /// helpers that use IsPresetProperty and PresetAddressProperty check for null before
        /// reading.
        /// </summary>
        public void SetAvailableCameraType(Type type)
        {
            AvailableCameraType = type;

            NameProperty = AvailableCameraType.GetProperty("Name");
            ChildrenProperty = AvailableCameraType.GetProperty("Children");
            IsCameraProperty = AvailableCameraType.GetProperty("IsCamera");
            IsPresetProperty = AvailableCameraType.GetProperty("IsPreset");
            PresetAddressProperty = AvailableCameraType.GetProperty("Address");
            PlaybackEnabledProperty = AvailableCameraType.GetProperty("PlaybackEnabled");
            PTZEnabledProperty = AvailableCameraType.GetProperty("PTZEnabled");
            PropertiesProperty = AvailableCameraType.GetProperty("Properties");              
        }

        /// <summary>
        /// The type must not be null; otherwise this throws NullReferenceException.
        /// </summary>
        public void SetPresetType(Type type)
        {
            // Overwrites the two preset properties that SetAvailableCameraType may already have
            // set.
            PresetType = type;
            PresetChildrenProperty = PresetType.GetProperty("Children");
            IsPresetProperty = PresetType.GetProperty("IsPreset");
            PresetAddressProperty = PresetType.GetProperty("Address");
        }

        /// <summary>
        /// Matches the exact type or a derived class, but not a type that only implements an
        /// interface. A non-null camera needs SetAvailableCameraType to have run first, because
        /// IsSubclassOf throws on a null type.
        /// </summary>
        public bool IsAvailableCameraType(object camera)
        {
            return (camera != null) && ((camera.GetType() == AvailableCameraType) || 
                                        (camera.GetType().IsSubclassOf(AvailableCameraType)));
        }

        public bool IsPresetType(object preset)
        {
            // Same matching rule as IsAvailableCameraType, against the type given to
            // SetPresetType.
            return (preset != null) && ((preset.GetType() == PresetType) || 
                                        (preset.GetType().IsSubclassOf(PresetType)));
        }

        public bool IsPreset(object preset)
        {
            // The stored property must hold a bool, because its value is unboxed by a direct cast.
            return (IsPresetType(preset) &&
                    (IsPresetProperty != null) && 
                    ((bool) IsPresetProperty.GetValue(preset)));
        }

        public string PresetAddress(object preset)
        {
            // Returns the empty string for null, for objects of another type, and when the type
            // has no Address property.
            if (IsPresetType(preset) && (PresetAddressProperty != null))
                return (string)PresetAddressProperty.GetValue(preset);
            return string.Empty;
        }

        /// <summary>
        /// Children needed per layout; for example OnePlusTwelve gives 13, one large cell plus
        /// twelve small ones. A value outside the enum gives 0, which would remove every child.
        /// </summary>
        public int ControlCount(VideoLayouts layout)
        {
            switch (layout)
            {
                case VideoLayouts.One:
                    return 1;
                case VideoLayouts.OneByTwo:
                    return 2;
                case VideoLayouts.TwoByTwo:
                    return 4;
                case VideoLayouts.OnePlusSeven:
                    return 8;
                case VideoLayouts.ThreeByThree:
                    return 9;
                case VideoLayouts.TwoPlusEight:
                    return 10;
                case VideoLayouts.OnePlusTwelve:
                    return 13;
                case VideoLayouts.FourByFour:
                    return 16;
                case VideoLayouts.FiveByFive:
                    return 25;
                case VideoLayouts.SixBySix:
                    return 36;
                default:
                    return 0;
            }
        }

        public void SetLayout(VideoLayouts layout)
        {
            VideoLayout = layout;
            VideoLayoutChanged();
        }

        /// <summary>
        /// Any exception here is written to Logger and not rethrown, so a failed rebuild can leave
        /// a child count that does not match the layout.
        /// </summary>
        public void VideoLayoutChanged()
        {
            try
            {
                // Children are trimmed from the end, so the cells that stay keep their index and
                // their camera.
                int count = ControlCount(VideoLayout);

                // remove items from list
                while (Controls.Count > count)
                {
                    // The `as` cast gives null for a child that is not a VideoControl; the rebuild
                    // expects Controls to hold only VideoControls.
                    VideoControl videoControl = Controls[Controls.Count - 1] as VideoControl;
                    // Disconnected before removal, so the video stream of a dropped cell is
                    // stopped.
                    CloseVideoControl(videoControl);
                    Controls.Remove(videoControl);
                }

                // add items to list
                while (Controls.Count < count)
                    Controls.Add(CreateVideoControl());

                // Runs only after the count matches, because ResizeControls indexes fixed
                // positions such as Controls[7].
                ResizeControls();
                // Each cell starts the new layout with no open Tools and Hover false.
                foreach (VideoControl videoControl in Controls)
                    if (videoControl.Tools != null)
                    {
                        videoControl.Tools.Close();
                        videoControl.Tools = null;
                        videoControl.Hover = false;
                    }
            }
            catch (Exception e)
            {
                Logger.Write(e.ToString());
            }
        }

        /// <summary>
        /// Splits the client size into equal cells by integer division, so up to a few pixels at
        /// the right and bottom edges stay uncovered. For example, a width of 803 in FourByFour
        /// gives cells 200 wide.
        /// </summary>
        public void ResizeControls()
        {
            switch (VideoLayout)
            {
                // Needs at least one child; the constructor's call to SetLayout makes sure of
                // that.
                case VideoLayouts.One:
                    Controls[0].Location = new Point(0, 0);
                    Controls[0].Size = Size;
                    break;
                case VideoLayouts.OneByTwo:
                    {
                        // A square control counts as portrait and stacks the two cells vertically.
                        bool landscape = Size.Width > Size.Height;
                        Size outputSize = landscape ? new Size(Size.Width / 2, Size.Height) : new Size(Size.Width, Size.Height / 2);
                        foreach (Control control in Controls)
                            control.Size = outputSize;
                        // In landscape, i=1 gets x = 1 * width/2 and y = 0; in portrait, the i/2
                        // and i%2 terms swap, so i=1 lands at (0, height/2).
                        for (int i = 0; i < Controls.Count; i++)
                            if (landscape)
                                Controls[i].Location = new Point((i % 2) * outputSize.Width, (i / 2) * outputSize.Height);
                            else
                                Controls[i].Location = new Point((i / 2) * outputSize.Width, (i % 2) * outputSize.Height);
                    }
                    break;
                case VideoLayouts.TwoByTwo:
                    {
                        // For example, 800x600 gives 400x300 cells, and index 3 lands at
                        // (400,300).
                        Size outputSize = new Size(Size.Width / 2, Size.Height / 2);
                        foreach(Control control in Controls)
                            control.Size = outputSize;
                        for (int i = 0; i < Controls.Count; i++)
                            Controls[i].Location = new Point((i % 2) * outputSize.Width, (i / 2) * outputSize.Height);
                    }
                    break;
                case VideoLayouts.OnePlusSeven:
                    {
                        // On a 4x4 grid of quarter cells, control 0 spans 3x3 at the top left. At
                        // 800x600 it is 600x450, controls 1-3 run along the bottom row, and
                        // controls 4-7 run down the right column.
                        Size outputSize = new Size(Size.Width / 4, Size.Height / 4);
                        Controls[0].Size = new Size(outputSize.Width * 3, outputSize.Height * 3);
                        for(int i = 1; i < 8; i++)
                            Controls[i].Size = outputSize;
                        Controls[0].Location = new Point(0, 0);
                        Controls[1].Location = new Point(0, outputSize.Height * 3);
                        Controls[2].Location = new Point(outputSize.Width, outputSize.Height * 3);
                        Controls[3].Location = new Point(outputSize.Width * 2, outputSize.Height * 3);
                        Controls[4].Location = new Point(outputSize.Width * 3, 0);
                        Controls[5].Location = new Point(outputSize.Width * 3, outputSize.Height);
                        Controls[6].Location = new Point(outputSize.Width * 3, outputSize.Height * 2);
                        Controls[7].Location = new Point(outputSize.Width * 3, outputSize.Height * 3);
                    }
                    break;
                case VideoLayouts.ThreeByThree:
                    {
                        Size outputSize = new Size(Size.Width / 3, Size.Height / 3);
                        foreach(Control control in Controls)
                            control.Size = outputSize;
                        for (int i = 0; i < Controls.Count; i++)
                            Controls[i].Location = new Point((i % 3) * outputSize.Width, (i / 3) * outputSize.Height);
                    }
                    break;
                case VideoLayouts.TwoPlusEight:
                    {
                        // Controls 0 and 1 are 2x2 blocks stacked in the two middle columns, and
                        // controls 2-5 and 6-9 fill the left and right columns top to bottom.
                        Size outputSize = new Size(Size.Width / 4, Size.Height / 4);
                        Controls[0].Size = new Size(outputSize.Width * 2, outputSize.Height * 2);
                        Controls[1].Size = new Size(outputSize.Width * 2, outputSize.Height * 2);
                        for (int i = 2; i < Controls.Count; i++)
                            Controls[i].Size = outputSize;
                        Controls[0].Location = new Point(outputSize.Width, 0);
                        Controls[1].Location = new Point(outputSize.Width, outputSize.Height * 2);
                        Controls[2].Location = new Point(0, 0);
                        Controls[3].Location = new Point(0, outputSize.Height);
                        Controls[4].Location = new Point(0, outputSize.Height * 2);
                        Controls[5].Location = new Point(0, outputSize.Height * 3);
                        Controls[6].Location = new Point(outputSize.Width * 3, 0);
                        Controls[7].Location = new Point(outputSize.Width * 3, outputSize.Height);
                        Controls[8].Location = new Point(outputSize.Width * 3, outputSize.Height * 2);
                        Controls[9].Location = new Point(outputSize.Width * 3, outputSize.Height * 3);
                    }
                    break;
                case VideoLayouts.OnePlusTwelve:
                    {
                        // Control 0 is a 2x2 block centred at (w,h). Controls 1-4 fill the top row
                        // and controls 9-12 fill the bottom row.
                        Size outputSize = new Size(Size.Width / 4, Size.Height / 4);
                        Controls[0].Size = new Size(outputSize.Width * 2, outputSize.Height * 2);
                        for (int i = 1; i < Controls.Count; i++)
                            Controls[i].Size = outputSize;
                        Controls[0].Location = new Point(outputSize.Width, outputSize.Height);
                        for (int i = 1; i < 5; i++)
                            Controls[i].Location = new Point(outputSize.Width * (i - 1), 0);
                        // Alternates between the left and right columns of the two middle rows:
                        // i=5 gives (0,h), i=6 gives (3w,h), i=7 gives (0,2h) and i=8 gives
                        // (3w,2h).
                        for (int i = 5; i < 9; i++)
                            Controls[i].Location = new Point((i - 5) % 2 * outputSize.Width * 3, (i - 3) / 2 * outputSize.Height);
                        for (int i = 9; i < 13; i++)
                            Controls[i].Location = new Point(outputSize.Width * (i - 9), outputSize.Height * 3);
                    }
                    break;
                case VideoLayouts.FourByFour:
                    {
                        Size outputSize = new Size(Size.Width / 4, Size.Height / 4);
                        foreach (Control control in Controls)
                            control.Size = outputSize;
                        for (int i = 0; i < Controls.Count; i++)
                            Controls[i].Location = new Point((i % 4) * outputSize.Width, (i / 4) * outputSize.Height);
                    }
                    break;
                case VideoLayouts.FiveByFive:
                    {
                        Size outputSize = new Size(Size.Width / 5, Size.Height / 5);
                        foreach (Control control in Controls)
                            control.Size = outputSize;
                        for (int i = 0; i < Controls.Count; i++)
                            Controls[i].Location = new Point((i % 5) * outputSize.Width, (i / 5) * outputSize.Height);
                    }
                    break;
                case VideoLayouts.SixBySix:
                    {
                        Size outputSize = new Size(Size.Width / 6, Size.Height / 6);
                        foreach (Control control in Controls)
                            control.Size = outputSize;
                        for (int i = 0; i < Controls.Count; i++)
                            Controls[i].Location = new Point((i % 6) * outputSize.Width, (i / 6) * outputSize.Height);
                    }
                    break;
                default:
                    break;
            }

            // Forces every cell to repaint at its new size.
            foreach(Control control in Controls)
                control.Invalidate();
        }
        
        #region Video Window Functions

        public VideoControl CreateVideoControl()
        {
            // The child is given this view, and Init runs before its events are wired.
            VideoControl videoControl = new VideoControl(this);

            videoControl.Init();
            // Both child events are forwarded, so subscribers see the originating VideoControl as
            // sender.
            videoControl.ProcessGetAlarms += OnProcessGetAlarms;
            videoControl.Exception += OnException;

            return videoControl;
        }

        private void OnException(object sender, ErrorArgs e)
        {
            Exception(sender, e);
        }

        private void OnProcessGetAlarms(object sender, GetAlarmsArgs e)
        {
            // Needed because ProcessGetAlarms has no default handler, unlike the other two events.
            if(ProcessGetAlarms != null)
                ProcessGetAlarms(sender, e);
        }

        public void CloseVideoControl(VideoControl videoControl)
        {
            videoControl.Disconnect();
        }

        public void ClearVideoControls()
        {
            // Gives each cell its own NoCamera value; the cells stay in place and the layout is
            // not changed.
            foreach (VideoControl videoControl in Controls)
                videoControl.CameraInfo = videoControl.NoCamera;
        }
        #endregion

        internal void OnSetupChanged(object cameraInfo)
        {
            SetupChanged(this, new SetupChangedArgs(cameraInfo));
        }

        protected override void Dispose(bool disposing)
        {
            // components owns settingsMenuStrip, because the strip was constructed with it, so the
            // menu is disposed here too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void DisconnectAll()
        {
            // Same as the overload called with false.
            DisconnectAll(false);
        }

        /// <summary>
        /// Disconnects all the cameras in all the video controls.
        /// </summary>
        public void DisconnectAll(bool dereferenceCameras)
        {
            foreach (VideoControl videoControl in Controls)
            {
                videoControl.Disconnect(dereferenceCameras);
            }
        }

        #region Settings context menu
        internal void ShowSettingsContextMenu(Point point)
        {
            // Treated as full screen whenever the containing form has no border, which is how
            // OnFullScreen builds its form.
            bool isFullScreen = (FindForm().FormBorderStyle == FormBorderStyle.None);

            fullScreenMenuItem.Text = isFullScreen ? "Exit Full Screen" : "Full Screen";
            // The designer starts this item disabled; it is enabled here each time the menu opens
            // unless DisableFullScreen is set.
            fullScreenMenuItem.Enabled = !DisableFullScreen;

            settingsMenuStrip.Show(point);
        }

        #region Grid Layout Menu events
        private void OnOneWindow(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.One);
        }

        private void OnTwoByTwo(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.TwoByTwo);
        }

        private void OnOnePlusSeven(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.OnePlusSeven);
        }

        private void OnThreeByThree(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.ThreeByThree);
        }

        private void OnTwoPlusEight(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.TwoPlusEight);
        }

        private void OnOnePlusTwelve(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.OnePlusTwelve);
        }

        private void OnFourByFour(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.FourByFour);
        }

        private void OnFiveByFive(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.FiveByFive);
        }

        private void OnSixBySix(object sender, EventArgs e)
        {
            SetLayout(VideoLayouts.SixBySix);
        }
        #endregion

        #endregion

        #region Key Down Event

        /// <summary>
        /// Reporting these keys as input keys lets them reach KeyDown as ordinary keystrokes
        /// instead of being taken for dialog navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch(keyData)
            {
                case Keys.Escape:
                case Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift:
                case Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift:
                case Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift:
                case Keys.Back | Keys.Space | Keys.Shift:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }

            return base.IsInputKey(keyData);
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Escape leaves full screen only; it does nothing in normal mode.
            if(e.KeyCode == Keys.Escape)
                if(FindForm().FormBorderStyle == FormBorderStyle.None)
                    OnFullScreen(sender, new EventArgs());
        }

        #endregion

        private void OnParentChanged(object sender, EventArgs e)
        {
            // Skipped while full screen is active, so moving into FullScreenForm does not replace
            // the parent this control must return to.
            if (FullScreenForm == null)
                ParentControl = Parent;
        }

        /// <summary>
        /// Toggles full screen: the first call moves this control into a new borderless form, and
        /// the next call moves it back. ParentControl must be non-null, so the control must have
        /// had a parent before the first call.
        /// </summary>
        internal void OnFullScreen(object sender, EventArgs e)
        {
            if (FullScreenForm == null)
            {
                FullScreenForm = new Form();
                FullScreenForm.WindowState = FormWindowState.Normal;
                FullScreenForm.FormBorderStyle = FormBorderStyle.None;
                FullScreenForm.StartPosition = FormStartPosition.Manual;
                FullScreenForm.Bounds = Screen.PrimaryScreen.Bounds;
                // Saved before removal, because removing the control shifts the indexes of its
                // siblings.
                ParentIndex = ParentControl.Controls.GetChildIndex(this);
                ParentControl.Controls.Remove(this);
                FullScreenForm.Controls.Add(this);

                FullScreenForm.Show();
            }
            else
            {
                FullScreenForm.Controls.Remove(this);
                // Re-added before SetChildIndex, which needs the control to be in the collection,
                // so it regains its old place among its siblings.
                ParentControl.Controls.Add(this);
                ParentControl.Controls.SetChildIndex(this, ParentIndex);

                // The control is removed first, because closing a form opened with Show also
                // disposes it and the controls it still contains.
                FullScreenForm.Close();
                FullScreenForm = null;
            }
        }

        private void OnAddConfiguration(object sender, EventArgs e)
        {
            
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The menu lists Full Screen, Saved Configurations and then the layout items. OneByTwo has
        /// no item, so that layout is reachable only through SetLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.settingsMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.oneMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.twoByTwoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onePlusSevenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.threeByThreeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.twoPlusEightMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onePlusTwelveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fourByFourMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fiveByFiveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sixBySixMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullScreenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savedConfigurationsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addConfigurationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // settingsMenuStrip
            // 
            this.settingsMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fullScreenMenuItem,
            this.savedConfigurationsMenuItem,
            this.oneMenuItem,
            this.twoByTwoMenuItem,
            this.onePlusSevenMenuItem,
            this.threeByThreeMenuItem,
            this.twoPlusEightMenuItem,
            this.onePlusTwelveMenuItem,
            this.fourByFourMenuItem,
            this.fiveByFiveMenuItem,
            this.sixBySixMenuItem});
            this.settingsMenuStrip.Name = "settingsMenuStrip";
            this.settingsMenuStrip.Size = new System.Drawing.Size(188, 246);
            // 
            // oneMenuItem
            // 
            this.oneMenuItem.Name = "oneMenuItem";
            this.oneMenuItem.Size = new System.Drawing.Size(187, 22);
            this.oneMenuItem.Text = "1 Window";
            this.oneMenuItem.Click += new System.EventHandler(this.OnOneWindow);
            // 
            // twoByTwoMenuItem
            // 
            this.twoByTwoMenuItem.Name = "twoByTwoMenuItem";
            this.twoByTwoMenuItem.Size = new System.Drawing.Size(187, 22);
            this.twoByTwoMenuItem.Text = "4 Windows";
            this.twoByTwoMenuItem.Click += new System.EventHandler(this.OnTwoByTwo);
            // 
            // onePlusSevenMenuItem
            // 
            this.onePlusSevenMenuItem.Name = "onePlusSevenMenuItem";
            this.onePlusSevenMenuItem.Size = new System.Drawing.Size(187, 22);
            this.onePlusSevenMenuItem.Text = "8 Windows";
            this.onePlusSevenMenuItem.Click += new System.EventHandler(this.OnOnePlusSeven);
            // 
            // threeByThreeMenuItem
            // 
            this.threeByThreeMenuItem.Name = "threeByThreeMenuItem";
            this.threeByThreeMenuItem.Size = new System.Drawing.Size(187, 22);
            this.threeByThreeMenuItem.Text = "9 Windows";
            this.threeByThreeMenuItem.Click += new System.EventHandler(this.OnThreeByThree);
            // 
            // twoPlusEightMenuItem
            // 
            this.twoPlusEightMenuItem.Name = "twoPlusEightMenuItem";
            this.twoPlusEightMenuItem.Size = new System.Drawing.Size(187, 22);
            this.twoPlusEightMenuItem.Text = "10 Windows";
            this.twoPlusEightMenuItem.Click += new System.EventHandler(this.OnTwoPlusEight);
            // 
            // onePlusTwelveMenuItem
            // 
            this.onePlusTwelveMenuItem.Name = "onePlusTwelveMenuItem";
            this.onePlusTwelveMenuItem.Size = new System.Drawing.Size(187, 22);
            this.onePlusTwelveMenuItem.Text = "13 Windows";
            this.onePlusTwelveMenuItem.Click += new System.EventHandler(this.OnOnePlusTwelve);
            // 
            // fourByFourMenuItem
            // 
            this.fourByFourMenuItem.Name = "fourByFourMenuItem";
            this.fourByFourMenuItem.Size = new System.Drawing.Size(187, 22);
            this.fourByFourMenuItem.Text = "16 Windows";
            this.fourByFourMenuItem.Click += new System.EventHandler(this.OnFourByFour);
            // 
            // fiveByFiveMenuItem
            // 
            this.fiveByFiveMenuItem.Name = "fiveByFiveMenuItem";
            this.fiveByFiveMenuItem.Size = new System.Drawing.Size(187, 22);
            this.fiveByFiveMenuItem.Text = "25 Windows";
            this.fiveByFiveMenuItem.Click += new System.EventHandler(this.OnFiveByFive);
            // 
            // sixBySixMenuItem
            // 
            this.sixBySixMenuItem.Name = "sixBySixMenuItem";
            this.sixBySixMenuItem.Size = new System.Drawing.Size(187, 22);
            this.sixBySixMenuItem.Text = "36 Windows";
            this.sixBySixMenuItem.Click += new System.EventHandler(this.OnSixBySix);
            // 
            // fullScreenMenuItem
            // 
            this.fullScreenMenuItem.Enabled = false;
            this.fullScreenMenuItem.Name = "fullScreenMenuItem";
            this.fullScreenMenuItem.Size = new System.Drawing.Size(187, 22);
            this.fullScreenMenuItem.Text = "Full Screen";
            this.fullScreenMenuItem.Click += new System.EventHandler(this.OnFullScreen);
            // 
            // savedConfigurationsMenuItem
            // 
            this.savedConfigurationsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addConfigurationMenuItem});
            this.savedConfigurationsMenuItem.Name = "savedConfigurationsMenuItem";
            this.savedConfigurationsMenuItem.Size = new System.Drawing.Size(187, 22);
            this.savedConfigurationsMenuItem.Text = "Saved Configurations";
            // 
            // addConfigurationMenuItem
            // 
            this.addConfigurationMenuItem.Enabled = false;
            this.addConfigurationMenuItem.Name = "addConfigurationMenuItem";
            this.addConfigurationMenuItem.Size = new System.Drawing.Size(173, 22);
            this.addConfigurationMenuItem.Text = "Add Configuration";
            this.addConfigurationMenuItem.Click += new System.EventHandler(this.OnAddConfiguration);
            // 
            // VideoView
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.settingsMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
