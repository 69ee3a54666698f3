/*
 * Checks the report and event tools of the tree. A report definition is parsed into datasets and
 * prompts, and period codes expand to whole-day ranges that fill the query as quoted literals.
 * Event formatters pick pager numbers by ancestry and validate their filters, and hover text is
 * built from a point's fields. Each fact builds its own objects, so only the report XML constant
 * is shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CaldaVan.UIFramework;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Holds one dataset whose query uses three parameters, each mapped to a report parameter
        /// by an expression. Only Name draws its valid values from a dataset. The comparison
        /// operators are escaped because the command text sits inside XML.
        /// </summary>
        private const string Report =
@"<Report xmlns='http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition'>
  <Width>6in</Width>
  <DataSets><DataSet Name='Events'><Query><DataSourceName>Main</DataSourceName>
    <CommandText>SELECT * FROM events WHERE time &gt;= @Start AND time &lt;= @End AND name = @Name</CommandText>
    <QueryParameters>
      <QueryParameter Name='@Start'><Value>=Parameters!Start_Date.Value</Value></QueryParameter>
      <QueryParameter Name='@End'><Value>=Parameters!End_Date.Value</Value></QueryParameter>
      <QueryParameter Name='@Name'><Value>=Parameters!Name.Value</Value></QueryParameter>
    </QueryParameters></Query></DataSet></DataSets>
  <ReportParameters>
    <ReportParameter Name='Start_Date'><DataType>DateTime</DataType><Prompt>From</Prompt></ReportParameter>
    <ReportParameter Name='End_Date'><DataType>DateTime</DataType><Prompt>To</Prompt></ReportParameter>
    <ReportParameter Name='Name'><DataType>String</DataType><Prompt>Name</Prompt>
      <ValidValues><DataSetReference><DataSetName>Events</DataSetName></DataSetReference></ValidValues></ReportParameter>
  </ReportParameters>
</Report>";

        [Fact]
        public void ReportParametersFillTheQueryAsQuotedLiteralsWithPeriodDates()
        {
            List<DataSetEntry> dataSets;
            List<ReportSetting> parameters;
            Dictionary<ReportSetting, string> valueSets;
            // The three outputs are filled in one call. valueSets maps each parameter to the
            // dataset that lists its values.
            ISReportSettings.LoadReportParameters(new MemoryStream(Encoding.UTF8.GetBytes(Report)), out dataSets, out parameters, out valueSets);

            Assert.Equal(new[] { "From", "To", "Name" }, parameters.Select(p => p.Prompt));
            // A parameter without a ValidValues dataset maps to an empty string; it is not missing
            // from the dictionary.
            Assert.Equal(new[] { "", "", "Events" }, parameters.Select(p => valueSets[p]));
            Assert.Equal("*", parameters[2].Value);
            // "Today" is a period code. Only the start parameter is set, yet the expected query
            // below fills @End from that code as well.
            parameters[0].Value = "Today";
            parameters[2].Value = "O'Brien";

            string today = DateTime.Today.ToString("MM/dd/yyyy h:mm:ss tt");
            // 86399 seconds after midnight is 23:59:59, so the range covers the whole of today in
            // the format the query builder writes.
            string tonight = DateTime.Today.AddSeconds(86399).ToString("MM/dd/yyyy h:mm:ss tt");
            // Each value is wrapped in single quotes, and an embedded apostrophe is doubled as SQL
            // string literals require.
            Assert.Equal("SELECT * FROM events WHERE time >= '" + today + "' AND time <= '" + tonight + "' AND name = 'O''Brien'",
                dataSets.Single().BuildQueryString(parameters));

            // A parameter referenced twice in one command text must be replaced at each place, not
            // only the first.
            DataSetEntry twice = new DataSetEntry("Names", "SELECT * FROM events WHERE name = @Name OR alias = @Name",
                new List<ComboItem> { new ComboItem("@Name", "=Parameters!Name.Value") });
            Assert.Equal("SELECT * FROM events WHERE name = 'O''Brien' OR alias = 'O''Brien'", twice.BuildQueryString(parameters));
        }

        [Fact]
        public void PeriodCodesGiveWholeDaysOfThePreviousPeriod()
        {
            // Passes an empty second argument, asserts the code is recognised, and parses both
            // strings back into dates.
            Func<string, DateTime[]> period = code =>
            {
                string start, end;
                Assert.True(DataSetEntry.UpdateStartEndDate(code, "", out start, out end));
                return new[] { DateTime.ParseExact(start, "MM/dd/yyyy h:mm:ss tt", null), DateTime.ParseExact(end, "MM/dd/yyyy h:mm:ss tt", null) };
            };
            DateTime today = DateTime.Today;

            DateTime[] week = period("W");
            // A week runs from Sunday 00:00 to Saturday 23:59:59, so the whole days of the span
            // number 6.
            Assert.Equal(new object[] { DayOfWeek.Sunday, DayOfWeek.Saturday, 6 }, new object[] { week[0].DayOfWeek, week[1].DayOfWeek, (week[1] - week[0]).Days });
            Assert.True(week[1] < today && week[1] >= today.AddDays(-7));
            DateTime[] month = period("M");
            // Worked example on the 15th: AddMonths(-1) gives the 15th of last month and
            // AddDays(-14) its 1st. AddDays(-15) on today gives last month's final day, and 86399
            // seconds more its last second.
            Assert.Equal(new[] { today.AddMonths(-1).AddDays(1 - today.Day), today.AddDays(-today.Day).AddSeconds(86399) }, month);
            Assert.Equal(new[] { new DateTime(today.Year - 1, 1, 1), new DateTime(today.Year - 1, 12, 31, 23, 59, 59) }, period("Y"));

            string unchanged, unchangedEnd;
            // A string that is not a period code returns false and comes back unchanged as the
            // start.
            Assert.False(DataSetEntry.UpdateStartEndDate("01/02/2020", "x", out unchanged, out unchangedEnd));
            Assert.Equal("01/02/2020", unchanged);
            Assert.False(DataSetEntry.UpdateStartEndDate("", "x", out unchanged, out unchangedEnd));
        }

        [Fact]
        public void EventFormattersRoutePagersAndRequireFilterFields()
        {
            ISProject project = AccessControlTests.NewProject();
            ISArea area = project.AddChild(project, new ISArea());
            ISIOPoint point = project.AddChild(area, new ISIOPoint());
            ISEventFormatters formatters = project.AddChild(project, new ISEventFormatters());
            formatters.TAPConfig.Add(new TAPConfigData { PagerNumber = "200", Source = area });
            // The point lies inside the area, so it inherits the area's pager entry. The project
            // is outside that area and gets a different number.
            Assert.Equal(new[] { "200", "100" }, new ISObject[] { point, project }.Select(formatters.GetTAPPagerNumber));

            ISEventFormatter formatter = (ISEventFormatter)formatters.CreateChild();
            formatter.ReplacementDictionary.Add(new TextReplacement { Search = "Door", Replacement = "Gate", MatchWholeWord = true });
            // A whole-word replacement on its own passes validation, which reports null rather
            // than an empty list.
            Assert.Null(formatter.Validate());
            formatter.DBFilterList.Add(new DBFilter());
            // An empty database filter yields exactly one error.
            Assert.Single(formatter.Validate());
        }

        [Fact]
        public void HoverTextBuildsHeaderAndBodyFromTheHoveredObject()
        {
            ISIOPoint point = new ISIOPoint { Name = "Gate", State = true, HighQueueLabel = "Open", OperatorInstructions = "Call security" };
            ISHoverText hover = new ISHoverText();
            // With the default styles the header is the object's Name and the body is its operator
            // instructions.
            Assert.Equal(new[] { "Gate", "Call security" }, new[] { hover.GetHeader(point), hover.GetBody(point, null) });

            hover.HeaderStyle = HeaderStyles.Custom;
            hover.CustomHeader = "Entrance";
            hover.BodyStyle = BodyStyles.StateText;
            // StateText picks HighQueueLabel here because State is true. An area gets an empty
            // body.
            Assert.Equal(new[] { "Entrance", "Open", "" }, new[] { hover.GetHeader(point), hover.GetBody(point, null), hover.GetBody(new ISArea(), null) });
            hover.HeaderStyle = HeaderStyles.None;
            Assert.Equal("", hover.GetHeader(point));
        }
    }
}
