//****************************************************************************************
//*
//* CameraView.cs
//*
//****************************************************************************************
//*
//* Version 1.0
//*
//* September 2005
//*
//****************************************************************************************

using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Holds one camera entry: a camera point and a preset point, both chosen from ISIOPoint data
    /// sets, plus a Primary check box, in TileConfig slots 0 to 2.
    /// </summary>
    [Layout(LayoutType.Tile, false)]
    public class CameraView
    {
        [ControlType(UIControlType.TreeSelect, Label = "Camera", LabelID = "CAMERA")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 0)]
        public ISIOPoint Camera { get; set; }

        [ControlType(UIControlType.TreeSelect, Label = "Preset", LabelID = "PRESET")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 1)]
        public ISIOPoint Preset { get; set; }

        /// <summary>
        /// This is the only control here without a SetDataSet rule, since a check box picks no
        /// object.
        /// </summary>
        [ControlType(UIControlType.CheckBox, Label = "Primary", LabelID = "PRIMARY")]
        [RuleType(UIRuleType.TileConfig, IntValue = 2)]
        public bool Primary { get; set; }

        /// <summary>
        /// A new entry has no camera or preset chosen and is not primary.
        /// </summary>
        public CameraView()
        {
            Camera = null;
            Preset = null;
            Primary = false;
        }
    }
}
