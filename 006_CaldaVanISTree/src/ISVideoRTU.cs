using System.Collections.Generic;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Placeholder video interface with the same shape as ISIntercomRTU, but it has no station IO
    /// count.
    /// </summary>
    public class ISVideoRTU : ISRTU
    {
        #region Constructors
        public ISVideoRTU()
            : this("New Video Interface")
        {
        }

        /// <summary>
        /// SpecialRTUType is set after base() so that it replaces anything the base constructor
        /// set.
        /// </summary>
        public ISVideoRTU(string name)
            : base()
        {
            SpecialRTUType = SpecialRTUType.None;
            Name = name;
        }
        #endregion

        #region ISServerObject overrides
        /// <summary>
        /// Children can always be added, and each one is created as a generic protocol node.
        /// </summary>
        [DoNotSerialize]
        /// <summary>
        /// Retrieves whether to allow adding of virtual siblings (Files and Folders for example) beneath this object.
        /// </summary>
        public override bool CanAdd
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates a new virtual child object to this object..
        /// </summary>
        public override ISObject CreateChild()
        {
            return new ISGenProtoNode();
        }
        #endregion

        #region ISRTU overrides

        /// <summary>
        /// The list of vendors for the current network and driver.
        /// </summary>
        public override List<string> Vendors
        {
            // The vendor list and device list are both empty, so nothing can be picked in the
            // editor.
            get
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Retrieves the list of devices for the current network and the specified vendor/driver.
        /// </summary>
        /// <param name="vendor">The vendor to retrieve device options for.</param>
        /// <returns>A list of device options.</returns>
        public override List<string> GetDevices(string vendor)
        {
            return new List<string>();
        }
        /// <summary>
        /// Creates an RTU for the specified network, driver, network port, vendor, and device.
        /// </summary>
        /// <param name="vendor">The vendor to use in creating the RTU.</param>
        /// <param name="device">The device to use in creating the RTU.</param>
        /// <param name="project">The project the RTU will reside under. This project must contain the Kernel, Interfaces, Panels, All IO groups, Elevator Variables, Software Variables, and Procedures.</param>
        /// <param name="driver">The driver to use in creating the RTU.  If passed null, the current driver for this object will be utilized.</param>
        /// <returns>The new uninitialized RTU..</returns>
        public override ISRTU CreateRTU(string vendor, string device, ISProject project, ISDriver driver = null)
        {
            // Only "Dummy Vendor" together with "Dummy Video Device" gives a new interface, named
            // "New Dummy Video Device Video Interface". Any other pair returns null.
            if (vendor == "Dummy Vendor" && device == "Dummy Video Device")
                return new ISVideoRTU(string.Format("New {0} Video Interface", device));
            return null;
        }

        /// <summary>
        /// This interface is client-side and refuses every download type.
        /// </summary>
        public override bool IsServerSideRTU
        {
            get
            {
                return false;
            }
        }

        public override bool CanDownload(DownloadType type)
        {
            return false;
        }
        #endregion
    }
}
