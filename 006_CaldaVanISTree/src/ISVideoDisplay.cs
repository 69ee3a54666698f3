/*
 * Configures a video display screen object and a dialog that maps cameras to values of a counter.
 * SelectCameras gathers cameras from the project's video RTUs and marks those already tied to a
 * counter value in the display's configurations. After the user accepts, it reports which counter
 * values must be created and which are selected. The display's Select Cameras button adds the new
 * values as nodes, waits until they appear under the counter, then rebuilds Configurations so each
 * selected value has a VideoCameraConfig.
 */
namespace CaldaVan.ISTree
{
    using System;
    using System.Collections.Generic;
    using UIFramework;
    using CommonUtil;

    /// <summary>
    /// One row of the camera selection tree, either an RTU header or a camera. Selected is bound to
    /// the tree's check boxes through the CheckedProperty option.
    /// </summary>
    [Layout(LayoutType.OneColumn)]
    public class CameraInfo
    {
        public bool Selected { get; set; }

        public ISObject Target { get; set; }

        public CameraInfo Parent { get; set; }

        public bool IsCamera { get; set; }

        public bool IsPreset { get; set; }

        public CameraInfo(ISObject target, CameraInfo parent, bool selected, bool isCamera = false, bool isPreset = false)
        {
            Target = target;
            Parent = parent;
            Selected = selected;
            IsCamera = isCamera;
            IsPreset = isPreset;
        }
        /// <summary>
        /// Shows the target's name, so Target must not be null.
        /// </summary>
        public override string ToString()
        {
            return Target.Name;
        }
    }

    /// <summary>
    /// Dialog model for choosing cameras. It reads the display's configurations and the project
    /// layout once, in the constructor, to fill Counter and CameraTree.
    /// </summary>
    [Layout(LayoutType.ThreeColumn)]
    public class SelectCameras
    {
        [ControlType(UIControlType.DropDownList, Label = "Counter:", LabelID = "SELECTCAMERASCOUNTER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISCounter))]
        public ISCounter Counter { get; set; }

        [ControlType(UIControlType.SelectCameras, Label = "Select Cameras:", LabelID = "SELECTCAMERASTREE")]
        [RuleType(UIRuleType.Option, StringValue = "Sorted")]
        [RuleType(UIRuleType.Option, StringValue = "CheckedProperty", DataValue = "Selected")]
        public List<CameraInfo> CameraTree { get; set; }
        public ISProject Project { get; set; }
        public ISVideoDisplay VideoDisplay { get; set; }

        public SelectCameras(ISProject project, ISUserMask mask, ISVideoDisplay videoDisplay)
        {
            Project = project;
            VideoDisplay = videoDisplay;

            //Find the current counter
            foreach (VideoCameraConfig config in VideoDisplay.Configurations)
            {
                // Counter becomes the parent of the first counter value found. If any later
                // configuration points into a different parent, Counter is reset to null and the
                // search stops. Values A1 and A2 under counter A give A; A1 then B1 give null,
                // which Validate rejects.
                if (config.CounterValue != null)
                {
                    if (Counter == null)
                        Counter = config.CounterValue.Parent as ISCounter;
                    else if (Counter != config.CounterValue.Parent)
                    {
                        Counter = null;
                        break;
                    } //end
                } //end
            } //end

            //Get the list of cameras sites rtus and cameras
            List<ISVideoRTU> allVideo = new List<ISVideoRTU>();
            // Walks the sites, areas and RTUs of the system layout, keeping only video RTUs. A
            // null mask keeps all of them; otherwise the RTU's user level must be in the mask.
            foreach( ISSite site in  Project.Root_SystemLayout )
            {
                foreach( ISArea area in site )
                {
                    foreach (ISRTU rtu in area)
                        if (rtu is ISVideoRTU && (mask == null || mask.UserLevels.Contains(rtu.UserLevel)))
                            allVideo.Add(rtu as ISVideoRTU);
                } //end
            } //end

            CameraTree = new List<CameraInfo>();
            foreach (ISVideoRTU rtu in allVideo)
            {
                CameraInfo rtuInfo = null;
                // RTU header rows appear only when there is more than one video RTU. With a single
                // RTU, its cameras are added with a null Parent.
                if (allVideo.Count > 1)
                    CameraTree.Add(rtuInfo = new CameraInfo(rtu, null, false));
                GetCameras(rtuInfo, rtu, mask);
            } //end
        } //end ctor

        /// <summary>
        /// A camera is checked when the current counter has a value of the same name and some
        /// configuration points at that exact value. With no counter, nothing is checked.
        /// </summary>
        public bool CameraChecked(ISObject target)
        {
            if (Counter != null)
            {
                foreach (ISCounterValue counter in Counter)
                {
                    if (counter.Name == target.Name)
                    {
                        foreach (VideoCameraConfig config in VideoDisplay.Configurations)
                        {
                            if (config.CounterValue == counter)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first over target and all its descendants. Every camera the mask allows is added
        /// with the RTU row as its parent, however deep it sits, and the search also continues
        /// below cameras.
        /// </summary>
        public void GetCameras(CameraInfo rtuInfo, ISObject target, ISUserMask mask)
        {
            if (target is ISGenProtoCamera  && (mask == null || mask.UserLevels.Contains(target.UserLevel)))
                CameraTree.Add(new CameraInfo(target, rtuInfo, CameraChecked(target), true));

            foreach (ISObject child in target)
                GetCameras(rtuInfo, child, mask);
        } //end

        /// <summary>
        /// Works out which values must be added, without changing Counter; Counter must be set,
        /// which Validate checks. An empty counter first gets a Disconnect value of 0; otherwise
        /// numbering continues after the highest existing value. With existing values 0, 1 and 3,
        /// two selected cameras lacking a same-named value get 4 and 5. The lookup covers only
        /// Counter, so two selected cameras sharing a name each get a new value.
        /// </summary>
        public List<ISCounterValue> GetNewCounterValues()
        {
            List<ISCounterValue> newCounterValues = new List<ISCounterValue>();
            uint max = 0;

            //Find Disconnect
            if (Counter.Count == 0)
            {
                ISCounterValue value = new ISCounterValue();

                value.Name = "Disconnect";
                value.CounterValue = 0;
                newCounterValues.Add(value);
            }
            else
            {
                foreach (ISCounterValue value in Counter)
                    max = Math.Max(max, value.CounterValue);
            } //end
            //Find All Others
            foreach (CameraInfo camInfo in CameraTree)
            {
                if (camInfo.IsCamera && camInfo.Selected)
                {
                    ISCounterValue existing = null;
                    foreach (ISCounterValue value in Counter)
                    {
                        if (value.Name == camInfo.Target.Name)
                        {
                            existing = value;
                            break;
                        }
                    }

                    if (existing == null)
                    {
                        existing = new ISCounterValue();
                        existing.Name = camInfo.Target.Name;
                        existing.CounterValue = ++max;
                        newCounterValues.Add(existing);
                    }
                }
            }
            return newCounterValues;
        }

        /// <summary>
        /// Lists the values the display's configurations should use: first one existing value
        /// numbered 0, then, in tree order, the existing value named after each selected camera.
        /// Only values already present under Counter are returned, so new values are missed until
        /// they have been added.
        /// </summary>
        public List<ISCounterValue> GetCounterValues()
        {
            List<ISCounterValue> counterValues = new List<ISCounterValue>();

            foreach (ISCounterValue value in Counter)
            {
                if (value.CounterValue == 0)
                {
                    counterValues.Add(value);
                    break;
                }
            }
            foreach (CameraInfo camInfo in CameraTree)
            {
                if (camInfo.IsCamera && camInfo.Selected)
                {
                    foreach (ISCounterValue value in Counter)
                    {
                        if (value.Name == camInfo.Target.Name)
                        {
                            counterValues.Add(value);
                            break;
                        }
                    }
                } //end
            } //end

            return counterValues;
        } //end

        /// <summary>
        /// Returns a single error on Counter when none is set, and null rather than an empty list
        /// when valid.
        /// </summary>
        public List<PropertyError> Validate()
        {
            if (Counter == null)
            {
                List<PropertyError> errors = new List<PropertyError>();
                errors.Add(new PropertyError("A counter is required.", this.GetType().GetProperty("Counter"), null, null));
                return errors;
            }

            return null;
        }
    }

    /// <summary>
    /// One display configuration: the counter value that selects it and up to four cameras.
    /// </summary>
    [Layout(LayoutType.OneColumn)]
    public class VideoCameraConfig
    {
        [ControlType(UIControlType.DropDownList, Label = "Counter Value", LabelID = "VIDEOCOUNTERVALUE")]
        [RuleType(UIRuleType.ListOrder, IntValue = 0)]
        [RuleType(UIRuleType.ListItemSort, IntValue = 190)]
        public ISCounterValue CounterValue { get; set; }

        [ControlType(UIControlType.DropDownList, Label = "Camera 1", LabelID = "VIDEOCAMERA1")]
        [RuleType(UIRuleType.ListOrder, IntValue = 1)]
        [RuleType(UIRuleType.ListItemSort, IntValue = 190)]
        public ISGenProtoCamera Camera1 { get; set; }

        [ControlType(UIControlType.DropDownList, Label = "Camera 2", LabelID = "VIDEOCAMERA2")]
        [RuleType(UIRuleType.ListOrder, IntValue = 2)]
        [RuleType(UIRuleType.ListItemSort, IntValue = 190)]
        public ISGenProtoCamera Camera2 { get; set; }

        [ControlType(UIControlType.DropDownList, Label = "Camera 3", LabelID = "VIDEOCAMERA3")]
        [RuleType(UIRuleType.ListOrder, IntValue = 3)]
        [RuleType(UIRuleType.ListItemSort, IntValue = 190)]
        public ISGenProtoCamera Camera3 { get; set; }

        [ControlType(UIControlType.DropDownList, Label = "Camera 4", LabelID = "VIDEOCAMERA4")]
        [RuleType(UIRuleType.ListOrder, IntValue = 4)]
        [RuleType(UIRuleType.ListItemSort, IntValue = 190)]
        public ISGenProtoCamera Camera4 { get; set; }
        
        public VideoCameraConfig()
        {
        }

        /// <summary>
        /// Starts with the counter value's text, or a placeholder when unset, and appends each set
        /// camera with its slot number, for example "&lt;No Counter Value&gt; 1: X 3: Y".
        /// </summary>
        public override string ToString()
        {
            string configString = "<No Counter Value>";

            if (CounterValue != null)
                configString = CounterValue.ToString();
            if (Camera1 != null)
                configString += " 1: " + Camera1.ToString();
            if (Camera2 != null)
                configString += " 2: " + Camera2.ToString();
            if (Camera3 != null)
                configString += " 3: " + Camera3.ToString();
            if (Camera4 != null)
                configString += " 4: " + Camera4.ToString();

            return configString;
        }
    }  //end class

    [Layout(LayoutType.TwoColumn)]
    public class ISVideoDisplay : ISScreenObject
    {
        #region Properties

        /// <summary>
        /// Overridden only to attach the editor attributes; the value itself lives in the base
        /// class, as for Top, Width and Height below.
        /// </summary>
        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="X Position:", LabelID="XPOSITION" )]
        override public double Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="Y Position:", LabelID="YPOSITION" )]
        override public double Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="Width:", LabelID="WIDTH" )]
        override public double Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        [DoNotSerialize]
        [ControlType( UIControlType.EditNumber, Label="Height:", LabelID="HEIGHT" )]
        override public double Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        /// <summary>
        /// Choices map One, Two and Four to 1, 2 and 4; the constructor starts at 1.
        /// </summary>
        [ControlType( UIControlType.ComboBox, Label = "# of Cameras:", LabelID = "NUMCAMERAS" )]
        [RuleType( UIRuleType.StringValue, StringValue = "One", IntValue=1)]
        [RuleType( UIRuleType.StringValue, StringValue = "Two", IntValue=2)]
        [RuleType( UIRuleType.StringValue, StringValue = "Four", IntValue=4)]
        public int NumDisplays { get; set; }

        [ControlType(UIControlType.CheckBox, Label = "Toolbar Enabled: ", LabelID = "TOOLBARENABLED")]
        public bool ToolbarEnabled { get; set; }

        /// <summary>
        /// This and CameraChangeAllowed carry Hide rules on ToolbarEnabled being false.
        /// </summary>
        [ControlType(UIControlType.CheckBox, Label = "PTZ Allowed: ", LabelID = "PTZALLOWED")]
        [RuleType(UIRuleType.Hide, StringValue = "ToolbarEnabled", BoolValue = false)]
        public bool PTZAllowed { get; set; }

        [ControlType(UIControlType.CheckBox, Label = "Camera Change Allowed: ", LabelID = "CAMERACHANGEALLOWED")]
        [RuleType(UIRuleType.Hide, StringValue = "ToolbarEnabled", BoolValue = false)]
        public bool CameraChangeAllowed { get; set; }

        [ControlType(UIControlType.DataList, Label="Configurations:", LabelID="VIDEOCONFIGS")]
        [RuleType(UIRuleType.ListDataType, DataType=typeof(VideoCameraConfig))]
        [RuleType(UIRuleType.Option, StringValue = "CanAdd")]
        [RuleType(UIRuleType.Option, StringValue="CanDelete" )]
        public List<VideoCameraConfig> Configurations { get; set; }

        /// <summary>
        /// Hide rules on NumDisplays 2 and 4 keep this button away from multi-camera layouts.
        /// </summary>
        [ControlType(UIControlType.Button, Label = "Select Cameras", LabelID = "SELECTCAMERAS")]
        [RuleType(UIRuleType.Hide, StringValue="NumDisplays", IntValue=2)]
        [RuleType(UIRuleType.Hide, StringValue="NumDisplays", IntValue=4)]
        public object SelectCameras(ButtonData data)
        {
            // A null mask lets the dialog list every video RTU and camera. Nothing changes unless
            // PropertyPage returns true.
            SelectCameras selectCameras = new SelectCameras( Project, null, this);
            if( data.PropertyPage(selectCameras) )
            {
                // New values enter the project through data.AddNode under the chosen counter, not
                // by adding them to Counter here.
                List<ISCounterValue> values = selectCameras.GetNewCounterValues();
                foreach (ISCounterValue value in values)
                    data.AddNode(selectCameras.Counter, value);

                // Polls every 250 ms, blocking this thread, until each new value can be found by
                // name under the counter. The loop ends only once all of them are found, and is
                // skipped when there are none.
                List<ISCounterValue> counterValues = new List<ISCounterValue>();
                while (counterValues.Count != values.Count)
                {
                    System.Threading.Thread.Sleep(250);
                    counterValues.Clear();
                    foreach (ISCounterValue value in values)
                    {
                        ISCounterValue newValue = selectCameras.Counter.FindChild<ISCounterValue>(value.Name, true, false);
                        if (newValue != null)
                            counterValues.Add(newValue);
                    } //end
                } //end

                // Each value from GetCounterValues gets a configuration: the first one already
                // pointing at it is reused, otherwise a new one is added.
                List<ISCounterValue> countList = selectCameras.GetCounterValues();
                VideoCameraConfig config;
                foreach (ISCounterValue counter in countList)
                {
                    config = null;
                    foreach (VideoCameraConfig cfg in Configurations)
                        if (cfg.CounterValue == counter)
                        {
                            config = cfg;
                            break;
                        }
                    if (config == null)
                    {
                        config = new VideoCameraConfig();
                        config.CounterValue = counter;
                        Configurations.Add(config);
                    }
                    // The 0 value gets no camera. For any other value, an empty Camera1 takes the
                    // same-named row from the tree, and with several matches the last one wins
                    // because the loop does not stop.
                    if (config.Camera1 == null && counter.CounterValue != 0)
                    {
                        foreach (CameraInfo camInfo in selectCameras.CameraTree)
                            if (camInfo.Target.Name == counter.Name)
                                config.Camera1 = camInfo.Target as ISGenProtoCamera;
                    }
                }

                // Drops configurations whose counter value is no longer selected. The index
                // advances only when nothing was removed, so no entry is skipped.
                for (int x = 0; x < Configurations.Count; )
                    if (!countList.Contains(Configurations[x].CounterValue))
                        Configurations.RemoveAt(x);
                    else
                        x++;
                // Signals the caller to reload the displayed data; the method returns null in
                // every case.
                data.RefreshData = true;
            }
            return null;
        }

        #endregion
        
        #region Constructor
        /// <summary>
        /// Configurations starts empty rather than null, because SelectCameras and Validate iterate
        /// it.
        /// </summary>
        public ISVideoDisplay() : base(ScreenObjectStyle.VideoDisplay)
        {
            this.Name = "New Video Display";
            this.DrawingRegion.Clear();
            this.DrawingRegion.Add(new System.Windows.Point());
            this.DrawingRegion.Add(new System.Windows.Point());
            this.Configurations = new List<VideoCameraConfig>();
            this.NumDisplays = 1;
            this.PTZAllowed = false;
            this.CameraChangeAllowed = false;
        }
        #endregion

        override public ScreenObjectStyle Style
        {
          get { return ScreenObjectStyle.VideoDisplay; }
          set
          {
            if( value != ScreenObjectStyle.VideoDisplay )
              throw new System.ArgumentOutOfRangeException( "Style must be ScreenObjectStyle.VideoDisplay" );
          }
        }

        override public bool IsCustomControl
        {
            get { return true; }
        }

        override public string ImageKey
        {
          get { return "ISVideoDisplay"; }
        }

        /// <summary>
        /// Accepts LiveVideo here and defers every other action to the base check.
        /// </summary>
        override public bool IsValidAction( ActionType actionType )
        {
            switch( actionType )
            {
                //List of action types that we handle
                case ActionType.LiveVideo:
                    return true;
            }
            return BaseIsValidAction(actionType);
        }

        /// <summary>
        /// Adds one error for each configuration lacking a counter value, naming its zero-based
        /// position, to any base errors. Returns null when there are no errors.
        /// </summary>
        override public List<PropertyError> Validate()
        {
            List<PropertyError> errors = base.Validate();
            if (errors == null)
                errors = new List<PropertyError>();

            for (int x = 0; x < Configurations.Count; x++)
            {
                if( Configurations[ x ].CounterValue == null )
                {
                    System.Reflection.PropertyInfo prop = GetType().GetProperty("Configurations");
                    errors.Add( new PropertyError( string.Format( "A counter value is required on line {0}", x ), prop, null, null ) );
                }
            }
            if (errors.Count > 0)
                return errors;

            return null;
        }
    }
}
