using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace VRUStringEditor
{
    /// <summary>
    /// The editor's work on the VRU configuration, apart from its window: opening the shipped VRUPRO, the DTCs a
    /// box (tagged with its SPN code) shows and edits, and Generate, which the background worker runs.
    /// </summary>
    public static class VRUConfiguration
    {
        public const string Name = "VRUPRO.zaldarenConfig";

        /// <summary>
        /// Opens VRUPRO as a template, so nothing is written beside it.
        /// </summary>
        public static ConfigurationRoot Open()
        {
            HardwareDefinitionBase.ConfigFiles[Name] = new HardwareBaseline { DefinitionName = Name, FileData = Properties.Resources.VRUPRO };
            return ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = Name, Path = Name, IsTemplateConfig = true });
        }

        /// <summary>
        /// The DTCs whose SPN code, compared as a string, is the box's tag.
        /// </summary>
        public static IEnumerable<DTC> DTCs(object tag)
        {
            return ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation.Where(dtc => dtc.SPNCode.ToString() == tag.ToString());
        }

        /// <summary>
        /// Runs on the worker thread and must not touch any control. Its result is stored on
        /// CurrentConfiguration before the completed handler saves.
        /// </summary>
        public static void Generate(object sender, DoWorkEventArgs e)
        {
            ConfigurationService.CurrentConfiguration.FullInstallConfigurationData =
                ConfigurationService.CurrentConfiguration.HardwareDefinition.CreateConfigurationFile(true);
        }
    }
}
