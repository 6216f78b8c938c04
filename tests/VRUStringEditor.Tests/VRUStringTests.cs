using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace VRUStringEditor.Tests
{
    /// <summary>
    /// The editor's jobs on the VRUPRO configuration it ships, through the object-model calls that
    /// App and MainWindow's handlers make, in their order (the window cannot open here). A box is
    /// its tag ("1" to "8") and its text.
    /// </summary>
    public class VRUStringTests : IDisposable
    {
        static readonly string[] Tags = { "1", "2", "3", "4", "5", "6", "7", "8" };

        static VRUStringTests()
        {
            var home = Path.Combine(Path.GetTempPath(), "VRUStringEditor.Tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
            Environment.SetEnvironmentVariable("HOME", home);
            GC.KeepAlive(typeof(IxtaTix.HardwareDefinitions.HardwareDefinitionsFactory));
            ConfigurationService.StartService(null, false);
        }

        // App.OnStartup
        public VRUStringTests()
        {
            HardwareDefinitionBase.ConfigFiles[App.VRUConfigurationName] = new HardwareBaseline { DefinitionName = App.VRUConfigurationName, FileData = Properties.Resources.VRUPRO };
            ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = App.VRUConfigurationName, Path = App.VRUConfigurationName, IsTemplateConfig = true });
        }

        public void Dispose() => ConfigurationService.CloseConfiguration();

        // MainWindow(): a box gets the text of the DTC whose SPN code is its tag.
        static Dictionary<string, string> ReadBoxes()
        {
            var boxes = new Dictionary<string, string>();
            foreach (string tag in Tags)
                foreach (DTC dtc in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation)
                    if (dtc.SPNCode.ToString() == tag)
                        boxes[tag] = dtc.DTCActionMulti[0].Value;
            return boxes;
        }

        [Fact]
        public void TheVRUConfigurationFillsTheEightBoxes()
        {
            Assert.Equal("VRU", ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName);
            var boxes = ReadBoxes();
            Assert.Equal(Tags, boxes.Keys);
            Assert.Equal("VRU SPN 3 action", boxes["3"]);
        }

        [Fact]
        public void EditedBoxesGoBackIntoTheDTCsBeforeGenerating()
        {
            var boxes = ReadBoxes();
            boxes["3"] = "Check coolant level";
            boxes["5"] = "";

            // Button_Click
            foreach (string tag in Tags)
                foreach (DTC dtc in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation)
                    if (dtc.SPNCode.ToString() == tag)
                        dtc.DTCActionMulti[0].Value = boxes[tag];

            var stored = ReadBoxes();
            Assert.Equal("Check coolant level", stored["3"]);
            Assert.Equal("", stored["5"]);
            Assert.Equal("VRU SPN 4 action", stored["4"]);
            // the name worker_RunWorkerCompleted saves the generated file under
            Assert.Equal("VRUPRO.bin", ConfigurationService.GetDefaultFileName(true));
        }
    }
}
