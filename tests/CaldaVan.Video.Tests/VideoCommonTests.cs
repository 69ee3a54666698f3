using System;
using System.Collections.Generic;
using CaldaVan.VideoCommon;
using StandaloneVideoView;
using Xunit;

namespace CaldaVan.Video.Tests
{
    public class VideoCommonTests
    {
        static VideoCommonTests()
        {
            Wall.InstallHere();
        }

        [Fact]
        public void CreateDriver_ByShortOrFullName_AndNullForAnUnknownName()
        {
            ISCameraBase byShortName = ISCameraBase.CreateDriver("AxisMediaControl", null);
            ISCameraBase byFullName = ISCameraBase.CreateDriver("CaldaVan.AxisMediaControl.Driver.AxisMediaControlCamera", null);

            Assert.Equal("CaldaVan.AxisMediaControl.Driver.AxisMediaControlCamera", byShortName.GetType().FullName);
            Assert.Equal("AxisMediaControl.Driver", byShortName.GetType().Assembly.GetName().Name);
            Assert.IsType(byShortName.GetType(), byFullName);
            Assert.NotNull(byShortName.VideoViewerWinForms);   // Init ran
            Assert.Null(ISCameraBase.CreateDriver("NoSuchVendor", null));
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

            driver.OnPlaybackCurrentTimeChanged(this, new TimeChangeEventArgs { NewTime = new DateTime(2024, 1, 1, 12, 0, 0) });
            Assert.Equal(new DateTime(2024, 1, 1, 8, 0, 0), driver.PlaybackStartTime);

            driver.OnPlaybackCurrentTimeChanged(this, new TimeChangeEventArgs { NewTime = new DateTime(2024, 1, 1, 15, 0, 0) });
            Assert.Equal(new DateTime(2024, 1, 1, 13, 0, 0), driver.PlaybackStartTime);
            Assert.Equal(new DateTime(2024, 1, 1, 17, 0, 0), driver.PlaybackEndTime);
            Assert.Equal(new DateTime(2024, 1, 1, 13, 0, 0), seen[1]);   // handlers see the new window
        }

        [Fact]
        public void BaseDriver_ConnectLiveAndPTZStateRules()
        {
            var driver = new ISCameraBase();
            var parent = new object();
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

            Assert.False(driver.PTZConnect());   // no PTZ support
            var ptz = new RecordingCamera(null);
            Assert.True(ptz.PTZConnect());
            ptz.PTZDisconnect();
            Assert.False(ptz.IsPTZConnected);
        }
    }
}
