/*
 * Holds a saved viewer setup as a data contract: a name, a tree of available cameras, a video
 * layout and a list of camera names. The KnownType attributes let the object lists carry
 * AvailableCamera and EditProperty entries. New instances start with "New Configuration", empty
 * lists and a two-by-two layout.
 */
using CaldaVan.WinForms.VideoView;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace StandaloneVideoView
{
    [DataContract]
    [KnownType(typeof(AvailableCamera))]
    [KnownType(typeof(EditProperty))]
    [KnownType(typeof(VideoView.VideoLayouts))]
    public class Configuration
    {
        [DataMember]
        public string Name { get; set; }


        [DataMember]
        public List<object> AvailableCameras { get; set; }


        [DataMember]
        public VideoView.VideoLayouts VideoLayout { get; set; }


        [DataMember]
        public List<string> CameraNames { get; set; }


        public Configuration()
        {
            Name = "New Configuration";
            AvailableCameras = new List<object>();
            VideoLayout = VideoView.VideoLayouts.TwoByTwo;
            CameraNames = new List<string>();
        }
    }
}
