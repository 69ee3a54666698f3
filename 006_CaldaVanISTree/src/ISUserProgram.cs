/*
 * Holds the path of a program file (the picker filters to .exe, .com or .bat) and a find-window
 * flag, and can generate a screen button that launches that program. CanAutoCreate accepts
 * ISScreenObject as the only target type. AutoCreate builds the button for that type and returns
 * null for any other type.
 */
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.HorizontalScrollWithButtons, false)]
    public class ISUserProgram : ISObject
    {
        [ControlType(UIControlType.Text, Label = "Path:", LabelID="PATH")]
        [RuleType(UIRuleType.FilterPattern, StringValue = "FilterPattern", DataField = "Program Files(*.exe;*.com;*.bat)|*.exe;*.com;*.bat")]
        public string Path { get; set; }
        [ControlType(UIControlType.Checkbox, Label = "Find Window:", LabelID = "FINDWINDOW")]
        public bool FindWindow { get; set; }

        public ISUserProgram()
        {
            Name = "New User Program";
            Path = "";
            FindWindow = false;
        }

        public override bool CanAutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
                return true;
            return false;
        }

        /// <summary>
        /// Creates a new instance of the specified underlying ISTree object, using this as the underlying object.  In this case creates an ISScreenObject.
        /// </summary>
        /// <typeparam name="T">The type of underlying ISTree object to create.</typeparam>
        /// <returns>The new ISScreenObject.</returns>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                // Looks up Click.wav among the project's application sounds so that the button can
                // play it on mouse down; this relies on Project being set.
                ISSound soundObject = Project.Root_ApplicationSounds.FindChild<ISSound>("Click.wav", true, false);
                ISScreenObject guiObject = new ISScreenObject();
                guiObject.Name = Name;
                guiObject.Style = ScreenObjectStyle.Button;
                guiObject.LogOnClick = true;
                // Places the button in a 75 by 25 rectangle at the origin.
                guiObject.SetRectRegion(0, 0, 75, 25);
                // States[0] is used as the button's up state. Its label refers back to this
                // program, and mouse down plays the sound first, then loads the program.
                ObjectState buttonUpState = guiObject.States[0];
                buttonUpState.LabelObject = this;
                buttonUpState.MouseDownActionArray.Add(new ActionItem(ActionType.Play, soundObject));
                buttonUpState.MouseDownActionArray.Add(new ActionItem(ActionType.LoadProgram, this));
                return guiObject as T;
            }
            return null;
        }
    }
}
