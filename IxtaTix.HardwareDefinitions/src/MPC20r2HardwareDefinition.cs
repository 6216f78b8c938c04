using System;
using System.Collections.Generic;
using System.Linq;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.HardwareDefinitions
{
    /// <summary>
    /// Changes only the names, version strings, firmware, boot loader, default configuration and
    /// memory limit from MPC20. The screen, keys, pinout image, applications and channels come
    /// unchanged from MPC20HardwareDefinition.
    /// </summary>
    public class MPC20r2HardwareDefinition : MPC20HardwareDefinition
    {
        #region  < Class 'MPC20r2HardwareDefinition': Properties ... >  {public virtual}

        /// <summary>
        /// Display name of the hardware device
        /// </summary>
        public override string DefinitionName { get { return SimplifiedUI ? "MPC20.r2" : "MPC20.r2-Advanced"; } }

        /// <summary>
        /// Code name of the hardware device
        /// </summary>
        public override string DefinitionDescription { get { return SimplifiedUI ? "MPC20.r2" : "MPC20.r2 (Advanced)"; } }

        /// <summary>
        /// Version of the microcontroller's software
        /// </summary>
        public override string AppVersion { get { return HardwareResourceManager.GetControllerStringResource("MPC20r2_versions").Split('\n')[0].TrimEnd('\r'); } }

        /// <summary>
        /// Version of the microcontroller's operating system
        /// </summary>
        public override string OSVersion { get {
                var version = HardwareResourceManager.GetControllerStringResource("MPC20r2_versions").Split('\n')[1].TrimEnd('\r');
                if (!string.IsNullOrEmpty(version) && version.Contains(' '))
                    return version.Substring(version.LastIndexOf(' '));
                return version;
            } }

        /// <summary>
        /// Version of the microcontroller's boot loader
        /// </summary>
        public override string LoaderVersion { get { return HardwareResourceManager.GetControllerStringResource("MPC20r2_versions").Split('\n')[2].TrimEnd('\r'); } }

        /// <summary>
        /// Collection of files used for a full install
        /// </summary>
        public override IEnumerable<IxtaTix.ObjectModel.HardwareDefinitions.FileDefinition> FullInstallFiles(byte[] configFile)
        {
            // A new list is built on each call, so callers may change it freely.
            var output = new List<FileDefinition>();

            // Release FW
            output.Add(new FileDefinition() { FileName = "MPC20r2_Release.bin", File = HardwareResourceManager.GetControllerBinaryResource("MPC20r2_Release") });

            return output;
        }

        /// <summary>
        /// Collection of boot loader files
        /// </summary>
        public override IEnumerable<IxtaTix.ObjectModel.HardwareDefinitions.FileDefinition> BootloaderFiles()
        {
            var output = new List<FileDefinition>();

            // Bootloader
            output.Add(new FileDefinition() { FileName = "MPC20r2_BootLoader.bin", File = HardwareResourceManager.GetControllerBinaryResource("MPC20r2_BootLoader") });

            return output;
        }

        #endregion

        #region . GetDefaultConfigurationFiles .
        /// <summary>
        /// Returns a collection of default configuration files for this <see cref="HardwareDefinitionBase"/>.
        /// </summary>
        /// <param name="configFiles">Collection of default configuration files</param>
        protected override void GetDefaultConfigurationFiles(Dictionary<String, HardwareBaseline> configFiles)
        {
            Arg.ValidateNotNull("configFiles", configFiles);

            HardwareBaseline tec20r2 = new HardwareBaseline
            {
                DefinitionName = "MPC20r2 Controller.zaldarenConfig",
                FileData = HardwareResourceManager.GetControllerBinaryResource("MPC20r2_Config")
            };
            // Replaces any entry with the same name. Base is not called, so MPC20's own baseline
            // is not added.
            configFiles[tec20r2.DefinitionName] = tec20r2;
        }
        #endregion . GetDefaultConfigurationFiles .

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MPC20r2HardwareDefinition()
        {
            // The same 130 × 2^20 value as MPC10. It runs after the MPC20 constructor.
            this.CapacitiesLimitsAndFeatures.UserMemoryLimit = this.ComputeUserMemoryLimit(136314880);
            this.OnlyInAllRelease = false;
        }
    }
}
