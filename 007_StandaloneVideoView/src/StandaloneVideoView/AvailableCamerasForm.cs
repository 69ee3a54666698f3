/*
 * Edits a tree of AvailableCamera entries held in MainForm.Configuration, and mirrors it in a
 * TreeView whose node Tags point at the same objects. Selecting a node copies its fields into the
 * editor controls and into EditProperties, which the grid is bound to. While Editing is true, the
 * Add and Edit buttons act as Save and Cancel, and Adding decides whether Save creates a new entry
 * or overwrites the selected one. EnableControls must run after any change to Editing, the
 * selection or the camera checkbox. New, Load and Save replace or store the whole configuration
 * through MainForm, and Discover loads a driver assembly from disk to fill an NVR node with
 * detected cameras.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CaldaVan.WinForms.VideoView;

namespace StandaloneVideoView
{
	public partial class AvailableCamerasForm : Form
	{
		/// <summary>
		/// Owner of the configuration being edited; every change here is made directly on its
		/// Configuration object.
		/// </summary>
		public MainForm MainForm { get; set; }

		/// <summary>
		/// True from the first press of Add until Save or Cancel, so the save path knows to create
		/// an entry rather than overwrite the selected one.
		/// </summary>
		public bool Adding { get; set; }
		public bool Editing { get; set; }
		/// <summary>
		/// Working copy of the property pairs shown in the grid; grid edits land here and reach an
		/// entry only when it is saved.
		/// </summary>
		public BindingList<EditProperty> EditProperties { get; set; }
		
		public AvailableCamerasForm(MainForm mainForm)
		{
			InitializeComponent();
			this.MainForm = mainForm;

			this.EditProperties = new BindingList<EditProperty>();
			this.propertiesGrid.DataSource = this.EditProperties;
			
			// LoadTree reads MainForm.Configuration, so it has to run after MainForm is assigned.
			this.LoadTree();
			this.EnableControls();
		}

		public void LoadTree()
		{
			this.tree.Nodes.Clear();

			foreach (AvailableCamera data in this.MainForm.Configuration.AvailableCameras)
				this.tree.Nodes.Add(this.CreateTreeNode(data));
		}

		/// <summary>
		/// The Tag holds the model object itself, so later edits through a node's Tag change the
		/// configuration directly; children are built recursively, one level per nesting level.
		/// </summary>
		public TreeNode CreateTreeNode(AvailableCamera data)
		{
			var node = new TreeNode();
			node.Text = data.Name;
			node.Tag = data;

			foreach (AvailableCamera child in data.Children
				)
				node.Nodes.Add(CreateTreeNode(child));

			return node;
		}

		public void EnableControls()
		{
			// This local reflects the selected entry's saved flag, not the checkbox. Example: with
			// a camera node selected, pressing Add clears the checkbox but leaves it disabled, so
			// a child added under a camera stays non-camera.
			var isCamera = (tree.SelectedNode != null && ((AvailableCamera) tree.SelectedNode.Tag).IsCamera);

			this.tree.Enabled = !this.Editing;

			this.name.Enabled = this.Editing;
			this.nameLabel.Enabled = this.Editing;
			this.isCamera.Enabled = this.Editing && !isCamera;
			// Playback and PTZ follow the checkbox's current state, and OnIsCameraChanged re-runs
			// this method whenever it flips.
			this.playbackEnabled.Enabled = this.Editing && this.isCamera.Checked;
			this.ptzEnabled.Enabled = this.Editing && this.isCamera.Checked;
			this.propertiesLabel.Enabled = this.Editing;
			this.propertiesGrid.Enabled = this.Editing;

			// When not editing, Add is disabled only if the selected node is a preset, so presets
			// cannot get children; while editing it is the Save button and always enabled.
			this.addDataButton.Enabled = (this.Editing || (this.tree.SelectedNode == null) || !((AvailableCamera) tree.SelectedNode.Tag).IsPreset);
			this.addDataButton.Text = this.Editing ? "Save" : "Add";

			this.editDataButton.Text = this.Editing ? "Cancel" : "Edit";
			this.deleteDataButton.Enabled = !this.Editing;
		}

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			if (this.tree.SelectedNode != null)
			{
				var data = this.tree.SelectedNode.Tag as AvailableCamera;
				// Besides normal selection, Cancel calls this to put the saved values back over
				// unsaved edits.
				this.name.Text = data.Name;
				this.isCamera.Checked = data.IsCamera;
				this.playbackEnabled.Checked = data.PlaybackEnabled;
				this.ptzEnabled.Checked = data.PTZEnabled;

				// Mono's DataGridView throws when its bound list gains a first item while the
				// new-item row is shown, so that row is hidden while the list is refilled.
				this.propertiesGrid.AllowUserToAddRows = false;
				this.EditProperties.Clear();

				foreach (KeyValuePair<string, string> kvp in data.PropertyDictionary)
					this.EditProperties.Add(new EditProperty(kvp.Key, kvp.Value));

				this.propertiesGrid.AllowUserToAddRows = true;
				this.EnableControls();
			}
		}

		/// <summary>
		/// Keeps the playback and PTZ checkboxes enabled only while the camera box is checked.
		/// </summary>
		private void OnIsCameraChanged(object sender, EventArgs e)
		{
			this.EnableControls();
		}

		private void OnAddData(object sender, EventArgs e)
		{
			// First press: enter add mode with blank fields; Editing itself is toggled at the end
			// of the method.
			if (!Editing)
			{
				Adding = true;
				this.name.Text = string.Empty;
				this.isCamera.Checked = false;
				this.playbackEnabled.Checked = false;
				this.ptzEnabled.Checked = false;

				this.EditProperties.Clear();
			}
			else
			{
				if (Adding)
				{
					var data = new AvailableCamera(this.name.Text, this.isCamera.Checked, this.playbackEnabled.Checked,
						this.ptzEnabled.Checked);

					// Rows sharing a name collapse into one key, and the last such row wins.
					foreach (var property in this.EditProperties)
						data.PropertyDictionary[property.Name] = property.Value;

					// With no selection, or a No answer, the entry goes at top level; Yes makes it
					// a child of the selected node.
					if ((this.tree.SelectedNode == null) || (System.Windows.Forms.MessageBox.Show("Do you want to add this as a child of " + this.tree.SelectedNode.Text + "?", "Confirm Add Location", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.No))
					{
						this.MainForm.Configuration.AvailableCameras.Add(data);

						this.tree.Nodes.Add(CreateTreeNode(data));
					}
					else
					{
						// A child of a camera is marked as a preset, which later disables Add on
						// that node.
						data.IsPreset = (this.tree.SelectedNode != null && ((AvailableCamera) tree.SelectedNode.Tag).IsCamera);
						((AvailableCamera) this.tree.SelectedNode.Tag).Children.Add(data);
						this.tree.SelectedNode.Nodes.Add(CreateTreeNode(data));
					}

					Adding = false;
				}
				else
				{
					// Not adding, so the selected entry is overwritten in place; its properties
					// are replaced wholesale, which drops any row removed from the grid.
					var data = this.tree.SelectedNode.Tag as AvailableCamera;
					data.Name = this.name.Text;
					data.IsCamera = this.isCamera.Checked;
					data.PlaybackEnabled = this.playbackEnabled.Checked;
					data.PTZEnabled = this.ptzEnabled.Checked;
					data.PropertyDictionary.Clear();

					foreach (var property in this.EditProperties)
						data.PropertyDictionary[property.Name] = property.Value;

					// The node keeps its own text, so a rename has to be copied to it as well as
					// to the entry.
					this.tree.SelectedNode.Text = this.name.Text;
				}
			}

			// A single toggle serves both branches: the first press turns editing on, the second
			// turns it off.
			this.Editing = !this.Editing;

			this.EnableControls();
		}

		private void OnEditData(object sender, EventArgs e)
		{
			// Starting an edit needs a selection; Cancel is always allowed.
			if (!this.Editing && this.tree.SelectedNode == null)
				return;

			if (this.Editing)
			{
				// Cancel leaves add mode and reloads the selected node's saved values; with no
				// selection, OnAfterSelect changes nothing.
				this.Adding = false;
				OnAfterSelect(this, new TreeViewEventArgs(this.tree.SelectedNode));
			}

			this.Editing = !this.Editing;

			this.EnableControls();
		}

		private void OnDeleteData(object sender, EventArgs e)
		{
			if (this.tree.SelectedNode != null)
			{
				if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete " + ((AvailableCamera)this.tree.SelectedNode.Tag).Name + "?", "Confirm Delete", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					var node = this.tree.SelectedNode;

					// The entry is removed from whichever list holds it, the parent's Children or
					// the top-level list, together with its node, so model and tree stay matched;
					// descendants go with it.
					if (node.Parent != null)
					{
						((AvailableCamera) node.Parent.Tag).Children.Remove(node.Tag);
						node.Parent.Nodes.Remove(node);
					}
					else
					{
						this.MainForm.Configuration.AvailableCameras.Remove(node.Tag);
						this.tree.Nodes.Remove(node);
					}
				}
			}
		}

		private void OnNew(object sender, EventArgs e)
		{
			if (System.Windows.Forms.MessageBox.Show("Are you sure you want to create a new configuration?  All unsaved changes will be lost!", "Confirm New Configuration", System.Windows.Forms.MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				// The tree is rebuilt from the fresh configuration, leaving it empty.
				this.MainForm.Configuration = new Configuration();
				this.LoadTree();
			}
		}

		private void OnLoad(object sender, EventArgs e)
		{
			var dlg = new OpenFileDialog();
			dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			dlg.CheckFileExists = true;
			dlg.Filter = "JSON Files (*.json)|*.json";
			dlg.DefaultExt = "json";

			// LoadConfiguration runs only after OK; the file name is remembered and the tree
			// rebuilt only when it returns true.
			if ((dlg.ShowDialog() == DialogResult.OK) && this.MainForm.LoadConfiguration(dlg.FileName))
			{
				this.MainForm.LastConfigFileName = dlg.FileName;
				this.LoadTree();
			}
		}

		private void OnSave(object sender, EventArgs e)
		{
			// Before the dialog opens, the current layout and each video control's camera name, in
			// control order, are copied into the configuration.
			this.MainForm.Configuration.VideoLayout = this.MainForm.videoView.VideoLayout;
			this.MainForm.Configuration.CameraNames.Clear();

			foreach (VideoControl control in this.MainForm.videoView.Controls)
				this.MainForm.Configuration.CameraNames.Add(control.CameraName);

			var dlg = new SaveFileDialog();
			dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			dlg.Filter = "JSON Files (*.json)|*.json";
			dlg.DefaultExt = "json";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				if (!dlg.CheckFileExists || System.Windows.Forms.MessageBox.Show(this, "Overwrite existing file?", "Confirm Save Overwrite", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// The chosen path is stored in Configuration.Name, and SaveConfiguration takes
					// no argument.
					this.MainForm.Configuration.Name = dlg.FileName;
					this.MainForm.SaveConfiguration();
				}
			}
		}

		/// <summary>
		/// Returns the first property whose name matches exactly, case included, or null; a message
		/// appears for a missing property only when it is required.
		/// </summary>
		string GetProperty(AvailableCamera data, string propertyName, bool required = true)
		{
			string value = null;

			var property = data.Properties.Find(x => x.Name == propertyName);

			if (property != null)
			{
				value = property.Value;
			}
			else
			{
				if (required)
					System.Windows.Forms.MessageBox.Show("Missing Property: " + propertyName + ". You must supply the " + propertyName, "Missing Property", System.Windows.Forms.MessageBoxButtons.OK);
			}

			return value;
		}

		private void OnDiscover(object sender, EventArgs e)
		{
			if (this.tree.SelectedNode == null)
				return;

			var data = this.tree.SelectedNode.Tag as AvailableCamera;

			// Discovery runs only on a non-camera node.
			if (data.IsCamera)
			{
				System.Windows.Forms.MessageBox.Show("Discover only works on NVRs, not cameras.", "Wrong Tree Node Selected", System.Windows.Forms.MessageBoxButtons.OK);
				return;
			}

			// The five required properties are checked in order, stopping at the first missing
			// one, so at most one message appears.
			string driver = GetProperty(data, "Driver");

			if (driver == null)
				return;

			string address = GetProperty(data, "Address");

			if (address == null)
				return;

			string port = GetProperty(data, "Port");

			if (port == null)
				return;

			string username = GetProperty(data, "Username");

			if (username == null)
				return;

			string password = GetProperty(data, "Password");

			if (password == null)
				return;

			string authenticationMethod = GetProperty(data, "AuthenticationMethod", false);
			string protocol = GetProperty(data, "Protocol", false);

			switch (driver)
			{
				case "DigitalWatchdog":
					// With no Protocol property, rtsp is used.
					if (protocol == null)
						protocol = "rtsp";

					// Gives .\Drivers\DigitalWatchdog\DigitalWatchdog.Driver.dll, a relative path
					// resolved against the current directory.
					var driverPath = System.IO.Path.Combine(".\\Drivers", driver, driver + ".Driver.dll");

					if (!System.IO.File.Exists(driverPath))
					{
						System.Windows.Forms.MessageBox.Show("Did not find " + driverPath, "Missing DLL", System.Windows.Forms.MessageBoxButtons.OK);
						return;
					}

					var dataPath = System.IO.Path.Combine(".\\Drivers", driver, driver + ".Data.dll");

					if (!System.IO.File.Exists(dataPath))
					{
						System.Windows.Forms.MessageBox.Show("Did not find " + dataPath, "Missing DLL", System.Windows.Forms.MessageBoxButtons.OK);
						return;
					}

					System.Reflection.Assembly driverAssembly;
					System.Reflection.Assembly dataAssembly;

					try
					{
						// Both assemblies load before any reflection; a failure of either is shown
						// with its exception message.
						driverAssembly = System.Reflection.Assembly.LoadFrom(driverPath);
						dataAssembly = System.Reflection.Assembly.LoadFrom(dataPath);
					}
					catch (Exception ex)
					{
						System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK);
						return;
					}

					// For "DigitalWatchdog" this gives
					// "CaldaVan.DigitalWatchdog.Data.ISDigitalWatchdogRTU".
					string typeName = "CaldaVan." + driver + ".Data.IS" + driver + "RTU";

					var dataType = dataAssembly.GetType(typeName);
					// The settings object is created by reflection and filled property by property
					// by name.
					var instance = System.Activator.CreateInstance(dataType);

					var propertyInfo = dataType.GetProperty("IPAddress");
					propertyInfo.SetValue(instance, address);

					propertyInfo = dataType.GetProperty("Port");

					ushort parsedPort;

					// Port must fit in 0 to 65535: "8080" is accepted, while "70000" or "abc"
					// stops discovery.
					if (ushort.TryParse(port, out parsedPort))
						propertyInfo.SetValue(instance, parsedPort);
					else {
						System.Windows.Forms.MessageBox.Show("Invalid Port value: " + port, "Error", System.Windows.Forms.MessageBoxButtons.OK);
						return;
					}

					propertyInfo = dataType.GetProperty("Username");
					propertyInfo.SetValue(instance, username);

					propertyInfo = dataType.GetProperty("Password");
					propertyInfo.SetValue(instance, password);

					propertyInfo = dataType.GetProperty("Protocol");
					var protocolType = propertyInfo.PropertyType;
					Enum enumValue;

					try
					{
						// Protocol's type is an enum, and Enum.Parse without an ignore-case flag
						// needs the member name's exact case, so "rtsp" must match a member as
						// written.
						enumValue = (Enum) Enum.Parse(protocolType, protocol);
					}
					catch (Exception ex)
					{
						System.Windows.Forms.MessageBox.Show("Invalid Protocol value: " + protocol + ". " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK);
						return;
					}

					propertyInfo.SetValue(instance, enumValue);

					// The driver type is found in the assembly loaded above. Each camera it reports
					// goes under the NVR node, named by its "Name" entry, with every entry as a
					// property.
					var nvrNode = this.tree.SelectedNode;
					var nvrDriver = CaldaVan.VideoCommon.ISCameraBase.CreateDriver(driver, this.MainForm.videoView.Logger);

					// The handler is attached before AutoDetect is called, so a completion raised
					// during that call is not missed.
					nvrDriver.AutoDetectionComplete += (s, args) =>
					{
						foreach (var detected in nvrDriver.AutoDetectedCameras)
						{
							var camera = data.AddAvailableCamera(detected["Name"], true);

							foreach (var entry in detected)
								camera.PropertyDictionary[entry.Key] = entry.Value;

							nvrNode.Nodes.Add(this.CreateTreeNode(camera));
						}

						// Expanded so the newly added cameras are visible.
						nvrNode.Expand();
					};

					nvrDriver.AutoDetect(instance);
					break;

				default:
					// Any driver other than DigitalWatchdog only gets this message.
					System.Windows.Forms.MessageBox.Show("Discover is not yet implemented for " + driver, "Wrong Driver Type", System.Windows.Forms.MessageBoxButtons.OK);
					break;
			}
		}
	}
}
