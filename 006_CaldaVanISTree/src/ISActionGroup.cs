//****************************************************************************************
//*
//* ISActionGroup.cs    The CaldaVan Action Group Object
//*
//****************************************************************************************
//*
//* Version 1.0
//*
//* September 2005
//*
//****************************************************************************************

using System.Collections.Generic;
using System.Xml.Serialization;

using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;


namespace CaldaVan.ISTree
{
    /// <summary>
    /// Describes an action group: a delay in milliseconds and a list of ActionSet rows configured
    /// with CanAdd and CanDelete. IsValidAction accepts whatever the base ISObject check accepts,
    /// then adds the shunt and group action types on top.
    /// </summary>
    [Layout(LayoutType.List, false)]

    public class ISActionGroup : ISObject
    {
        #region Properties

        /// <summary>
        /// Being uint, the delay has 0 as its lowest value, which is also what the constructor
        /// sets.
        /// </summary>
        [ControlType(UIControlType.NumberEdit, Label = "Time Delay (milliseconds):", LabelID = "TIMEDELAY")]
        public uint TimeDelay { get; set; }

        [ControlType(UIControlType.ListView, Label = "Action Sets:", LabelID = "ACTIONSETS")]
        [RuleType(UIRuleType.SetTileType, DataType = typeof(ActionSet))]
        [RuleType(UIRuleType.ListConfig, StringValue = "CanAdd")]
        [RuleType(UIRuleType.ListConfig, StringValue = "CanDelete")]
        public List<ActionSet> ActionSets { get; set; }

        #endregion

        public ISActionGroup()
        {
            Name = "New Action Group";
            TimeDelay = 0;

            // Creating the list here means a new group's ActionSets is not null and rows can be
            // added without a null check.
            ActionSets = new List<ActionSet>();
        }

        /// <summary>
        /// The base check runs first and wins, so the switch can only widen the accepted set; for
        /// example GroupSetOn returns true even if the base rejects it, and a type neither accepts
        /// returns false.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            if (base.BaseIsValidAction(actionType)) 
                return true;

            switch (actionType)
            {
                case ActionType.ShuntSet:
                case ActionType.GroupSet:
                case ActionType.GroupSetAll:
                case ActionType.GroupClearAll:
                case ActionType.GroupSetOn:
                case ActionType.GroupSetOff:
                    return true;
            }
            return false;
        }
    }
}
