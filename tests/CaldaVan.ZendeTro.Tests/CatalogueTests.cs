/*
 * Checks that lists of RTU classes with their vendors and nested device lists, driver names and
 * communication method names survive a trip through Loopback. It also checks that copying an RTU
 * entry gives the copy lists of its own.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void RtuDriverAndCommMethodListsCrossTheWire()
        {
            // The second device list is empty, so an empty inner list must survive the trip as
            // well.
            RTUEntry access = new RTUEntry { ClassName = "Access", Vendors = new List<string> { "Acme", "Bolt" },
                Devices = new List<List<string>> { new List<string> { "A-100", "A-200" }, new List<string>() } };
            RTUEntry video = new RTUEntry { ClassName = "Video", Vendors = new List<string> { "Axis" }, Devices = new List<List<string>> { new List<string> { "V-100" } } };
            using (Loopback wire = new Loopback())
            {
                // 4 is sent as the parent ID and 9 as the driver ID, as the next assertion checks.
                RTUListMessage rtus = wire.Send<RTUListMessage>(new RTUListMessage(Guid.Empty, 4, new List<RTUEntry> { access, video }, 9));
                Assert.Equal(new object[] { 4u, 9u, 2 }, new object[] { rtus.ParentID, rtus.DriverID, rtus.RTUList.Count });
                Assert.Equal(access.Vendors, rtus.RTUList[0].Vendors);
                Assert.Equal(access.Devices, rtus.RTUList[0].Devices);
                Assert.Equal("V-100", rtus.RTUList[1].Devices[0][0]);

                // The copy constructor must copy both the vendor list and each inner device list:
                // adding "Cyan" and "A-300" to the copy leaves the received entry at two vendors
                // and two devices.
                RTUEntry copy = new RTUEntry(rtus.RTUList[0]);
                copy.Vendors.Add("Cyan");
                copy.Devices[0].Add("A-300");
                Assert.Equal(2, rtus.RTUList[0].Vendors.Count);
                Assert.Equal(2, rtus.RTUList[0].Devices[0].Count);

                DriverListMessage drivers = wire.Send<DriverListMessage>(new DriverListMessage(Guid.Empty, 4, new List<string> { "AxisMediaControl", "BoltPanel" }));
                Assert.Equal(new[] { "AxisMediaControl", "BoltPanel" }, drivers.DriverList);

                CommMethodListMessage methods = wire.Send<CommMethodListMessage>(new CommMethodListMessage(Guid.Empty, 4, new List<string> { "TCP/IP", "Serial" }));
                Assert.Equal(new[] { "TCP/IP", "Serial" }, methods.CommMethodList);
            }
        }
    }
}
