using System.Collections.Generic;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.Toolkit
{
    /// <summary>
    /// Registers the programming kit definitions of the toolkit with
    /// HardwareDefinitionBase.LoadDefinitions, which keys them by DefinitionName.
    /// </summary>
    public class ToolkitHardwareDefinitionsFactory : HardwareDefinitionFactory
    {
        public override List<HardwareDefinitionBase> GetDefinitions()
        {
            return new List<HardwareDefinitionBase>()
            {
                new ProgrammingKitLowCostHardwareDefinition(),
                new ProgrammingKitMidCostHardwareDefinition(),
            };
        }
    }
}
