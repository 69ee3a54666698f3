/*
 * Models a named holiday from a start date to an end date; both dates default to today. Validation
 * requires that End is not before Start. A change check asks for a download when either date
 * differs from the compared copy.
 */
using System;
using System.Collections.Generic;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
   [Layout(LayoutType.XML)]
	public class ISHoliday : ISObject
	{
		[ControlType(UIControlType.DatePicker, Label = "Start:", LabelID = "HOLIDAYSTART")]
		[RuleType(UIRuleType.ValidateDuplicates, IntValue = 1)]
		public DateTime Start { get; set; }

		[ControlType(UIControlType.DatePicker, Label = "End:", LabelID = "HOLIDAYEND")]
		[RuleType(UIRuleType.ValidateDuplicates, IntValue = 2)]
		public DateTime End { get; set; }

		public static string DefaultImageKey
		{
			get { return "ISSystemSchedule"; }
		}

		public override string ImageKey
		{
			get { return DefaultImageKey; }
		}
		
		public ISHoliday()
		{
			Name  = "New Holiday";
			// Built from year, month and day only, so the time is midnight and a new holiday's
			// Start equals its End.
			Start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			End   = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		}

      public ISHoliday(string name, DateTime start, DateTime end)
      {
         Name  = name;
         Start = start;
         End   = end;
      }

		public override bool DownloadRequiredCheck(ISObject obj, bool deleted, bool added)
		{
			// A download is needed on add or delete, or when either date differs from obj; obj
			// must be an ISHoliday for the cast to succeed.
			return added || deleted || (Start != ((ISHoliday)obj).Start) || (End != ((ISHoliday)obj).End);
		}

		public override List<PropertyError> Validate()
		{
			List<PropertyError> errors = base.Validate();
			if (errors == null)
				errors = new List<PropertyError>();

			System.Reflection.PropertyInfo prop = this.GetType().GetProperty("End");
			// The error is attached to the End property, so it shows on that field.
			if (End < Start)
				errors.Add(new PropertyError("End date must be >= Start date", prop));

			if (errors.Count > 0)
				return errors;

			// Returns null rather than an empty list when there are no errors.
			return null;
		}

		public override string ToString()
		{
			if (Start == End)
				return String.Format("{0} ({1})", Name, Start.ToShortDateString());
			else 
				return String.Format("{0} ({1} - {2})", Name, Start.ToShortDateString(), End.ToShortDateString());
		}

	}
}
