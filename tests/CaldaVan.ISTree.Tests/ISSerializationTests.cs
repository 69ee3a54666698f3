/*
 * Checks that project nodes survive copying and transport. The cases are cloning a subtree in
 * place, rebuilding a serialized subtree in another project from a NodeAdded message,
 * deserializing a driver sent in a SaveChanges message, and resolving placeholder type names
 * written with other assembly names or versions. Messages pass through Received, so the receiving
 * side works only from type and bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.ISTree;
using CaldaVan.ZendeTro;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class ISSerializationTests
    {
        /// <summary>
        /// Drivers come from plug-in assemblies; this one only fills in the abstract members.
        /// </summary>
        public class TestDriver : ISDriver
        {
            public override string GetDisplayName() { return "Test"; }
            public override string GetRTUName() { return "Test RTU"; }
            public override List<string> CommDLLs { get { return new List<string>(); } }
        }

        private static ISProject NewProject()
        {
            ISProject project = new ISProject("Site");
            // Sets up the members not carried by serialization and passes the project itself to
            // AddObjIDToArray before any child is added.
            project.SetupNonSerializedMembers(null, project);
            project.AddObjIDToArray(project);
            return project;
        }

        /// <summary>
        /// A message as the other side rebuilds it from its type and bytes.
        /// </summary>
        private static MessageBase Received(MessageBase message)
        {
            return new MessageBase(message.Type, message.Data);
        }

        [Fact]
        public void CloneCopiesSubtreeWithSameValuesAndReferences()
        {
            ISProject project = NewProject();
            ISDatabase database = project.AddChild(project, new ISDatabase("Cards"));
            ISDBTable table = project.AddChild(database, new ISDBTable("Cardholders"));
            ISDBField key = project.AddChild(table, new ISDBField { Name = "Id", FieldName = "id", FieldType = FieldType.Int32 });
            // Group points back at its own table and at the key field, so the clone's handling of
            // references inside the copied subtree can be checked.
            ISDBField group = project.AddChild(table, new ISDBField { Name = "Group", FieldName = "group_id", ForeignKeyTargetTable = table, ForeignKeyTargetField = key });

            // Called with true, the copy carries the child fields as well; the test expects it to
            // keep the original's ID and project.
            ISDBTable copy = (ISDBTable)project.Clone(table, true);

            Assert.NotSame(table, copy);
            Assert.Equal(new object[] { "Cardholders", table.ID, project }, new object[] { copy.Name, copy.ID, copy.Project });
            Assert.Equal(new[] { "Id", "Group" }, copy.Select(f => f.Name));
            ISDBField groupCopy = (ISDBField)copy[1];
            Assert.NotSame(group, groupCopy);
            Assert.Equal("group_id", groupCopy.FieldName);
            // The copy's references still point at the original table and key, not at their
            // copies.
            Assert.Same(table, groupCopy.ForeignKeyTargetTable);
            Assert.Same(key, groupCopy.ForeignKeyTargetField);
            Assert.Equal(FieldType.Int32, ((ISDBField)copy[0]).FieldType);
        }

        /// <summary>
        /// The subtree travels in the node's own stream. Sent as one NodeAdded message per
        /// descendant instead, AddNode fills each through ISObject.Update, which Mono cannot compile
        /// (it names ObjectState and its WPF colours).
        /// </summary>
        [Fact]
        public void AddNodeRebuildsSubtreeWithIDsAndReferences()
        {
            ISProject sender = NewProject();
            ISArea area = sender.AddChild(sender, new ISArea { Name = "Hall" });
            ISIOPoint door = sender.AddChild(area, new ISIOPoint { Name = "Door", PulseDelay = 250 });
            ISIOPoint ack = sender.AddChild(area, new ISIOPoint { Name = "Ack", AcknowledgeStatusPoint = door });
            // Only the area's stream is sent; its two points travel inside it.
            NodeAddedMessage sent = new NodeAddedMessage(sender.ID, area.ID, area.GetType().ToString(), ISSerialization.Serialize(area, sender, true), Guid.NewGuid());

            ISProject receiver = NewProject();
            // The receiver is a separate fresh project, so every node found afterwards was rebuilt
            // from the bytes.
            ISObject added = receiver.AddNode(new NodeAddedMessage(Received(sent)));

            Assert.Equal(new object[] { "Hall", area.ID, receiver }, new object[] { added.Name, added.ID, added.Parent });
            ISIOPoint doorCopy = receiver.FindNode<ISIOPoint>(door.ID);
            ISIOPoint ackCopy = receiver.FindNode<ISIOPoint>(ack.ID);
            Assert.Equal(new ISObject[] { doorCopy, ackCopy }, added.Children);
            Assert.Equal(new object[] { "Door", 250u, added, receiver }, new object[] { doorCopy.Name, doorCopy.PulseDelay, doorCopy.Parent, doorCopy.Project });
            // Ack's reference is resolved by ID inside the receiver, landing on the rebuilt door
            // rather than the sender's.
            Assert.Same(doorCopy, ackCopy.AcknowledgeStatusPoint);
            Assert.NotSame(door, doorCopy);
        }

        /// <summary>
        /// Mono cannot compile ActionArray.Execute (it names the WPF screen types), so this takes
        /// the steps of its OnlineDriver case (ActionArray.cs:549-552) and what the server does with
        /// the message.
        /// </summary>
        [Fact]
        public void OnlineDriverSaveCarriesTheDriver()
        {
            ISProject project = NewProject();
            TestDriver driver = project.AddChild(project, new TestDriver { Name = "Driver", Retries = 3 });
            // Only the clone is enabled, so the original staying disabled shows the change travels
            // in the message alone.
            ISDriver clonedDriver = project.Clone(driver, false) as ISDriver;
            clonedDriver.IsEnabled = true;
            SaveChangesMessage sent = new SaveChangesMessage(Guid.NewGuid(), driver.ID, driver.GetType().ToString(), ISSerialization.Serialize(clonedDriver, project, false));

            SaveChangesMessage save = new SaveChangesMessage(Received(sent));
            // Deserializing against the same project gives a distinct driver object with the
            // original's ID, name and retry count plus the enabled flag.
            TestDriver saved = (TestDriver)ISSerialization.Deserialize(save.Stream, project);

            Assert.Equal(new object[] { driver.ID, "Driver", 3, true }, new object[] { saved.ID, saved.Name, saved.Retries, saved.IsEnabled });
            Assert.False(driver.IsEnabled);
        }

        [Theory]
        [InlineData("CaldaVan.ISTree.ISDBTable, CaldaVan.ISTree, Version=0.9.0.0, Culture=neutral, PublicKeyToken=0123456789abcdef")]
        [InlineData("CaldaVan.ISTree.ISDBTable, CaldaVan.IntelliCast.ISTree, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public void PlaceholderResolvesTypeWrittenByAnotherVersion(string typeName)
        {
            // Both strings name ISDBTable with an assembly name or version that differs from the
            // loaded one, and DataType must still resolve to the type.
            ISPlaceholder placeholder = new ISPlaceholder { DataTypeString = typeName };

            Assert.Equal(typeof(ISDBTable), placeholder.DataType);
        }
    }
}
