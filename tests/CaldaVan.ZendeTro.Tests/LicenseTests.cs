/*
 * Checks that license details (capacities, modules and driver classes) and license update requests
 * carrying an activation file cross Loopback intact. It also checks that demo mode follows from
 * the expiry settings. The Licence helper fixes everything except validity, expiry and the module
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// Builds a Standard model 1 license with one reader capacity of 64 with 10 used and one
        /// video driver class of 4 with 1 used; the SMA number is null, and the expiry is passed
        /// both as the expiry and again after the true argument.
        /// </summary>
        private static LicenseInfoMessage Licence(bool valid, bool canExpire, DateTime expiry, params LicenseInfoMessage.Modules[] modules)
        {
            return new LicenseInfoMessage(LicenseInfoMessage.Brands.Standard, 1, "K-1", "L-2", null, valid, canExpire, expiry,
                new List<LicenseInfoMessage.LicenseCapacity> { new LicenseInfoMessage.LicenseCapacity(LicenseInfoMessage.Capacities.Reader, 64, 10) },
                new List<LicenseInfoMessage.Modules>(modules),
                new List<LicenseInfoMessage.LicenseDriverClass> { new LicenseInfoMessage.LicenseDriverClass(LicenseInfoMessage.DriverClasses.Video, 4, 1) },
                true, expiry, false);
        }

        [Fact]
        public void LicenceDetailsCrossTheWire()
        {
            using (Loopback wire = new Loopback())
            {
                LicenseInfoMessage info = wire.Send<LicenseInfoMessage>(Licence(true, false, DateTime.UtcNow, LicenseInfoMessage.Modules.Camera, LicenseInfoMessage.Modules.WIFI));
                // The null SMA number from Licence arrives as an empty string.
                Assert.Equal(new object[] { LicenseInfoMessage.Brands.Standard, (byte)1, "K-1", "L-2", "" }, new object[] { info.Brand, info.Model, info.KeyNumber, info.LicenseNumber, info.SMANumber });
                // Camera was sent but LiveVideo is expected back, so this assertion holds only
                // while the two names share one enum value.
                Assert.Equal(new List<LicenseInfoMessage.Modules> { LicenseInfoMessage.Modules.LiveVideo, LicenseInfoMessage.Modules.WIFI }, info.LicenseModules);
                Assert.Equal(new object[] { LicenseInfoMessage.Capacities.Reader, 64, 10 }, new object[] { info.LicenseCapacities[0].Capacity, info.LicenseCapacities[0].AmountLicensed, info.LicenseCapacities[0].AmountUsed });
                Assert.Equal(new object[] { LicenseInfoMessage.DriverClasses.Video, 4, 1 }, new object[] { info.LicenseDriverClasses[0].DriverClass, info.LicenseDriverClasses[0].AmountLicensed, info.LicenseDriverClasses[0].AmountUsed });
                Assert.False(info.IsDemoMode);

                MemoryStream file = new MemoryStream();
                file.Write(new byte[] { 4, 5, 6 }, 0, 3);
                // The stream's position is at its end after the write, yet all three bytes are
                // expected to arrive.
                UpdateLicenseMessage update = wire.Send<UpdateLicenseMessage>(new UpdateLicenseMessage(Guid.Empty, UpdateLicenseMessage.UpdateTypes.ActivateLicense, "site.lic", file));
                // No error was given, and Error arrives as an empty string.
                Assert.Equal(new object[] { UpdateLicenseMessage.UpdateTypes.ActivateLicense, "site.lic", "" }, new object[] { update.UpdateType, update.FileName, update.Error });
                Assert.Equal(new byte[] { 4, 5, 6 }, update.ActivationFile.ToArray());
            }
        }

        [Fact]
        public void DemoModeOnlyOnceAnExpiringLicenceHasExpired()
        {
            using (Loopback wire = new Loopback())
            {
                // All three licenses are invalid. Only the one that can expire and whose expiry is
                // 30 minutes past is in demo mode; an expiry 30 minutes ahead, or a past expiry on
                // a license that cannot expire, is not.
                Assert.True(wire.Send<LicenseInfoMessage>(Licence(false, true, DateTime.UtcNow.AddMinutes(-30))).IsDemoMode);
                Assert.False(wire.Send<LicenseInfoMessage>(Licence(false, true, DateTime.UtcNow.AddMinutes(30))).IsDemoMode);
                Assert.False(wire.Send<LicenseInfoMessage>(Licence(false, false, DateTime.UtcNow.AddMinutes(-30))).IsDemoMode);
            }
        }
    }
}
