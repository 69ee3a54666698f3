/*
 * Models a call station as a project tree object: it holds references to I/O points, counters and
 * a counter value for its call-in, acknowledge, timeout, disabled, selected and tamper conditions,
 * plus eleven action arrays. Attributes on each property set how the editor shows and checks it.
 * CallActionArrays packs the eleven arrays into one indexed container, and its rule attributes,
 * getter and setter must keep the same order. Evaluate and IsEvaluationPoint map
 * CallStationSelectionType values to points, AutoCreate builds a twelve-state screen object from
 * those values, and Validate checks every action array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using System.Windows;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Editor-facing settings for one call station. Each ControlType/RuleType pair tells the UI
    /// framework which control to show and which rule to check, and every point reference starts
    /// null until it is assigned.
    /// </summary>
    [LayoutAttribute(LayoutType.Scrolled)]
    public class ISCallStation : ISObject
    {
        /// <summary>
        /// Raw call-in point. Evaluate reads it for the CallIn selection only when CallInOutput is
        /// null.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyText, Label = "Call-In:", LabelID = "CALLIN")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint CallIn { get; set; }

        /// <summary>
        /// When assigned, this point alone decides the CallIn selection in Evaluate. For example,
        /// CallInOutput false and CallIn true evaluates to false.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyText, Label = "Call-In Output:", LabelID = "CALLINOUTPUT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint CallInOutput { get; set; }

        /// <summary>
        /// Read by the SecondaryCallIn selection, which the auto-created Acked screen states
        /// combine with CallIn being false.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyText, Label = "Call-In Secondary Output:", LabelID = "CALLINSECONDARYOUTPUT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]   
        public ISIOPoint CallInSecondaryOutput { get; set; }

        /// <summary>
        /// Read only by the Active selection in Evaluate and IsEvaluationPoint.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyText, Label = "Active Call:", LabelID = "ACTIVECALL")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint ActiveCall { get; set; }

        /// <summary>
        /// Read by the Disabled selection, which four of the auto-created screen states test.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyText, Label = "Disabled:", LabelID = "DISABLED")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint Disabled { get; set; }

        [ControlType(UIControlType.ReadOnlyText, Label = "Auto Re-Enable Counter:", LabelID = "AUTOREENABLECOUNTER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISCounter))]
        public ISCounter AutoReEnableCounter { get; set; }

        /// <summary>
        /// The Selected selection reads this counter value's State, so selection is tracked through
        /// a counter value rather than an I/O point.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyText, Label = "Selected Counter Value:", LabelID = "SELECTEDCOUNTERVALUE")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISCounterValue))]
        public ISCounterValue SelectedCounterValue { get; set; }

        /// <summary>
        /// The NotNullIf rules on CombinedProcessTamperPoint and CombinedProcessTamperSeconds name
        /// this property by the string "CombinedProcessTamper", so renaming it means updating those
        /// strings too.
        /// </summary>
        [ControlType(UIControlType.CheckBox, Label = "Combined Process/Tamper:", LabelID = "COMBINEDPROCESSTAMPER")]
        public bool CombinedProcessTamper { get; set; }

        /// <summary>
        /// Required only when CombinedProcessTamper is checked, per the NotNullIf rule; otherwise
        /// it may stay null.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyText, Label = "Combined Process/Tamper Point:", LabelID = "COMBINEDPROCESSEDTAMPERPOINT")]
        [RuleType(UIRuleType.NotNullIf, StringValue = "CombinedProcessTamper")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint CombinedProcessTamperPoint { get; set; }

        /// <summary>
        /// The constructor default is 5; as a ushort it holds 0 to 65535.
        /// </summary>
        [ControlType(UIControlType.IntText, Label = "Combined Process/Tamper Seconds:", LabelID = "COMBINEDPROCESSEDTAMPERSECONDS")]
        [RuleType(UIRuleType.NotNullIf, StringValue = "CombinedProcessTamper")]
        public ushort CombinedProcessTamperSeconds { get; set; }

        [ControlType(UIControlType.ReadOnlyText, Label = "Processed:", LabelID = "PROCESSED")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint Processed { get; set; }

        [ControlType(UIControlType.ReadOnlyText, Label = "Tamper:", LabelID = "TAMPER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint Tamper { get; set; }

        /// <summary>
        /// The constructor starts this as an empty list, so a new station never has a null tamper
        /// list. The DataType rule names the element type.
        /// </summary>
        [ControlType(UIControlType.ReadOnlyListBox, Label = "Tamper List:", LabelID = "TAMPERLIST")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public List<ISIOPoint> TamperList { get; set; }

        /// <summary>
        /// Checkbox flag, true by default, shown alongside the two ushort timeout values.
        /// </summary>
        [ControlType(UIControlType.CheckBox, Label = "Timeout In Seconds:", LabelID = "TIMEOUTINSECONDS")]
        public bool TimeoutInSeconds { get; set; }

        /// <summary>
        /// Ack timeout amount, default 5, range 0 to 65535 as a ushort.
        /// </summary>
        [ControlType(UIControlType.IntText, Label = "Ack Timeout Value:", LabelID = "ACKTIMEOUTVALUE")]
        public ushort AckTimeoutValue { get; set; }

        [ControlType(UIControlType.ReadOnlyText, Label = "Ack Timeout Counter:", LabelID = "ACKTIMEOUTCOUNTER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISCounter))]
        public ISCounter AckTimeoutCounter { get; set; }

        [ControlType(UIControlType.ReadOnlyText, Label = "Ack Timeout:", LabelID = "ACKTIMEOUT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint AckTimeout { get; set; }

        /// <summary>
        /// Process timeout amount, default 5, same ushort range as AckTimeoutValue.
        /// </summary>
        [ControlType(UIControlType.IntText, Label = "Process Timeout Value:", LabelID = "PROCESSTIMEOUTVALUE")]
        public ushort ProcessTimeoutValue { get; set; }

        [ControlType(UIControlType.ReadOnlyText, Label = "Process Timeout Counter:", LabelID = "PROCESSTIMEOUTCOUNTER")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISCounter))]
        public ISCounter ProcessTimeoutCounter { get; set; }

        [ControlType(UIControlType.ReadOnlyText, Label = "Process Timeout:", LabelID = "PROCESSTIMEOUT")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISIOPoint))]
        public ISIOPoint ProcessTimeout { get; set; }

        /// <summary>
        /// The eleven action arrays have no ControlType of their own. The editor reaches them
        /// through CallActionArrays, where their declaration order here gives them indices 0 to 10.
        /// </summary>
        public ActionArray CallInActions { get; set; }
        public ActionArray CallInAckActions { get; set; }
        public ActionArray CallInAckTimeoutActions { get; set; }
        public ActionArray DisabledActions { get; set; }
        public ActionArray EnabledActions { get; set; }            
        public ActionArray SelectedActions { get; set; }
        public ActionArray DeselectedActions { get; set; }
        public ActionArray ProcessedActions { get; set; }
        public ActionArray ProcessTimeoutActions { get; set; }
        public ActionArray TamperActions { get; set; }
        public ActionArray TamperRestoreActions { get; set; }

        /// <summary>
        /// Combined editor view over the eleven arrays. DoNotSerialize keeps it out of storage
        /// because the individual properties already hold the data. Each ArrayNoDuplicates rule's
        /// IntValue is the index of the array it labels, so the rule list, the getter's Add order
        /// and the setter's indices must change together.
        /// </summary>
        [ControlType(UIControlType.StackPanel, Label = "Call Actions", LabelID = "CALLACTIONS")]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Call-In Actions", IntValue = 0)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Call-In Ack Actions", IntValue = 1)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Call-In Ack Timeout Actions", IntValue = 2)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Disabled Actions", IntValue = 3)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Enabled Actions", IntValue = 4)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Selected Actions", IntValue = 5)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Deselected Actions", IntValue = 6)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Processed Actions", IntValue = 7)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Process Timeout Actions", IntValue = 8)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Tamper Actions", IntValue = 9)]
        [RuleType(UIRuleType.ArrayNoDuplicates, StringValue = "Tamper Restore Actions", IntValue = 10)]
        [RuleType(UIRuleType.ValidateServerBased, ServerBased = true)]
        [DoNotSerialize]
        public ComboActionArray CallActionArrays
        {
            get
            {
                // A new container is built on each read, and the Add order fixes the indices:
                // CallInActions is 0 and TamperRestoreActions is 10.
                ComboActionArray actionArrays = new ComboActionArray();
                actionArrays.Add(CallInActions);
                actionArrays.Add(CallInAckActions);
                actionArrays.Add(CallInAckTimeoutActions);
                actionArrays.Add(DisabledActions);
                actionArrays.Add(EnabledActions);
                actionArrays.Add(SelectedActions);
                actionArrays.Add(DeselectedActions);
                actionArrays.Add(ProcessedActions);
                actionArrays.Add(ProcessTimeoutActions);
                actionArrays.Add(TamperActions);
                actionArrays.Add(TamperRestoreActions);
                return (actionArrays);
            }

            set
            {
                // Unpacks by position, so value must list the arrays in the getter's order and
                // hold at least eleven entries. Index 3 always goes to DisabledActions, whatever
                // it contains.
                CallInActions = value[0];
                CallInAckActions = value[1];
                CallInAckTimeoutActions = value[2];
                DisabledActions = value[3];
                EnabledActions = value[4];
                SelectedActions = value[5];
                DeselectedActions = value[6];
                ProcessedActions = value[7];
                ProcessTimeoutActions = value[8];
                TamperActions = value[9];
                TamperRestoreActions = value[10];
            }
        }

        /// <summary>
        /// Sets the editor defaults: points and counters unassigned, the three timing values at 5,
        /// TimeoutInSeconds on, and empty containers for the tamper list and every action array.
        /// </summary>
        public ISCallStation()
        {
            Name = "New Call Station";
            
            this.CallIn = null;
            this.CallInOutput = null;
            this.CallInSecondaryOutput = null;
            this.ActiveCall = null;
            this.Disabled = null;
            this.AutoReEnableCounter = null;
            this.SelectedCounterValue = null;
            this.CombinedProcessTamper = false;
            this.CombinedProcessTamperPoint = null;
            this.CombinedProcessTamperSeconds = 5;
            this.Processed = null;
            this.Tamper = null;
            this.TamperList = new List<ISIOPoint>();
            this.TimeoutInSeconds = true;
            this.AckTimeoutValue = 5;
            this.AckTimeoutCounter = null;
            this.AckTimeout = null;
            this.ProcessTimeoutValue = 5;
            this.ProcessTimeoutCounter = null;
            this.ProcessTimeout = null;

            // Every array starts non-null, so the CallActionArrays getter and Validate have an
            // object for each of the eleven slots on a new station.
            this.CallInActions = new ActionArray();
            this.CallInAckActions = new ActionArray();
            this.CallInAckTimeoutActions = new ActionArray();
            this.DisabledActions = new ActionArray();
            this.EnabledActions = new ActionArray();
            this.SelectedActions = new ActionArray();
            this.DeselectedActions = new ActionArray();
            this.ProcessedActions = new ActionArray();
            this.ProcessTimeoutActions = new ActionArray();
            this.TamperActions = new ActionArray();
            this.TamperRestoreActions = new ActionArray();
        }

        /// <summary>
        /// Accepts whatever the base accepts first, then the six call-station actions (select,
        /// deselect, disable, enable, acknowledge and process call-in). Every other action type
        /// yields false.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            if (BaseIsValidAction(actionType))
                return (true);

            switch (actionType)
            {
                case ActionType.SelectCallStation:
                case ActionType.DeselectCallStation:
                case ActionType.DisableCallStation:
                case ActionType.EnableCallStation:
                case ActionType.AckCallIn:
                case ActionType.ProcessCallIn:
                    return (true);
            }

            return (false);
        }

        /// <summary>
        /// Always true, so the station can be the subject of expressions such as those AutoCreate
        /// builds.
        /// </summary>
        public override bool CanEvaluate
        {
            get { return (true); }
        }

        /// <summary>
        /// Offers nine choices whose integer values are CallStationSelectionType members. Evaluate
        /// and IsEvaluationPoint switch on the same members, so a new entry here needs a case in
        /// both. The labels are fixed English text.
        /// </summary>
        public override List<ComboItem> GetEvaluationSelections(UIStringTable stringTable)
        {
            return (new List<CaldaVan.UIFramework.ComboItem>()
            {
                new ComboItem("N/A", (int)CallStationSelectionType.NA),
                new ComboItem("CallIn", (int)CallStationSelectionType.CallIn),
                new ComboItem("Active", (int)CallStationSelectionType.Active),
                new ComboItem("AckTimeout", (int)CallStationSelectionType.AckTimeout), 
                new ComboItem("ProcessTimeout", (int)CallStationSelectionType.ProcessTimeout),
                new ComboItem("Disabled", (int)CallStationSelectionType.Disabled),
                new ComboItem("Selected", (int)CallStationSelectionType.Selected),
                new ComboItem("Tamper", (int)CallStationSelectionType.Tamper),
                new ComboItem("SecondaryCallIn", (int)CallStationSelectionType.SecondaryCallIn),
            });
        }

        /// <summary>
        /// Returns the State of the point behind the chosen selection. An unassigned point, NA or
        /// an unknown value all give false rather than throwing.
        /// </summary>
        public override bool Evaluate(int selectionValue)
        {
            switch ((CallStationSelectionType)selectionValue)
            {
                case CallStationSelectionType.NA:
                    return(false);

                case CallStationSelectionType.CallIn:
                    // CallInOutput wins when assigned. CallIn is read only when CallInOutput is
                    // null, and the result is false when both are null.
                    if (this.CallInOutput != null)
                        return (this.CallInOutput.State);
                    return ((this.CallIn != null) ? this.CallIn.State : false);
                
                case CallStationSelectionType.Active:
                    return ((this.ActiveCall != null) ? this.ActiveCall.State : false);

                case CallStationSelectionType.AckTimeout:
                    return ((this.AckTimeout != null) ? this.AckTimeout.State : false);

                case CallStationSelectionType.ProcessTimeout:
                    return ((this.ProcessTimeout != null) ? this.ProcessTimeout.State : false);

                case CallStationSelectionType.Disabled:
                    return ((this.Disabled != null) ? this.Disabled.State : false);

                case CallStationSelectionType.Selected:
                    return ((this.SelectedCounterValue != null) ? this.SelectedCounterValue.State : false);

                case CallStationSelectionType.Tamper:
                    return ((this.Tamper != null) ? this.Tamper.State : false);

                case CallStationSelectionType.SecondaryCallIn:
                    return ((this.CallInSecondaryOutput != null) ? this.CallInSecondaryOutput.State : false);

                default:
                    return (false);
            }
        }

        /// <summary>
        /// Tells whether target is the object Evaluate reads for the expression's selection, by
        /// reference comparison. For CallIn, both CallInOutput and CallIn match, even though
        /// Evaluate ignores CallIn while CallInOutput is set.
        /// </summary>
        public override bool IsEvaluationPoint(Expression expression, ISObject target)
        {
            switch ((CallStationSelectionType)expression.SelectionValue)
            {
                case CallStationSelectionType.NA:
                    return (false);

                case CallStationSelectionType.CallIn:
                    return ((this.CallInOutput == target) ? true : (this.CallIn == target));

                case CallStationSelectionType.Active:
                    return ((this.ActiveCall == target) ? true : false);

                case CallStationSelectionType.AckTimeout:
                    return ((this.AckTimeout == target) ? true : false);

                case CallStationSelectionType.ProcessTimeout:
                    return ((this.ProcessTimeout == target) ? true : false);

                case CallStationSelectionType.Disabled:
                    return ((this.Disabled == target) ? true : false);

                case CallStationSelectionType.Selected:
                    return ((this.SelectedCounterValue == target) ? true : false);

                case CallStationSelectionType.Tamper:
                    return ((this.Tamper == target) ? true : false);

                case CallStationSelectionType.SecondaryCallIn:
                    return ((this.CallInSecondaryOutput == target) ? true : false);

                default:
                    return (false);
            }
        }

        /// <summary>
        /// Only ISScreenObject can be auto-created, matching the single branch in AutoCreate.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            return (typeof(T) == typeof(ISScreenObject));
        }

        /// <summary>
        /// Builds a ready-made screen object for this station from project images and a click
        /// sound. Any other T returns default(T).
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                // Images come from the Intercom placeholder and the sound from the Selections
                // placeholder. Each child lookup may yield null, and the layout chosen at the end
                // depends on whether all five images were found.
                ISPlaceholder intercomImages = this.Project.Root_Images.FindChild<ISPlaceholder>("Intercom", true, false);
                ISPlaceholder selectionSounds = this.Project.Root_Sounds.FindChild<ISPlaceholder>("Selections", true, false);
                ISImage stateGreen = intercomImages.FindChild<ISImage>("green.gif", true, false);
                ISImage stateYellow = intercomImages.FindChild<ISImage>("yellow.gif", true, false);
                ISImage stateRed = intercomImages.FindChild<ISImage>("red.gif", true, false);
                ISImage stateMagenta = intercomImages.FindChild<ISImage>("magenta.gif", true, false);
                ISImage stateDullRed = intercomImages.FindChild<ISImage>("dull_red.gif", true, false);
                // clickSound goes into every Play action below even if this lookup returned null.
                ISSound clickSound = selectionSounds.FindChild<ISSound>("Click.wav", true, false);
                // True only when all five images were found. Yellow, red, magenta and dull red
                // count here even though only green decides the Normal label color.
                bool imagesFound = (stateGreen != null) && (stateYellow != null) && (stateRed != null) && (stateMagenta != null) && (stateDullRed != null);

                ActionArray selectedActions = new ActionArray(new List<ActionItem>() {
                    new ActionItem(ActionType.SelectCallStation, this),
                    new ActionItem(ActionType.Play, clickSound)
                });

                ActionArray deselectedActions = new ActionArray(new List<ActionItem>() {
                    new ActionItem(ActionType.DeselectCallStation, this),
                    new ActionItem(ActionType.Play, clickSound)
                });

                // Create screen object.
                ISScreenObject screenObject = new ISScreenObject();
                // Initial style and rectangle. Both branches at the end replace the style and set
                // a DrawingRegion.
                screenObject.Name = this.Name;
                screenObject.Style = ScreenObjectStyle.NoFrame;
                screenObject.LogOnClick = true;
                screenObject.DrawingRect = new Rect(0, 0, 35, 35);
                screenObject.States[0].OutsideBorderWidth = 0;

                // Both stay null and are passed to every AddState call.
                ISScreenObject mimicScreen = null;
                ISObject mimicTarget = null;

                // Normal State
                screenObject.States[0].Name = "Normal";
                // State 0 already exists and becomes Normal. The AddState calls below append
                // eleven more: Selected, Disabled, Disabled & Selected, Call-In, Call-In &
                // Selected, the four Call-In Acked variants, Tamper and Tamper & Selected. That
                // gives the twelve indices the button branch colors.
                screenObject.States[0].Image = stateGreen;
                // Falls back to gray text when the green image is missing.
                screenObject.States[0].LabelColor = ((stateGreen != null) ? Colors.Green : Colors.Gray);
                // Every state pairs a call-station action with the click sound. States whose
                // expressions include Selected deselect and the rest select, so a click toggles
                // selection. Within a state, every expression but the last carries And and the
                // last carries None; the Acked states need CallIn false (Not) and SecondaryCallIn
                // true.
                screenObject.States[0].MouseDownActionArray.AddRange(new List<ActionItem>() {
                    new ActionItem(ActionType.SelectCallStation, this),
                    new ActionItem(ActionType.Play, clickSound)
                });

                // Select State
                screenObject.AddState("Selected", mimicScreen, mimicTarget, 1, stateGreen, Colors.Black, Colors.Black, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Selected, ExprQualifierType.None, ExprOperatorType.None)},
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.DeselectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Disabled State
                screenObject.AddState("Disabled", mimicScreen, mimicTarget, 0, stateYellow, Colors.Yellow, Colors.Gray, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Disabled, ExprQualifierType.None, ExprOperatorType.None)},
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.SelectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Disabled & Selected State
                screenObject.AddState("Disabled & Selected", mimicScreen, mimicTarget, 3, stateYellow, Colors.Black, Colors.Black, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Selected, ExprQualifierType.None, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Disabled, ExprQualifierType.None, ExprOperatorType.None)},
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.DeselectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Call-In State
                screenObject.AddState("Call-In", mimicScreen, mimicTarget, 7, stateDullRed, Colors.DarkRed, Colors.Gray, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.CallIn, ExprQualifierType.None, ExprOperatorType.None)},
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.SelectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Call-In & Selected State
                screenObject.AddState("Call-In & Selected", mimicScreen, mimicTarget, 5, stateRed, Colors.Black, Colors.Black, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Selected, ExprQualifierType.None, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.CallIn, ExprQualifierType.None, ExprOperatorType.None)},
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.DeselectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Call-In Acked State
                screenObject.AddState("Call-In Acked", mimicScreen, mimicTarget, 0, stateRed, Colors.Red, Colors.Gray, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.CallIn, ExprQualifierType.Not, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.SecondaryCallIn, ExprQualifierType.None, ExprOperatorType.None)},  
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.SelectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Call-In Acked & Selected State
                screenObject.AddState("Call-In Acked & Selected", mimicScreen, mimicTarget, 7, stateRed, Colors.Black, Colors.Black, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.CallIn, ExprQualifierType.Not, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.SecondaryCallIn, ExprQualifierType.None, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Selected, ExprQualifierType.None, ExprOperatorType.None)},
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.DeselectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Call-In Acked & Disabled State
                screenObject.AddState("Call-In Acked & Disabled", mimicScreen, mimicTarget, 3, stateYellow, Colors.Red, Colors.Red, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.CallIn, ExprQualifierType.Not, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.SecondaryCallIn, ExprQualifierType.None, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Disabled, ExprQualifierType.None, ExprOperatorType.None)},
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.SelectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Call-In Acked, Disabled & Selected State
                screenObject.AddState("Call-In Acked, Disabled & Selected", mimicScreen, mimicTarget, 4, stateYellow, Colors.DarkRed, Colors.DarkRed, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.CallIn, ExprQualifierType.Not, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.SecondaryCallIn, ExprQualifierType.None, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Disabled, ExprQualifierType.None, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Selected, ExprQualifierType.None, ExprOperatorType.None)},  
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.DeselectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Tamper State
                screenObject.AddState("Tamper", mimicScreen, mimicTarget, 0, stateMagenta, Colors.Purple, Colors.Gray, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Tamper, ExprQualifierType.None, ExprOperatorType.None)}, 
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.SelectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // Tamper & Selected State
                screenObject.AddState("Tamper & Selected", mimicScreen, mimicTarget, 11, stateMagenta, Colors.Purple, Colors.Gray, new List<Expression>() {
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Selected, ExprQualifierType.None, ExprOperatorType.And),
                        new Expression(this, (ExprSelectionType)CallStationSelectionType.Tamper, ExprQualifierType.None, ExprOperatorType.None)},  
                    new ActionArray(new List<ActionItem>() {
                        new ActionItem(ActionType.DeselectCallStation, this),
                        new ActionItem(ActionType.Play, clickSound)
                    })
                );

                // With all images present, the object becomes an 85 by 88 image rectangle labelled
                // with the station name. Otherwise it becomes a 75 by 25 button whose interior
                // color shows the state.
                if (imagesFound)
                {
                    // Bold 14 pt Arial, shared by every state's label.
                    TextFormat textFormat = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 14.0, false, false);
                    screenObject.DrawingRegion = new List<Point> { new Point(0, 0), new Point(85, 88) };
                    screenObject.Style = ScreenObjectStyle.Rectangle;
                    foreach (ObjectState state in screenObject.States)
                    {
                        // The leading newline puts the name on the label's second line.
                        state.Label = Environment.NewLine + this.Name;
                        state.LabelObject = null;
                        state.LabelFont = textFormat;
                        state.FillStyle = FillStyles.NoFill;
                        state.OutsideBorderWidth = 0;
                        state.HighlightColor = Colors.Gray;
                        state.InteriorColor = Colors.Gray;
                    }
                }
                else
                {
                    screenObject.DrawingRegion = new List<Point> { new Point(0, 0), new Point(75, 25) };
                    screenObject.Style = ScreenObjectStyle.Button;
                    // Index i colors state i: green for Normal and Selected, yellow for the four
                    // disabled states, dark red for Call-In, red for Call-In & Selected and the
                    // two non-disabled Acked states, and purple for both Tamper states.
                    Color[] interiorColors = new Color[] { Colors.Green, Colors.Green, Colors.Yellow, Colors.Yellow, Colors.DarkRed, 
                        Colors.Red, Colors.Red, Colors.Red, Colors.Yellow, Colors.Yellow, Colors.Purple, Colors.Purple };
                    // The bound 12 and the array length must equal the number of states, so keep
                    // them in step with the AddState calls.
                    for (int index = 0; index < 12; index++)
                    {
                        screenObject.States[index].InteriorColor = interiorColors[index];
                        // Button labels take the station itself as LabelObject, whereas the image
                        // branch clears LabelObject and uses text.
                        screenObject.States[index].LabelObject = this;
                    }
                }

                // T is ISScreenObject here, so the as-cast returns the built object.
                return(screenObject as T);
            }
            return (default(T));
        }

        /// <summary>
        /// Starts from the base errors, substituting an empty list for null, then adds the errors
        /// for each action array.
        /// </summary>
        public override List<PropertyError> Validate()
        {
            List<PropertyError> errors = base.Validate();
            if (errors == null)
                errors = new List<PropertyError>();

            // Property names are passed to GetProperty as strings, so renaming a property means
            // updating its string too. The same "" and true arguments apply to all eleven arrays.
            ValidateActions(GetType().GetProperty("CallInActions"), "", this.CallInActions, true, errors);
            ValidateActions(GetType().GetProperty("CallInAckActions"), "", this.CallInAckActions, true, errors);
            ValidateActions(GetType().GetProperty("CallInAckTimeoutActions"), "", this.CallInAckTimeoutActions, true, errors);
            ValidateActions(GetType().GetProperty("DisabledActions"), "", this.DisabledActions, true, errors);
            ValidateActions(GetType().GetProperty("EnabledActions"), "", this.EnabledActions, true, errors);
            ValidateActions(GetType().GetProperty("SelectedActions"), "", this.SelectedActions, true, errors);
            ValidateActions(GetType().GetProperty("DeselectedActions"), "", this.DeselectedActions, true, errors);
            ValidateActions(GetType().GetProperty("ProcessedActions"), "", this.ProcessedActions, true, errors);
            ValidateActions(GetType().GetProperty("ProcessTimeoutActions"), "", this.ProcessTimeoutActions, true, errors);
            ValidateActions(GetType().GetProperty("TamperActions"), "", this.TamperActions, true, errors);
            ValidateActions(GetType().GetProperty("TamperRestoreActions"), "", this.TamperRestoreActions, true, errors);

            // Null signals a valid station to callers, so an empty list is never returned.
            if (errors.Count > 0)
                return(errors);
            return (null);
        }
	}
}
