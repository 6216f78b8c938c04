/*
 * Hardware definition for the low-cost programming kit, built on LowCostHardwareDefinitionBase.
 * Its name, family and description all report the ProgrammingKitLowCost platform name. The
 * constructor declares no screen status and adds a USB HID conduit. GetHardwareFamily reads the
 * globally current configuration, not this instance, and maps the selected conduit's connected
 * device name through the supported-hardware list. Bootloader and application file creation both
 * produce empty byte arrays.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel;

namespace IxtaTix.Toolkit
{
    public class ProgrammingKitLowCostHardwareDefinition : LowCostHardwareDefinitionBase
    {
        #region Properties

        public override String DefinitionName
        {
            get { return SupportedPlatforms.ProgrammingKitLowCost.ToString(); }
        }
		
		/// <summary>
		/// Declared with new, so it hides the base member; code holding a base-class reference
		/// still gets the base DeviceFamily value.
		/// </summary>
		public new String DeviceFamily
        {
            get { return SupportedPlatforms.ProgrammingKitLowCost.ToString(); }
        }

        public override String DefinitionDescription
        {
            get { return SupportedPlatforms.ProgrammingKitLowCost.ToString(); }
        }

        #endregion

        public ProgrammingKitLowCostHardwareDefinition()
        {
            ScreenCapabilities = ScreenCapabilities.None;// THIS DEVICE DOES NOT SHOW STATUS
            Conduits.Add(new USBHidCommunicationConduit());
        }

        public static String GetHardwareFamily()
        {
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.HardwareDefinition == null
                || ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit == null)
            {
                return String.Empty;
            }

            Dictionary<String, String> deviceNames = ConfigurationService.CurrentConfiguration.HardwareDefinition.GetSupportedHardwareList();

            String deviceName = String.Empty;
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.DeviceName != null)
            {
                // The lookup key here is the connected DeviceName, whereas the mid-cost kit keys
                // by DeviceFamily.
                deviceNames.TryGetValue(ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.DeviceName, out deviceName);
            }

            // TryGetValue sets deviceName to null when the key is missing, so this check turns
            // both a miss and an empty mapped name into String.Empty.
            if (!String.IsNullOrEmpty(deviceName))
            {
                return deviceName;
            }

            return String.Empty;
        }

        protected override Byte[] OnCreateBootloaderFile()
        {
            return new Byte[0];
        }

        protected override Byte[] OnCreateApplicationFile()
        {
            return new Byte[0];
        }
    }
}
