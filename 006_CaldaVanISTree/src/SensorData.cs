//****************************************************************************************
//*
//* SensorData.cs    The CaldaVan Sensor's Properties
//*
//****************************************************************************************
//*
//* Version 1.0
//*
//* September 2005
//*
//****************************************************************************************

using System;
using System.Xml.Serialization;

using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Holds one sensor's settings: five ISIOPoint references (sensor, latch, failure, disable,
    /// control output) in TileConfig slots 0 to 4, three ActionArray lists for alarm, failure and
    /// disable actions, and a SensorTime value. The action lists and SensorTime carry no
    /// ControlType attribute, and SensorTime is marked DoNotSerialize.
    /// </summary>
    [Layout(LayoutType.Tile, false)]
    public class SensorData
    {
        /// <summary>
        /// All five points use the same tree-select control and ISIOPoint data set; only label,
        /// LabelID and TileConfig slot differ.
        /// </summary>
        [ControlType(UIControlType.TreeSelect, Label = "Sensor", LabelID = "SENSOR")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 0)]
        public ISIOPoint Sensor { get; set; }

        [ControlType(UIControlType.TreeSelect, Label = "Latch", LabelID = "LATCH")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 1)]
        public ISIOPoint Latch { get; set; }

        [ControlType(UIControlType.TreeSelect, Label = "Failure", LabelID = "FAILURE")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 2)]
        public ISIOPoint Failure { get; set; }

        [ControlType(UIControlType.TreeSelect, Label = "Disable", LabelID = "DISABLE")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 3)]
        public ISIOPoint Disable { get; set; }

        [ControlType(UIControlType.TreeSelect, Label = "Control Output", LabelID = "CONTROLOUTPUT")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 4)]
        public ISIOPoint ControlOutput { get; set; }

        /// <summary>
        /// The constructor gives each of the three lists its own new instance, so they start
        /// non-null and are never shared between two SensorData objects.
        /// </summary>
        public ActionArray AlarmActions { get; set; }
        public ActionArray FailureActions { get; set; }
        public ActionArray DisableActions { get; set; }

        /// <summary>
        /// DoNotSerialize leaves it out of the stored data, and the constructor never sets it, so
        /// it starts at default(DateTime).
        /// </summary>
        [DoNotSerialize]
        public DateTime SensorTime { get; set; }

        /// <summary>
        /// Only the action lists are allocated here; every point starts null, so code that reads a
        /// sensor must treat each point as optional.
        /// </summary>
        public SensorData()
        {
            Sensor = null;
            Latch = null;
            Failure = null;
            Disable = null;
            ControlOutput = null;

            AlarmActions = new ActionArray();
            FailureActions = new ActionArray();
            DisableActions = new ActionArray();
        }
    }
}
