using System;
using System.IO;
using CaldaVan.UIFramework;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// Carries callbacks and result flags between an editor button handler and its host window,
	/// which reads the flags afterwards to decide whether to refresh, close or run a progress bar.
	/// </summary>
	public class ButtonData
	{
		public ErrorDelegate Error { get; set; }
		public delegate void ErrorDelegate(string message);
		public YesNoDelegate YesNo { get; set; }
		public delegate bool YesNoDelegate(string question, string caption);
		public PropertyPageDelegate PropertyPage { get; set; }
		public delegate bool PropertyPageDelegate(object propertyObject);
		public SaveFileDelegate SaveFile { get; set; }
		public delegate bool SaveFileDelegate(MemoryStream data, string filter);
		public AddNodeDelegate AddNode { get; set; }
		public delegate void AddNodeDelegate(ISObject parent, ISObject child);
		public PlayVoiceDelegate PlayVoice { get; set; }
		public delegate void PlayVoiceDelegate(int volume, int rate, string voice, string testPhrase);
		public GeneralCommandDelegate GeneralCommand { get; set; }
		public delegate void GeneralCommandDelegate(ButtonGeneralCommandType command, object data);

		/// <summary>
		/// A unique session ID generated at the start of an editing session
		/// </summary>
		public Guid SessionID { get; set; }

		/// <summary>
		/// If true, the editor has unsaved changes
		/// </summary>
		public bool UnsavedChanges { get; set; }

		/// <summary>
		/// If true, the window should refresh its data, presumably from an updated ISObject
		/// </summary>
		public bool RefreshData { get; set; }

		/// <summary>
		/// If true, close the file. Used when the data in a file is changing and we need to reload it.
		/// </summary>
		public bool CloseDialog { get; set; }

		/// <summary>
		/// Does the update mean data is being read with a progress bar?
		/// </summary>
		public bool HasProgressBar { get; set; }

		/// <summary>
		/// Anything that the progress bar needs to feed into the editor
		/// </summary>
		public object ProgressData { get; set; }

		/// <summary>
		/// The name of the method that the progress bar should call initially to get things rolling
		/// </summary>
		public string ProgressStartMethodName { get; set; }

		/// <summary>
		/// The localizable title to use for the progress bar
		/// </summary>
		public string ProgressBarTitle { get; set; }

		/// <summary>
		/// The method that the progress bar should call on progress events
		/// </summary>
		public string ProgressEventHandlerName { get; set; }

		/// <summary>
		/// Every delegate starts null and the session ID starts as Guid.Empty, so callers must set
		/// what they use before invoking; ProgressStartMethodName and PlayVoice are left at their
		/// defaults.
		/// </summary>
		public ButtonData()
			: base()
		{
			Error = null;
			YesNo = null;
			PropertyPage = null;
			SaveFile = null;
			AddNode = null;
			GeneralCommand = null;
			SessionID = Guid.Empty;
			UnsavedChanges = false;
			RefreshData = false;
			CloseDialog = false;
			HasProgressBar = false;
			ProgressData = null;
			ProgressBarTitle = string.Empty;
			ProgressEventHandlerName = string.Empty;
		}
	}
}
