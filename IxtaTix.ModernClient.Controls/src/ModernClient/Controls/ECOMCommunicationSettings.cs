/*
 * Keeps the ECOM adapter's serial number, CAN address and bit rate at indexes 0, 1 and 2 of the
 * application's ECOMConduitSettings collection. It lists discovered adapter serial numbers and the
 * four supported bit rates, and maps the bit-rate text to the byte code passed to CANOpen. Changes
 * are stored on disk only when Save is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel;

namespace IxtaTix.ModernClient.Controls
{
    public class ECOMCommunicationSettings
    {
        /// <summary>
        /// Index 2; the conduit writes only the four strings listed in rates.
        /// </summary>
        public string Budrate
        {
            get { return Properties.Settings.Default.ECOMConduitSettings[2]; }
            set { Properties.Settings.Default.ECOMConduitSettings[2] = value; }
        }
        public string SerialNumber
        {
            get { return Properties.Settings.Default.ECOMConduitSettings[0]; }
            set { Properties.Settings.Default.ECOMConduitSettings[0] = value; }
        }
        public string CANAddress
        {
            get { return Properties.Settings.Default.ECOMConduitSettings[1]; }
            set { Properties.Settings.Default.ECOMConduitSettings[1] = value; }
        }

        /// <summary>
        /// Reads and writes the loaded configuration's CAN setup rather than the settings
        /// collection, so it needs a configuration with CANSetupData present.
        /// </summary>
        public string StationAddress
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData.CCPStationAddress;
            }
            set
            {
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData.CCPStationAddress = value;
            }
        }

        public List<String> AvaliableSerialNumbers
        {
            // Builds a new list on each read, so changing it does not change the stored
            // collection.
            get { return Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Cast<string>().ToList(); }
        }

        public List<String> AvaliableBitRates
        {
            get { return rates; }
        }
        /// <summary>
        /// Filled by the constructor and returned by reference, so callers share this one list.
        /// </summary>
        private List<String> rates = new List<string>();

        public ECOMCommunicationSettings()
        {
            rates.Add("125 Kbps");
            rates.Add("250 Kbps");
            rates.Add("500 Kbps");
            rates.Add("1 Mbps");
        }

        /// <summary>
        /// Scans for USB ECOM adapters and lists their serial numbers
        /// </summary>
        public static bool GetSerialNumbers()
        {
            //Serial Numbers
            IxtaTix.ModernClient.Controls.Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Clear();
            //Default Dropbox to Zero
            IxtaTix.ModernClient.Controls.Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Add(@"0");
            // The list is reset to a single "0" entry, and each adapter found is appended after
            // it. A missing native library leaves only the "0" entry.
            try
            {
                DeviceInfo lpDeviceInfo = new DeviceInfo();

                UIntPtr handle = ECOMLibrary.StartDeviceSearch(135);
                while (ECOMLibrary.FindNextDevice(handle, ref lpDeviceInfo) == 0)
                {
                    Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Add(lpDeviceInfo.SerialNumber.ToString());
                }
                ECOMLibrary.CloseDeviceSearch(handle);
            }
            catch (System.DllNotFoundException)
            {
            }
            // True only when at least one adapter was found besides the "0" placeholder.
            if (IxtaTix.ModernClient.Controls.Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Count > 1)
            {
                return true;
            }
            return false;
        }

        public byte GetBaudrateEnum()
        {
            // Maps 125 Kbps to 3, 250 Kbps to 0, 500 Kbps to 1 and 1 Mbps to 2; null or unknown
            // text falls to default and returns 0, the same code as 250 Kbps.
            switch (Budrate)
            {
                case "125 Kbps":
                    return 3;
                case "250 Kbps":
                    return 0;
                case "500 Kbps":
                    return 1;
                case "1 Mbps":
                    return 2;
                default:
                    break;
            }
            //Default
            return 0;
        }

        public void Save()
        {
            // Persists every setting, including values set through SetupParameters.
            Properties.Settings.Default.Save();
        }
    }
}
