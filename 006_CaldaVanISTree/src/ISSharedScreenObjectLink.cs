/*
 * Defines a screen object that places an ISSharedScreenObject on a screen by reference. Its size
 * is not its own: Width and Height read through to the referenced shared object and refuse
 * assignment, while Left and Top are exposed as position fields. It never accepts a drop and
 * starts with a two-point drawing region at the origin.
 */
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using System;
using System.Windows;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Wide)]
    public class ISSharedScreenObjectLink : ISScreenObject
    {
        [DoNotSerialize]
        [ControlType(UIControlType.TextWhole, Label = "X Position:", LabelID = "XPOSITION")]
        public override double Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        [DoNotSerialize]
        [ControlType(UIControlType.TextWhole, Label = "Y Position:", LabelID = "YPOSITION")]
        public override double Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        [ControlType(UIControlType.Lookup, Label = "Shared Screen Object:", LabelID = "SHAREDSCREENOBJECT")]
        [RuleType(UIRuleType.DomainRestriction, DataType = typeof(ISSharedScreenObject))]
        [RuleType(UIRuleType.Disable)]
        public ISSharedScreenObject SharedScreenObject
        {
            get;
            set;
        }

        [DoNotSerialize]
        public override double Width
        {
            // With no shared object assigned, the link reports a 0 × 0 size. Any assignment to
            // Width or Height throws ArgumentException, so size changes must be made on the shared
            // object.
            get { return SharedScreenObject == null ? 0 : SharedScreenObject.Width; }
            set { throw new ArgumentException(); }
        }

        [DoNotSerialize]
        public override double Height
        {
            get { return SharedScreenObject == null ? 0 : SharedScreenObject.Height; }
            set { throw new ArgumentException(); }
        }

        public override bool CanDrop(ISObject DropTarget)
        {
            return false;
        }

        public override string ImageKey => "ISRoutingLevel";

        public ISSharedScreenObjectLink()
            : base(ScreenObjectStyle.SharedStyle)
        {
            Name = "New Shared Screen Object Link";

            DrawingRegion.Clear();
            DrawingRegion.Add(new Point());
            DrawingRegion.Add(new Point());
        }
    }
}
