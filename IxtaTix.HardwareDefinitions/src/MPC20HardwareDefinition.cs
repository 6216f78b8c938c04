using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.HardwareDefinitions.Properties;

namespace IxtaTix.HardwareDefinitions
{
    public class MPC20HardwareDefinition : CXM110Definition
    {
        #region  < Class 'MPC20HardwareDefinition': Properties ... >  {public virtual}

        /// <summary>
        /// Display name of the hardware device
        /// </summary>
        public override string DefinitionName { get { return SimplifiedUI ? "MPC20" : "MPC20-Advanced"; } }

        /// <summary>
        /// Code name of the hardware device
        /// </summary>
        public override string DefinitionDescription { get { return SimplifiedUI ? "MPC20" : "MPC20 (Advanced)"; } }

        /// <summary>
        /// Version of the microcontroller's software
        /// </summary>
        public override string AppVersion { get { return HardwareResourceManager.GetControllerStringResource("MPC20_versions").Split('\n')[0].TrimEnd('\r'); } }

        /// <summary>
        /// Version of the microcontroller's operating system
        /// </summary>
        public override string OSVersion { get {
                // Split needs at least two lines in the resource, or indexing [1] throws.
                // TrimEnd('\r') strips the carriage return that CRLF line endings leave behind.
                var version = HardwareResourceManager.GetControllerStringResource("MPC20_versions").Split('\n')[1].TrimEnd('\r');
                // Keeps only the text from the last space onward, so "OS 2.1" yields " 2.1" with
                // its leading space. A value without a space is returned unchanged.
                if (!string.IsNullOrEmpty(version) && version.Contains(' '))
                    return version.Substring(version.LastIndexOf(' '));
                return version;
            } }

        /// <summary>
        /// Version of the microcontroller's boot loader
        /// </summary>
        public override string LoaderVersion { get { return HardwareResourceManager.GetControllerStringResource("MPC20_versions").Split('\n')[2].TrimEnd('\r'); } }

        /// <summary>
        /// Collection of files used for a full install
        /// </summary>
        public override IEnumerable<IxtaTix.ObjectModel.HardwareDefinitions.FileDefinition> FullInstallFiles(byte[] configFile)
        {
            // A fresh list is built on every call, holding the single release firmware image.
            var output = new List<FileDefinition>();

            // Release FW
            output.Add(new FileDefinition() { FileName = "MPC20.bin", File = HardwareResourceManager.GetControllerBinaryResource("MPC20_Release") });

            return output;
        }

        /// <summary>
        /// Collection of boot loader files
        /// </summary>
        public override IEnumerable<IxtaTix.ObjectModel.HardwareDefinitions.FileDefinition> BootloaderFiles()
        {
            // As with the install files, this returns a new one-item list on each call.
            var output = new List<FileDefinition>();

            // Bootloader
            output.Add(new FileDefinition() { FileName = "MPC20_BootLoader.bin", File = HardwareResourceManager.GetControllerBinaryResource("MPC20_BootLoader") });

            return output;
        }

        /// <summary>
        /// Image of the connector pinout
        /// </summary>
        public override Image ConnectorPinoutImage { get { return Resources.PinoutCXM110; } }

        #endregion

        #region . GetDefaultConfigurationFiles .
        /// <summary>
        /// Returns a collection of default configuration files for this <see cref="HardwareDefinitionBase"/>.
        /// </summary>
        /// <param name="configFiles">Collection of default configuration files</param>
        protected override void GetDefaultConfigurationFiles(Dictionary<String, HardwareBaseline> configFiles)
        {
            // Throws before any work if the dictionary is missing.
            Arg.ValidateNotNull("configFiles", configFiles);

            HardwareBaseline tec20 = new HardwareBaseline
            {
                DefinitionName = "MPC20 Controller.zaldarenConfig",
                FileData = HardwareResourceManager.GetControllerBinaryResource("MPC20Config")
            };
            // The indexer replaces any existing entry with the same name instead of throwing on a
            // duplicate key.
            configFiles[tec20.DefinitionName] = tec20;
        }
        #endregion . GetDefaultConfigurationFiles .

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MPC20HardwareDefinition()
        {
            // With this set, DefinitionName and DefinitionDescription return the short forms such
            // as "MPC20".
            this.SimplifiedUI = true;
            this.Group = "Controllers and IO";

            // These two applications are appended to the inherited collection, which is not
            // cleared first.
            this.Applications.Add(new EventHistoryApplication());
            this.Applications.Add(new EngineControlApplication());

            this.Keys.Clear();
            // The 320x240 screen sits at (95, 30) on the 519x430 bezel, so it ends at x 415 and y
            // 270.
            this.ScreenCapabilities.ScreenSize = new Size(320, 240);
            this.ScreenCapabilities.BezelSize = new Size(519, 430);
            this.ScreenCapabilities.ScreenLocationOnBezel = new Point(95, 30);

            this.Keys.Clear();
            // Key codes are distinct powers of two from 1 to 1024, so each of the eleven keys sets
            // its own bit.
            this.Keys.Add(new KeyDefinition("1", 1, 42, 302, KeyPressTypes.Power)); // _corners + left of bezel
            this.Keys.Add(new KeyDefinition("2", 2, 42, 354, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("3", 4, 137, 298, KeyPressTypes.Power));    // _corners + bottom of bezel
            this.Keys.Add(new KeyDefinition("4", 8, 137, 358, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("5", 16, 233, 292, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("6", 32, 233, 366, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("7", 64, 358, 290, KeyPressTypes.Power));   // corners + right of bezel
            this.Keys.Add(new KeyDefinition("8", 128, 358, 370, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("9", 256, 398, 330, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("10", 512, 438, 290, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("11", 1024, 438, 370, KeyPressTypes.Power));
        }

        protected override void OnBuildInputOutputDefinition()
        {
            // Channels come entirely from the CXM110 base. The MPC10 override does not call this
            // method, so none of these channels reach it.
            base.OnBuildInputOutputDefinition();
        }
    }
}
