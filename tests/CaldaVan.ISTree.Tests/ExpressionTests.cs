/*
 * Checks how expressions evaluate. A list of expressions is folded left to right using each one's
 * operator and qualifier, and a single expression asks its target node for the chosen selection,
 * shown here for points, drivers, doors, alarm zones, call stations and panels.
 */
using System.Collections.Generic;
using CaldaVan.ISTree;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class ExpressionTests
    {
        /// <summary>
        /// Panels come from driver plug-ins; this one only reports a status point.
        /// </summary>
        private class StatusPanel : ISRTU
        {
            public ISIOPoint Status { get; set; }
            /// <summary>
            /// Returns null until Status is set, which lets the offline test see a panel with no
            /// status point.
            /// </summary>
            public override ISIOPoint PanelStatusPoint { get { return Status; } }
        }

        private static ISIOPoint Point(bool state) { return new ISIOPoint { State = state }; }

        /// <summary>
        /// Builds a one-term expression over the target with the given selection and returns its
        /// value.
        /// </summary>
        private static bool Is(ISObject target, ExprSelectionType selection) { return new Expression(target, selection).Evaluate(); }

        [Fact]
        public void ExpressionsFoldLeftToRight()
        {
            // a Or b And c reads (a || b) && c, not a || (b && c).
            List<Expression> expressions = new List<Expression> { new Expression(Point(true), 0, ExprQualifierType.None, ExprOperatorType.Or),
                new Expression(Point(false), 0, ExprQualifierType.None, ExprOperatorType.And), new Expression(Point(false)) };

            Assert.False(Expression.Evaluate(expressions));
            expressions[2].Qualifier = ExprQualifierType.Not;
            Assert.True(Expression.Evaluate(expressions));
            // With the first operator set to None, the test expects true, the first term's value,
            // even though both later terms are false.
            expressions[0].Operator = ExprOperatorType.None;
            expressions[2].Qualifier = ExprQualifierType.None;
            Assert.True(Expression.Evaluate(expressions));
            // An empty list evaluates to false.
            Assert.False(Expression.Evaluate(new List<Expression>()));
        }

        [Fact]
        public void NodesEvaluateTheirSelections()
        {
            ISIOPoint shunted = new ISIOPoint { Shunted = true };
            Assert.Equal(new[] { false, false, true }, new[] { shunted.Evaluate((int)PointSelectionType.State), shunted.Evaluate((int)PointSelectionType.Forced), shunted.Evaluate((int)PointSelectionType.Shunted) });

            ISSerializationTests.TestDriver driver = new ISSerializationTests.TestDriver { IsEnabled = true };
            Assert.Equal(new[] { true, false }, new[] { driver.Evaluate((int)DriverSelectionType.Enabled), driver.Evaluate((int)DriverSelectionType.Disabled) });

            ISDoorConstruct door = new ISDoorConstruct { DPS = Point(true), Lock = Point(true), LockStatus = Point(false) };
            // Lock is on while LockStatus is off, and the door still reads as Locked.
            Assert.Equal(new[] { true, false, true }, new[] { Is(door, ExprSelectionType.Open), Is(door, ExprSelectionType.Closed), Is(door, ExprSelectionType.Locked) });

            ISAlarmZone zone = new ISAlarmZone { AlarmPoint = Point(true) };
            zone.SensorList.Add(new SensorData { Sensor = Point(false), Latch = Point(true) });
            zone.SensorList.Add(new SensorData { Failure = Point(true) });
            // Sensor 1 reports alarm through its latch although the sensor itself is off, and
            // sensor 2 reports through its failure point. Sensor 3, which is not in the list,
            // reads false.
            Assert.Equal(new[] { true, true, true, false }, new[] { Is(zone, ExprSelectionType.AlarmZoneAlarm), Is(zone, ExprSelectionType.AlarmZoneSensor1Alarm),
                Is(zone, ExprSelectionType.AlarmZoneSensor2Fail), Is(zone, ExprSelectionType.AlarmZoneSensor3Fail) });

            ISCallStation station = new ISCallStation { CallIn = Point(true), CallInOutput = Point(false) };
            // CallIn is on, yet neither selection is expected to be true.
            Assert.Equal(new[] { false, false }, new[] { Is(station, ExprSelectionType.CallStationCallIn), Is(station, ExprSelectionType.CallStationNA) });
        }

        [Fact]
        public void PanelReportsDriverOfflineOnlyWhenOffline()
        {
            StatusPanel panel = new StatusPanel { Virtual = true };
            Assert.True(Is(panel, ExprSelectionType.PanelVirtual));
            Assert.False(Is(panel, ExprSelectionType.PanelDriverOffline));
            panel.Status = Point(true);
            Assert.True(Is(panel, ExprSelectionType.PanelDriverOffline));
            // A Timers special RTU marked Virtual is still not reported as a virtual panel.
            Assert.False(Is(new ISRTU(ISTree.SpecialRTUType.Timers) { Virtual = true }, ExprSelectionType.PanelVirtual));
        }
    }
}
