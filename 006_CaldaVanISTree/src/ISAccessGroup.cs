/*
 * Defines an access group as a list of rows that pair a reader or APB zone with a time zone, and
 * gives the editor the choices for those rows. GetTreeItems walks the system layout and the door
 * tree to offer targets, using HasValidReaders to prune empty branches. GetGridComboValues offers
 * time zones based on the target chosen in the row. After loading, UpgradeNecessaryCheck drops
 * incomplete rows; before saving, Validate checks each time zone; AccessEntryReaders reports the
 * distinct targets in use.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
	#region Access Group Classes
	[Layout(LayoutType.OneColumnScrolledLabelAlignedLeft, false)]
	public class AccessData
	{
		/// <summary>
		/// The two DataType rules allow either a reader or an APB zone here, so code reading Reader
		/// must not assume it is an ISReader.
		/// </summary>
		[ControlType(UIControlType.TreeCombo, Label = "Reader", LabelID = "ACCESSGROUPREADER")]
		[RuleType(UIRuleType.DataType, DataType = typeof(ISReader))]
		[RuleType(UIRuleType.DataType, DataType = typeof(ISAPBZone))]
		[RuleType(UIRuleType.Required, IntValue = 0)]	// Required
		public ISObject Reader { get; set; }

		[ControlType(UIControlType.Combo, Label = "Time Zone", LabelID = "ACCESSGROUPTIMEZONE")]
		[RuleType(UIRuleType.Range, IntValue = 150)]
		[RuleType(UIRuleType.Required, IntValue = 1)]
		public ISObject TimeZone { get; set; }

		public AccessData()
		{
			Reader = null;
			TimeZone = null;
		}
	}

	[Layout(LayoutType.StandardScrolled, false)]
	public class ISAccessGroup : ISObject
	{
		[ControlType(UIControlType.List, Label = "Access Data:", LabelID = "ACCESSGROUPDATA")]
		[RuleType(UIRuleType.ColumnDataType, DataType = typeof(AccessData))] // List column type identifier
		[RuleType(UIRuleType.ListCommand, StringValue = "CanAdd")]
		[RuleType(UIRuleType.ListCommand, StringValue = "CanDelete")]
		public List<AccessData> AccessData { get; set; }

		public override bool IsAccessEntry
		{
			get
			{
				return true;
			}
		}

		public ISAccessGroup()
		{
			Name = "New Access Group";
			AccessData = new List<AccessData>();
		}

		/// <summary>
		/// Searches depth-first for any visible descendant that can appear in the reader picker.
		/// Panels that keep their own access entries are excluded outright, along with everything
		/// below them.
		/// </summary>
		public bool HasValidReaders(ISObject node)
		{
			if (node is ISAccessPanelRTU && (node as ISAccessPanelRTU).AccessEntryParent != null)
				return false;

			// A branch counts when a visible child has such descendants, is a reader with access
			// entries, or reports CanAddToAccessGroup. Hidden children and their subtrees are
			// skipped.
			foreach (ISObject child in node)
				if (!Project.IsTreeNodeHidden(child))
				{
					// if the child has any valid children, return true
					if (HasValidReaders(child))
						return true;

					// if the child is a reader with an access entry, return true
					if (child is ISReader && (child as ISReader).HasAccessEntries)
						return true;

					// if the child is an AP address, return true
					if (child.CanAddToAccessGroup)
						return true;
				}

			return false;
		}

		#region Common Overrides
		public override List<TreeItem> GetTreeItems(PropertyInfo property, UIStringTable stringTable)
		{
			List<TreeItem> treeItems = null;

			switch (property.Name)
			{
				#region Reader
				// Builds a fixed four-level tree of site, area, section and readers, adding a
				// level only when HasValidReaders finds something below it. The third TreeItem
				// argument is true only for reader and zone leaves.
				case "Reader":
					treeItems = new List<TreeItem>();
					// step 1: build the list of readers
					foreach (ISObject site in Project.Root_SystemLayout)
						if (HasValidReaders(site))
						{
							TreeItem siteItem = new TreeItem(site.Name, site, false, null);
							treeItems.Add(siteItem);
							foreach (ISObject area in site)
								if (HasValidReaders(area))
								{
									TreeItem areaItem = new TreeItem(area.Name, area, false, null);
									siteItem.Children.Add(areaItem);
									foreach (ISObject section in area)
										if (HasValidReaders(section))
										{
											TreeItem sectionItem = new TreeItem(section.Name, section, false, null);
											areaItem.Children.Add(sectionItem);
											foreach (ISObject rtu in section)
											{
												// Panels with their own access-entry placeholder
												// contribute no readers, matching the exclusion in
												// HasValidReaders.
												if (rtu is ISAccessPanelRTU && (rtu as ISAccessPanelRTU).AccessEntryParent != null)
													continue;
												foreach (ISObject reader in rtu)
													if ((reader is ISReader || reader.CanAddToAccessGroup) && !Project.IsTreeNodeHidden(reader))
													{
														TreeItem readerItem = new TreeItem(reader.Name, reader, true, null);
														sectionItem.Children.Add(readerItem);
													}
											}
										}
								}
						}

					// step 2: build the list of APBZones
					List<ISAPBZone> zones = new List<ISAPBZone>();
					// Collects only zones that a host-controlled APB door uses as its entry or
					// exit destination, each once.
					foreach (ISObject door in Project.Root_Doors)
						foreach (ISDoorConstruct child in door)
						{
							if (child.DoorType == DoorType.APBDoor && child.HostControlled)
							{
								if (child.EntryDestAPBZone != null && !zones.Contains(child.EntryDestAPBZone))
									zones.Add(child.EntryDestAPBZone);
								if (child.ExitDestAPBZone != null && !zones.Contains(child.ExitDestAPBZone))
									zones.Add(child.ExitDestAPBZone);
							}
						}

					// The zones root and its groups are added only when at least one zone
					// qualifies; a group with no qualifying zones still appears, empty.
					if (zones.Count > 0)
					{
						TreeItem zonesItem = new TreeItem(Project.Root_APBZones.Name, Project.Root_APBZones, false, null);
						treeItems.Add(zonesItem);
						foreach (ISObject groups in Project.Root_APBZones)
						{
							TreeItem groupsItem = new TreeItem(groups.Name, groups, false, null);
							zonesItem.Children.Add(groupsItem);
							foreach (ISAPBZone zone in groups)
								if (zones.Contains(zone))
									groupsItem.Children.Add(new TreeItem(zone.Name, zone, true, null));
						}
					}
					break;
					#endregion
			}
			return treeItems;
		}

		/// <summary>
		/// The first value in the row decides the list: an APB zone gets every system time period,
		/// and anything else is treated as a reader and gets its panel's time zones.
		/// </summary>
		public override List<ComboItem> GetGridComboValues(UIStringTable stringTable, List<object> values, int columnIndex)
		{
			// If this is being called after an "APB Zone" event, return its Time Periods
			if (values[0] != null && values[0] is ISAPBZone)
			{
				List<ComboItem> combo = new List<ComboItem>();

				foreach (ISObject timePeriodRoot in Project.Root_SystemTimePeriods)
					foreach (ISObject timePeriod in timePeriodRoot)
						combo.Add(new ComboItem(timePeriod.Name, timePeriod));

				// An empty period list is returned as null rather than as an empty list.
				return combo.Count > 0 ? combo : null;
			}

			// From here down, assume we are returning time periods for Readers
			ISObject reader = values[0] as ISObject;
			if (reader == null)
				return null;

			// A reader that is not under an access panel, or whose panel yields no time zone
			// placeholder, gets no choices.
			ISAccessPanelRTU panel = reader.RTUParent as ISAccessPanelRTU;
			if (panel == null || panel.GetTimeZones() == null)
				return null;

			List<ComboItem> comboTZ = new List<ComboItem>();
			ISObject timeZones = panel.GetTimeZones();
			foreach (ISObject child in timeZones)
				comboTZ.Add(new ComboItem(child.Name, child));
			return comboTZ;
		}
		#endregion

		#region Virtual Overrides
		public override List<ISObject> AccessEntryReaders
		{
			get
			{
				// Uses Contains so that a reader listed in several rows appears once, in
				// first-seen order.
				List<ISObject> readers = new List<ISObject>();
				foreach (AccessData data in AccessData)
				{
					// Add the reader to the list if it isn't already in the list
					if (!readers.Contains(data.Reader))
						readers.Add(data.Reader);
				}
				return readers;
			}
		}
		#endregion

		#region Post Serialization Methods
		public override List<ISObject> UpgradeNecessaryCheck()
		{
			base.UpgradeNecessaryCheck();

			// Validate the data to make sure it's all legit
			bool upgradeOccurred = false;
			int index = 0;
			// Advances the index only when the row is kept, because RemoveAt shifts the next row
			// into the current slot.
			while (index < AccessData.Count)
			{
				if (AccessData[index].Reader == null || AccessData[index].TimeZone == null)
				{
					AccessData.RemoveAt(index);
					upgradeOccurred = true;
				}
				else
					index++;
			}
			
			// Returns this group as the one changed object when rows were dropped, otherwise null.
			if (upgradeOccurred)
			{
				List<ISObject> ret = new List<ISObject>();
				ret.Add(this);
				return ret;
			}
			return null;
		}
		#endregion

		#region Save Validation
		public override List<PropertyError> Validate()
		{
			List<PropertyError> errors = base.Validate();
			if (errors == null)
				errors = new List<PropertyError>();

			foreach (AccessData data in AccessData)
			{
				// Make sure the time zone is legitimate
				if (!data.TimeZone.IsTimeZone)
					errors.Add(new PropertyError(string.Format("{0} is not a valid time zone", data.TimeZone.ValueName), GetType().GetProperty("AccessData"), null, null));
			}

			// An empty error list is turned into null, so callers treat null as no errors.
			return errors.Count > 0 ? errors : null;
		}
		#endregion
	}
	#endregion
}
