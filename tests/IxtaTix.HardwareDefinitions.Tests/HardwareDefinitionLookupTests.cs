/*
 * Loads the built-in hardware definitions from the test's base directory and checks that a name
 * lookup returns the right definition types. It then checks that an analog input's modes are keyed
 * by its port type with the mapping bit cleared.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.HardwareDefinitions.Tests
{
    public class HardwareDefinitionLookupTests
    {
        [Fact]
        public void DefinitionsWrittenInCodeAreFoundByName()
        {
            // Each test loads the definitions itself, so neither depends on the other having run
            // first.
            HardwareDefinitionBase.LoadDefinitions(AppContext.BaseDirectory, forceInternal: true);

            Assert.IsType<CXM110Definition>(HardwareDefinitionBase.Definitions["CXM110"]);
            Assert.IsType<VRUHardwareDefinition>(HardwareDefinitionBase.Definitions["VRU"]);
        }

        [Fact]
        public void ConfigurableInputsFindTheModesTheirDefinitionLists()
        {
            HardwareDefinitionBase.LoadDefinitions(AppContext.BaseDirectory, forceInternal: true);
            var io = HardwareDefinitionBase.Definitions["CXM110.r2"].InputOutputDefinition;

            // StandardAnalogInputBase.ModeValues looks the modes up by the port type without its mapping bit.
            var input = io.InputOutputChannels.Single(c => c.PortName == "Analog Input 1");
            Assert.Contains(210, io.InputOutputModes[input.PortType.ClearMappingBit()].Select(m => m.KeyValue));
        }
    }
}
