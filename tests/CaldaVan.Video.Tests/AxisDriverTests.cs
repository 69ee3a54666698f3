/*
 * Drives the AxisMediaControl camera driver inside real Windows Forms windows. The driver is
 * created by name and given a camera whose properties are name/value pairs. It is then checked
 * through its ActiveX viewer's media URL, credentials and visibility, and through the status texts
 * it raises. Playback needs a window handle, so most tests add the viewer to a shown form and pump
 * messages before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AxAXISMEDIACONTROLLib;
using CaldaVan.VideoCommon;
using CaldaVan.WinForms.VideoView;
using StandaloneVideoView;
using Xunit;

namespace CaldaVan.Video.Tests
{
    public class AxisDriverTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test starts with an empty list.
        /// </summary>
        private readonly List<string> status = new List<string>();

        private ISCameraBase Driver(params string[] properties)
        {
            Wall.InstallHere();
            ISCameraBase driver = ISCameraBase.CreateDriver("AxisMediaControl", null);
            driver.ChangeCamera(Wall.Camera("Gate", "AxisMediaControl", properties));
            // The handler is attached after ChangeCamera, so only statuses from Connect onward are
            // recorded. The Connect test relies on the list holding exactly one message.
            driver.VideoStatus += (sender, e) => status.Add(e.Text);
            return driver;
        }

        private static AxAxisMediaControl Viewer(ISCameraBase driver)
        {
            return Ui.Get<AxAxisMediaControl>(driver, "videoViewer");
        }

        /// <summary>Connects the driver in a shown window, as a pane does.</summary>
        private static Form Connected(ISCameraBase driver)
        {
            // The viewer joins the form and the form is shown before Connect, so a handle exists
            // when the driver starts. Pumping lets the queued messages run. The caller disposes
            // the returned form.
            var form = new Form();
            form.Controls.Add(driver.VideoViewerWinForms);
            form.Show();
            driver.Connect(form);
            Ui.Pump();
            return form;
        }

        [Fact]
        public void Driver_LoadsByTheCameraDriverName_AndShowsItsViewerInThePane()
        {
            using (var wall = new Wall())
            {
                wall.Show(0, Wall.Camera("Gate", "AxisMediaControl", "Address", "localhost", "MediaType", "MEDIA_TYPE_MJPEG"));
                VideoControl pane = wall.Pane(0);

                // The pane hosts a single Panel, which holds the single viewer control.
                AxAxisMediaControl viewer = pane.Controls.OfType<Panel>().Single().Controls.OfType<AxAxisMediaControl>().Single();
                Assert.Equal("http://localhost/axis-cgi/mjpg/video.cgi", viewer.MediaURL);
                Assert.True(pane.Connected);
                Assert.Equal("Streaming", pane.VideoStatusText);

                wall.View.SetLayout(VideoView.VideoLayouts.One);
                // With a one-pane layout the viewer is resized to fill its pane.
                Assert.Equal(pane.Size, viewer.Size);
            }
        }

        /// <summary>
        /// The rows cover each media type. A path for the type is appended, and a trailing slash or
        /// a scheme already on the address is not doubled. MPEG-4 and H.264 get their own scheme,
        /// while auto-detect or an empty type uses the address as given.
        /// </summary>
        [Theory]
        [InlineData("MEDIA_TYPE_MJPEG", "localhost", "http://localhost/axis-cgi/mjpg/video.cgi")]
        [InlineData("MEDIA_TYPE_MPEG4", "localhost/", "axrtsphttp://localhost/mpeg4/media.amp")]
        [InlineData("MEDIA_TYPE_H264", "localhost", "axrtsphttp://localhost/axis-media/media.amp?videocodec=h264")]
        [InlineData("MEDIA_TYPE_HEVC", "http://localhost", "http://localhost/axis-media/media.amp?videocodec=h265")]
        [InlineData("MEDIA_TYPE_AUTODETECT", "rtsp://localhost/stream", "rtsp://localhost/stream")]
        [InlineData("", "localhost:8080", "localhost:8080")]
        public void Start_BuildsTheMediaUrl_AndPlaysWithTheCameraCredentials(string mediaType, string address, string url)
        {
            ISCameraBase driver = Driver("Address", address, "MediaType", mediaType, "Username", "viewer", "Password", "secret");
            using (Connected(driver))
            {
                Assert.Equal(url, Viewer(driver).MediaURL);
                Assert.Equal("viewer", Viewer(driver).MediaUsername);
                Assert.Equal("secret", Viewer(driver).MediaPassword);
                // Streaming is the first status, since nothing raised before Connect is recorded.
                Assert.Equal("Streaming", status.First());
            }
        }

        [Fact]
        public void Start_WithoutAnAddress_ReportsNoUrl_AndLosesTheConnection()
        {
            ISCameraBase driver = Driver();
            bool lost = false;
            driver.ConnectionLost += (sender, e) => lost = true;
            using (Connected(driver))
            {
                // With no address there is no URL to play, so the driver ends disconnected and
                // raises ConnectionLost.
                Assert.False(driver.IsConnected);
                Assert.True(lost);
                Assert.Equal("No URL provided. NotStreaming.", status.Last());
            }
        }

        [Fact]
        public void Connect_WithoutAWindowHandle_WaitsForIt_ThenPlays()
        {
            ISCameraBase driver = Driver("Address", "localhost", "MediaType", "MEDIA_TYPE_H264");

            // A parent with no window still returns true. The driver reports once that it is
            // waiting and leaves MediaURL unset.
            Assert.True(driver.Connect(new object()));
            Assert.Equal(new[] { "Waiting for Windows Handle." }, status);
            Assert.Null(Viewer(driver).MediaURL);

            using (var form = new Form())
            {
                form.Controls.Add(driver.VideoViewerWinForms);
                form.Show();
                // Showing the form creates the handle, and the pumped messages let the waiting
                // driver set the URL and play.
                Ui.Pump();
                Assert.Equal("axrtsphttp://localhost/axis-media/media.amp?videocodec=h264", Viewer(driver).MediaURL);
                Assert.True(driver.IsConnected);
                Assert.Equal("Streaming", status.Last());
            }
        }

        [Fact]
        public void Disconnect_StopsAndHidesTheViewer()
        {
            ISCameraBase driver = Driver("Address", "localhost", "MediaType", "MEDIA_TYPE_MJPEG");
            using (Connected(driver))
            {
                var reported = new List<int>();
                Viewer(driver).OnStatusChange += (sender, e) => reported.Add(e.theNewStatus);

                driver.Disconnect();

                // Disconnect makes the viewer report exactly one status change, with new status 0.
                Assert.Equal(new[] { 0 }, reported);
                Assert.False(Viewer(driver).Visible);
                Assert.False(driver.IsConnected);
                Assert.Equal("Disconnected", status.Last());
            }
        }

        [Fact]
        public void ViewerEvents_AnErrorDisconnects_AndOnlyTheEndOfOpeningRaisesStreaming()
        {
            ISCameraBase driver = Driver("Address", "localhost", "MediaType", "MEDIA_TYPE_MJPEG");
            using (Connected(driver))
            {
                AxAxisMediaControl viewer = Viewer(driver);
                int streaming = 0;
                driver.Streaming += (sender, e) => streaming++;

                // Of these four raised status changes, exactly one may raise Streaming.
                Ui.Raise(viewer, "OnStatusChange", viewer, new _IAxisMediaControlEvents_OnStatusChangeEvent(2, 2 | 16));
                Ui.Raise(viewer, "OnStatusChange", viewer, new _IAxisMediaControlEvents_OnStatusChangeEvent(2, 2));
                Ui.Raise(viewer, "OnStatusChange", viewer, new _IAxisMediaControlEvents_OnStatusChangeEvent(0, 2 | 16));
                Ui.Raise(viewer, "OnStatusChange", viewer, new _IAxisMediaControlEvents_OnStatusChangeEvent(2, 16));
                Assert.Equal(1, streaming);

                // A viewer error disconnects the driver and puts both the code and the text into
                // the status.
                Ui.Raise(viewer, "OnError", viewer, new _IAxisMediaControlEvents_OnErrorEvent(-1, "stream lost"));
                Assert.False(driver.IsConnected);
                Assert.Equal("Error: Error Code= -1 Error Info= stream lost", status.Last());
            }
        }
    }
}
