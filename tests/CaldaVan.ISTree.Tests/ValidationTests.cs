/*
 * Checks the validation of action lists. It covers which action types each kind of target accepts,
 * how each bad row of a point's list becomes a numbered error, and when a driver counts as lacking
 * a communication method.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVan.ISTree;
using CaldaVan.UIFramework;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void PointValidateReportsEachBadRowOfItsActionLists()
        {
            ISIOPoint point = new ISIOPoint("Input");
            // Rows are numbered from 1 in the messages. Row 3 pairs a door action with a point and
            // row 4 lacks the target SetOn needs; the None, PopOff and driver rows pass.
            point.OnHighServerBasedActions.AddRange(new[] {
                new ActionItem(ActionType.None),
                new ActionItem(ActionType.SetOn, point),
                new ActionItem(ActionType.LockDoor, point),
                new ActionItem(ActionType.SetOn),
                new ActionItem(ActionType.PopOff),
                new ActionItem(ActionType.OnlineDriver, new ISSerializationTests.TestDriver()) });

            List<PropertyError> errors = point.Validate();

            Assert.Equal(new[] { "Row 3: This node is not a valid Target for this action.", "Row 4: The action 'SetOn' requires a Target." }, errors.Select(e => e.Text));
            // Every error names the AutomatedActionArrays property, not the particular list.
            Assert.All(errors, e => Assert.Equal("AutomatedActionArrays", e.Property.Name));
            // A point with no actions gives null, not an empty list.
            Assert.Null(new ISIOPoint().Validate());
        }

        [Fact]
        public void EachTargetAcceptsOnlyItsOwnActions()
        {
            string error;
            ISObject area = new ISArea(), door = new ISDoorConstruct(), driver = new ISSerializationTests.TestDriver(), point = new ISIOPoint();

            // Each kind of target accepts its own set of actions. If works on a point but not an
            // area, SetOn fails on a driver, and ForceOn fails on a point.
            Assert.True(ActionItem.IsValidATCombo(ActionType.MatchExact, area, true, out error));
            Assert.False(ActionItem.IsValidATCombo(ActionType.If, area, true, out error));
            Assert.True(ActionItem.IsValidATCombo(ActionType.If, point, true, out error));
            Assert.True(ActionItem.IsValidATCombo(ActionType.PulseDoor, door, true, out error));
            Assert.False(ActionItem.IsValidATCombo(ActionType.SetOn, driver, true, out error));
            Assert.True(ActionItem.IsValidATCombo(ActionType.OfflineDriver, driver, true, out error));
            Assert.False(ActionItem.IsValidATCombo(ActionType.ForceOn, point, true, out error));
        }

        /// <summary>
        /// The same test driver, except that it reports needing no communication method.
        /// </summary>
        private class NonDeviceDriver : ISSerializationTests.TestDriver
        {
            public override bool CommMethodRequired { get { return false; } }
        }

        [Fact]
        public void OnlyADriverThatNeedsACommMethodIsHeldBackWithoutOne()
        {
            // Overriding CommMethodRequired to false is enough to turn NoCommMethod from true to
            // false.
            Assert.True(new ISSerializationTests.TestDriver().NoCommMethod);
            Assert.False(new NonDeviceDriver().NoCommMethod);
        }
    }
}
