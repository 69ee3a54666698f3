/*
 * Loads report parameters and data sets from report definition XML, and builds query text with
 * parameter values put in as quoted string literals. LoadReportParameters reads each DataSet's
 * query and parameter mapping into a DataSetEntry, and each report parameter into a ReportSetting
 * with a default value. BuildQueryString first turns a period letter in Start_Date into concrete
 * start and end dates through UpdateStartEndDate. It then replaces every query parameter name with
 * the matching setting's value. ISReportSettings is the tree node that holds a report's parameter
 * values and takes its path from the parent report.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Horizontal)]
    public class ReportSetting
    {
        /// <summary>
        /// Name is what query parameter lookups and the Start_Date and End_Date checks match
        /// against. Unlike Prompt and Value, it carries no UI attribute.
        /// </summary>
        public string Name { get; set; }

        [ControlType(UIControlType.TextBox, Label = "Prompt", LabelID = "PARAMETERPROMPT")]
        [RuleType(UIRuleType.Multiline, IntValue = 0)]
        [RuleType(UIRuleType.Enabled)]
        public string Prompt { get; set; }

        [ControlType(UIControlType.TextBox, Label = "Value", LabelID = "PARAMETERVALUE")]
        [RuleType(UIRuleType.Multiline, IntValue = 1)]
        public string Value { get; set; }

        public ReportSetting()
        { 
        }

        /// <summary>
        /// Picks a default from the name. Start_Date is 30 days before now and End_Date is now,
        /// both in the current culture's short date and time formats. The listed flag names get
        /// "y", and every other name gets "*".
        /// </summary>
        public ReportSetting(string name, string prompt)
        {
            Name = name;
            Prompt = prompt;

            if (Name == "Start_Date")
            {
                DateTime dayAgo = DateTime.Now - new TimeSpan(30, 0, 0, 0, 0);
                Value = dayAgo.ToShortDateString() + " " + dayAgo.ToShortTimeString();
            }
            else if (Name == "End_Date")
                Value = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
            else if (Name == "Valid" || Name == "Invalid" || Name == "Active" || Name == "Normal" || Name == "Ack_Cleared")
                Value = "y";
            else
                Value = "*";
        }

        public ReportSetting(string name, string prompt, string value)
        {
            Name = name;
            Prompt = prompt;
            Value = value;
        }
    }

    /// <summary>
    /// One data set's query text and parameter list. Each ComboItem's Name is the text replaced in
    /// the query, and its Value is the expression from which the setting name is cut.
    /// </summary>
    public class DataSetEntry
    {
        public string Name { get; set; }
        public string Query { get; set; }
        public List<ComboItem> QueryParameters { get; set; }

        public DataSetEntry(string name, string query, List<ComboItem> queryParameters)
        {
            Name = name;
            Query = query;
            QueryParameters = queryParameters;
        }

        /// <summary>
        /// Only the first letter of the start value counts: T is today, D is yesterday, W is the
        /// previous Sunday-to-Saturday week, M is last month and Y is last year. An empty start
        /// string or any other letter leaves both values as they were and returns false.
        /// </summary>
        public static bool UpdateStartEndDate(string originalStartDate, string originalEndDate, out string updatedStartDate, out string updatedEndDate)
        {
            updatedStartDate = originalStartDate;
            updatedEndDate = originalEndDate;
            
            DateTime startDate = DateTime.MinValue;
            DateTime endDate = DateTime.MinValue;
            if (string.IsNullOrEmpty(originalStartDate))
                return false;
            // Only the first character, upper-cased, selects the period, so "week" behaves like
            // "W".
            switch (originalStartDate.ToUpper().Substring(0, 1))
            {
                case "T":
                    startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                    endDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                    break;
                case "D":
                    startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0) - new TimeSpan(1, 0, 0, 0);
                    endDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) - new TimeSpan(1, 0, 0, 0);
                    break;
                case "W":
                    // DayOfWeek counts Sunday as 0, so the end is the previous Saturday. On a
                    // Wednesday (3) the end is four days back at 23:59:59 and the start is the
                    // Sunday six days before that, at midnight. On a Sunday the end is yesterday.
                    int daysSinceStartOfWeek = (int)DateTime.Now.DayOfWeek; 
                    endDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) - new TimeSpan(daysSinceStartOfWeek + 1, 0, 0, 0);
                    startDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 0, 0, 0) - new TimeSpan(6, 0, 0, 0);
                    break;
                case "M":
                    // January needs its own branch because Month - 1 would be 0, which DateTime
                    // rejects. December always has 31 days.
                    if (DateTime.Now.Month == 1)
                    {
                        startDate = new DateTime(DateTime.Now.Year - 1, 12, 1, 0, 0, 0);
                        endDate = new DateTime(DateTime.Now.Year - 1, 12, 31, 23, 59, 59);
                    }
                    else
                    {
                        startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month - 1, 1, 0, 0, 0);
                        endDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month - 1), 23, 59, 59);
                    }
                    break;
                case "Y":
                    startDate = new DateTime(DateTime.Now.Year - 1, 1, 1, 0, 0, 0);
                    endDate = new DateTime(DateTime.Now.Year - 1, 12, 31, 23, 59, 59);
                    break;
            }

            // MinValue marks that no case matched. Both results are formatted month-first with a
            // 12-hour clock and an AM/PM designator from the current culture.
            if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
            {
                updatedStartDate = startDate.ToString("MM/dd/yyyy h:mm:ss tt");
                updatedEndDate = endDate.ToString("MM/dd/yyyy h:mm:ss tt");
                return true;
            }
            else
                return false;
        }

        public string BuildQueryString(List<ReportSetting> parameters)
        {
            //If there is a start and end date, update them in case one is a period, e.g. once a day, week, month, or year
            if (parameters != null)
            {
                // If several settings share a name, the last one found is used.
                ReportSetting startDateReportSetting = null;
                ReportSetting endDateReportSetting = null;
                foreach (ReportSetting reportSetting in parameters)
                    if (reportSetting.Name == "Start_Date")
                        startDateReportSetting = reportSetting;
                    else if (reportSetting.Name == "End_Date")
                        endDateReportSetting = reportSetting;

                if (startDateReportSetting != null && endDateReportSetting != null)
                {
                    string updatedStartDate, updatedEndDate;
                    // The matched settings are changed in place, so the caller's list keeps the
                    // concrete dates after this call.
                    if (UpdateStartEndDate(startDateReportSetting.Value, endDateReportSetting.Value, out updatedStartDate, out updatedEndDate))
                    {
                        startDateReportSetting.Value = updatedStartDate;
                        endDateReportSetting.Value = updatedEndDate;
                    }
                }
            }

            // parameters must not be null whenever the query contains a parameter name, because
            // the value lookup below enumerates it.
            string query = Query;
            foreach (ComboItem queryParameter in QueryParameters)
            {
                // Every occurrence of each parameter name is replaced. A name that is a
                // prefix of a longer name can match inside it.
                int index = query.IndexOf(queryParameter.Name);
                while (index != -1)
                {
                    // Drops the first 12 and the last 6 characters of the parameter's value
                    // expression to get the setting name. A value shorter than 18 characters
                    // throws ArgumentOutOfRangeException.
                    string paramValueName = ((string)queryParameter.Value).Substring(12, ((string)queryParameter.Value).Length - 18);
                    string paramValue = string.Empty;
                    // The last setting with that name wins. With no match, the value stays empty
                    // and becomes ''.
                    foreach (ReportSetting reportSettingValue in parameters)
                        if (reportSettingValue.Name == paramValueName)
                            paramValue = reportSettingValue.Value ?? string.Empty;
                    // One pair of surrounding single quotes is removed before escaping, so 'abc'
                    // and abc both end up as 'abc', and it's becomes 'it''s'.
                    if (paramValue.Length > 1 && paramValue[0] == '\'' && paramValue[paramValue.Length - 1] == '\'')
                        paramValue = paramValue.Substring(1, paramValue.Length - 2);
                    paramValue = "'" + paramValue.Replace("'", "''") + "'";
                    query = query.Substring(0, index) + paramValue + query.Substring(index + queryParameter.Name.Length);
                    // The search resumes after the inserted value, so the name appearing inside
                    // substituted text is not replaced again.
                    index = query.IndexOf(queryParameter.Name, index + paramValue.Length);
                }
            }
            return query;
        }
    }

    [Layout(LayoutType.Standard)]
    public class ISReportSettings : ISReport
    {
        [ControlType(UIControlType.FilePath, Label = "Report Path:", LabelID = "REPORTPATH")]
        [RuleType(UIRuleType.Enabled)]
        [DoNotSerialize]
        public override string Path
        {
            // Follows the parent report's Path and returns null without a parent. A parent that is
            // not an ISReport makes the cast throw InvalidCastException.
            get
            {
                if (Parent != null)
                    return ((ISReport)Parent).Path;
                return null;
            }
            set
            {
                //Do Nothing
            }
        }

        [ControlType(UIControlType.TableView, Label = "Parameters:", LabelID = "ReportSettingS")]
        [RuleType(UIRuleType.ShowInExpandedGrid, DataType = typeof(ReportSetting))]
        public List<ReportSetting> Parameters { get; set; }

        /// <summary>
        /// Starts with an empty list, so Parameters is not null for a node built this way.
        /// </summary>
        public ISReportSettings()
        {
            Parameters = new List<ReportSetting>();
        }

        public ISReportSettings(string path, List<ReportSetting> parameters)
        {
            Path = path;
            Parameters = parameters;
        }

        public override bool CanDelete { get { return true; } }

        public static void LoadReportParameters(MemoryStream stream, out List<DataSetEntry> dataSets, out List<ReportSetting> parameters, out Dictionary<ReportSetting, string> parameterDataSets)
        {
            // parameters and parameterDataSets stay null unless the report has at least one
            // ReportParameter; dataSets is always a list, possibly empty.
            dataSets = new List<DataSetEntry>();
            parameters = null;
            parameterDataSets = null;

            // Any exception is swallowed, so on malformed input the outputs hold whatever was
            // built before the failure, such as data sets read while parameters are still null.
            try
            {
                XmlDocument xmlReport = new XmlDocument();
                // With no resolver set, the load does not fetch external DTDs or entities.
                xmlReport.XmlResolver = null;
                xmlReport.Load(stream);
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlReport.NameTable);
                // The rdl prefix is bound to the namespace of the first Width element. A document
                // without one makes this lookup throw, and the catch below ends loading.
                xmlNamespaceManager.AddNamespace("rdl", xmlReport.GetElementsByTagName("Width")[0].NamespaceURI);

                foreach (XmlNode dataSetNode in xmlReport.SelectNodes("/rdl:Report/rdl:DataSets/rdl:DataSet", xmlNamespaceManager))
                {
                    string dataSourceName = dataSetNode.SelectSingleNode("rdl:Query/rdl:DataSourceName", xmlNamespaceManager).InnerText;
                    string name = dataSetNode.Attributes["Name"].Value;
                    string query = dataSetNode.SelectSingleNode("rdl:Query/rdl:CommandText", xmlNamespaceManager).InnerText;
                    List<ComboItem> queryParameters = new List<ComboItem>();
                    XmlNodeList queryParametersNodes = dataSetNode.SelectNodes("rdl:Query/rdl:QueryParameters/rdl:QueryParameter", xmlNamespaceManager);
                    // Each query parameter becomes a ComboItem holding its name and the inner text
                    // of its Value element.
                    foreach (XmlNode queryParameterNode in queryParametersNodes)
                        queryParameters.Add(new ComboItem(queryParameterNode.Attributes["Name"].Value, queryParameterNode.SelectSingleNode("rdl:Value", xmlNamespaceManager).InnerText));
                    dataSets.Add(new DataSetEntry(name, query, queryParameters));
                }

                foreach (XmlNode parameterNode in xmlReport.SelectNodes("/rdl:Report/rdl:ReportParameters/rdl:ReportParameter", xmlNamespaceManager))
                {
                    string parameterName = parameterNode.Attributes["Name"].Value;
                    string parameterDataType = parameterNode.SelectSingleNode("rdl:DataType", xmlNamespaceManager).InnerText;
                    string parameterPrompt = parameterNode.SelectSingleNode("rdl:Prompt", xmlNamespaceManager).InnerText;
                    // A parameter without a data set reference for its valid values maps to an
                    // empty string in parameterDataSets.
                    XmlNode parameterValidValues = parameterNode.SelectSingleNode("rdl:ValidValues/rdl:DataSetReference/rdl:DataSetName", xmlNamespaceManager);
                    string parameterValidValuesName = string.Empty;
                    if (parameterValidValues != null)
                        parameterValidValuesName = parameterValidValues.InnerText;
                    // Both outputs are created together on the first parameter, so they are either
                    // both null or both filled with matching entries.
                    if (parameters == null)
                    {
                        parameters = new List<ReportSetting>();
                        parameterDataSets = new Dictionary<ReportSetting, string>();
                    }
                    // The two-argument constructor fills in the default Value from the parameter
                    // name.
                    ReportSetting reportParameter = new ReportSetting(parameterName, parameterPrompt);
                    parameters.Add(reportParameter);
                    parameterDataSets.Add(reportParameter, parameterValidValuesName);
                }

            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns only the parameter list, which is null when the report has no parameters or
        /// loading failed before the first one.
        /// </summary>
        public static List<ReportSetting> LoadReportParameters(MemoryStream stream)
        {
            List<DataSetEntry> dataSets;
            List<ReportSetting> parameters;
            Dictionary<ReportSetting, string> parameterDataSets;
            LoadReportParameters(stream, out dataSets, out parameters, out parameterDataSets);
            return parameters;
        }

        /// <summary>
        /// Only running and printing reports are allowed, and the base check is not consulted.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.RunReport:
                case ActionType.PrintReport:
                    return true;
            }
            return false;
        }
    }
}
