namespace StandaloneVideoView
{
	partial class AvailableCamerasForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tree = new System.Windows.Forms.TreeView();
			this.settingsGroupBox = new System.Windows.Forms.GroupBox();
			this.propertiesLabel = new System.Windows.Forms.Label();
			this.propertiesGrid = new System.Windows.Forms.DataGridView();
			this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.playbackEnabled = new System.Windows.Forms.CheckBox();
			this.ptzEnabled = new System.Windows.Forms.CheckBox();
			this.isCamera = new System.Windows.Forms.CheckBox();
			this.name = new System.Windows.Forms.TextBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.addDataButton = new System.Windows.Forms.Button();
			this.editDataButton = new System.Windows.Forms.Button();
			this.deleteDataButton = new System.Windows.Forms.Button();
			this.loadButton = new System.Windows.Forms.Button();
			this.saveButton = new System.Windows.Forms.Button();
			this.newButton = new System.Windows.Forms.Button();
			this.discoverButton = new System.Windows.Forms.Button();
			this.settingsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.propertiesGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// tree
			// 
			this.tree.Location = new System.Drawing.Point(12, 12);
			this.tree.Name = "tree";
			this.tree.Size = new System.Drawing.Size(303, 498);
			this.tree.TabIndex = 0;
			this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);
			// 
			// settingsGroupBox
			// 
			this.settingsGroupBox.Controls.Add(this.propertiesLabel);
			this.settingsGroupBox.Controls.Add(this.propertiesGrid);
			this.settingsGroupBox.Controls.Add(this.playbackEnabled);
			this.settingsGroupBox.Controls.Add(this.ptzEnabled);
			this.settingsGroupBox.Controls.Add(this.isCamera);
			this.settingsGroupBox.Controls.Add(this.name);
			this.settingsGroupBox.Controls.Add(this.nameLabel);
			this.settingsGroupBox.Location = new System.Drawing.Point(321, 12);
			this.settingsGroupBox.Name = "settingsGroupBox";
			this.settingsGroupBox.Size = new System.Drawing.Size(327, 447);
			this.settingsGroupBox.TabIndex = 1;
			this.settingsGroupBox.TabStop = false;
			this.settingsGroupBox.Text = "Settings";
			// 
			// propertiesLabel
			// 
			this.propertiesLabel.AutoSize = true;
			this.propertiesLabel.Location = new System.Drawing.Point(7, 137);
			this.propertiesLabel.Name = "propertiesLabel";
			this.propertiesLabel.Size = new System.Drawing.Size(57, 13);
			this.propertiesLabel.TabIndex = 6;
			this.propertiesLabel.Text = "Properties:";
			// 
			// propertiesGrid
			// 
			this.propertiesGrid.AllowUserToResizeRows = false;
			this.propertiesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.propertiesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.NameColumn,
			this.ValueColumn});
			this.propertiesGrid.Location = new System.Drawing.Point(6, 163);
			this.propertiesGrid.Name = "propertiesGrid";
			this.propertiesGrid.RowHeadersVisible = false;
			this.propertiesGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.propertiesGrid.Size = new System.Drawing.Size(315, 276);
			this.propertiesGrid.TabIndex = 5;
			// 
			// NameColumn
			// 
			this.NameColumn.DataPropertyName = "Name";
			this.NameColumn.HeaderText = "Name";
			this.NameColumn.Name = "NameColumn";
			this.NameColumn.Width = 145;
			// 
			// ValueColumn
			// 
			this.ValueColumn.DataPropertyName = "Value";
			this.ValueColumn.HeaderText = "Value";
			this.ValueColumn.Name = "ValueColumn";
			this.ValueColumn.Width = 145;
			// 
			// playbackEnabled
			// 
			this.playbackEnabled.AutoSize = true;
			this.playbackEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.playbackEnabled.Location = new System.Drawing.Point(47, 101);
			this.playbackEnabled.Name = "playbackEnabled";
			this.playbackEnabled.Size = new System.Drawing.Size(115, 17);
			this.playbackEnabled.TabIndex = 4;
			this.playbackEnabled.Text = "Playback Enabled:";
			this.playbackEnabled.UseVisualStyleBackColor = true;
			// 
			// ptzEnabled
			// 
			this.ptzEnabled.AutoSize = true;
			this.ptzEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.ptzEnabled.Location = new System.Drawing.Point(70, 78);
			this.ptzEnabled.Name = "ptzEnabled";
			this.ptzEnabled.Size = new System.Drawing.Size(92, 17);
			this.ptzEnabled.TabIndex = 3;
			this.ptzEnabled.Text = "PTZ Enabled:";
			this.ptzEnabled.UseVisualStyleBackColor = true;
			// 
			// isCamera
			// 
			this.isCamera.AutoSize = true;
			this.isCamera.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.isCamera.Location = new System.Drawing.Point(6, 55);
			this.isCamera.Name = "isCamera";
			this.isCamera.Size = new System.Drawing.Size(76, 17);
			this.isCamera.TabIndex = 2;
			this.isCamera.Text = "Is Camera:";
			this.isCamera.UseVisualStyleBackColor = true;
			this.isCamera.CheckedChanged += new System.EventHandler(this.OnIsCameraChanged);
			// 
			// name
			// 
			this.name.Location = new System.Drawing.Point(67, 26);
			this.name.Name = "name";
			this.name.Size = new System.Drawing.Size(244, 20);
			this.name.TabIndex = 1;
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(25, 29);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(38, 13);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Name:";
			// 
			// addDataButton
			// 
			this.addDataButton.Location = new System.Drawing.Point(362, 465);
			this.addDataButton.Name = "addDataButton";
			this.addDataButton.Size = new System.Drawing.Size(75, 23);
			this.addDataButton.TabIndex = 2;
			this.addDataButton.Text = "Add";
			this.addDataButton.UseVisualStyleBackColor = true;
			this.addDataButton.Click += new System.EventHandler(this.OnAddData);
			// 
			// editDataButton
			// 
			this.editDataButton.Location = new System.Drawing.Point(444, 465);
			this.editDataButton.Name = "editDataButton";
			this.editDataButton.Size = new System.Drawing.Size(75, 23);
			this.editDataButton.TabIndex = 0;
			this.editDataButton.Text = "Edit";
			this.editDataButton.UseVisualStyleBackColor = true;
			this.editDataButton.Click += new System.EventHandler(this.OnEditData);
			// 
			// deleteDataButton
			// 
			this.deleteDataButton.Location = new System.Drawing.Point(526, 465);
			this.deleteDataButton.Name = "deleteDataButton";
			this.deleteDataButton.Size = new System.Drawing.Size(75, 23);
			this.deleteDataButton.TabIndex = 3;
			this.deleteDataButton.Text = "Delete";
			this.deleteDataButton.UseVisualStyleBackColor = true;
			this.deleteDataButton.Click += new System.EventHandler(this.OnDeleteData);
			// 
			// loadButton
			// 
			this.loadButton.Location = new System.Drawing.Point(444, 513);
			this.loadButton.Name = "loadButton";
			this.loadButton.Size = new System.Drawing.Size(75, 23);
			this.loadButton.TabIndex = 4;
			this.loadButton.Text = "Load";
			this.loadButton.UseVisualStyleBackColor = true;
			this.loadButton.Click += new System.EventHandler(this.OnLoad);
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(526, 513);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(75, 23);
			this.saveButton.TabIndex = 5;
			this.saveButton.Text = "Save";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new System.EventHandler(this.OnSave);
			// 
			// newButton
			// 
			this.newButton.Location = new System.Drawing.Point(362, 512);
			this.newButton.Name = "newButton";
			this.newButton.Size = new System.Drawing.Size(75, 23);
			this.newButton.TabIndex = 6;
			this.newButton.Text = "New";
			this.newButton.UseVisualStyleBackColor = true;
			this.newButton.Click += new System.EventHandler(this.OnNew);
			// 
			// discoverButton
			// 
			this.discoverButton.Location = new System.Drawing.Point(126, 513);
			this.discoverButton.Name = "discoverButton";
			this.discoverButton.Size = new System.Drawing.Size(75, 23);
			this.discoverButton.TabIndex = 7;
			this.discoverButton.Text = "Discover";
			this.discoverButton.UseVisualStyleBackColor = true;
			this.discoverButton.Click += new System.EventHandler(this.OnDiscover);
			// 
			// AvailableCamerasForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(660, 548);
			this.Controls.Add(this.discoverButton);
			this.Controls.Add(this.newButton);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.loadButton);
			this.Controls.Add(this.deleteDataButton);
			this.Controls.Add(this.editDataButton);
			this.Controls.Add(this.addDataButton);
			this.Controls.Add(this.settingsGroupBox);
			this.Controls.Add(this.tree);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AvailableCamerasForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Available Cameras";
			this.settingsGroupBox.ResumeLayout(false);
			this.settingsGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.propertiesGrid)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.TreeView tree;
		private System.Windows.Forms.GroupBox settingsGroupBox;
		private System.Windows.Forms.TextBox name;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.CheckBox playbackEnabled;
		private System.Windows.Forms.CheckBox ptzEnabled;
		private System.Windows.Forms.CheckBox isCamera;
		private System.Windows.Forms.Button addDataButton;
		private System.Windows.Forms.Button editDataButton;
		private System.Windows.Forms.Button deleteDataButton;
		private System.Windows.Forms.Label propertiesLabel;
		private System.Windows.Forms.DataGridView propertiesGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn ValueColumn;
		private System.Windows.Forms.Button loadButton;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Button newButton;
		private System.Windows.Forms.Button discoverButton;
	}
}
