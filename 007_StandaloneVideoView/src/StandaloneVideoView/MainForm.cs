using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using CaldaVan.CommonUtil;
using CaldaVan.WinForms.VideoView;

namespace StandaloneVideoView
{
	/// <summary>
	/// The main window: the video wall and a menu that opens the camera tree editor.
	/// </summary>
	public class MainForm : Form
	{
		public VideoView videoView;
		private Configuration configuration;

		public MainForm()
		{
			Text = "Standalone Video View";
			ClientSize = new System.Drawing.Size(800, 600);

			videoView = new VideoView(new LoggerBase(Path.Combine(Path.GetTempPath(), "StandaloneVideoView.log")));
			videoView.Dock = DockStyle.Fill;
			videoView.SetAvailableCameraType(typeof(AvailableCamera));
			videoView.SetPresetType(typeof(AvailableCamera));

			var menu = new MenuStrip();
			menu.Items.Add("&Cameras...", null, (sender, e) => new AvailableCamerasForm(this).Show(this));

			Controls.Add(videoView);
			Controls.Add(menu);
			MainMenuStrip = menu;

			Configuration = new Configuration();
		}

		/// <summary>
		/// Setting it also hands its camera tree to the video wall's camera menus.
		/// </summary>
		public Configuration Configuration
		{
			get { return configuration; }
			set
			{
				configuration = value;
				videoView.AvailableCameras = value.AvailableCameras;
			}
		}

		/// <summary>
		/// The configuration loaded last; the next start loads it again.
		/// </summary>
		public string LastConfigFileName
		{
			get { return Properties.Settings.Default.LastConfigFileName; }
			set
			{
				Properties.Settings.Default.LastConfigFileName = value;
				Properties.Settings.Default.Save();
			}
		}

		/// <summary>
		/// Panes get their cameras once the window has its handles, which the drivers need.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (File.Exists(LastConfigFileName))
				LoadConfiguration(LastConfigFileName);
		}

		/// <summary>
		/// Reads a configuration written by SaveConfiguration and restores its layout and each
		/// pane's camera. A file that does not read is refused with a message.
		/// </summary>
		public bool LoadConfiguration(string fileName)
		{
			Configuration loaded;

			try
			{
				using (var stream = File.OpenRead(fileName))
					loaded = (Configuration) new DataContractJsonSerializer(typeof(Configuration)).ReadObject(stream);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not load " + fileName + ": " + ex.Message, "Load Configuration", MessageBoxButtons.OK);
				return false;
			}

			Configuration = loaded;
			videoView.SetLayout(loaded.VideoLayout);

			for (int i = 0; i < videoView.Controls.Count; i++)
			{
				var control = (VideoControl) videoView.Controls[i];
				var camera = (i < loaded.CameraNames.Count) ? FindCamera(loaded.AvailableCameras, loaded.CameraNames[i]) : null;
				control.CameraInfo = camera ?? control.NoCamera;
			}

			return true;
		}

		public void SaveConfiguration()
		{
			using (var stream = File.Create(Configuration.Name))
				new DataContractJsonSerializer(typeof(Configuration)).WriteObject(stream, Configuration);
		}

		private static AvailableCamera FindCamera(IEnumerable<object> cameras, string name)
		{
			foreach (AvailableCamera camera in cameras)
			{
				if (camera.IsCamera && camera.Name == name)
					return camera;

				var child = FindCamera(camera.Children, name);
				if (child != null)
					return child;
			}

			return null;
		}
	}
}
