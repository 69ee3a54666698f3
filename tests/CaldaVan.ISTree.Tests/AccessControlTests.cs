/*
 * Exercises the access-control objects of the project tree: alarm zones, interlock groups, doors,
 * access groups, host card validation and guard tours. Several tests go through ComboActionArray
 * properties. Their getter flattens per-item action lists into one indexed array, and their setter
 * writes edited entries back into those lists. Tests that need IDs and parent links build a
 * project with NewProject and add objects through AddChild. CardRow builds a card database
 * response whose columns come from the project's own card table definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using CaldaVan.ZendeTro;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class AccessControlTests
    {
        /// <summary>
        /// A panel that keeps its own access entries, as panel plug-ins do.
        /// </summary>
        public class EntryPanel : ISAccessPanelRTU
        {
            /// <summary>
            /// Returning a placeholder here is what makes this panel one that keeps its own
            /// entries. Its readers are then excluded, as the HasValidReaders checks show.
            /// </summary>
            public override ISPlaceholder AccessEntryParent { get { return new ISPlaceholder(); } }
        }

        /// <summary>
        /// Sets up the non-serialized members with the project as its own root and adds the project
        /// to the ID array. Children added afterwards then have IDs, which reader.ID and
        /// database.ID rely on.
        /// </summary>
        internal static ISProject NewProject()
        {
            ISProject project = new ISProject("Site");
            project.SetupNonSerializedMembers(null, project);
            project.AddObjIDToArray(project);
            return project;
        }

        [Fact]
        public void AlarmZoneSensorListGivesThreeActionArraysPerSensor()
        {
            ISAlarmZone zone = new ISAlarmZone();
            ISIOPoint motion = new ISIOPoint { Name = "Motion" };
            zone.SensorList.Add(new SensorData { Sensor = motion, Latch = new ISIOPoint() });
            // A sensor with no point is titled by position, here "Sensor 2".
            zone.SensorList.Add(new SensorData());

            List<ComboItem> titles;
            // Each sensor yields three titles (Alarm, Failure, Disabled), so index = 3 × sensor +
            // kind. Index 4 is therefore 3 × 1 + 1, the second sensor's Failure list.
            zone.GetComboValues(typeof(ISAlarmZone).GetProperty("SensorActionArrays"), null, out titles);
            Assert.Equal(new[] { "Motion Alarm", "Motion Failure", "Motion Disabled", "Sensor 2 Alarm", "Sensor 2 Failure", "Sensor 2 Disabled" }, titles.Select(t => t.Name));
            ComboActionArray arrays = zone.SensorActionArrays;
            ActionArray secondFailure = new ActionArray();
            arrays[4] = secondFailure;
            // Assigning the array back through the setter is what places index 4 into the second
            // sensor's FailureActions.
            zone.SensorActionArrays = arrays;
            Assert.Same(secondFailure, zone.SensorList[1].FailureActions);

            Assert.Same(zone.SensorList[0], zone.GetSensor(motion));
            Assert.False(zone.PreAlarmDisabled);
            // With only the first sensor latched, PreAlarmDisabled was false. Latching the second
            // sensor as well makes it true.
            zone.SensorList[1].Latch = new ISIOPoint();
            Assert.True(zone.PreAlarmDisabled);
            zone.UseAlarmExpression = true;
            // Once the zone uses an alarm expression, GetSensor no longer finds sensors from
            // SensorList.
            Assert.Null(zone.GetSensor(motion));
        }

        [Fact]
        public void InterlockGroupKeepsDoorActionsInStepWithItsDoors()
        {
            ISInterlockGroup group = new ISInterlockGroup();
            ISDoorConstruct hostDoor = new ISDoorConstruct { Name = "Door", HostControlled = true };
            ISIOPoint pointDoor = new ISIOPoint();
            // A host-controlled door construct and a plain I/O point are accepted as interlock
            // members. A door construct that is not host-controlled is refused.
            Assert.Equal(new[] { true, true, false }, new object[] { hostDoor, pointDoor, new ISDoorConstruct() }.Select(group.ValidateDoor));

            group.InterlockedDoors.AddRange(new ISObject[] { hostDoor, pointDoor });
            // Calling the change handler sizes the per-door action lists. The combined array then
            // holds two entries per door, which is four for two doors.
            group.InterlockedDoorsChanged(group.InterlockedDoors);
            ComboActionArray arrays = group.DoorActionArrays;
            Assert.Equal(4, arrays.Count);
            arrays[3] = new ActionArray();
            group.DoorActionArrays = arrays;
            // The array layout is unsecured then violating for door 0, then the same pair for door
            // 1. Index 3 is door 1's violating list and index 2 its unsecured list.
            Assert.Same(arrays[3], group.ViolatingDoorActions[1]);
            Assert.Same(arrays[2], group.UnsecuredDoorActions[1]);

            group.InterlockedDoors.RemoveAt(1);
            // After a door is removed, UpgradeNecessaryCheck trims both lists to one entry each.
            // The titles then come from the remaining door's name.
            group.UpgradeNecessaryCheck();
            Assert.Equal(new[] { 1, 1 }, new[] { group.UnsecuredDoorActions.Count, group.ViolatingDoorActions.Count });
            List<ComboItem> titles;
            group.GetComboValues(typeof(ISInterlockGroup).GetProperty("DoorActionArrays"), null, out titles);
            Assert.Equal(new[] { "Door Unsecured", "Door Violating" }, titles.Select(t => t.Name));
        }

        [Fact]
        public void DoorEntryExitActionsPutCustomArraysBackWhereTheGetterTookThem()
        {
            ISDoorConstruct door = new ISDoorConstruct();
            door.EntryCustomActions.Add(new ActionArray());
            door.ExitCustomActions.Add(new ActionArray());
            ComboActionArray doorArrays = door.EntryExitActions;
            // With one entry and one exit custom array, the getter places them at indices 8 and 9,
            // after the door's fixed action slots. The setter must map them back to the custom
            // lists.
            doorArrays[8] = new ActionArray();
            doorArrays[9] = new ActionArray();
            door.EntryExitActions = doorArrays;
            Assert.Same(doorArrays[8], door.EntryCustomActions[0]);
            Assert.Same(doorArrays[9], door.ExitCustomActions[0]);

            // A door group lays out its combined array the same way, with its custom arrays at 8
            // and 9.
            ISDoorConstructGroup doors = new ISDoorConstructGroup();
            doors.EntryCustomActions.Add(new ActionArray());
            doors.ExitCustomActions.Add(new ActionArray());
            ComboActionArray groupArrays = doors.EntryExitActions;
            groupArrays[8] = new ActionArray();
            groupArrays[9] = new ActionArray();
            doors.EntryExitActions = groupArrays;
            Assert.Same(groupArrays[8], doors.EntryCustomActions[0]);
            Assert.Same(groupArrays[9], doors.ExitCustomActions[0]);
        }

        [Fact]
        public void AccessGroupOffersReadersOnlyOutsidePanelsWithTheirOwnEntries()
        {
            ISProject project = NewProject();
            ISArea area = project.AddChild(project, new ISArea());
            ISAccessPanelRTU panel = project.AddChild(area, new ISAccessPanelRTU());
            ISReader reader = project.AddChild(panel, new ISReader());
            EntryPanel entryPanel = project.AddChild(area, new EntryPanel());
            project.AddChild(entryPanel, new ISReader());
            ISAccessGroup group = project.AddChild(project, new ISAccessGroup());

            // The plain panel's reader counts for the area. The EntryPanel keeps its own entries,
            // so asking from it finds no valid readers.
            Assert.True(group.HasValidReaders(area));
            Assert.False(group.HasValidReaders(entryPanel));

            ISSystemTimePeriod period = new ISSystemTimePeriod();
            group.AccessData.Add(new AccessData { Reader = reader, TimeZone = period });
            group.AccessData.Add(new AccessData { Reader = reader, TimeZone = reader });
            group.AccessData.Add(new AccessData { Reader = reader });
            // Three entries for one reader make the group need upgrading: one with a real period,
            // one with the reader as its time zone, and one with none. The reader is listed once
            // in AccessEntryReaders, and Validate reports a single item.
            Assert.Equal(new[] { group }, group.UpgradeNecessaryCheck());
            Assert.Equal(new ISObject[] { reader }, group.AccessEntryReaders);
            Assert.Single(group.Validate());
        }

        /// <summary>
        /// A card row with the card table's own column definitions.
        /// </summary>
        private static DBLoadResponseMessage CardRow(ISProject project, DateTime activate, DateTime deactivate)
        {
            // Each call adds another CardList database, so every card row gets its own database
            // and table.
            ISDatabase database = project.AddChild(project, new ISDatabase("CardList"));
            project.CreateCardDatabaseChildren(database);
            ISDBTable cards = database.GetTable("CardToken");
            string[] names = { "activate_date", "deactivate_date", "card_number", "site_code", "card_format" };
            // Columns come from the table's own field definitions, in the order of names. The
            // single row's values follow that order: two dates, card number 1234, site code 56 and
            // format 26.
            return new DBLoadResponseMessage(Guid.NewGuid(), database.ID, cards.Table, names.Select(n => cards.GetField(n).ToColumnInfo()).ToArray(),
                new[] { new object[] { activate, deactivate, 1234L, 56L, (byte)26 } });
        }

        [Fact]
        public void HostValidationGrantsAReaderWhileAnyOfItsGroupsTimeZonesIsActive()
        {
            ISProject project = NewProject();
            ISArea area = project.AddChild(project, new ISArea());
            ISAccessPanelRTU panel = project.AddChild(area, new ISAccessPanelRTU());
            ISReader reader = project.AddChild(panel, new ISReader());
            ISAccessGroup day = project.AddChild(project, new ISAccessGroup());
            day.AccessData.Add(new AccessData { Reader = reader, TimeZone = new ISSystemTimePeriod { State = false } });
            ISAccessGroup night = project.AddChild(project, new ISAccessGroup());
            night.AccessData.Add(new AccessData { Reader = reader, TimeZone = new ISSystemTimePeriod { State = true } });
            DBLoadResponseMessage card = CardRow(project, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            CardReadMessage read = new CardReadMessage(DateTime.Now, reader.ID, CardReadType.ValidRead, 1234, 56, 26, "Holder");

            // The night group's period has State true and grants the read. With only the day group
            // (State false), the result is a time zone violation. With no groups, the reader is
            // not granted.
            Assert.Equal(CardReadType.ValidRead, panel.ValidateRead(read, card, new List<uint> { day.ID, night.ID }));
            Assert.Equal(CardReadType.TimezoneViolationReader, panel.ValidateRead(read, card, new List<uint> { day.ID }));
            Assert.Equal(CardReadType.InvalidReader, panel.ValidateRead(read, card, new List<uint>()));
            // PostProcessCardRead returns ValidRead even with no groups, where ValidateRead gives
            // InvalidReader.
            Assert.Equal(CardReadType.ValidRead, panel.PostProcessCardRead(read, card, new List<uint>()));

            // One status message comes back. Card number and site code are widened to unsigned
            // longs, and the reader ID is taken from the read.
            CardStatusMessage status = (CardStatusMessage)panel.SetPanelLogicalPresence(read.Time, card, reader).Single();
            Assert.Equal(new object[] { 1234UL, 56UL, (byte)26, reader.ID }, new object[] { status.CardNumber, status.SiteCode, status.Format, status.ReaderID });
        }

        [Fact]
        public void HostValidationRefusesCardsOutsideTheirDates()
        {
            ISProject project = NewProject();
            ISAccessPanelRTU panel = project.AddChild(project, new ISAccessPanelRTU());
            CardReadMessage read = new CardReadMessage(DateTime.Now, 0, CardReadType.ValidRead, 1234, 56, 26, "Holder");

            // An activation date of tomorrow gives CardInactive, and a deactivation date of
            // yesterday gives CardExpired. This panel has no readers or groups.
            Assert.Equal(CardReadType.CardInactive, panel.ValidateRead(read, CardRow(project, DateTime.Now.AddDays(1), DateTime.Now.AddDays(2)), new List<uint>()));
            Assert.Equal(CardReadType.CardExpired, panel.ValidateRead(read, CardRow(project, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)), new List<uint>()));
        }

        [Fact]
        public void GuardTourAlarmIntervalAndSequencedTourEnds()
        {
            var tour = new ISGuardTour { AlarmInterval = 5 };
            // The interval is in minutes by default: 5 × 60000 = 300000 ms. In seconds it is 5 ×
            // 1000 = 5000 ms, and a zero interval yields 1 ms, not 0.
            Assert.Equal(300000u, tour.AlarmIntervalMilliseconds());
            tour.AlarmIntervalInSeconds = true;
            Assert.Equal(5000u, tour.AlarmIntervalMilliseconds());
            tour.AlarmInterval = 0;
            Assert.Equal(1u, tour.AlarmIntervalMilliseconds());

            // Switching to a sequenced tour sets both the first-point start flag and the
            // last-point stop flag.
            tour.OnTourTypeChanged(TourType.Sequenced);
            Assert.True(tour.FirstPointStartsTour && tour.LastPointStopsTour);
        }
    }
}
