/*
 * Exercises the CommonUtil helpers, one fact per area: a logger writing to a file or to a handler,
 * CRC-32 checksums, DES string round trips, extension methods for hex, enum names, events and
 * attribute lookup, typed registry values, the OS architecture, the database helper's failure
 * paths, and reflection over writable members. The file and registry tests each build a fresh GUID
 * name and remove what they made in a finally block. The registry and CustomDB tests touch state
 * outside the test: a key under the current user, and the static CustomDB.ConnectionString.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CaldaVan.CommonUtil;
using CaldaVan.CommonUtil.Extensions;
using Microsoft.Win32;
using Xunit;

namespace CaldaVan.CommonUtil.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void LoggerWritesToFileAndToHandler()
        {
            // The GUID in the name keeps concurrent runs from sharing a log file.
            string file = Path.Combine(Path.GetTempPath(), "CommonUtilTest" + Guid.NewGuid().ToString("N") + ".log");
            try
            {
                // The using block closes the logger before the file is read back, so both lines
                // are written out by the time of the read.
                using (var logger = new LoggerBase(file))
                {
                    logger.Write("first line");
                    // The formatted overload gives the second of exactly two lines. Each line ends
                    // with ": " and the text, so some prefix comes before the message.
                    logger.Write("value {0}", 42);
                }
                string[] lines = File.ReadAllLines(file);
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(": first line", lines[0]);
            }
            finally
            {
                File.Delete(file);
            }

            var logged = new List<LogMessageArgs>();
            // With no file name this logger only reports to the handler, so Filename stays null.
            var handlerLogger = new LoggerBase((s, e) => logged.Add(e), null, false);
            handlerLogger.Write("to handler");
            // A whitespace-only message never reaches the handler: Single() below passes only if
            // exactly one message arrived.
            handlerLogger.Write("   ");
            Assert.Equal("to handler", logged.Single().Message);
            Assert.NotNull(logged[0].Timestamp);
            Assert.Null(handlerLogger.Filename);
        }

        [Fact]
        public void Crc32MatchesTheStandardCheckValue()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0xCBF43926u, Crc32.Checksum(data));
            // The checksum of the first 4 bytes, passed as the seed for the remaining 5, gives the
            // same value as the whole run. This overload therefore continues a running CRC over a
            // sequence.
            Assert.Equal(0xCBF43926u, Crc32.Checksum(data.Skip(4), Crc32.Checksum(data.Take(4).ToArray())));
        }

        [Fact]
        public void DesEncryptionRoundTrips()
        {
            string encrypted = DESEncryption.Encrypt("Pässword 1");
            Assert.NotEqual("Pässword 1", encrypted);
            Assert.Equal("Pässword 1", DESEncryption.Decrypt(encrypted));
            // Null input gives an empty string rather than an exception.
            Assert.Equal("", DESEncryption.Encrypt(null));
        }

        private enum Colour { Red = 1, Green = 2 }

        [Fact]
        public void ExtensionsFormatHexNamesEventsAndFindTypes()
        {
            byte[] bytes = { 0x00, 0xAB, 0x9F };
            Assert.Equal("00AB9F", bytes.ToUpperHexString());
            Assert.Equal("00ab9f", bytes.ToLowerHexString());
            Assert.Equal("Green", Colour.Green.GetName());
            // Red | Green is 3, which no member declares, so GetName returns null.
            Assert.Null((Colour.Red | Colour.Green).GetName());

            object sender = null;
            EventHandler<EventArgs> handler = (s, e) => sender = s;
            // FireEvent hands the given sender through to the handler. The next line shows that a
            // null delegate is tolerated without throwing.
            handler.FireEvent(this, EventArgs.Empty);
            Assert.Same(this, sender);
            ((EventHandler<EventArgs>)null).FireEvent(this, EventArgs.Empty);

            // Each match is a pair whose Value is the type carrying the attribute; MessageBase is
            // not among them.
            var messages = typeof(MessageBase).Assembly.FindTypesWithAttribute<MessageAttribute>().Select(p => p.Value).ToList();
            Assert.Contains(typeof(ConnectMessage), messages);
            Assert.Contains(typeof(HeartbeatMessage), messages);
            Assert.DoesNotContain(typeof(MessageBase), messages);
        }

        [Fact]
        public void RegistryHelpersStoreTypedValues()
        {
            string path = @"Software\CaldaVanCommonUtilTests\" + Guid.NewGuid().ToString("N");
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
                {
                    // Bool, ushort and Version go through SetEncodedValue and are read back with
                    // the matching typed getters.
                    key.SetEncodedValue("Flag", true);
                    key.SetEncodedValue("Port", (ushort)65000);
                    key.SetEncodedValue("Version", new Version(4, 0, 0, 469));
                    key.SetValue("Name", "camera");
                }
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                {
                    Assert.True(key.GetValueAsBool("Flag", false));
                    Assert.Equal((ushort)65000, key.GetValueAsUInt16("Port", 0));
                    Assert.Equal(new Version(4, 0, 0, 469), key.GetValueAsVersion("Version"));
                    Assert.Equal("camera", key.GetValue<string>("Name"));
                    // A missing name yields the supplied default, or null for a Version.
                    Assert.Equal(7, key.GetValue<int>("Missing", 7));
                    Assert.Null(key.GetValueAsVersion("Missing"));
                    // "Flag" was stored in encoded form, not as a string, so reading it as a
                    // string throws rather than converting.
                    Assert.Throws<InvalidCastException>(() => key.GetValue<string>("Flag"));
                }
                // A null key is accepted and yields null.
                Assert.Null(((RegistryKey)null).GetValue<string>("Name"));
            }
            finally
            {
                // Deletes the shared parent key with every run's subkey. The false argument means
                // no error if it is already gone.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\CaldaVanCommonUtilTests", false);
            }
        }

        [Fact]
        public void SystemInfoReportsTheOperatingSystemArchitecture()
        {
            // Amd64 is expected on an x64 OS and X86 on any other.
            var expected = System.Runtime.InteropServices.RuntimeInformation.OSArchitecture == System.Runtime.InteropServices.Architecture.X64 ? ProcessorArchitecture.Amd64 : ProcessorArchitecture.X86;
            Assert.Equal(expected, SystemInfo.Current.ProcessorArchitecture);
        }

        public class Row
        {
            public int Id { get; set; }
        }

        [Fact]
        public void CustomDBWithoutConnectionStringOrScriptFails()
        {
            // Clearing the static first keeps a value set elsewhere from leaking in. The
            // constructor then throws with this exact message.
            CustomDB.ConnectionString = null;
            Assert.Equal("Connection string not set.", Assert.Throws<ArgumentException>(() => new CustomDB("Rows", typeof(Row))).Message);
            // A script path that does not exist makes the call return false instead of throwing.
            Assert.False(CustomDB.ExecuteSQLScriptFile("Server=localhost", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sql")));
        }

        /// <summary>
        /// The constructor's Count = 5 and empty Items are the defaults that changed values are
        /// measured against. Secret and Hidden are marked DoNotSerialize, and ReadOnly has no
        /// setter.
        /// </summary>
        public class Settings
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public List<int> Items { get; set; }
            [DoNotSerialize]
            public string Secret { get; set; }
            public string ReadOnly { get { return "x"; } }
            public double Ratio;
            [DoNotSerialize]
            public int Hidden;

            public Settings()
            {
                Count = 5;
                Items = new List<int>();
            }
        }

        [Fact]
        public void WritableAttributesListOnlyChangedSerializableMembers()
        {
            var settings = new Settings { Name = "door", Count = 5, Secret = "s", Ratio = 0.5, Hidden = 3 };
            // Traced: Name "door" differs from null, Count 5 equals the default, and Items is
            // still empty. Secret is excluded and ReadOnly is not writable, so only Name is
            // listed. Among the fields, Ratio 0.5 differs from 0 and Hidden is excluded.
            Entry entry = GetWritableAttributes.GetProperties(settings).Single();
            Assert.Equal("Name", entry.PropertyInfo.Name);
            Assert.Equal("door", entry.Value);
            Assert.True(entry.MustHaveName);
            Assert.Equal(0.5, GetWritableAttributes.GetFields(settings).Single().Value);

            // Adding to the list and setting Count to 6 put both among the changed members. The
            // names are sorted because the result's order is not relied on.
            settings.Items.Add(1);
            settings.Count = 6;
            Assert.Equal(new[] { "Count", "Items", "Name" }, GetWritableAttributes.GetProperties(settings).Select(e => e.PropertyInfo.Name).OrderBy(n => n));

            // The same GetSetGeneric accessor works for a property (Name) and for a public field
            // (Ratio).
            GetSet accessor = new GetSetGeneric<Settings, string>("Name");
            accessor.Set(settings, "gate");
            Assert.Equal("gate", accessor.Get(settings));
            GetSet field = new GetSetGeneric<Settings, double>("Ratio");
            field.Set(settings, 2.0);
            Assert.Equal(2.0, settings.Ratio);
        }
    }
}
