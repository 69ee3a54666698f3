namespace CaldaVan.ISTree
{
    using CaldaVan.UIFramework;

    /// <summary>
    /// What a user gets on logon: the view, lead-in screen, IM layout and user mask. A user's
    /// DefaultLogon applies on any workstation without a conditional logon for its Client.
    /// </summary>
    [Layout(LayoutType.OneColumn)]
    public class ConditionalLogon
    {
        [ControlType(UIControlType.ComboBox, Label = "Workstation:", LabelID = "LOGONCLIENT")]
        [RuleType(UIRuleType.ItemDataType, DataType = typeof(ISComputer))]
        public ISComputer Client { get; set; }

        /// <summary>
        /// The choices come from the user's GetComboValues, which offers only the views the user
        /// is allowed.
        /// </summary>
        [ControlType(UIControlType.ComboBox, Label = "View:", LabelID = "LOGONVIEW")]
        public ViewTypeEnum View { get; set; }

        [ControlType(UIControlType.ComboBox, Label = "Screen:", LabelID = "LOGONSCREEN")]
        [RuleType(UIRuleType.ItemDataType, DataType = typeof(ISScreen))]
        public ISScreen Screen { get; set; }

        [ControlType(UIControlType.ComboBox, Label = "IM Layout:", LabelID = "LOGONIMLAYOUT")]
        [RuleType(UIRuleType.ItemDataType, DataType = typeof(ISIMLayout))]
        public ISIMLayout IMLayout { get; set; }

        [ControlType(UIControlType.ComboBox, Label = "User Mask:", LabelID = "LOGONUSERMASK")]
        [RuleType(UIRuleType.ItemDataType, DataType = typeof(ISUserMask))]
        public ISUserMask UserMask { get; set; }

        [ControlType(UIControlType.CheckBox, Label = "IM Visible:", LabelID = "LOGONIMVISIBLE")]
        public bool IMVisible { get; set; }

        /// <summary>
        /// Clears the references and shows the IM. A view already chosen is kept; an unset one
        /// (0 names no view) becomes the Access Management view.
        /// </summary>
        public void Init()
        {
            Client = null;
            Screen = null;
            IMLayout = null;
            UserMask = null;
            IMVisible = true;
            if (View == 0)
                View = ViewTypeEnum.AccessManagementView;
        }
    }
}
