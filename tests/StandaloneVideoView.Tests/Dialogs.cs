using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace StandaloneVideoView.Tests
{
	/// <summary>
	/// Answers the modal dialogs the code opens (message boxes, file dialogs, its own dialogs) in
	/// turn, from a WinForms timer that ticks inside the dialog's own message loop, and records each
	/// one as "caption: text". A dialog with no answer left is cancelled, so a test fails rather
	/// than hangs.
	/// </summary>
	sealed class Dialogs : IDisposable
	{
		public readonly List<string> Shown = new List<string>();
		private readonly Queue<Action<Form>> answers;
		private readonly HashSet<Form> answered = new HashSet<Form>();
		private readonly Timer timer = new Timer { Interval = 50 };

		public Dialogs(params Action<Form>[] answers)
		{
			this.answers = new Queue<Action<Form>>(answers);
			timer.Tick += OnTick;
			timer.Start();
		}

		public static Action<Form> Answer(DialogResult result)
		{
			return form => form.DialogResult = result;
		}

		/// <summary>
		/// Types a file name into an open or save dialog and presses its Open or Save button.
		/// </summary>
		public static Action<Form> File(string fileName)
		{
			return form =>
			{
				var dialog = Field(form, "owner");
				((ComboBox) Field(dialog, "fileNameComboBox")).Text = fileName;
				((Button) Field(dialog, "openSaveButton")).PerformClick();
			};
		}

		private static object Field(object owner, string name)
		{
			var type = owner.GetType();
			while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
				type = type.BaseType;
			return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		private void OnTick(object sender, EventArgs e)
		{
			var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
			if (form == null)
				return;

			answered.Add(form);
			var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			Shown.Add(form.Text + ": " + (text != null ? text.GetValue(form) : string.Empty));
			(answers.Count > 0 ? answers.Dequeue() : Answer(DialogResult.Cancel))(form);
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
