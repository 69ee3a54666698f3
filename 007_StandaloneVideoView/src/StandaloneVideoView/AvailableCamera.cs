/*
 * Describes one node in a tree of cameras and presets that can be serialized as a data contract.
 * Each node holds a name, flags for camera, preset, playback and PTZ, key/value properties, and
 * nested child nodes in Children. The properties live in a dictionary but are serialized as a list
 * of EditProperty pairs through the Properties property. Connected and Recording take their answer
 * from a driver the caller passes in.
 */
using CaldaVan.VideoCommon;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace StandaloneVideoView
{
    [DataContract]
    public class AvailableCamera
    {
        [DataMember]
        public string Name { get; set; }


        [DataMember] 
        public bool IsCamera { get; set; }


        [DataMember]
        public bool IsPreset { get; set; }


        [DataMember]
        public bool PlaybackEnabled { get; set; }


        [DataMember]
        public bool PTZEnabled { get; set; }


        public Dictionary<string, string> PropertyDictionary { get; private set; }

        [DataMember]
        public List<EditProperty> Properties
        {
            get
            {
                List<EditProperty> editProperties = new List<EditProperty>();
                // Builds a new list on every read, so adding to the returned list leaves the
                // dictionary unchanged; assign a whole list to change the properties.
                foreach (KeyValuePair<string, string> j in PropertyDictionary)
                    editProperties.Add(new EditProperty(j.Key, j.Value));

                return editProperties;
            }
            set
            {
                // The data contract serializer does not run constructors, so during
                // deserialization the dictionary can still be null here.
                if (PropertyDictionary != null)
                    PropertyDictionary.Clear();
                else
                    PropertyDictionary = new Dictionary<string,string>();

                // On duplicate names the later entry wins, so two "Address" entries keep the
                // second value.
                foreach (EditProperty j in value)
                    PropertyDictionary[j.Name] = j.Value;
            }
        }

        /// <summary>
        /// The video view reads a preset's address under this name; it is kept in Properties.
        /// </summary>
        public string Address
        {
            get
            {
                string address;
                // Gives an empty string rather than null when no "Address" property is set.
                return PropertyDictionary.TryGetValue("Address", out address) ? address : string.Empty;
            }
        }

        [DataMember]
        public List<object> Children { get; private set; }


        public bool Connected(ISCameraBase driver)
        {
            // A null driver counts as not connected.
            if (driver == null)
                return false;

            return driver.IsConnected;
        }


        public bool Recording(ISCameraBase driver)
        {
            if (driver == null)
                return false;

            return driver.IsRecording;
        }


        public AvailableCamera()
        {
            Children = new List<object>();
            PropertyDictionary = new Dictionary<string, string>();
        }


        public AvailableCamera(string name, bool isCamera = false, bool playbackEnabled = true, bool ptzEnabled = true)
        {
            Name = name;
            IsCamera = isCamera;
            PlaybackEnabled = playbackEnabled;
            PTZEnabled = ptzEnabled;
            Children = new List<object>();
            PropertyDictionary = new Dictionary<string, string>();

            // Non-camera nodes always lose playback and PTZ, so new AvailableCamera("Lobby") has
            // both false despite the true defaults.
            if (!IsCamera)
            {
                PlaybackEnabled = false;
                PTZEnabled = false;
            }
        }


        public AvailableCamera AddAvailableCamera(string name, bool isCamera = false)
        {
            // Playback and PTZ are requested, but the constructor keeps them only when isCamera is
            // true; the child is returned so the caller can set it up further.
            AvailableCamera availableCamera = new AvailableCamera(name, isCamera, true, true);
            Children.Add(availableCamera);
            return availableCamera;
        }


        public void RemoveAvailableCamera(AvailableCamera availableCamera)
        {
            // Removes by Equals, which is reference equality here; an absent node is ignored.
            Children.Remove(availableCamera);
        }


        public override string ToString()
        {
            string descriptor = Name;

            // A camera with both options gives "Door IsCamera PTZ Playback"; a non-camera gives
            // just its name.
            if (IsCamera)
            {
                descriptor += " IsCamera";
                if (PTZEnabled)
                    descriptor += " PTZ";
                if (PlaybackEnabled)
                    descriptor += " Playback";
            }

            return descriptor;
        }
    }
}
