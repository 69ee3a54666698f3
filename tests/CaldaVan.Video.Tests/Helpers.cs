/*
 * Helpers for driving the WinForms video wall in tests without a user. Ui pumps messages, reaches
 * non-public fields, properties and methods through reflection, simulates mouse press and release,
 * clicks buttons and walks menus by their text. Wall builds a form around a VideoView set up like
 * the program's and points ProductInfo.Current at the test folder so drivers are found there;
 * disposing it closes every other open form and disconnects the cameras. RecordingCamera is a
 * driver that appends each call it gets to Calls and publishes its newest instance in a static
 * field, which tests read after showing a camera; SetupCamera adds a Setup property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CaldaVan.CommonUtil;
using CaldaVan.VideoCommon;
using CaldaVan.WinForms.VideoView;
using StandaloneVideoView;

namespace CaldaVan.Video.Tests
{
    /// <summary>Message pumping and access to the forms' private parts.</summary>
    internal static class Ui
    {
        /// <summary>
        /// Instance members of any visibility. Get adds DeclaredOnly and walks the base types
        /// itself.
        /// </summary>
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Runs DoEvents with 10 ms sleeps until the time is up, at least once even for 0 ms, so
        /// posted messages and timers get processed.
        /// </summary>
        public static void Pump(int milliseconds = 150)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (DateTime.Now < end);
        }

        /// <summary>
        /// Searches from the runtime type up through each base type, checking the field before the
        /// property at every level. DeclaredOnly is needed to reach a base type's private members.
        /// Throws MissingMemberException if nothing matches, and the cast fails if T is the wrong
        /// type.
        /// </summary>
        public static T Get<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(target);
                PropertyInfo property = type.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (property != null)
                    return (T)property.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        public static object Call(object target, Type declaring, string method, params object[] args)
        {
            // Exactly one method of that name and argument count must exist, or Single throws.
            // Without DeclaredOnly, only public members are inherited, which is why the declaring
            // type is passed in explicitly.
            return declaring.GetMethods(Any).Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        public static void Press(Control control, MouseButtons button = MouseButtons.Left)
        {
            // Calls the protected OnMouseDown directly with one click at (1, 1), so the control's
            // handlers run without real input.
            Call(control, typeof(Control), "OnMouseDown", new MouseEventArgs(button, 1, 1, 1, 0));
        }

        public static void Release(Control control, MouseButtons button = MouseButtons.Left)
        {
            Call(control, typeof(Control), "OnMouseUp", new MouseEventArgs(button, 1, 1, 1, 0));
        }

        public static void Click(object form, string button)
        {
            // After the click, a short pump lets work the button posted run before the test checks
            // results.
            Get<Button>(form, button).PerformClick();
            Pump(50);
        }

        /// <summary>Raises an event of an object from its backing delegate.</summary>
        public static void Raise(object target, string eventName, params object[] args)
        {
            ((Delegate)target.GetType().GetField(eventName, Any).GetValue(target)).DynamicInvoke(args);
        }

        public static T OpenForm<T>() where T : Form
        {
            // Returns the last open form of that type, or null if none is open.
            return Application.OpenForms.OfType<T>().LastOrDefault();
        }

        public static ToolStripMenuItem Item(ToolStripItemCollection items, params string[] path)
        {
            // Descends one menu level per path element. Single throws if a level lacks the text or
            // has it twice.
            ToolStripMenuItem item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == path[0]);
            return path.Length == 1 ? item : Item(item.DropDownItems, path.Skip(1).ToArray());
        }
    }

    /// <summary>
    /// A window holding a VideoView set up as MainForm sets it: the program's AvailableCamera as
    /// camera and preset type, and the camera tree as AvailableCameras.
    /// </summary>
    internal sealed class Wall : IDisposable
    {
        public readonly Form Form;
        public readonly VideoView View;
        /// <summary>
        /// Each message the view's logger produces, as text.
        /// </summary>
        public readonly List<string> Log = new List<string>();

        /// <summary>The program finds its drivers beside its exe; here they are beside the tests.</summary>
        public static void InstallHere()
        {
            ProductInfo.Current = new InstalledAt(Path.GetDirectoryName(typeof(Wall).Assembly.Location));
        }

        public Wall(params AvailableCamera[] cameras)
        {
            // ProductInfo is set before the VideoView is built, so drivers are looked up in the
            // test folder.
            InstallHere();
            View = new VideoView(new LoggerBase((sender, e) => Log.Add(e.ToString())));
            View.Dock = DockStyle.Fill;
            // The program's AvailableCamera serves as both camera and preset type.
            View.SetAvailableCameraType(typeof(AvailableCamera));
            View.SetPresetType(typeof(AvailableCamera));
            View.AvailableCameras = cameras.Cast<object>().ToList();

            // The pointer is parked outside the window, so hovering another pane closes a toolbar.
            Form = new Form { StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(0, 0), ClientSize = new System.Drawing.Size(400, 300) };
            Form.Controls.Add(View);
            Form.Show();
            // The form sits at (0, 0) with a 400 by 300 client area, so (630, 470) lies outside
            // it.
            Cursor.Position = new System.Drawing.Point(630, 470);
            // Lets the form show and lay out its panes before a test touches them.
            Ui.Pump();
        }

        public VideoControl Pane(int index)
        {
            // Panes are the view's child controls in index order.
            return (VideoControl)View.Controls[index];
        }

        /// <summary>Puts a camera (if any) in a pane and returns the pane's toolbar.</summary>
        public ToolsForm Show(int index, AvailableCamera camera)
        {
            VideoControl pane = Pane(index);
            // A null camera leaves the pane's current camera as it is.
            if (camera != null)
                pane.CameraInfo = camera;
            Ui.Pump();
            // Hovering is called directly to make the pane open its toolbar; the returned Tools
            // field may be null if none is shown.
            pane.OnMouseHover(pane, EventArgs.Empty);
            Ui.Pump(50);
            return Ui.Get<ToolsForm>(pane, "Tools");
        }

        public void Dispose()
        {
            // ToList copies the open forms first, because closing them changes
            // Application.OpenForms. Toolbars and dialogs close before the cameras disconnect and
            // the host form is disposed.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                form.Close();
            View.DisconnectAll(true);
            Form.Dispose();
            Ui.Pump(50);
        }

        public static AvailableCamera Camera(string name, string driver, params string[] properties)
        {
            // The property list starts with the Driver entry, then takes the rest as name/value
            // pairs. An odd count fails at properties[i + 1].
            var camera = new AvailableCamera(name, true);
            var list = new List<EditProperty> { new EditProperty("Driver", driver) };
            for (int i = 0; i < properties.Length; i += 2)
                list.Add(new EditProperty(properties[i], properties[i + 1]));
            camera.Properties = list;
            return camera;
        }

        /// <summary>
        /// Skips loading registry values and sets only the install path.
        /// </summary>
        private class InstalledAt : ProductInfo
        {
            public InstalledAt(string installPath) : base("MELVANIA", "CaldaVan", loadRegistryValues: false)
            {
                InstallPath = installPath;
            }
        }
    }

    /// <summary>
    /// A driver that records what reaches it, for the toolbar jobs the Axis driver does not
    /// support. The video control finds it by its full name, as any driver.
    /// </summary>
    public class RecordingCamera : ISCameraBase
    {
        /// <summary>
        /// Matches the class's namespace-qualified name, which is how a camera's Driver property
        /// selects it.
        /// </summary>
        public const string DriverName = "CaldaVan.Video.Tests.RecordingCamera";
        /// <summary>
        /// Each constructor overwrites this field, so tests read it right after showing a camera;
        /// it is shared across tests.
        /// </summary>
        public static RecordingCamera Last;
        public readonly List<string> Calls = new List<string>();

        public RecordingCamera(LoggerBase logger) : base(logger)
        {
            Last = this;
            // Gives the pane a viewer control to host; the connect test finds it among the pane's
            // children.
            VideoViewerWinForms = new Panel();
        }

        /// <summary>
        /// Claiming PTZ and playback support lets the toolbar offer those jobs for this driver.
        /// </summary>
        public override bool IsPTZSupported { get { return true; } }
        public override bool IsPlaybackSupported { get { return true; } }

        /// <summary>
        /// Connect and Live record the call and then defer to the base; most overrides below only
        /// record.
        /// </summary>
        public override bool Connect(object parent) { Calls.Add("Connect"); return base.Connect(parent); }
        public override void Live() { Calls.Add("Live"); base.Live(); }
        public override void PTZ(PTZCommands ptzCommand, bool start) { Calls.Add(ptzCommand + " " + start); }
        public override void PTZDisconnect() { Calls.Add("PTZDisconnect"); base.PTZDisconnect(); }
        public override void GoToPreset(string presetInfo) { Calls.Add("Preset " + presetInfo); }
        public override void Play() { Calls.Add("Play"); }
        public override void Forward() { Calls.Add("Forward"); }
        public override void Reverse() { Calls.Add("Reverse"); }
        public override void FastFoward() { Calls.Add("FastForward"); }
        public override void FastReverse() { Calls.Add("FastReverse"); }
        public override void Snapshot() { Calls.Add("Snapshot"); }
        public override void SaveClip() { Calls.Add("SaveClip"); }
        /// <summary>
        /// Toggles IsRecording so the pane's recording state changes on each click.
        /// </summary>
        public override void Record() { Calls.Add("Record"); IsRecording = !IsRecording; }
        /// <summary>
        /// Records the request and returns no alarms.
        /// </summary>
        public override List<VideoAlarm> GetAlarms(DateTime startTime, DateTime endTime, bool systemAlarms, bool bookmarks, bool events, bool alarms) { Calls.Add("GetAlarms"); return new List<VideoAlarm>(); }

        public void ReportSetup(string setup)
        {
            // Raises the base's setup event as a device would when it reports its setup.
            OnVideoSetupInfo(this, new VideoStatusArgs(setup));
        }
    }

    /// <summary>A camera of the program's type that also keeps the setup a driver reports.</summary>
    public class SetupCamera : AvailableCamera
    {
        /// <summary>
        /// The true argument matches what Wall.Camera passes for its cameras.
        /// </summary>
        public SetupCamera(string name) : base(name, true) { }

        public string Setup { get; set; }
    }
}
