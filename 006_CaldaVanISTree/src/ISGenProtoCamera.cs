using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A camera attached to a <see cref="ISDriver"/> node.
    /// </summary>
    [Layout(LayoutType.Wide)]
    public class ISGenProtoCamera : ISGenProtoNode
    {
        /// <summary>
        /// Gets or sets the camera's IP address.
        /// </summary>
        /// <value>
        /// The camera's IP address.
        /// </value>
        [ControlType(UIControlType.TextAny, Label = "Address:", LabelID = "GPCAMERAADDRESS")]
        [DoNotSerialize]
        public virtual string IPAddress
        {
            // This is the base Address under another name. Both names read and write the same
            // value, so only Address needs to be stored.
            get { return Address; }
            set { Address = value; }
        }

        /// <summary>
        /// Gets or sets the port this camera is listening to (HTTP).
        /// </summary>
        /// <value>
        /// The port this camera is listening to (HTTP).
        /// </value>
        [ControlType(UIControlType.TextWhole, Label = "Port:", LabelID = "GPCAMERAPORT")]
        [DoNotSerialize]
        public virtual ushort Port
        {
            // Stored in the property list under "Port". When the entry is unset it reads as 80,
            // the default HTTP port.
            get { return GetPropertyValue("Port", (ushort)80); }
            set { SetPropertyValue("Port", value); }
        }

        /// <summary>
        /// Gets or sets the username used to log-in to the camera.
        /// </summary>
        /// <value>
        /// The username used to log-in to the camera.
        /// </value>
        [ControlType(UIControlType.TextAny, Label = "Username:", LabelID = "GPCAMERAUSERNAME")]
        [RuleType(UIRuleType.Disable, StringValue = "DisableUsernamePassword", BoolValue = true)]
        [DoNotSerialize]
        public virtual string Username
        {
            // Disabled in the form while DisableUsernamePassword is true. This class always
            // returns false, so only an override can disable it.
            get { return GetPropertyValue("Username", string.Empty); }
            set { SetPropertyValue("Username", value); }
        }

        /// <summary>
        /// Gets a value indicating whether the username / password fields are disabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the username / password fields are disabled; otherwise, <c>false</c>.
        /// </value>
        [DoNotSerialize]
        public virtual bool DisableUsernamePassword
        {
            // Subclasses override this to grey out the credential fields for cameras that take no
            // login.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the password used to log-in to the camera.
        /// </summary>
        /// <value>
        /// The password used to log-in to the camera.
        /// </value>
        [ControlType(UIControlType.TextAny, Label = "Password:", LabelID = "GPCAMERAPASSWORD")]
        [RuleType(UIRuleType.TextStyle, StringValue = "Masked")]
        [RuleType(UIRuleType.Disable, StringValue = "DisableUsernamePassword", BoolValue = true)]
        [DoNotSerialize]
        public virtual string Password
        {
            // Shown masked in the form. It is kept as a plain string in the property list under
            // the key "Password".
            get { return GetPropertyValue("Password", string.Empty); }
            set { SetPropertyValue("Password", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the camera is PTZ enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the camera is PTZ enabled; otherwise, <c>false</c>.
        /// </value>
        [ControlType(UIControlType.Checkbox, Label = "PTZ Enabled:", LabelID = "GPCAMERAPTZENABLED")]
        [DoNotSerialize]
        public bool PTZEnabled
        {
            get { return GetPropertyValue("PTZEnabled", false); }
            set { SetPropertyValue("PTZEnabled", value); }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ISObject"/> is a camera.
        /// </summary>
        /// <value>
        /// <c>true</c> if this <see cref="ISObject"/> is a camera; otherwise, <c>false</c>.
        /// </value>
        [DoNotSerialize]
        public override bool IsCamera
        {
            get { return true; }
        }

        /// <summary>
        /// A camera with no parent RTU is unavailable. With a parent, it is available only while
        /// that RTU's driver reports online.
        /// </summary>
        [DoNotSerialize]
        public virtual bool IsAvailable => RTUParent != null && RTUParent.Driver.IsOnline;

        /// <summary>
        /// The setter deliberately ignores its value. Here playback is always off, and only an
        /// override can turn it on.
        /// </summary>
        [DoNotSerialize]
        public virtual bool PlaybackEnabled { get { return false; } set { } }

        /// <summary>
        /// Gets or sets this instance's driver class.
        /// </summary>
        [DoNotSerialize]
        public string DriverClass
        {
            // Stored under the key "Driver". When unset it reads as "<undefined>", not null.
            get { return GetPropertyValue("Driver", "<undefined>"); }
            set { SetPropertyValue("Driver", value); }
        }

        public override string ValueName
        {
            // Format: "[ID] RTUName\CameraName", for example "[12] Gate\New Camera". It throws if
            // RTUParent is null.
            get
            { return "[" + ID + "] " + RTUParent.Name + @"\" + Name; }
        }

        /// <summary>Initializes a new instance of the <see cref="ISGenProtoCamera"/> class.</summary>
        public ISGenProtoCamera()
        {
            Name = "New Camera";
            NodeType = GenProtoNodeType.Camera;
        }
    }
}
