using System;

namespace CaldaVan.UIFramework
{
	#region UIControlType

	/// <summary>
	/// Byte-backed, so at most 256 members; None is zero, the default for an unset field.
	/// </summary>
	public enum UIControlType : byte
	{
		None,
		Label,
		EditType,
		EditText,
		MultiLineText,
		EditNumber,
		ComboBox,
		DropBox,
		DropList,
		CheckBox,
		TriStateCheckBox,
		ColorEditor,
		BrowseForFile,
		BrowseForFolder,
		Slider,
		ActionGrid,
		ComboActionGrid,
		Expression,
		Time,
		Date,
		DateTime,
		EditList,
		EditSimpleList,
		IPv4Address,
		IPv6Address,
		Button,
		FontEditor,
		CheckList,
		CheckTree,
		SideBySide,
		Custom,
		StatefulData
	}
	#endregion
}
