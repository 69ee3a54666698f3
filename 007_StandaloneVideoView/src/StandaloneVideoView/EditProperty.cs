/*
 * Holds one name/value pair for serializing an AvailableCamera's properties; the parameterless
 * constructor fills in the placeholder text "name" and "value".
 */
using CaldaVan.VideoCommon;
using System.Runtime.Serialization;


namespace StandaloneVideoView
{
    [DataContract]
    public class EditProperty
    {
        [DataMember]
        public string Name { get; set; }


        [DataMember]
        public string Value { get; set; }


        public EditProperty()
        {
            Name = "name";
            Value = "value";
        }


        public EditProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
