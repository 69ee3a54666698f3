//****************************************************************************************
//*
//* ISUserMask.cs    The CaldaVan User Mask Object
//*
//****************************************************************************************
//*
//* Version 1.0
//*
//* September 2005
//*
//****************************************************************************************

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Models a user mask as ConditionalUserLevel entries, each pairing a user level with an
    /// optional point. UserLevels is a derived, non-serialized view: its getter lists the levels
    /// whose point is absent or on, and its setter only seeds the entry list while that list is
    /// empty. IsValidAction accepts only mask, authentication and conditional action types.
    /// </summary>
    [Layout(LayoutType.List, false)]

    public class ISUserMask : ISObject
    {
        #region Properties

        [ControlType(UIControlType.ChecklistView, Label = "User Levels:", LabelID = "USERLEVELS")]
        [RuleType(UIRuleType.SetDataSet, DataType = typeof(ISUserLevel))]
        [RuleType(UIRuleType.SetData)]
        [DoNotSerialize]
        public List<ISUserLevel> UserLevels
        {
            // A new list is built on every read, so edits to it are not kept; for entries (A, no
            // point), (B, point off), (C, point on) the result is [A, C], and an entry with a null
            // UserLevel is skipped.
            get
            {
                List<ISUserLevel> userLevels = new List<ISUserLevel>();
                foreach (ConditionalUserLevel condUserLevel in this.ConditionalUserLevels)
                    if (condUserLevel.UserLevel != null &&
                        (condUserLevel.AllowedPoint == null || condUserLevel.AllowedPoint.State))
                        userLevels.Add(condUserLevel.UserLevel);
                
                return userLevels;
            }

            set
            {
                // Acts only while there are no entries and value is non-empty, so setting it again
                // after entries exist changes nothing; with no entries, a null value fails at
                // value.Count.
                if (this.ConditionalUserLevels.Count == 0 && value.Count > 0)
                {
                    foreach (ISUserLevel userLevel in value)
                    {
                        Boolean exists = false;
                        // Checks the entries added so far in this loop, so a level repeated in
                        // value is added once; each new entry gets a null AllowedPoint and so
                        // always counts in the getter.
                        foreach (ConditionalUserLevel condUserLevel in this.ConditionalUserLevels)
                            exists |= (condUserLevel.UserLevel == userLevel);
                        if (! exists)
                            this.ConditionalUserLevels.Add(new ConditionalUserLevel(userLevel, null));
                    }
                }
            }
        }

        [ControlType(UIControlType.ListView, Label = "User Levels:", LabelID = "CONDITIONALUSERLEVELS")]
        [RuleType(UIRuleType.SetTileType, DataType = typeof(ConditionalUserLevel))]
        [RuleType(UIRuleType.ListConfig, StringValue = "CanAdd")]
        [RuleType(UIRuleType.ListConfig, StringValue = "CanDelete")]
        public List<ConditionalUserLevel> ConditionalUserLevels { get; set; }

        public override string ImageKey { get { return "ISUserMask"; } }

        #endregion

        public ISUserMask()
        {
            Name = "New User Mask";

            // Both UserLevels accessors enumerate this list, so it must exist from construction.
            this.ConditionalUserLevels = new List<ConditionalUserLevel>();
        }

        /// <summary>
        /// Unlike ISActionGroup there is no base check, so exactly these ten action types return
        /// true and every other type returns false.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.ForceMask:
                case ActionType.Authenticate:
                case ActionType.Validate:
                case ActionType.If:
                case ActionType.IfNot:
                case ActionType.AndIf:
                case ActionType.AndIfNot:
                case ActionType.OrIf:
                case ActionType.OrIfNot:
                case ActionType.XorIf:
                    return true;
            }
            return false;
        }

   }
}
