/*
 * Reads and writes the USB vendor and product identifiers at indexes 0 and 1 of the
 * USBHidConduitSettings application setting, raising PropertyChanged only when a value actually
 * changes. The setters do not persist anything; the settings store is written only when Save is
 * called, so edits or SetToDefault are kept only after a Save.
 */
using IxtaTix.ObjectModel.Properties;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// The USB Communication Settings Object
    /// </summary>
    public class USBHidCommunicationSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// The VendorId used to identify the device on the USB
        /// </summary>
        public string VendorId
        {
            get { return Settings.Default.USBHidConduitSettings[0]; }
            set
            {
                // The comparison before assigning stops repeated sets of the same value from
                // raising PropertyChanged.
                if (value != Settings.Default.USBHidConduitSettings[0])
                {
                    Settings.Default.USBHidConduitSettings[0] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The ProductId or PID used to identify the device on the USB
        /// </summary>
        public string ProductId
        {
            get { return Settings.Default.USBHidConduitSettings[1]; }
            set
            {
                if (value != Settings.Default.USBHidConduitSettings[1])
                {
                    Settings.Default.USBHidConduitSettings[1] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in "VendorId" or "ProductId" from the calling setter, so the
        /// event names the right property.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public USBHidCommunicationSettings()
        {
        }

        public void Save()
        {
            Settings.Default.Save();
        }

        /// <summary>
        /// Assigns through the setters, so each identifier that changes raises PropertyChanged, but
        /// nothing is saved until Save runs.
        /// </summary>
        public void SetToDefault()
        {
            VendorId = "VID_084F";
            ProductId = "PID_0001";
        }
    }
}
