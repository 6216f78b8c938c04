using System.ComponentModel;
using IxtaTix.ObjectModel.Framework.Utility;


namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Container with information regarding the tools/apppliance responsible for communicating with the display (for our convenient logging).
    /// </summary>
    public class AdapterInfo
    {
        /// <summary>
        /// The vendor name prints in the help about dialog.
        /// </summary>
        public string VendorName { get; set; }

        /// <summary>
        /// The driver name prints ni the help aboutm dialog
        /// </summary>
        public string DriverName { get; set; }

        /// <summary>
        /// in the help about dialog
        /// </summary>
        public string DeviceDescription { get; set; }

        /// <summary>
        /// in the help about dialog
        /// </summary>
        public string DeviceParams { get; set; }

        /// <summary>
        /// in the help about dialog
        /// </summary>
        public short DeviceId { get; set; }
    }
}
