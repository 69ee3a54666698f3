/*
 * Defines a tree node carrying message text, laid out vertically with a text box and a Speak
 * button that forwards the text.
 */
#region
using CaldaVan.UIFramework;
using CaldaVan.ZendeTro;
#endregion

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Vertical, false)]
    public class ISMessage : ISObject
    {
        [ControlTypeAttribute(UIControlType.TextBox, Label = "Message:", LabelID = "MESSAGE")]
        public string Message { get; set; }
        [ControlTypeAttribute(UIControlType.Button, Label = "Speak", LabelID = "SPEAK")]
        public object Speak(ButtonData data)
        {
            // With no general command set, the button does nothing; the text is passed as it
            // stands, even if null.
            if (data.GeneralCommand != null) data.GeneralCommand(ButtonGeneralCommandType.Speak, Message);
            return null;
        }
        public ISMessage()
            : base()
        {
            Name = "New Message";
        }
        public override bool IsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                // Play is the only valid action; every other action type returns false.
                case ActionType.Play:
                    return true;
            }
            return false;
        }
    }
}
