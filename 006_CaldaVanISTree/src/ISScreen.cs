/*
 * Models a screen: a page with a size and background colour whose children are screen objects,
 * plus action lists that run when the screen is displayed and when it is dismissed. The two lists
 * are shown to the editor as one pair, with index 0 for display and index 1 for dismiss, which
 * validation and reprogramming also iterate. Other members auto-create a button that displays the
 * screen, select nested objects inside a rectangle, and find links to a shared screen object.
 * Reprogramming works in two steps: GetReprogramData collects names and action targets, then
 * Reprogram builds a modified clone from parallel replacement lists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    [Layout(UIFramework.LayoutType.StackedItemControl, false)]
    public class ISScreen : ISObject
    {
        [ControlType(UIFramework.UIControlType.PageDouble, Label = "Width:", LabelID = "WIDTH")]
        public double Width { get; set; }

        [ControlType(UIFramework.UIControlType.PageDouble, Label = "Height:", LabelID = "HEIGHT")]
        public double Height { get; set; }

        [ControlType(UIFramework.UIControlType.PageColor, Label = "Background Color:", LabelID = "BACKGROUND")]
        public Color BackgroundColor { get; set; }

        public ActionArray OnDisplayActions { get; set; }

        public ActionArray OnDismissActions { get; set; }

        [ControlType(UIFramework.UIControlType.ActionsArray, Label = "Display/Dismiss Actions", LabelID = "DISPLAYDISMISSACTIONS")]
        [RuleType(UIFramework.UIRuleType.Action, StringValue = "On Display", IntValue = 0)]
        [RuleType(UIFramework.UIRuleType.Action, StringValue = "On Dismiss", IntValue = 1)]
        [DoNotSerialize()]
        public ComboActionArray DisplayActionArrays
        {
            // Builds a new pair from the current lists on each read; the order matters because the
            // setter reads by index.
            get
            {
                ComboActionArray displayActionArrays = new ComboActionArray();
                displayActionArrays.Add(OnDisplayActions);
                displayActionArrays.Add(OnDismissActions);

                return displayActionArrays;
            }
            // Expects at least two entries: entry 0 becomes the display actions and entry 1 the
            // dismiss actions.
            set
            {
                OnDisplayActions = value[0];
                OnDismissActions = value[1];
            }
        }

        /// <summary>
        /// For example, ID 5, parent "Screens" and name "Main" give "[5] Screens\Main".
        /// </summary>
        public override string ValueName { get { return "[" + ID + "] " + Parent.Name + @"\" + Name; } }

        public static string DefaultImageKey { get { return "ISScreen"; } }

        /// <summary>
        /// Both action lists start empty, so the pair built by DisplayActionArrays holds no null
        /// entries on a new screen.
        /// </summary>
        public ISScreen()
            : base()
        {
            Name = "New Screen";
            Width = 1024;
            Height = 768;
            BackgroundColor = Colors.LightGray;
            OnDisplayActions = new ActionArray();
            OnDismissActions = new ActionArray();
        }

        public override ISObject CreateChild()
        {
            return new ISScreenObject();
        }

        /// <summary>
        /// True when the target is a screen object of any derived type.
        /// </summary>
        public override bool CanDrop(ISObject DropTarget)
        {
            //	Only screen objects can be dropped inside another one.
            return DropTarget is ISScreenObject || DropTarget.GetType().IsSubclassOf(typeof(ISScreenObject));
        }
        /// <summary>
        /// Only screen objects can be auto-created, which matches the single branch in AutoCreate.
        /// </summary>
        public override bool CanAutoCreate<T>()
        {
            return typeof(T) == typeof(ISScreenObject);
        }
        public override bool CanReprogram { get { return true; } }
        /// <summary>
        /// Builds a 75 by 35 light-grey button labelled with this screen, whose mouse-down action
        /// displays the screen.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISScreenObject screenObject = new ISScreenObject();
                screenObject.Name = Name;
                screenObject.DrawingRect = new Rect(0, 0, 75, 35);

                ObjectState state = screenObject.States[0];
                state.Name = "Display Screen";
                state.FillStyle = FillStyles.SolidFill;
                state.InteriorColor = Colors.LightGray;
                state.LabelObject = this;
                state.LabelColor = Colors.Black;
                state.LabelFont = ISProject.GetDefaultFont();

                ActionItem actionItem = new ActionItem(ActionType.Display, this);
                state.MouseDownActionArray.Add(actionItem);

                return screenObject as T;
            }
            else
                return null;
        }

        //	Determine which screen objects are fully within the
        //	the rectange.
        private void GetSelectedObjects(ISScreenObject screenObj, List<ISScreenObject> selectedObjs, Rect rect)
        {
            // Each object is tested on its own, so a child lying fully inside the rectangle is
            // selected even when its parent is not. Results come depth-first, with each parent
            // before its children.
            List<Point> points = screenObj.GetRectangle(false);
            Rect r = new Rect(points[0].X, points[0].Y, points[1].X, points[1].Y);

            if (rect.Contains(r))
                selectedObjs.Add(screenObj);

            //	Traveral children...
            foreach (ISScreenObject so in screenObj)
                GetSelectedObjects(so, selectedObjs, rect);
        }

        /// <summary>
        /// Every top-level child is treated as an ISScreenObject and searched recursively into one
        /// shared result list.
        /// </summary>
        public List<ISScreenObject> GetSelectedObjects(Rect rect)
        {
            List<ISScreenObject> selectedObjs = new List<ISScreenObject>();

            foreach (ISScreenObject so in Children)
                GetSelectedObjects(so, selectedObjs, rect);

            return selectedObjs;
        }

        public override bool IsValidAction(ActionType actionType)
        {
            return actionType == ActionType.Display || actionType == ActionType.PushScreen
                 || actionType == ActionType.PopScreen;
        }

        /// <summary>
        /// Adds errors for both action lists to the base errors, then returns null rather than an
        /// empty list when nothing was found.
        /// </summary>
        public override List<UIFramework.PropertyError> Validate()
        {
            List<UIFramework.PropertyError> result = base.Validate();
            if (result == null)
                result = new List<UIFramework.PropertyError>();

            ValidateActions(this.GetType().GetProperty("OnDisplayActions"), "", OnDisplayActions, true, result);
            ValidateActions(this.GetType().GetProperty("OnDismissActions"), "", OnDismissActions, true, result);

            if (result.Count > 0)
                return result;
            else
                return null;
        }

        /// <summary>
        /// The first call, with no screen object, scans the screen's own children. Each recursive
        /// call checks the current object and then its children, collecting every link to the given
        /// shared object at any depth into one shared list.
        /// </summary>
        public List<ISSharedScreenObjectLink> GetSSOLinks(ISSharedScreenObject sso, ISScreenObject screenObject = null, List<ISSharedScreenObjectLink> links = null)
        {
            if (links == null)
                links = new List<ISSharedScreenObjectLink>();

            if ((screenObject != null) && (screenObject is ISSharedScreenObjectLink) && 
                (screenObject as ISSharedScreenObjectLink).SharedScreenObject == sso)
                links.Add(screenObject as ISSharedScreenObjectLink);

            List<ISObject> screenObjects = Children;
            if (screenObject != null)
                screenObjects = screenObject.Children;

            foreach (ISScreenObject child in screenObjects)
                GetSSOLinks(sso, child, links);

            return links;
        }

        /// <summary>
        /// The lists act as sets: the screen name is added once, and each action target that is not
        /// a sound is added once. Child screen objects add their own data when includeChildren is
        /// set.
        /// </summary>
        public override void GetReprogramData(List<ISObject> points, List<string> text, bool includeChildren)
        {
            if (!text.Contains(Name))
                text.Add(Name);

            foreach (ActionArray actionArray in DisplayActionArrays)
            {
                foreach (ActionItem action in actionArray)
                    if (action.Target != null && !(action.Target is ISSound) && !points.Contains(action.Target))
                        points.Add(action.Target);
            }

            if (includeChildren)
            {
                foreach (ISScreenObject screenObject in Children)
                    screenObject.GetReprogramData(points, text, includeChildren);
            }
        }

        /// <summary>
        /// Text and replacementText are parallel by index, as are points and replacementPoint. The
        /// clone is added to changedNodes only when a name or target changed.
        /// </summary>
        public override void Reprogram(List<ISObject> changedNodes, List<ISObject> points, List<ISObject> replacementPoint,
            List<string> text, List<string> replacementText, bool includeChildren)
        {
            ISScreen newScreen = Project.Clone(this, false) as ISScreen;
            bool modified = false;
            // Renames chain: with pairs A→B then B→C, a screen named A ends up named C, because
            // each step re-reads the clone's name.
            for (int i = 0; i < text.Count; i++)
            {
                if (newScreen.Name == text[i])
                {
                    newScreen.Name = replacementText[i];
                    modified = true;
                }
            }

            for (int i = 0; i < points.Count; i++)
            {
                foreach (ActionArray actionArray in newScreen.DisplayActionArrays)
                {
                    foreach (ActionItem action in actionArray)
                        if (action.Target == points[i])
                        {
                            action.Target = replacementPoint[i];
                            modified = true;
                        }
                }
            }

            if (modified)
                changedNodes.Add(newScreen);

            // Children of the original screen, not of the clone, receive the same lists and each
            // adds its own changed clone.
            if (includeChildren)
            {
                foreach (ISObject child in this)
                    child.Reprogram(changedNodes, points, replacementPoint, text, replacementText, includeChildren);
            }
        }
    }
}
