namespace CaldaVan.ISTree
{
    using CaldaVan.CommonUtil;
    using CaldaVan.UIFramework;
    using System.Collections.Generic;

    [Layout(LayoutType.Wide)]
    public class ISIntercomStation : ISGenProtoNode
    {
        [DoNotSerialize]
        [ControlType(UIControlType.TextWhole, Label = "Address:", LabelID = "ADDRESS")]
        public string StationAddress
        {
            // The value lives in the generic property list under the key "Address", not in a field
            // of its own. That is why the property is marked DoNotSerialize; an unset station
            // reads as an empty string.
            get { return GetPropertyValue("Address", string.Empty); }
            set { SetPropertyValue("Address", value); }
        }

        public virtual bool IsMasterStation { get; set; }

        /// <summary>
        /// Always 1 here. Subclasses can override it to report more.
        /// </summary>
        public virtual int IOCount
        {
            get { return 1; }
        }

        /// <summary>Initializes a new instance of the <see cref="ISIntercomStation" /> class.</summary>
        public ISIntercomStation()
            : this(false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ISIntercomStation" /> class.</summary>
        /// <param name="isMasterStation">Set to <c>true</c> to make this station the master station.</param>
        public ISIntercomStation(bool isMasterStation = false)
        {
            Name = "New Intercom Station";
            NodeType = GenProtoNodeType.IntercomStation;
            // Starts with an empty property list, so every property-backed getter returns its
            // default until set.
            Properties = new List<GenProtoProperty>();
            IsMasterStation = isMasterStation;
        }
    }
}
