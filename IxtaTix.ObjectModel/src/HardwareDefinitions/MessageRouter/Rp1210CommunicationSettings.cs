/*
 * Exposes the RP1210 conduit choices as properties stored in a string collection of the
 * application settings: index 0 holds the driver, 1 the device id, 2 the port and 3 the CAN
 * address, while the station address lives in the current configuration. DisplayConduitEditor
 * fills AdapterList and then calls GeneratePortList, which checks the stored driver against that
 * list. ErrorMessage switches the editor from the settings panel to the message panel. Setters
 * change only the in-memory settings until Save persists them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework.Utility.RP1210;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Windows;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class Rp1210CommunicationSettings 
    {
        public string Driver
        {
            get { return IxtaTix.ObjectModel.Properties.Settings.Default.RP1210ConduitSettings[0]; }
            set
            {
                IxtaTix.ObjectModel.Properties.Settings.Default.RP1210ConduitSettings[0] = value;
            }
        }

        public string DeviceId
        {
            get { return IxtaTix.ObjectModel.Properties.Settings.Default.RP1210ConduitSettings[1]; }
            set
            {
                IxtaTix.ObjectModel.Properties.Settings.Default.RP1210ConduitSettings[1] = value;
            }
        }

        public Int16 DeviceIdInt16 //used in getter only
        {
            // Parses the stored device id on each read; Convert.ToInt16 throws for non-numeric
            // text and returns 0 for null.
            get { return Convert.ToInt16(IxtaTix.ObjectModel.Properties.Settings.Default.RP1210ConduitSettings[1]); }
        }

        public string Port
        {
            get
            {
                return Properties.Settings.Default.RP1210ConduitSettings[2];
            }
            set
            {
                Properties.Settings.Default.RP1210ConduitSettings[2] = value;
            }
        }
        public string CANAddress
        {
            get
            {
                // ReceiveThread reads this same slot as a byte address, where 255 accepts replies
                // from any source.
                return Properties.Settings.Default.RP1210ConduitSettings[3];
            }
            set
            {
                Properties.Settings.Default.RP1210ConduitSettings[3] = value;
            }
        }


        //needs to be here because .Net doesnt see Data.config value
        public string StationAddress
        {
            // Reads and writes the current configuration directly, so CANSetupData must be
            // present.
            get { return ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData.CCPStationAddress; }
            set { ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData.CCPStationAddress = value; }
        }

        public List<AdapterInfo> AdapterList { get; set; }
        
        public List<string> PortList { get; set; }
        


        string errorMessage;
        public string ErrorMessage
        {
            get { return errorMessage; }
            set 
            {
                errorMessage = value;
                // Any value other than the empty string shows the message panel and hides the
                // settings; setting it back to empty does not restore them.
                if (value != string.Empty)
                {
                    IsMessageVisible = Visibility.Visible;
                    IsSettingVisible = Visibility.Collapsed;
                }
            }
        }
        public Visibility IsMessageVisible { get; set; }
        public Visibility IsSettingVisible { get; set; }


        public Rp1210CommunicationSettings()
        {
            IsMessageVisible = Visibility.Collapsed;
            IsSettingVisible = Visibility.Visible;
        }

        /// <summary>
        /// Uses the adapter whose DriverName equals the stored Driver. When none matches, First
        /// throws and the catch falls back to the first adapter, storing its driver, port and
        /// device id. An empty list leaves PortList empty and sets the error message.
        /// </summary>
        public void GeneratePortList()
        {
            PortList  = new List<string>();
            try
            {
                
                AdapterInfo info = AdapterList.Where(n => n.DriverName == Driver).First();
                if (info == null)
                {
                    info = AdapterList[0];
                    Driver = info.DriverName;
                }
                PortList.Add(info.DeviceParams);
            }
            catch
            {
                if (AdapterList.Count > 0)
                {
                    Driver = AdapterList[0].DriverName;
                    Port = AdapterList[0].DeviceParams;
                    DeviceId = AdapterList[0].DeviceId.ToString();
                    PortList.Add(AdapterList[0].DeviceParams);
                }
                else
                {
                    ErrorMessage = "No RP1210 adapters installed.";         
                }
            }            
        }

        /// <summary>
        /// Writes the in-memory settings, including any changes made through these properties, to
        /// the settings store.
        /// </summary>
        public void Save()
        {
            IxtaTix.ObjectModel.Properties.Settings.Default.Save();
        }
    }
}
