/*
 * Defines a slim-layout screen object drawn as a poly circuit line, carrying a line style, start
 * and end meter positions, an alarm zone, active and inactive images and two alarm lists. The
 * constructor resets the drawing region to two points. The Style setter makes sure a default state
 * exists. Update copies the poly-specific settings after the base copy.
 */
namespace CaldaVan.ISTree
{
    using CaldaVan.CommonUtil;
    using CaldaVan.UIFramework;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    [Layout(LayoutType.Slim)]
    public class ISPolyScreenObject : ISScreenObject
    {
        public override ScreenObjectStyle Style
        {
            get { return base.Style; }
            set
            {
                base.Style = value;

                // Setting any style creates States with one initialized ObjectState when none
                // exists; an existing list is left as it is.
                if (States == null)
                {
                    States = new List<ObjectState>();
                    ObjectState state = new ObjectState();
                    state.Init();
                    States.Add(state);
                }
            }
        }

        /// <summary>Gets or sets this instance's PolyLineStyle.</summary>
        public PolyLineStyle LineStyle { get; set; }

        [ControlType(UIControlType.None, LabelID = "POLYALARMZONE", Label = "Alarm Zone:")]
        [RuleType(UIRuleType.DomainRestriction, DataType = typeof(ISAlarmZone))]
        public ISAlarmZone AlarmZone { get; set; }

        [ControlType(UIControlType.None, LabelID = "POLYSTARTMETER", Label = "Starting Location:")]
        public ushort StartMeter { get; set; }

        [ControlType(UIControlType.None, LabelID = "POLYENDMETER", Label = "Ending Location:")]
        public ushort EndMeter { get; set; }

        [ControlType(UIControlType.None, LabelID = "POLYACTIVEIMAGE", Label = "Active Image:")]
        [RuleType(UIRuleType.DomainRestriction, DataType = typeof(ISImage))]
        public ISImage ActiveImage { get; set; }

        [ControlType(UIControlType.None, LabelID = "POLYINACTIVEIMAGE", Label = "Inactive Image:")]
        [RuleType(UIRuleType.DomainRestriction, DataType = typeof(ISImage))]
        public ISImage InactiveImage { get; set; }

        public List<UInt32> AlarmLocations { get; set; }

        public List<bool> AlarmsActive { get; set; }
        public override string ImageKey => "tool_polygon";

        public ISPolyScreenObject()
            : base(ScreenObjectStyle.PolyCircuitLine)
        {
            Name = "New Poly Object";



            // The drawing region is replaced by exactly two points, both at the origin, since new
            // Point() is (0,0).
            DrawingRegion.Clear();
            DrawingRegion.Add(new Point());
            DrawingRegion.Add(new Point());

            AlarmLocations = new List<uint>();
            AlarmsActive = new List<bool>();
        }

        public override void Update(ISObject updateWith)
        {
            base.Update(updateWith);

            // updateWith must be an ISPolyScreenObject: for any other type, as gives null and the
            // next line throws NullReferenceException. Only LineStyle, StartMeter and EndMeter are
            // copied here; the alarm zone, images and alarm lists are not.
            ISPolyScreenObject updatingWithPoly = updateWith as ISPolyScreenObject;
            LineStyle = updatingWithPoly.LineStyle;
            StartMeter = updatingWithPoly.StartMeter;
            EndMeter = updatingWithPoly.EndMeter;
        }
    }
}
