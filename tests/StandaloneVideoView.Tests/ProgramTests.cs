/*
 * Drives the StandaloneVideoView program through its forms. Each test starts a MainForm with
 * Start, works the camera tree editor opened from the first menu item by clicking its buttons by
 * name and pumping the message loop, and answers modal dialogs through Dialogs. Configuration
 * files go in a temporary directory made for each test instance. Dispose disconnects the panes,
 * disposes every open form, restores the working directory and deletes the directory. Every test
 * must call Start, since Dispose uses the form it records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaldaVan.WinForms.VideoView;
using Xunit;
using static StandaloneVideoView.Tests.Dialogs;

namespace StandaloneVideoView.Tests
{
	/// <summary>
	/// The program's jobs, from MainForm's start, through its menu, the camera tree editor and the
	/// video wall's toolbar. Cameras use only names on this machine.
	/// </summary>
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// The test assembly's directory, which holds the driver assemblies; the Discover tests
		/// make it the current directory.
		/// </summary>
		private static readonly string binDir = Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location);
		/// <summary>
		/// A new directory for each test instance, removed with its files in Dispose.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), "StandaloneVideoView.Tests." + Guid.NewGuid().ToString("N"));
		private readonly string startDir = Environment.CurrentDirectory;
		/// <summary>
		/// Holds the name stored before this test's first Start. The name outlives any one form: a
		/// new MainForm finds the name a disposed one set.
		/// </summary>
		private string userLastConfigFileName;
		private MainForm main;

		public ProgramTests()
		{
			Directory.CreateDirectory(dir);
			// As beside the exe, the driver assembly is where the program finds it by name.
			Assembly.LoadFrom(Path.Combine(binDir, "AxisMediaControl.Driver.dll"));
		}

		public void Dispose()
		{
			// Panes are disconnected before the forms holding them are disposed.
			main.videoView.DisconnectAll(true);
			// OpenForms is copied first because disposing a form takes it out of that collection.
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				form.Dispose();
			// Undoes the working directory changes made by the Discover tests.
			Environment.CurrentDirectory = startDir;
			Directory.Delete(dir, true);
			// The user's own last configuration is put back.
			main.LastConfigFileName = userLastConfigFileName;
		}

		private MainForm Start(string lastConfigFileName = "")
		{
			main = new MainForm();
			// ?? keeps the value from the first Start, so a second Start in one test does not
			// record the test's own file as the user's.
			userLastConfigFileName = userLastConfigFileName ?? main.LastConfigFileName;
			// The default "" clears the stored name so no earlier configuration loads; null keeps
			// what is stored, as the second Start in the first test needs.
			if (lastConfigFileName != null)
				main.LastConfigFileName = lastConfigFileName;
			main.Show();
			// Pumping lets the shown form handle its pending messages before the test looks at it.
			Pump();
			return main;
		}

		private static void Pump()
		{
			for (int i = 0; i < 10; i++)
				Application.DoEvents();
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches all descendants; Single fails the test if the name is missing or used
			// twice.
			return (T) parent.Controls.Find(name, true).Single();
		}

		private static void Click(Control parent, string name)
		{
			Find<Button>(parent, name).PerformClick();
			Pump();
		}

		private AvailableCamerasForm OpenEditor()
		{
			// The first top-level menu item opens the camera tree editor, and the newest open
			// editor form is taken.
			main.MainMenuStrip.Items[0].PerformClick();
			return Application.OpenForms.OfType<AvailableCamerasForm>().Last();
		}

		/// <summary>
		/// Adds an item through the editor: at the root, or as a child of the node at path.
		/// </summary>
		private static AvailableCamera Add(AvailableCamerasForm editor, string name, bool isCamera, int[] path, params string[] properties)
		{
			var tree = Find<TreeView>(editor, "tree");
			// A null path selects no node, so the item goes in at the root.
			tree.SelectedNode = Node(tree, path);
			// The first click starts an add; the name, camera box and properties are filled in
			// before the second click saves it.
			Click(editor, "addDataButton");
			Find<TextBox>(editor, "name").Text = name;
			Find<CheckBox>(editor, "isCamera").Checked = isCamera;
			// Mono's DataGridView throws when its bound list gains a first item while it shows the
			// new-item row; the rows are added to the list the grid shows, so that row is hidden.
			Find<DataGridView>(editor, "propertiesGrid").AllowUserToAddRows = false;
			// Properties come as name, value pairs: "Driver", "AxisMediaControl" becomes one
			// EditProperty.
			for (int i = 0; i < properties.Length; i += 2)
				editor.EditProperties.Add(new EditProperty(properties[i], properties[i + 1]));

			using (new Dialogs(Answer(DialogResult.Yes)))
				Click(editor, "addDataButton");

			var added = Node(tree, path);
			// The new item is the last child of the parent node, or the last root node when there
			// is no parent, and its Tag holds the AvailableCamera.
			return (AvailableCamera) (added == null ? tree.Nodes[tree.Nodes.Count - 1] : added.Nodes[added.Nodes.Count - 1]).Tag;
		}

		private static TreeNode Node(TreeView tree, params int[] path)
		{
			TreeNode node = null;
			// Each index picks a child of the node found so far: {0, 0} is the first child of the
			// first root node, and no path gives null.
			foreach (int i in path ?? new int[0])
				node = (node == null ? tree.Nodes : node.Nodes)[i];
			return node;
		}

		[Fact]
		public void StartShowsFourPanesThenLoadsTheLastConfiguration()
		{
			var first = Start();
			// A fresh start with no last configuration shows a two-by-two layout of four panes.
			Assert.Equal(VideoView.VideoLayouts.TwoByTwo, first.videoView.VideoLayout);
			Assert.Equal(4, first.videoView.Controls.Count);

			var site = new AvailableCamera("Site");
			site.Children.Add(new AvailableCamera("Gate", true));
			var file = Path.Combine(dir, "last.json");
			// CameraNames gives the camera for each pane in pane order, so pane 0 stays empty and
			// pane 1 shows Gate.
			first.Configuration = new Configuration { Name = file, VideoLayout = VideoView.VideoLayouts.ThreeByThree, AvailableCameras = { site }, CameraNames = { "", "Gate" } };
			first.SaveConfiguration();
			first.LastConfigFileName = file;
			first.Dispose();

			// null keeps the name set above, so this MainForm loads last.json when it starts.
			var next = Start(null);
			Assert.Equal(9, next.videoView.Controls.Count);
			Assert.Equal("Gate", ((VideoControl) next.videoView.Controls[1]).CameraName);
			Assert.Equal("", ((VideoControl) next.videoView.Controls[0]).CameraName);
			Assert.Equal("Site", ((AvailableCamera) next.videoView.AvailableCameras.Single()).Name);
		}

		[Fact]
		public void CameraTreeAddsEditsCancelsAndDeletes()
		{
			Start();
			var editor = OpenEditor();
			var tree = Find<TreeView>(editor, "tree");
			var site = Add(editor, "Site", false, null);
			var gate = Add(editor, "Gate", true, new[] { 0 }, "Driver", "AxisMediaControl", "Address", "localhost");
			var door = Add(editor, "Door", false, new[] { 0, 0 });

			Assert.Same(site, main.Configuration.AvailableCameras.Single());
			Assert.Same(gate, site.Children.Single());
			// Door, added under the camera Gate, is a preset, while Gate is a camera and not a
			// preset.
			Assert.True(gate.IsCamera && !gate.IsPreset && door.IsPreset);
			tree.SelectedNode = Node(tree, 0, 0, 0);
			// With the preset Door selected, Add is disabled, so nothing can be added below it.
			Assert.False(Find<Button>(editor, "addDataButton").Enabled);

			tree.SelectedNode = Node(tree, 0, 0);
			Click(editor, "editDataButton");
			// During an edit the tree and the camera box are locked, and the Add button reads
			// Save.
			Assert.False(tree.Enabled);
			Assert.False(Find<CheckBox>(editor, "isCamera").Enabled);
			Assert.Equal("Save", Find<Button>(editor, "addDataButton").Text);
			Find<TextBox>(editor, "name").Text = "Main Gate";
			Find<CheckBox>(editor, "ptzEnabled").Checked = false;
			// Index 1 is Address, so only Driver remains.
			editor.EditProperties.RemoveAt(1);
			Click(editor, "addDataButton");
			Assert.Equal("Main Gate", tree.SelectedNode.Text);
			Assert.False(gate.PTZEnabled);
			Assert.Equal(new[] { "Driver" }, gate.PropertyDictionary.Keys);

			// Clicking Edit a second time cancels the edit: the typed name is dropped, the field
			// shows the saved name again and the tree is unlocked.
			Click(editor, "editDataButton");
			Find<TextBox>(editor, "name").Text = "Dropped";
			Click(editor, "editDataButton");
			Assert.Equal("Main Gate", Find<TextBox>(editor, "name").Text);
			Assert.Equal("Main Gate", gate.Name);
			Assert.True(tree.Enabled);

			tree.SelectedNode = Node(tree, 0);
			// Deleting Site asks for confirmation, which is answered Yes, and removes Site with
			// everything under it.
			using (var dialogs = new Dialogs(Answer(DialogResult.Yes)))
			{
				Click(editor, "deleteDataButton");
				Assert.Equal("Confirm Delete: Are you sure you want to delete Site?", dialogs.Shown.Single());
			}
			Assert.Empty(main.Configuration.AvailableCameras);
			Assert.Empty(tree.Nodes);

			// With nothing selected there is nothing to edit, so Edit does not start an edit.
			Click(editor, "editDataButton");
			Assert.Equal("Edit", Find<Button>(editor, "editDataButton").Text);
		}

		[Fact]
		public void NewLoadAndSaveKeepTheTreeLayoutAndPanes()
		{
			Start();
			var editor = OpenEditor();
			var tree = Find<TreeView>(editor, "tree");
			Add(editor, "Site", false, null);
			var gate = Add(editor, "Gate", true, new[] { 0 }, "Driver", "AxisMediaControl", "Address", "localhost");
			Add(editor, "Door", false, new[] { 0, 0 }, "Address", "1");
			// Layout One has a single pane, which is given Gate so the saved file records both.
			main.videoView.SetLayout(VideoView.VideoLayouts.One);
			((VideoControl) main.videoView.Controls[0]).CameraInfo = gate;

			var file = Path.Combine(dir, "wall.json");
			using (new Dialogs(File(file)))
				Click(editor, "saveButton");
			using (var dialogs = new Dialogs(Answer(DialogResult.OK)))
			{
				Click(editor, "newButton");
				Assert.StartsWith("Confirm New Configuration: Are you sure", dialogs.Shown.Single());
			}
			Assert.Empty(main.Configuration.AvailableCameras);
			Assert.Empty(tree.Nodes);

			// The layout is changed before loading so the load can be seen to restore One.
			main.videoView.SetLayout(VideoView.VideoLayouts.FourByFour);
			using (new Dialogs(File(file)))
				Click(editor, "loadButton");
			Assert.Equal("Door", Node(tree, 0, 0, 0).Text);
			var loaded = (AvailableCamera) Node(tree, 0, 0).Tag;
			Assert.Equal("localhost", loaded.PropertyDictionary["Address"]);
			Assert.True(loaded.IsCamera && ((AvailableCamera) Node(tree, 0, 0, 0).Tag).IsPreset);
			Assert.Equal(VideoView.VideoLayouts.One, main.videoView.VideoLayout);
			// The pane holds the very object loaded into the tree, not a copy.
			Assert.Same(loaded, ((VideoControl) main.videoView.Controls[0]).CameraInfo);
			Assert.Equal(file, main.LastConfigFileName);

			var bad = Path.Combine(dir, "bad.json");
			System.IO.File.WriteAllText(bad, "not a configuration");
			// The first answer fills the file dialog and the second dismisses the error box, so
			// Shown[1] is the error.
			using (var dialogs = new Dialogs(File(bad), Answer(DialogResult.OK)))
			{
				Click(editor, "loadButton");
				Assert.StartsWith("Load Configuration: Could not load " + bad, dialogs.Shown[1]);
			}
			// A failed load leaves the last file name and the tree as they were.
			Assert.Equal(file, main.LastConfigFileName);
			Assert.Same(loaded, Node(tree, 0, 0).Tag);
		}

		[Fact]
		public void DiscoverAddsTheNvrsCamerasUnderIt()
		{
			// Drivers are looked up under .\Drivers relative to the current directory, as the
			// Missing DLL message in the next test shows.
			Environment.CurrentDirectory = binDir;
			Start();
			var editor = OpenEditor();
			// The NVR is a root item that is not a camera, and carries the DigitalWatchdog driver
			// and its connection properties.
			var nvr = Add(editor, "NVR", false, null, "Driver", "DigitalWatchdog", "Address", "localhost", "Port", "9000", "Username", "admin", "Password", "secret");

			var node = Node(Find<TreeView>(editor, "tree"), 0);
			node.TreeView.SelectedNode = node;
			Click(editor, "discoverButton");

			// Discovery adds one tree node under the NVR for each child item it creates.
			Assert.Equal(nvr.Children.Count, node.Nodes.Count);
			var first = (AvailableCamera) nvr.Children[0];
			// Discovered cameras are named from the address plus a channel number, and copy the
			// NVR's Port and Username.
			Assert.Equal("localhost Channel 1", node.Nodes[0].Text);
			Assert.True(first.IsCamera);
			Assert.Equal("9000", first.PropertyDictionary["Port"]);
			Assert.Equal("admin", first.PropertyDictionary["Username"]);

			// A discovered camera connects through the NVR's driver.
			var pane = (VideoControl) main.videoView.Controls[0];
			pane.CameraInfo = first;
			Pump();
			// Once the camera is assigned, the pane holds a single child control.
			Assert.Single(pane.Controls);
		}

		[Fact]
		public void DiscoverChecksAnswerWithTheirMessages()
		{
			Environment.CurrentDirectory = binDir;
			Start();
			// Each case holds the item name, the expected "caption: text" of its dialog, then
			// property name and value pairs from index 2.
			var cases = new[]
			{
				new[] { "Camera", "Wrong Tree Node Selected: Discover only works on NVRs, not cameras.", "Driver", "DigitalWatchdog" },
				new[] { "NoAddress", "Missing Property: Missing Property: Address. You must supply the Address", "Driver", "DigitalWatchdog" },
				new[] { "BadPort", "Error: Invalid Port value: 70000", "Driver", "DigitalWatchdog", "Address", "localhost", "Port", "70000", "Username", "u", "Password", "p" },
				new[] { "Other", "Wrong Driver Type: Discover is not yet implemented for Other", "Driver", "Other", "Address", "localhost", "Port", "1", "Username", "u", "Password", "p" },
				new[] { "NoDll", "Missing DLL: Did not find " + Path.Combine(".\\Drivers", "DigitalWatchdog", "DigitalWatchdog.Driver.dll"), "Driver", "DigitalWatchdog", "Address", "localhost", "Port", "1", "Username", "u", "Password", "p" },
			};
			foreach (var c in cases)
			{
				// Only the case named "Camera" is made a camera item.
				var item = new AvailableCamera(c[0], c[0] == "Camera");
				for (int i = 2; i < c.Length; i += 2)
					item.PropertyDictionary[c[i]] = c[i + 1];
				// Items go straight into the configuration before the editor opens, so root node i
				// is case i.
				main.Configuration.AvailableCameras.Add(item);
			}
			var editor = OpenEditor();
			var tree = Find<TreeView>(editor, "tree");

			for (int i = 0; i < cases.Length; i++)
			{
				// The empty temporary directory has no Drivers folder, so this last case reaches
				// the Missing DLL check.
				if (cases[i][0] == "NoDll")
					Environment.CurrentDirectory = dir;
				tree.SelectedNode = tree.Nodes[i];
				using (var dialogs = new Dialogs(Answer(DialogResult.OK)))
				{
					Click(editor, "discoverButton");
					Assert.Equal(cases[i][1], dialogs.Shown.Single());
				}
				// A discovery that stops at a check adds no children.
				Assert.Empty(((AvailableCamera) tree.Nodes[i].Tag).Children);
			}
		}
	}
}
