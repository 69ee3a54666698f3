/*
 * Models a configurable node in a general-protocol tree, whose settings are kept as a list of
 * name/value string pairs. Typed getters and setters convert between those strings and .NET
 * values, and the Address and Protocol properties read and write entries in that same list. The
 * node also builds its tree label and icon key from its ancestors and type. It can search its
 * subtree by address and generate a button screen object that sends its command when pressed.
 */
using System;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using System.Collections.Generic;
using System.Windows.Media;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// One name/value pair shown as a row in the node's Properties grid; both parts are plain
    /// strings, and typed interpretation happens in ISGenProtoNode.
    /// </summary>
    [Layout(LayoutType.TwoColumn)]
    public class GenProtoProperty
    {
        [ControlType(UIControlType.TextBox, Label = "Name", LabelID = "GENPROTOPROPERTYNAME")]
        public string Name { get; set; }

        [ControlType(UIControlType.TextBox, Label = "Value", LabelID = "GENPROTOPROPERTYVALUE")]
        public string Value { get; set; }

        public GenProtoProperty()
        {
        }

        public GenProtoProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Empty or null parts are shown as placeholders, so a row with neither set displays
        /// "&lt;Unnamed&gt;: &lt;No Value&gt;".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}: {1}",
                string.IsNullOrEmpty(Name) ? "<Unnamed>" : Name,
                string.IsNullOrEmpty(Value) ? "<No Value>" : Value
                );
        }
    }

    [Layout(LayoutType.OneColumn)]
    public class ISGenProtoNode : ISIOPoint
    {
        [ControlType(UIControlType.ComboBoxEnum, Label = "Node Type:", LabelID = "NODETYPE")]
        [RuleType(UIRuleType.ComboListItem, StringValue = "General", IntValue = (long) GenProtoNodeType.General)]
        [RuleType(UIRuleType.ComboListItem, StringValue = "IO", IntValue = (long) GenProtoNodeType.IO)]
        [RuleType(UIRuleType.ComboListItem, StringValue = "Camera", IntValue = (long) GenProtoNodeType.Camera)]
        [RuleType(UIRuleType.ComboListItem, StringValue = "Intercom Station",
            IntValue = (long) GenProtoNodeType.IntercomStation)]
        [RuleType(UIRuleType.ComboListItem, StringValue = "Label", IntValue = (long) GenProtoNodeType.Label)]
        [RuleType(UIRuleType.ComboListItem, StringValue = "Preset", IntValue = (long) GenProtoNodeType.Preset)]
        public GenProtoNodeType NodeType { get; set; }

        /// <summary>
        /// Backing store for every named setting, including Address and Protocol; the grid lets
        /// users add and delete rows directly.
        /// </summary>
        [ControlType(UIControlType.DataGrid, Label = "Properties:", LabelID = "PROPERTIES")]
        [RuleType(UIRuleType.DataGridReadOnly, StringValue = "CanAdd")]
        [RuleType(UIRuleType.DataGridReadOnly, StringValue = "CanDelete")]
        public List<GenProtoProperty> Properties { get; set; }

        /// <summary>
        /// Reads and writes the "Address" entry in Properties, so its value is kept there rather
        /// than as a field of its own; a missing entry reads as an empty string.
        /// </summary>
        [DoNotSerialize]
        public string Address
        {
            get { return GetPropertyValue("Address", string.Empty); }
            set { SetPropertyValue("Address", value); }
        }

        /// <summary>
        /// Same pattern as Address, backed by the "Protocol" entry.
        /// </summary>
        [DoNotSerialize]
        public string Protocol
        {
            get { return GetPropertyValue("Protocol", string.Empty); }
            set { SetPropertyValue("Protocol", value); }
        }

        public override bool CanAdd
        {
            get { return true; }
        }

        public override bool CanDelete
        {
            get { return true; }
        }

        public bool IsPreset
        {
            get { return NodeType == GenProtoNodeType.Preset; }
        }

        public override string ImageKey
        {
            // An RTU ancestor, when present, decides the icon; only a node outside any RTU uses
            // its own type-based key.
            get { return RTUParent != null ? RTUParent.IOPointImageKey(this) : GenProtoImageKey; }
        }

        public string GenProtoImageKey
        {
            get
            {
                // Camera and Preset share one icon, and General falls to the default, so it shows
                // as an open or closed folder depending on Expanded.
                switch (NodeType)
                {
                    case GenProtoNodeType.IO:
                        return "ISIOPoint";
                    case GenProtoNodeType.Camera:
                        return "ISVideoDisplay";
                    case GenProtoNodeType.IntercomStation:
                        return "ISIntercomStation";
                    case GenProtoNodeType.Label:
                        return "ISDBField";
                    case GenProtoNodeType.Preset:
                        return "ISVideoDisplay";
                    default:
                        return Expanded ? "Folder Expanded" : "Folder";
                }
            }
        }

        public ISGenProtoNode()
        {
            Name = "New General Protocol Node";
            NodeType = GenProtoNodeType.General;
            // Starts with an empty list so the setters can add entries immediately.
            Properties = new List<GenProtoProperty>();
        }

        public override ISObject CreateChild()
        {
            return new ISGenProtoNode();
        }

        public override string ValueName
        {
            get
            {
                // Builds a display label prefixed with the ID in brackets, qualified by the
                // nearest meaningful ancestor.
                if (RTUParent != null)
                {
                    // Walks upward until reaching a camera, intercom station or RTU, whichever
                    // comes first.
                    var c = Parent;
                    while (!(c is ISGenProtoCamera) && !(c is ISIntercomStation) && !(c is ISRTU))
                        c = c.Parent;

                    // Under a camera or intercom station the label uses that ancestor's name, e.g.
                    // ID 7 under camera "Lobby" named "Pan" gives "[7] Lobby\Pan".
                    if (c != null && !(c is ISRTU))
                        return "[" + ID + "] " + c.Name + "\\" + Name;
                    else if (Parent is ISIOPoint)
                        return "[" + ID + "] " + RTUParent.Name + "\\" + Parent.Name + "\\" + Name;

                    return "[" + ID + "] " + RTUParent.Name + "\\" + Name;
                }
                return "[" + ID + "] " + Name;
            }
        }

        /// <summary>
        /// Linear scan with case-sensitive == comparison; if several rows share a name, the first
        /// one wins.
        /// </summary>
        public GenProtoProperty FindProperty(string name)
        {
            if (Properties != null)
                foreach (GenProtoProperty p in Properties)
                    if (p.Name == name)
                        return p;

            return null;
        }

        /// <summary>
        /// Returns the stored string as-is, including an empty string a user typed in the grid;
        /// only a missing entry yields defaultValue.
        /// </summary>
        public string GetPropertyValue(string name, string defaultValue = null)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                return p.Value;

            return defaultValue;
        }

        /// <summary>
        /// Each typed overload returns defaultValue both when the entry is missing and when its
        /// text does not parse, so "abc" or an out-of-range number silently falls back. The caller
        /// selects the overload through the type of defaultValue.
        /// </summary>
        public bool GetPropertyValue(string name, bool defaultValue = false)
        {
            bool value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                bool tmp;
                if (Boolean.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        /// <summary>
        /// Byte.TryParse rejects anything outside 0 to 255, so a stored "300" returns defaultValue.
        /// </summary>
        public byte GetPropertyValue(string name, byte defaultValue = 0)
        {
            byte value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                byte tmp;
                if (Byte.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        public ulong GetPropertyValue(string name, ulong defaultValue = 0)
        {
            ulong value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                ulong tmp;
                if (UInt64.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        public uint GetPropertyValue(string name, uint defaultValue = 0)
        {
            uint value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                uint tmp;
                if (UInt32.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        public ushort GetPropertyValue(string name, ushort defaultValue = 0)
        {
            ushort value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                ushort tmp;
                if (UInt16.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        public long GetPropertyValue(string name, long defaultValue = 0)
        {
            long value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                long tmp;
                if (Int64.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        public int GetPropertyValue(string name, int defaultValue = 0)
        {
            int value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                int tmp;
                if (Int32.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        public short GetPropertyValue(string name, short defaultValue = 0)
        {
            short value = defaultValue;
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                short tmp;
                if (Int16.TryParse(p.Value, out tmp))
                    value = tmp;
            }

            return value;
        }

        /// <summary>
        /// An empty or null value removes the entry instead of storing an empty string, so a later
        /// GetPropertyValue returns its default.
        /// </summary>
        public void SetPropertyValue(string name, string value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
            {
                if (string.IsNullOrEmpty(value))
                    Properties.Remove(p);
                else
                    p.Value = value;
            }
            else if (!string.IsNullOrEmpty(value))
                Properties.Add(new GenProtoProperty(name, value));
        }

        /// <summary>
        /// Unlike the string setter, the typed setters always store a value; bool is written as
        /// "True" or "False", which Boolean.TryParse reads back.
        /// </summary>
        public void SetPropertyValue(string name, bool value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        public void SetPropertyValue(string name, byte value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        public void SetPropertyValue(string name, ulong value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        public void SetPropertyValue(string name, uint value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        public void SetPropertyValue(string name, ushort value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        public void SetPropertyValue(string name, long value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        public void SetPropertyValue(string name, int value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        public void SetPropertyValue(string name, short value)
        {
            GenProtoProperty p = FindProperty(name);
            if (p != null)
                p.Value = value.ToString();
            else
                Properties.Add(new GenProtoProperty(name, value.ToString()));
        }

        /// <summary>
        /// Nodes add SendCommand to whatever actions the base type allows.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.SendCommand:
                    return true;
                default:
                    return BaseIsValidAction(actionType);
            }
        }

        /// <summary>
        /// Depth-first search that checks this node before its children and returns the first
        /// match. Because a node without an "Address" entry reads as empty, searching for an empty
        /// string matches the first such node.
        /// </summary>
        public ISGenProtoNode FindNodeByAddress(string address)
        {
            if (Address == address)
                return this;

            foreach (ISGenProtoNode c in this)
            {
                ISGenProtoNode n = c.FindNodeByAddress(address);
                if (n != null)
                    return n;
            }

            return null;
        }

        /// <summary>
        /// Only screen objects can be generated, matching the single case AutoCreate handles.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            return typeof (T) == typeof (ISScreenObject);
        }

        /// <summary>
        /// Produces a 75 by 25 button named after this node; returns null for any other requested
        /// type.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof (T) == typeof (ISScreenObject))
            {
                // The click sound is looked up in the application sounds, and each state's
                // mouse-down list plays it before sending this node's command.
                var clickSound = Project.Root_ApplicationSounds.FindChild<ISSound>("Click.wav", true, false);

                var screenObject = new ISScreenObject();
                screenObject.Name = Name;
                screenObject.Style = ScreenObjectStyle.Button;
                screenObject.LogOnClick = true;

                screenObject.SetRectRegion(0, 0, 75, 25);

                // The button's first existing state becomes the green "Normal" state labelled with
                // this node.
                var normalState = screenObject.States[0];
                normalState.Name = "Normal";
                normalState.LabelObject = this;
                normalState.InteriorColor = Colors.Green;
                normalState.LabelObject = this;
                normalState.MouseDownActionArray.Add(new ActionItem(ActionType.Play, clickSound));
                normalState.MouseDownActionArray.Add(new ActionItem(ActionType.SendCommand, this));

                // Only IO nodes get a second, red "Active" state, driven by an expression on this
                // node, so the button shows the point's live state.
                if (NodeType == GenProtoNodeType.IO)
                {
                    var activeState = screenObject.CreateState();
                    activeState.Name = "Active";
                    activeState.ActiveExpression.Add(new Expression(this, 0, ExprQualifierType.None,
                        ExprOperatorType.None));
                    activeState.InteriorColor = Colors.Red;
                    activeState.LabelObject = this;
                    activeState.LabelColor = Colors.White;
                    activeState.MouseDownActionArray.Add(new ActionItem(ActionType.Play, clickSound));
                    activeState.MouseDownActionArray.Add(new ActionItem(ActionType.SendCommand, this));
                    screenObject.States.Add(activeState);
                }

                return screenObject as T;
            }

            return null;
        }
    }
}
