using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// A drawn object on a screen: a frame style, a drawing region and a list of states, each with
    /// its own look, activation expressions and actions. Child screen objects use screen
    /// coordinates, not coordinates relative to this object.
    /// </summary>
    [Layout(LayoutType.Slim)]
    public class ISScreenObject : ISObject
    {
        private ScreenObjectStyle style;

        /// <summary>
        /// Two points: the origin (left, top) first, then the size (width, height). A poly object
        /// keeps its own points here instead.
        /// </summary>
        public List<Point> DrawingRegion { get; set; }

        [DoNotSerialize]
        public virtual double Left
        {
            get { return DrawingRegion[0].X; }
            set { DrawingRegion[0] = new Point(value, DrawingRegion[0].Y); }
        }

        [DoNotSerialize]
        public virtual double Top
        {
            get { return DrawingRegion[0].Y; }
            set { DrawingRegion[0] = new Point(DrawingRegion[0].X, value); }
        }

        [DoNotSerialize]
        public virtual double Width
        {
            get { return DrawingRegion[1].X; }
            set { DrawingRegion[1] = new Point(value, DrawingRegion[1].Y); }
        }

        [DoNotSerialize]
        public virtual double Height
        {
            get { return DrawingRegion[1].Y; }
            set { DrawingRegion[1] = new Point(DrawingRegion[1].X, value); }
        }

        [DoNotSerialize]
        public Rect DrawingRect
        {
            get { return new Rect(Left, Top, Width, Height); }
            set { SetRectRegion(value.X, value.Y, value.Width, value.Height); }
        }

        [DoNotSerialize]
        public Size Size
        {
            get { return new Size(Width, Height); }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }

        public virtual ScreenObjectStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Custom controls are drawn by their own control rather than as a framed shape.
        /// </summary>
        public virtual bool IsCustomControl
        {
            get { return false; }
        }

        [ControlType(UIControlType.Custom, Label = "States:", LabelID = "SCREENOBJECTSTATES")]
        public List<ObjectState> States { get; set; }

        /// <summary>
        /// Index of the state shown now; set while running, never stored.
        /// </summary>
        [DoNotSerialize]
        public int CurrentState { get; set; }

        /// <summary>
        /// When set, each click on the object is written to the activity log.
        /// </summary>
        public bool LogOnClick { get; set; }

        public ISScreenObject()
            : this(ScreenObjectStyle.NoFrame)
        {
        }

        public ISScreenObject(ScreenObjectStyle style)
        {
            Name = "New Screen Object";
            DrawingRegion = new List<Point> { new Point(0, 0), new Point(75, 25) };
            // The style is set first: some subclasses create their first state in the Style setter.
            Style = style;
            if (States == null)
                States = new List<ObjectState> { new ObjectState() };
            CurrentState = 0;
            LogOnClick = false;
        }

        public void SetRectRegion(double x, double y, double width, double height)
        {
            DrawingRegion = new List<Point> { new Point(x, y), new Point(width, height) };
        }

        /// <summary>
        /// Returns the origin and the size, in that order. A poly object gives the bounds of its
        /// points.
        /// </summary>
        public List<Point> GetRectangle(bool includeChildren)
        {
            Rect rect;
            if (Style == ScreenObjectStyle.PolyLine || Style == ScreenObjectStyle.Polygon || Style == ScreenObjectStyle.PolyCircuitLine)
            {
                rect = Rect.Empty;
                foreach (Point point in DrawingRegion)
                    rect.Union(point);
            }
            else
                rect = new Rect(Left, Top, Width, Height);
            return new List<Point> { new Point(rect.X, rect.Y), new Point(rect.Width, rect.Height) };
        }

        /// <summary>
        /// A new state looking like the first one, with no expressions and no actions. It is not
        /// added to States.
        /// </summary>
        public ObjectState CreateState()
        {
            return new ObjectState(States.Count > 0 ? States[0] : null);
        }

        /// <summary>
        /// Appends a state. It starts from the mimic screen object's look when one is given (else
        /// this object's), and labels the mimic target when one is given. Null expressions or
        /// actions leave the new state's empty ones.
        /// </summary>
        public ObjectState AddState(string name, ISScreenObject mimicScreen, ISObject mimicTarget, ushort flashTo, ISImage image,
            Color labelColor, Color interiorColor, List<Expression> expressions, ActionArray mouseDown)
        {
            ObjectState state = mimicScreen != null ? mimicScreen.CreateState() : CreateState();
            state.Name = name;
            if (mimicTarget != null)
                state.LabelObject = mimicTarget;
            state.FlashToState = flashTo;
            state.Image = image;
            state.LabelColor = labelColor;
            state.InteriorColor = interiorColor;
            if (expressions != null)
                state.ActiveExpression = expressions;
            if (mouseDown != null)
                state.MouseDownActionArray = mouseDown;
            States.Add(state);
            return state;
        }

        public override void Update(ISObject updateWith)
        {
            base.Update(updateWith);

            ISScreenObject screenObject = updateWith as ISScreenObject;
            if (screenObject != null)
            {
                Style = screenObject.Style;
                DrawingRegion = new List<Point>(screenObject.DrawingRegion);
                LogOnClick = screenObject.LogOnClick;
            }
        }

        /// <summary>
        /// Collects the name and state labels, and each state's label object, expression targets
        /// and action targets (sounds aside, as on a screen).
        /// </summary>
        public override void GetReprogramData(List<ISObject> points, List<string> text, bool includeChildren)
        {
            List<string> texts = new List<string> { Name };
            List<ISObject> targets = new List<ISObject>();
            foreach (ObjectState state in States)
            {
                texts.Add(state.Label);
                targets.Add(state.LabelObject);
                foreach (Expression expression in state.ActiveExpression)
                    targets.Add(expression.Target);
                foreach (ActionArray actionArray in state.ActionArrays)
                    foreach (ActionItem action in actionArray)
                        targets.Add(action.Target);
            }

            foreach (string item in texts)
                if (!string.IsNullOrEmpty(item) && !text.Contains(item))
                    text.Add(item);
            foreach (ISObject target in targets)
                if (target != null && !(target is ISSound) && !points.Contains(target))
                    points.Add(target);

            base.GetReprogramData(points, text, includeChildren);
        }

        /// <summary>
        /// Like a screen: the replacements go into a clone, which is added to changedNodes when
        /// anything changed; children are reprogrammed on their own.
        /// </summary>
        public override void Reprogram(List<ISObject> changedNodes, List<ISObject> points, List<ISObject> replacementPoint,
            List<string> text, List<string> replacementText, bool includeChildren)
        {
            ISScreenObject newObject = Project.Clone(this, false) as ISScreenObject;
            bool modified = false;
            for (int i = 0; i < text.Count; i++)
            {
                if (newObject.Name == text[i])
                {
                    newObject.Name = replacementText[i];
                    modified = true;
                }
                foreach (ObjectState state in newObject.States)
                    if (state.Label == text[i])
                    {
                        state.Label = replacementText[i];
                        modified = true;
                    }
            }

            for (int i = 0; i < points.Count; i++)
            {
                foreach (ObjectState state in newObject.States)
                {
                    if (state.LabelObject == points[i])
                    {
                        state.LabelObject = replacementPoint[i];
                        modified = true;
                    }
                    foreach (Expression expression in state.ActiveExpression)
                        if (expression.Target == points[i])
                        {
                            expression.Target = replacementPoint[i];
                            modified = true;
                        }
                    foreach (ActionArray actionArray in state.ActionArrays)
                        foreach (ActionItem action in actionArray)
                            if (action.Target == points[i])
                            {
                                action.Target = replacementPoint[i];
                                modified = true;
                            }
                }
            }

            if (modified)
                changedNodes.Add(newObject);

            base.Reprogram(changedNodes, points, replacementPoint, text, replacementText, includeChildren);
        }

        public override List<PropertyError> Validate()
        {
            List<PropertyError> errors = base.Validate();
            if (errors == null)
                errors = new List<PropertyError>();

            PropertyInfo property = GetType().GetProperty("States");
            foreach (ObjectState state in States)
                foreach (ActionArray actions in state.ActionArrays)
                    ValidateActions(property, state.Name + ": ", actions, false, errors);

            if (errors.Count > 0)
                return errors;
            return null;
        }
    }
}
