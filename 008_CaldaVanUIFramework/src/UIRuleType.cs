namespace CaldaVan.UIFramework
{
	#region UIRuleType

	/// <summary>
	/// Byte-backed; values follow declaration order, so add new rules only at the end.
	/// </summary>
	public enum UIRuleType : byte
	{
		Disabled,
		InvalidChars,
		MinValue,
		MaxValue,
		ComboValue,
		ComboTypeChildren,
		ComboTypeChildrenByIndex,
		DropType,
		GridType,
		ComboGridName,
		DataType,
		KeyField,
		ColumnIndex,
		ColumnWidth,
		Special,
		OnChange,
		OnSelectionChange,
		InitialControl,
		License,
		Sort
	}
	#endregion
}
