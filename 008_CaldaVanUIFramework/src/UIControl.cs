namespace CaldaVan.UIFramework
{
    /// <summary>
    /// One control of a property page: the (dotted) property it edits and the kind of control.
    /// </summary>
    public class UIControl
    {
        public string PropertyName { get; set; }
        public UIControlType UIControlType { get; set; }
    }
}
