/*
 * Exercises design-time helpers on trees from ProjectTree.Layout: the combo values offered for a
 * placeholder-ruled property, the tree of targets for a point picker, drop checks, segment editing
 * on a custom script, and the CanAdd and CanDelete rules for placeholder kinds.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVan.UIFramework;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class DesignTimeTests
    {
        [Fact]
        public void GetComboValues_ListsTheUserLevelsOfTheirRoot()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            var levels = ProjectTree.Folder(project, project.Root_Setup, "User Levels", PlaceholderType.Root, typeof(ISUserLevel));
            project.AddChild(levels, new ISUserLevel { Name = "Operator" });
            List<ComboItem> values;

            // The panel stands for the object being edited, and the only user level under the User
            // Levels folder comes back as the single combo value.
            var type = RuleTypeAttribute.GetComboValues(new UIStringTable(), typeof(ISObject).GetProperty("UserLevel"), panel, out values);

            Assert.Equal(UIRuleType.Placeholder, type);
            Assert.Same(levels[0], values.Single().Value);
        }

        [Fact]
        public void GetTreeItems_OffersTheBranchesThatHoldThePickersType()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            // An empty area added to HQ gives the picker a branch with no points; the single child
            // found under HQ shows that branch is left out.
            project.AddChild(panel.Parent.Parent, new ISArea { Name = "Empty" });

            var items = project.GetTreeItems(typeof(ISPopupQueue).GetProperty("AckRequiredInQueuePoint"));

            var site = items.Single().Children.Single();
            Assert.Equal("HQ", site.Name);
            var panelItem = site.Children.Single().Children.Single();
            // The panel appears only as a path to its points: it cannot itself be picked, while
            // Door and Lamp can.
            Assert.False(panelItem.ValidTarget);
            Assert.Equal(new[] { true, true }, panelItem.Children.Select(item => item.ValidTarget));
            Assert.Same(panel[0], panelItem.Children[0].Value);
        }

        [Fact]
        public void IsValidDrop_AsksTheEditedObjectsNamedCheck()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            var filterList = typeof(ISPopupQueue).GetProperty("FilterList");
            var queue = new ISPopupQueue();

            Assert.True(ISObject.IsValidDrop(filterList, panel, queue));
            Assert.False(ISObject.IsValidDrop(filterList, panel.Parent, queue));
            // Called without an edited object, this check refuses the panel for the point
            // property.
            Assert.False(ISObject.IsValidDrop(typeof(ISPopupQueue).GetProperty("AckRequiredInQueuePoint"), panel));
        }

        [Fact]
        public void OnChangeSegments_ReturnsAndLeavesEachSegmentItsOwnActions()
        {
            var script = new ISCustomScript();
            Segment first = script.Segments[0], second = new Segment(), third = new Segment();
            script.Segments.Add(second);
            script.Segments.Add(third);
            ActionArray thirdActions = third.Actions;

            var edited = new List<Segment> { first, third };
            // Runs on a task with a five-second wait, so a hang in OnChangeSegments fails the test
            // instead of blocking the run.
            Assert.True(System.Threading.Tasks.Task.Run(() => script.OnChangeSegments(edited)).Wait(5000));
            // The middle segment is dropped. The third must keep the same ActionArray instance,
            // and SegmentActionArrays must follow the new order.
            script.Segments = edited;

            Assert.Same(thirdActions, third.Actions);
            Assert.Equal(new[] { first.Actions, thirdActions }, script.SegmentActionArrays);
        }

        [Fact]
        public void CanAddAndCanDelete_FollowPlaceholderKindsAndParents()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            var images = ProjectTree.Folder(project, project.Root_Setup, "Images", PlaceholderType.StaticRoot, typeof(ISImage));
            var projectImages = ProjectTree.Root(project, "Root_ProjectImages", images, new ISPlaceholder("Project Images", PlaceholderType.StaticRoot, typeof(ISImage)));
            var screens = ProjectTree.Folder(project, project, "Screens", PlaceholderType.RootWithGroups, typeof(ISArea));
            var group = ProjectTree.Folder(project, screens, "Group", PlaceholderType.Group, typeof(ISArea));
            var constructs = ProjectTree.Root(project, "Root_Constructs", project, new ISPlaceholder("Constructs", PlaceholderType.StaticRoot, null));
            var zones = project.AddChild(constructs, new ISAlarmZones());
            var plain = project.AddChild(panel.Parent, new ISRTU());
            var wired = project.AddChild(plain, new ISIOPoint());

            // Images is a StaticRoot not stored as a project root and refuses additions; the same
            // kind stored as Root_ProjectImages accepts them.
            Assert.False(images.CanAdd);
            Assert.True(projectImages.CanAdd);
            Assert.True(screens.CanAdd);
            Assert.False(screens.CanDelete);
            Assert.True(group.CanDelete);
            Assert.False(project.AddChild(images, new ISImage()).CanDelete);
            Assert.False(zones.CanDelete);
            // A point under an RTU built with the default constructor cannot be deleted, unlike a
            // point on the VirtualPoints panel checked next.
            Assert.False(wired.CanDelete);
            Assert.True(panel[0].CanDelete);
        }
    }
}
