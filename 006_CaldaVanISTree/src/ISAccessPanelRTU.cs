using System;
using System.Collections.Generic;
using System.Reflection;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
	/// <summary>
	/// Base class for access panel RTUs
	/// </summary>
	[Layout(LayoutType.OneColumnScrolledLabelAlignedLeft, false)]
	public class ISAccessPanelRTU : ISRTU
	{
		[ControlType(UIControlType.Check, Label = "Auto-download Valid Cards:", LabelID = "AUTODOWNLOADVALIDCARDS")]
		public bool AutoDownloadValidCards { get; set; }

		public ISAccessPanelRTU()
			: this("New Access Panel")
		{
		}
		
		public ISAccessPanelRTU(string name)
			: base()
		{
			SpecialRTUType = SpecialRTUType.None;
			Name = name;
			AutoDownloadValidCards = true;
		}

		/// <summary>
		/// Base panels refuse every download type; subclasses decide.
		/// </summary>
		public override bool CanDownload(DownloadType type)
		{
			return false;
		}

		#region Read-Only Overrides
		/// <summary>
		/// Property that allows access panels to override the 'No Access Read Alarm' value
		/// </summary>
		public virtual bool AllowInvalidCardReadAlarmDisable { get { return false; } }

		/// <summary>
		/// Property to define the type of time zone to use with this panel
		/// </summary>
		public virtual Type TimeZoneType { get { return null; } }

		/// <summary>
		/// Property to our RTU's time zone placeholder
		/// </summary>
		public virtual ISPlaceholder RTUTimeZones { get { return null; } }

		/// <summary>
		/// Property to determine if this panel has a special way of using time zones depending on its type.
		/// If true, panels will be able to share time zones.
		/// If false, panels will always use the RTUTimeZones.
		/// </summary>
		public virtual bool SpecialRTUTimeZones { get { return false; } }
		
		/// <summary>
		/// Property that designates the placeholder for access entries on this panel, if available
		/// </summary>
		public virtual ISPlaceholder AccessEntryParent { get { return null; } }

		/// <summary>
		/// The name to use for virtualization
		/// </summary>
		public virtual string GenericPanelName { get { return "undefined"; } }
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Returns the time zones to use in access entries for this RTU
		/// </summary>
		/// <returns></returns>
		public ISObject GetTimeZones()
		{
			// With global time zones on, the root placeholder matching TimeZoneType is used
			// instead of the panel's own list.
			if (Project.Root_Setup.GlobalTimeZones)
				return Project.FindPlaceholderOfType(Project.Root_TimeZones, PlaceholderType.Root, TimeZoneType);
			return RTUTimeZones;
		}

		/// <summary>
		/// Replaces any global TZs on the panel with their RTU TZ equivalents
		/// </summary>
		/// <param name="globalTZRoot">The global TZ root placeholder</param>
		/// <returns>A list of modified objects to be refreshed by the TreeView</returns>
		public virtual List<ISObject> SwitchToPanelTZ(ISObject globalTZRoot)
		{
			return new List<ISObject>();
		}

		/// <summary>
		/// Replaces any panel TZs on the RTU with their available global equivalents
		/// </summary>
		/// <param name="replacementTZDict">The dictionary of replacement objects to use</param>
		/// <returns>A list of modified objects to be refreshed by the TreeView</returns>
		public virtual List<ISObject> SwitchToGlobalTZ(Dictionary<ISObject, ISObject> replacementTZDict)
		{
			return new List<ISObject>();
		}

		/// <summary>
		/// Returns the panel TZ equivalent of a given global TZ
		/// </summary>
		/// <param name="globalTZ"></param>
		/// <returns></returns>
		public ISObject GetReplacementPanelTZ(ISObject globalTZ)
		{
			// Maps by position: a global zone at index N becomes the panel zone at index N, so
			// both lists must share ordering and RTUTimeZones must be non-null.
			return globalTZ != null ? RTUTimeZones[(int)globalTZ.Index] : null;
		}
		#endregion

		#region ISObject Actions
		/// <summary>
		/// Returns true or false, depending on if the specified action type is valid for this object
		/// </summary>
		/// <param name="actionType">The action type in question</param>
		/// <returns>True if valid, false otherwise</returns>
		public override bool IsValidAction(ActionType actionType)
		{
			// Base actions are checked first; panel actions are then added on top.
			if (BaseIsValidAction(actionType))
				return true;

			switch (actionType)
			{
				case ActionType.VirtualizePanel:
				case ActionType.UnvirtualizePanel:
				case ActionType.DownloadCards:
				case ActionType.DownloadSettings:
					return true;
			}

			return false;
		}
		#endregion

		#region ISServer Integration
		/// <summary>
		/// Returns an index into the RTU actions array to be called for custom reader statuses or 
		/// -1, if no custom actions should take place
		/// </summary>
		/// <param name="readStatus">The status field from the reader position word</param>
		/// <returns>The index, or -1</returns>
		public virtual int GetCustomReaderActionIndex(ushort readStatus)
		{
			return -1;
		}

		/// <summary>
		/// Allows RTU to replace the lock point specified when makeing lock pulse requests.
		/// </summary>
		/// <param name="door">The door requesting the lock</param>
		/// <param name="pulse">Whether to pulse or not</param>
		/// <param name="replacement">The replacement ISIOPoint object</param>
		/// <param name="momentaryUnlock">Whether a pulse is a momentary unlock</param>
		/// <param name="holdTime">The time (in milliseconds) to hold the lock open</param>
		/// <returns>True, if replaced</returns>
		public virtual bool ReplaceLockPoint(ISDoorConstruct door, bool pulse, out ISIOPoint replacement, ref bool momentaryUnlock, ref uint holdTime)
		{
			replacement = null;
			return false;
		}
		#endregion

		#region ISServer Validation Routines
		/// <summary>
		/// True if this RTU should post process card reads, false otherwise
		/// </summary>
		public virtual bool CanPostProcessCardRead { get { return false; } }

		/// <summary>
		/// Virtual method for custom validation routines
		/// </summary>
		/// <param name="cardRead">The CardReadMessage object that needs to be processed further</param>
		/// <param name="cardData">The card's data, passed if needed</param>
		/// <param name="accessEntryIDs">The currently assigned access entries on the card</param>
		/// <param name="messages">Any additional messages generated by the post processing</param>
		/// <returns>The new card read type</returns>
		public virtual CardReadType PostProcessCardRead(CardReadMessage cardRead, DBLoadResponseMessage cardData, List<uint> accessEntryIDs, List<MessageBase> messages = null)
		{
			// by default, no processing, return the same read type
			return cardRead.ReadType;
		}

		/// <summary>
		/// Returns true if this RTU validates in its protocol, false if should be handled in the host
		/// </summary>
		public virtual bool HostValidate { get { return false; } }

		/// <summary>
		/// Performs host card validation
		/// </summary>
		/// <param name="cardRead">The actual read event</param>
		/// <param name="cardData">The card data loaded from the database</param>
		/// <param name="accessEntryIDs">The list of access entry object IDs</param>
		/// <returns></returns>
		public virtual CardReadType ValidateRead(CardReadMessage cardRead, DBLoadResponseMessage cardData, List<uint> accessEntryIDs)
		{
			// Check activate date
			if ((DateTime)cardData.GetValue("activate_date", FieldType.DateTime, 0) > DateTime.Now)
				return CardReadType.CardInactive;

			// A deactivate date equal to now already counts as expired.
			if ((DateTime)cardData.GetValue("deactivate_date", FieldType.DateTime, 0) <= DateTime.Now)
				return CardReadType.CardExpired;

			CardReadType result = CardReadType.InvalidReader;
			ISReader reader = Project.FindNode<ISReader>(cardRead.ReaderID);
			if (reader != null)
				foreach (uint id in accessEntryIDs)
				{
					ISAccessGroup accessGroup = Project.FindNode<ISAccessGroup>(id);
					if (accessGroup != null)
						foreach (AccessData data in accessGroup.AccessData)
							if (data.Reader == reader)
							{
								bool valid = false;
								if (data.TimeZone != null)
								{
									// Time zone types are read by reflection; a type lacking
									// IsActive makes the row invalid instead of throwing.
									PropertyInfo prop = data.TimeZone.GetType().GetProperty("IsActive");
									valid = prop != null ? (bool)prop.GetValue(data.TimeZone, null) : false;
								}

								// A row outside its time zone lets a later row for the same reader still grant access.
								if (valid)
									return CardReadType.ValidRead;
								result = CardReadType.TimezoneViolationReader;
							}
				}

			// InvalidReader when the reader is not found or no group lists it.
			return result;
		}

		/// <summary>
		/// Sets the iStar's logical occupancy of the card
		/// </summary>
		/// <param name="time">The time of the badge in</param>
		/// <param name="cardData">The actual card data</param>
		/// <param name="reader">The reader being badged on</param>
		/// <returns></returns>
		public virtual List<MessageBase> SetPanelLogicalPresence(DateTime time, DBLoadResponseMessage cardData, ISReader reader)
		{
			List<MessageBase> messages = new List<MessageBase>();
			// Values are unboxed to the card table's column types (Int64, Int64, Byte) before narrowing.
			messages.Add(new CardStatusMessage(time, (ulong)(long)cardData.GetValue("card_number", FieldType.Int64, 0),
				(ulong)(long)cardData.GetValue("site_code", FieldType.Int64, 0),
				(byte)cardData.GetValue("card_format", FieldType.Byte, 0), reader.ID, null));
			return messages;
		}

		/// <summary>
		/// Checks to see if any of a panel's operational limits are exceeded
		/// Can only happen when global timezones are enabled
		/// </summary>
		/// <param name="accessEntries">The list of access entries to assign</param>
		/// <returns></returns>
		public virtual bool ExceedsOperationalLimits(List<uint> accessEntries)
		{
			return false;
		}
		#endregion
	}
}
