//****************************************************************************************
//*
//* ActionSet.cs     CaldaVan Action Set (Shunt, Group, or Action points, and Icon)
//*
//****************************************************************************************
//*
//* Version 1.0
//*
//* September 2005
//*
//****************************************************************************************

using System;

using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Holds one row of an action group's settings: a graphic icon and three I/O points (shunt,
    /// group, action), each picked through a tree-select control whose data set type is named by
    /// its SetDataSet rule and placed in the tile by its TileConfig value.
    /// </summary>
    [Layout(LayoutType.Tile, false)]
    public class ActionSet
    {
        /// <summary>
        /// TileConfig values run 0 to 3 across the four properties, one value per property, in
        /// declaration order.
        /// </summary>
        [ControlType(UIControlType.TreeSelect, Label = "Graphic Icon", LabelID = "GRAPHICICON")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISScreenObject))]
        [RuleType(UIRuleType.TileConfig, IntValue = 0)]
        public ISScreenObject GraphicIcon { get; set; }

        /// <summary>
        /// Shunt, group and action points share the ISIOPoint type, so only the label and
        /// TileConfig value tell them apart.
        /// </summary>
        [ControlType(UIControlType.TreeSelect, Label = "Shunt Point", LabelID = "SHUNTPOINT")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 1)]
        public ISIOPoint ShuntPoint { get; set; }

        [ControlType(UIControlType.TreeSelect, Label = "Group Point", LabelID = "GROUPPOINT")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 2)]
        public ISIOPoint GroupPoint { get; set; }

        [ControlType(UIControlType.TreeSelect, Label = "Action Point", LabelID = "ACTIONPOINT2")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISIOPoint))]
        [RuleType(UIRuleType.TileConfig, IntValue = 3)]
        public ISIOPoint ActionPoint { get; set; }

        /// <summary>
        /// All four references start null, so a new row has nothing chosen and any reader must
        /// allow each one to be missing.
        /// </summary>
        public ActionSet()
        {
            GraphicIcon = null;
            ShuntPoint = null;
            GroupPoint = null;
            ActionPoint = null;
        }
    }
}
