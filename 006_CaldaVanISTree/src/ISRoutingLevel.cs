/*
 * Defines routing levels, a pairing of a routing level with an optional gating point, and a
 * routing mask that stores a list of those pairings. The stored list, ConditionalRoutingLevels, is
 * what the grid edits and what gets serialized. RoutingLevels is computed from it on each read and
 * includes only the levels whose gate is absent or currently on. Its setter exists so that an
 * older flat list of levels can be moved once into the conditional form.
 */
using System.Collections.Generic;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    [Layout(UIFramework.LayoutType.StackedItemControl, false)]
    public class ISRoutingLevel : ISObject
    {
        /// <summary>
        /// A routing level carries no data beyond its base-object identity and its name.
        /// </summary>
        public ISRoutingLevel()
        {
            //	The Name.
            Name = "New Routing Level";
        }
    }

    /// <summary>
    /// A plain holder pairing one routing level with an optional point that decides whether the
    /// level applies.
    /// </summary>
    [Layout(UIFramework.LayoutType.StackedControl, false)]
    public class ConditionalRoutingLevel
    {
        [ControlType(UIFramework.UIControlType.Combo, Label = "Routing Level", LabelID = "CONDITIONALROUTINGLEVEL")]
        [RuleType(UIFramework.UIRuleType.ComboDataType, DataType = typeof(ISRoutingLevel))]
        [RuleType(UIFramework.UIRuleType.MaximumControlWidth, IntValue = 150)]
        [RuleType(UIFramework.UIRuleType.ValidComboType, IntValue = 0)]
        public ISRoutingLevel RoutingLevel { get; set; }

        [ControlType(UIFramework.UIControlType.ComboEditPoint, Label = "Allowed Point (Optional)", LabelID = "CONDITIONALALLOWEDPOINT")]
        [RuleType(UIFramework.UIRuleType.ValidationType, DataType = typeof(ISIOPoint))]
        [RuleType(UIFramework.UIRuleType.ValidComboType, IntValue = 1)]
        public ISIOPoint AllowedPoint { get; set; }

        public ConditionalRoutingLevel()
        {
            //	Empty constructor - needed for serialization.
        }

        public ConditionalRoutingLevel(ISRoutingLevel routingLevel, ISIOPoint allowedPoint)
        {
            RoutingLevel = routingLevel;
            AllowedPoint = allowedPoint;
        }
    }

    [Layout(UIFramework.LayoutType.StackedItemControl, false)]
    public class ISRoutingMask : ISObject
    {
        /// <summary>
        /// Excluded from serialization because it is derived from ConditionalRoutingLevels on every
        /// read.
        /// </summary>
        [ControlType(UIFramework.UIControlType.ListBox, Label = "Routing Levels:", LabelID = "ROUTINGLEVELS")]
        [RuleType(UIFramework.UIRuleType.ValidationType, DataType = typeof(ISRoutingLevel))]
        [RuleType(UIFramework.UIRuleType.NonEditable)]
        [DoNotSerialize()]
        public List<ISRoutingLevel> RoutingLevels
        {
            // An entry is included when its level is set and either it has no point or the point's
            // State is true. For example, (A, none), (B, P off) and (C, Q on) give [A, C]. Order
            // and duplicates are kept.
            get
            {
                List<ISRoutingLevel> routingLevels = new List<ISRoutingLevel>();

                foreach (ConditionalRoutingLevel conditionalRoutingLevel in ConditionalRoutingLevels)
                    if ((conditionalRoutingLevel.RoutingLevel != null) && ((conditionalRoutingLevel.AllowedPoint == null)
                        || ((conditionalRoutingLevel.AllowedPoint is ISIOPoint) && conditionalRoutingLevel.AllowedPoint.State)))
                        routingLevels.Add(conditionalRoutingLevel.RoutingLevel);

                return routingLevels;
            }
            // Acts only when the stored list is empty and the incoming list is not, so assigning
            // to a mask that already has conditional entries changes nothing. Each migrated level
            // gets a null point, which makes it unconditional.
            set
            {
                //Existing entries need to be migrated to the new structure if a user is upgrading
                //	from a previous version. Also need to take into account the case where the new empty list is
                //	assigned to this property at some point (i.e. don't propogate the old list back over the new one...
                if ((ConditionalRoutingLevels.Count == 0) && (value.Count > 0))
                {
                    foreach (ISRoutingLevel routingLevel in value)
                    {
                        //Check to make sure that this routing level doesn't already exist as a conditional routing level
                        bool alreadyExists = false;
                        // Because migration starts from an empty list, this compares against
                        // entries added earlier in the same loop. For example, [A, A, B] becomes
                        // (A, none) and (B, none).
                        foreach (ConditionalRoutingLevel conditionalRoutingLevel in ConditionalRoutingLevels)
                            alreadyExists |= conditionalRoutingLevel.RoutingLevel == routingLevel;

                        if (!alreadyExists)
                            ConditionalRoutingLevels.Add(new ConditionalRoutingLevel(routingLevel, null));
                    }
                }
            }
        }

        [ControlType(UIFramework.UIControlType.GridView, Label = "Routing Levels:", LabelID = "CONDITIONALROUTINGLEVELS")]
        [RuleType(UIFramework.UIRuleType.GridDataType, DataType = typeof(ConditionalRoutingLevel))]
        [RuleType(UIFramework.UIRuleType.NoEditDelete, StringValue = "CanAdd")]
        [RuleType(UIFramework.UIRuleType.NoEditDelete, StringValue = "CanDelete")]
        public List<ConditionalRoutingLevel> ConditionalRoutingLevels { get; set; }

        public ISRoutingMask()
        {
            //	The Name.
            Name = "New Routing Mask";
            // Creating the list here lets the getter and setter enumerate it without a null check.
            ConditionalRoutingLevels = new List<ConditionalRoutingLevel>();
        }

        /// <summary>
        /// Accepts the two force actions and the If, AndIf and OrIf condition families (each with
        /// its Not form) plus XorIf; every other action is rejected.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            return actionType == ActionType.ForceMask || actionType == ActionType.ForceRoutingMask
                || actionType == ActionType.If || actionType == ActionType.IfNot
                || actionType == ActionType.AndIf || actionType == ActionType.AndIfNot
                || actionType == ActionType.OrIf || actionType == ActionType.OrIfNot
                || actionType == ActionType.XorIf;
        }
    }
}
