/*
 * Checks the shared camera driver base. It covers loading a driver assembly by short or full name,
 * reading camera properties from the object before its name/value list, moving the playback window
 * when the current time leaves it, and the connect, live and PTZ state rules. The loading test
 * runs in a separate application domain so the driver assembly starts out unloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaVan.VideoCommon;
using StandaloneVideoView;
using Xunit;

namespace CaldaVan.Video.Tests
{
    public class VideoCommonTests
    {
        [Fact]
        public void CreateDriver_LoadsTheDriverByShortOrFullName_AndGivesNullForAnUnknownName()
        {
            // A fresh domain, where nothing has loaded the driver assembly yet.
            AppDomain domain = AppDomain.CreateDomain("drivers", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(Wall).Assembly.Location) });
            try
            {
                var probe = (DriverProbe)domain.CreateInstanceAndUnwrap(typeof(DriverProbe).Assembly.FullName, typeof(DriverProbe).FullName);
                string axis = "AxisMediaControl.Driver: CaldaVan.AxisMediaControl.Driver.AxisMediaControlCamera, viewer Panel";
                // The short name and the full type name load the same type from the same assembly
                // with a Panel viewer. An unknown name yields null, not an exception.
                Assert.Equal(new[] { axis, axis, "null" }, probe.Create("AxisMediaControl", "CaldaVan.AxisMediaControl.Driver.AxisMediaControlCamera", "NoSuchVendor"));
            }
            finally
            {
                // Unloading in finally frees the domain and everything it loaded, even when an
                // assertion fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// As a MarshalByRefObject, the instance lives in the other domain and Create runs there.
        /// Only strings cross back, so no driver object leaves that domain.
        /// </summary>
        public class DriverProbe : MarshalByRefObject
        {
            public string[] Create(params string[] names)
            {
                // Static state is per application domain, so the setup is repeated inside this
                // one.
                Wall.InstallHere();
                return names.Select(name => ISCameraBase.CreateDriver(name, null))
                            .Select(d => d == null ? "null" : d.GetType().Assembly.GetName().Name + ": " + d.GetType().FullName + ", viewer " + d.VideoViewerWinForms.GetType().Name)
                            .ToArray();
            }
        }

        [Fact]
        public void CameraProperty_ReadsTheObjectFirst_ThenItsNameValueList()
        {
            AvailableCamera camera = Wall.Camera("Gate", "AxisMediaControl", "Name", "listed", "Address", "localhost", "Username", "viewer", "Password", "secret");
            var driver = new ISCameraBase();

            driver.ChangeCamera(camera);

            Assert.Equal("Gate", driver.CameraName);
            Assert.Equal("viewer", driver.UserName);
            Assert.Equal("secret", driver.Password);
            // The object's own Name wins over the listed value, and Is Camera also comes from the
            // object. Address comes from the list, and a key found in neither gives an empty
            // string.
            Assert.Equal("Gate", driver.CameraProperty("Name"));
            Assert.Equal("True", driver.CameraProperty("Is Camera"));
            Assert.Equal("localhost", driver.CameraProperty("Address"));
            Assert.Equal(string.Empty, driver.CameraProperty("MediaType"));
        }

        [Fact]
        public void PlaybackWindow_RecentresOnlyOnATimeOutsideIt()
        {
            var driver = new ISCameraBase { PlaybackStartTime = new DateTime(2024, 1, 1, 8, 0, 0), PlaybackEndTime = new DateTime(2024, 1, 1, 12, 0, 0) };
            var seen = new List<DateTime>();
            driver.PlaybackCurrentTimeChanged += (sender, e) => seen.Add(driver.PlaybackStartTime);

            // A time exactly on the window's end counts as inside it, so the window stays where it
            // was.
            driver.OnPlaybackCurrentTimeChanged(this, new TimeChangeEventArgs { NewTime = new DateTime(2024, 1, 1, 12, 0, 0) });
            Assert.Equal(new DateTime(2024, 1, 1, 8, 0, 0), driver.PlaybackStartTime);

            driver.OnPlaybackCurrentTimeChanged(this, new TimeChangeEventArgs { NewTime = new DateTime(2024, 1, 1, 15, 0, 0) });
            // A time outside the window recentres it and keeps its four-hour length, so 15:00
            // gives 13:00 to 17:00.
            Assert.Equal(new DateTime(2024, 1, 1, 13, 0, 0), driver.PlaybackStartTime);
            Assert.Equal(new DateTime(2024, 1, 1, 17, 0, 0), driver.PlaybackEndTime);
            Assert.Equal(new DateTime(2024, 1, 1, 13, 0, 0), seen[1]);   // handlers see the new window
        }

        [Fact]
        public void BaseDriver_ConnectLiveAndPTZStateRules()
        {
            var driver = new ISCameraBase();
            var parent = new object();
            // Start fails before any Connect has given the driver a parent.
            Assert.False(driver.Start());

            Assert.True(driver.Connect(parent));
            Assert.True(driver.Start());
            driver.Disconnect();
            Assert.False(driver.IsConnected);

            driver.Live();   // not in playback: nothing happens
            Assert.False(driver.IsConnected);
            driver.InPlaybackMode = true;
            driver.Live();   // reconnects to the parent it had
            Assert.True(driver.IsConnected);
            Assert.Same(parent, driver.Parent);
            Assert.False(driver.InPlaybackMode);

            // The base driver has no PTZ support, while RecordingCamera connects and then clears
            // IsPTZConnected on PTZDisconnect.
            Assert.False(driver.PTZConnect());   // no PTZ support
            var ptz = new RecordingCamera(null);
            Assert.True(ptz.PTZConnect());
            ptz.PTZDisconnect();
            Assert.False(ptz.IsPTZConnected);
        }
    }
}
