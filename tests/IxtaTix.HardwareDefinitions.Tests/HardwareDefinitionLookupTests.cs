using System;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.HardwareDefinitions.Tests
{
    public class HardwareDefinitionLookupTests
    {
        [Fact]
        public void DefinitionsWrittenInCodeAreFoundByName()
        {
            HardwareDefinitionBase.LoadDefinitions(AppContext.BaseDirectory, forceInternal: true);

            Assert.IsType<CXM110Definition>(HardwareDefinitionBase.Definitions["CXM110"]);
            Assert.IsType<VRUHardwareDefinition>(HardwareDefinitionBase.Definitions["VRU"]);
        }
    }
}
