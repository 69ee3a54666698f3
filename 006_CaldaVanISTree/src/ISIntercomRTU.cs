using System.Collections.Generic;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Placeholder intercom panel with no vendors or devices. It runs on the client side and never
    /// downloads.
    /// </summary>
    public class ISIntercomRTU : ISRTU
    {
        #region Constructors
        public ISIntercomRTU()
            : this("New Intercom Panel")
        {
        }

        /// <summary>
        /// SpecialRTUType is set after base() so that it replaces anything the base constructor
        /// set.
        /// </summary>
        public ISIntercomRTU(string name)
            : base()
        {
            SpecialRTUType = SpecialRTUType.None;
            Name = name;
        }
        #endregion

        #region ISServerObject overrides
        /// <summary>
        /// The panel always accepts children, and each added child is a generic protocol node.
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
            // The list is empty, so the vendor and device pickers offer nothing for this panel.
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
            // Only this exact vendor and device pair creates a panel, and the result carries a
            // video name even though it is an intercom panel. Any other pair gives null.
            if (vendor == "Dummy Vendor" && device == "Dummy Video Device")
                return new ISIntercomRTU(string.Format("New {0} Video Interface", device));
            return null;
        }

        /// <summary>
        /// Retrieves the number of IO points assigned to this panel..
        /// </summary>
        public override int IOCount
        {
            // The total is master station IO plus intercom station IO. A null collection adds
            // zero, so the base class always reports 0.
            get
            {
                int count = 0;
                // The foreach casts every child to ISIntercomStation, so a child of any other type
                // throws at run time.
                if (MasterStations != null)
                    foreach (ISIntercomStation station in MasterStations)
                        count += station.IOCount;
                if (IntercomStations != null)
                    foreach (ISIntercomStation station in IntercomStations)
                        count += station.IOCount;
                return count;
            }
        }

        /// <summary>
        /// Returns null here, so it adds no IO. A subclass that overrides it must return a
        /// collection of ISIntercomStation.
        /// </summary>
        public virtual ISObject MasterStations
        {
            get
            {
                return null;
            }
        }

        public virtual ISObject IntercomStations
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The base gives null for both station name lookups, and callers must allow for that.
        /// </summary>
        public virtual string GetIntercomStationName()
        {
            return null;
        }

        public virtual string GetMasterStationName()
        {
            return null;
        }

        /// <summary>
        /// A false value here keeps the panel off the server-side RTU handling.
        /// </summary>
        public override bool IsServerSideRTU
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Every download type is refused.
        /// </summary>
        public override bool CanDownload(DownloadType type)
        {
            return false;
        }
        #endregion
    }
}
