/*
 * Provides ProjectTree, helpers that assemble small project trees by hand, and tests of ISProject
 * built on them. The tests cover lookups by ID, type, path and placeholder, ID reuse after
 * deletion, index moves, reference clean-up on delete, upgrade of older projects and media file
 * paths. Every tree starts from NewProject, and nodes are attached with AddChild, which the tests
 * show gives them IDs, parents and indexes. Root also stores the node in a named root property, so
 * code reading that root finds it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    /// <summary>
    /// Builds project trees the way CreateChildren does. CreateChildren and CreateRoots name
    /// WPF colour and screen types that do not load under Mono, so a root is cached here by
    /// setting the property CreateRoots would set.
    /// </summary>
    internal static class ProjectTree
    {
        public static ISProject NewProject(string name = "Test")
        {
            var project = new ISProject(name);
            // The project is its own owner: it takes an ID, index 0, and a Project pointing at
            // itself.
            project.SetObjID(project, false);
            project.Index = 0;
            project.Project = project;
            return project;
        }

        public static T Root<T>(ISProject project, string root, ISObject parent, T node) where T : ISObject
        {
            // The node is attached before the root property is set, so the cached root already has
            // its ID and parent. A root name that is not an ISProject property makes GetProperty
            // return null and the call fail.
            project.AddChild(parent, node);
            typeof(ISProject).GetProperty(root).SetValue(project, node);
            return node;
        }

        public static ISPlaceholder Folder(ISProject project, ISObject parent, string name, PlaceholderType type, System.Type dataType)
        {
            return project.AddChild(parent, new ISPlaceholder(name, type, dataType));
        }

        /// <summary>Project, Setup, System Layout / HQ / Lab / virtual panel with points Door and Lamp.</summary>
        public static ISProject Layout(out ISRTU panel)
        {
            var project = NewProject();
            Root(project, "Root_Setup", project, new ISSetup());
            var layout = Root(project, "Root_SystemLayout", project, new ISPlaceholder("System Layout", PlaceholderType.Root, typeof(ISSite)));
            var site = project.AddChild(layout, new ISSite { Name = "HQ" });
            // The Lab area is made by the site's CreateChild and only then attached.
            var area = project.AddChild(site, site.CreateChild("Lab"));
            panel = project.AddChild(area, new ISRTU(SpecialRTUType.VirtualPoints) { Name = "Panel" });
            project.AddChild(panel, new ISIOPoint { Name = "Door" });
            project.AddChild(panel, new ISIOPoint { Name = "Lamp" });
            return project;
        }
    }

    public class ProjectTests
    {
        private class TestDriver : ISDriver
        {
            public override string GetDisplayName() { return "Test"; }
            public override string GetRTUName() { return "Panel"; }
            public override List<string> CommDLLs { get { return new List<string>(); } }
        }

        [Fact]
        public void Lookup_FindsNodesByIdTypePathAndPlaceholder()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            var door = (ISIOPoint)panel[0];

            Assert.Same(door, project.FindNode<ISIOPoint>(door.ID));
            // A matching ID with the wrong type requested gives null, as does an ID no node holds.
            Assert.Null(project.FindNode<ISArea>(door.ID));
            Assert.Null(project.FindNodeByID(uint.MaxValue));
            Assert.Same(door, project.FindNodeByPath("Test:System Layout:HQ:Lab:Panel:Door"));
            // Paths are colon-separated from the project name down, and a path with a missing
            // segment gives null.
            Assert.Null(project.FindNodeByPath("System Layout:HQ:Nowhere"));
            Assert.Same(project.Root_SystemLayout, project.FindPlaceholderOfType(project, PlaceholderType.Root, typeof(ISSite)));
            Assert.Same(panel, project.FindSpecialRTUOfType(panel.Parent, SpecialRTUType.VirtualPoints));
            // The expected names follow pre-order: each node comes before its children, and Door
            // comes before Lamp.
            Assert.Equal(new[] { "System Layout", "HQ", "Lab", "Panel", "Door", "Lamp" },
                project.WalkDepthFirst().Skip(1).Select(node => node.Name));
        }

        [Fact]
        public void FindNodeByPath_DropsOnlyTheLeadingProjectName()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            // The area is renamed to contain the project name "Test", so a lookup that stripped
            // every occurrence of it, rather than just the leading one, would lose the lamp's
            // path.
            panel.Parent.Name = "Lab Test";

            Assert.Same(panel[1], project.FindNodeByPath(panel[1].ReferenceName));
        }

        [Fact]
        public void DeletedIds_AreReusedLowestFirst()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            uint panelID = panel.ID, lampID = panel[1].ID;

            // Deleting the panel removes Door and Lamp with it, so Lamp's ID stops resolving.
            project.DeleteNodes(new List<ISObject> { panel });

            Assert.Null(project.FindNodeByID(lampID));
            // The panel was created before its points, so its ID is the lowest one freed and comes
            // back first; once it is reused, the next offer is one higher.
            Assert.Equal(panelID, project.GetNextAvailableID());
            var point = project.AddChild(project.Root_SystemLayout, new ISIOPoint());
            Assert.Equal(panelID, point.ID);
            Assert.Equal(panelID + 1, project.GetNextAvailableID());
        }

        [Fact]
        public void CutAndPaste_LeavesTheOldIdsFree()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            uint[] oldIDs = { panel.ID, panel[0].ID, panel[1].ID };
            // The clone keeps the original IDs. After the original is deleted and the copy added
            // and deleted, none of those IDs may still resolve.
            ISObject copy = project.Clone(panel, true);

            project.DeleteNode(panel);
            project.AddChild(project.Root_SystemLayout, copy);
            project.DeleteNode(copy);

            Assert.All(oldIDs, id => Assert.Null(project.FindNodeByID(id)));
        }

        [Fact]
        public void AddMoveDelete_KeepsIdsIndexesAndReferencesInStep()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            ISIOPoint door = (ISIOPoint)panel[0], lamp = (ISIOPoint)panel[1];
            var queue = project.AddChild(project.Root_Setup, new ISPopupQueue { AckRequiredInQueuePoint = door });
            queue.FilterList.Add(door);
            lamp.OnHighActions = new ActionArray { new ActionItem(ActionType.SetOn, door) };

            // Moving Lamp to index 0 renumbers both children to 0 and 1 in their new order.
            project.ChangeIndex(lamp.ID, 0);
            Assert.Equal(new[] { lamp.ID, door.ID }, panel.Children.Select(child => child.ID));
            Assert.Equal(new ushort[] { 0, 1 }, panel.Children.Select(child => child.Index));
            // Lamp refers to Door through its action and the queue through two members, yet each
            // referrer is listed once.
            Assert.Equal(new[] { lamp.ID, queue.ID }, project.FindAllObjectsReferencing(door, false).Select(node => node.ID).OrderBy(id => id));

            // DeleteNode returns the nodes it changed, after clearing the property, the list entry
            // and the action that named the door.
            var changed = project.DeleteNode(door);

            Assert.Equal(new[] { lamp.ID, queue.ID }, changed.Select(node => node.ID).OrderBy(id => id));
            Assert.Null(queue.AckRequiredInQueuePoint);
            Assert.Empty(queue.FilterList);
            Assert.Empty(lamp.OnHighActions);
            Assert.Null(project.FindNodeByID(door.ID));
            Assert.False(panel.Contains(door));
        }

        [Fact]
        public void DeleteNode_StripsReferencesToDescendants_DeleteNodesKeepsThem()
        {
            ISRTU panel;
            var project = ProjectTree.Layout(out panel);
            var door = (ISIOPoint)panel[0];
            var queue = project.AddChild(project.Root_Setup, new ISPopupQueue { AckRequiredInQueuePoint = (ISIOPoint)panel[1] });
            var kept = project.AddChild(project.Root_Setup, new ISPopupQueue { AckRequiredInQueuePoint = door });

            // Called with true, references to the panel's descendants count too: the queue points
            // at Lamp and kept points at Door.
            Assert.Equal(new[] { queue.ID, kept.ID }, project.FindAllObjectsReferencing(panel, true).Select(node => node.ID).OrderBy(id => id));
            // DeleteNodes reports no changed nodes and leaves kept still holding the deleted door.
            Assert.Empty(project.DeleteNodes(new List<ISObject> { door }));
            Assert.Same(door, kept.AckRequiredInQueuePoint);

            // Only the queue, which points at Lamp, is returned and changed; kept still names the
            // door removed earlier.
            Assert.Same(queue, project.DeleteNode(panel).Single());
            Assert.Null(queue.AckRequiredInQueuePoint);
        }

        [Fact]
        public void CheckForUpgradeNecessary_FillsWhatOlderProjectsLack()
        {
            var project = ProjectTree.NewProject();
            var setup = ProjectTree.Folder(project, project, "Computer Setup", PlaceholderType.StaticRoot, null);
            var layouts = ProjectTree.Root(project, "Root_IMLayouts", setup, new ISPlaceholder("Information Manager Layouts", PlaceholderType.Root, typeof(ISIMLayout)));
            var layout = project.AddChild(layouts, new ISIMLayout());
            var drivers = ProjectTree.Folder(project, setup, "Drivers", PlaceholderType.Root, typeof(ISDriver));
            var driver = project.AddChild(drivers, new TestDriver { Name = "Bus" });
            var named = project.AddChild(drivers, new TestDriver { Name = "Named", OutputFilename = "named.txt" });
            var queue = project.AddChild(setup, new ISPopupQueue());

            project.CheckForUpgradeNecessary(setup);

            // A driver with no output file name gets one built from its ID and name, so a driver
            // with ID 7 named Bus would get "[7] Bus.txt". A name already set is kept.
            Assert.Equal("[" + driver.ID + "] Bus.txt", driver.OutputFilename);
            Assert.Equal("named.txt", named.OutputFilename);
            // The queue with no layout is given the only layout under Root_IMLayouts.
            Assert.Same(layout, queue.IMLayout);

            var bare = ProjectTree.NewProject();
            var bareSetup = ProjectTree.Folder(bare, bare, "Computer Setup", PlaceholderType.StaticRoot, null);
            ProjectTree.Root(bare, "Root_IMLayouts", bareSetup, new ISPlaceholder("Information Manager Layouts", PlaceholderType.Root, typeof(ISIMLayout)));
            var bareQueue = bare.AddChild(bareSetup, new ISPopupQueue());
            bare.CheckForUpgradeNecessary(bareSetup);
            // With no layout to take, the queue's IMLayout stays null.
            Assert.Null(bareQueue.IMLayout);
        }

        [Fact]
        public void MediaPaths_FollowTheTreeToTheInstallAndProjectFolders()
        {
            var project = ProjectTree.NewProject("Plant");
            var setup = project.AddChild(project, new ISSetup());
            var images = ProjectTree.Folder(project, setup, "Images", PlaceholderType.StaticRoot, typeof(ISImage));
            var projectImages = ProjectTree.Root(project, "Root_ProjectImages", images, new ISPlaceholder("Project Images", PlaceholderType.StaticRoot, typeof(ISImage)));
            var logos = ProjectTree.Folder(project, projectImages, "Logos", PlaceholderType.StaticRoot, typeof(ISImage));
            var image = project.AddChild(logos, new ISImage { Name = "x.png" });
            var sounds = ProjectTree.Root(project, "Root_ApplicationSounds", setup, new ISPlaceholder("Application Sounds", PlaceholderType.StaticRoot, typeof(ISSound)));
            var sound = project.AddChild(sounds, new ISSound { Name = "alarm.wav" });
            var docs = ProjectTree.Root(project, "Root_ProjectDocumentation", setup, new ISPlaceholder("Project Documentation", PlaceholderType.StaticRoot, typeof(ISDocument)));
            var doc = project.AddChild(docs, new ISDocument { Name = "guide.pdf" });
            ProductInfo info = ProductInfo.Current;

            // Project images go under the projects folder in a folder named after the project.
            // Project Images is written as Images, and subfolders such as Logos are kept.
            Assert.Equal(Path.Combine(info.AllProjectsFolder, "Plant", "Images", "Logos", "x.png"), image.Path);
            // Application sounds resolve under the install path instead.
            Assert.Equal(Path.Combine(info.InstallPath, "Sounds", "alarm.wav"), sound.Path);
            Assert.Equal(Path.Combine(info.AllProjectsFolder, "Plant", "Documentation", "guide.pdf"), doc.Path);
            // A node in no tree has just its name as its path.
            Assert.Equal("loose.png", new ISImage { Name = "loose.png" }.Path);
        }
    }
}
