/*
 * Checks the card database that CreateCardDatabaseChildren builds under a database in a Databases
 * folder. It covers the four tables, their links to personnel, column types and sizes, and the
 * CanAdd and CanDelete locks on what was generated.
 */
using System.Linq;
using CaldaVan.ZendeTro;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void CardDatabaseDefinesLinkedTablesAndTheirColumns()
        {
            ISProject project = AccessControlTests.NewProject();
            ISPlaceholder databases = ProjectTree.Folder(project, project.AddChild(project, new ISSetup()), "Databases", PlaceholderType.Root, typeof(ISDatabase));
            // The test expects this database, once filled, to be returned as the project's
            // MainDatabase.
            ISDatabase database = project.AddChild(databases, new ISDatabase("CardList", null, null, null, null, null, null, null, true));
            project.CreateCardDatabaseChildren(database);

            Assert.Same(database, project.MainDatabase);
            Assert.Equal(new[] { "Card", "Personnel", "Scheduled Event", "Vehicle" }, database.GetTables().Select(t => t.Name));
            // An extra table is added before the lookups, so the lookups must still pick out the
            // generated tables; the names they use differ from the display names listed above.
            project.AddChild(database, new ISDBTable("Plain", "plain"));
            ISDBTable cards = database.GetTable("extra", "CardToken");
            ISDBTable personnel = database.GetTable("AllPersonnel");
            foreach (ISDBTable linked in new[] { cards, database.GetTable("AllVehicle") })
            {
                ISDBField link = linked.GetField("personnel_id");
                Assert.Equal(new object[] { true, personnel, personnel.GetField("id") }, new object[] { link.IsForeignKey, link.ForeignKeyTargetTable, link.ForeignKeyTargetField });
            }

            ColumnInfo token = cards.GetField("token_id").ToColumnInfo();
            Assert.Equal(new object[] { "token_id", FieldType.Guid, 16, false }, new object[] { token.Name, token.FieldType, token.Size, token.IsNullable });
            // Expected sizes pair up in order: card_format 1, card_number 8, card_label 50, then
            // personnel notes 0.
            Assert.Equal(new[] { 1, 8, 50, 0 }, new[] { "card_format", "card_number", "card_label" }.Select(f => cards.GetField(f).FieldSize)
                .Concat(new[] { personnel.GetField("notes").FieldSize }));

            Assert.False(database.CanDelete);
            Assert.False(database.GetTable("ScheduledEvent").CanAdd);
            Assert.False(cards.CanDelete || cards.GetField("card_number").CanDelete);
        }
    }
}
