/*
 * Builds the eight built-in device definitions as one fixed list, with no input and no
 * configuration.
 */
using System.Collections.Generic;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.HardwareDefinitions.HardwareDefinitions;

namespace IxtaTix.HardwareDefinitions
{
    /// <summary>
    /// Registers the definitions of this assembly with HardwareDefinitionBase.LoadDefinitions,
    /// which keys them by DefinitionName.
    /// </summary>
    public class HardwareDefinitionsFactory : HardwareDefinitionFactory
    {
        /// <summary>
        /// A new device type appears only once its definition is added to this list.
        /// </summary>
        public override List<HardwareDefinitionBase> GetDefinitions()
        {
            // Each call returns a new list of new instances, so changing what one caller gets does
            // not change later results.
            return new List<HardwareDefinitionBase>()
            {
                new CXM110Definition(),
                new CXM110r2Definition(),
                new MPC10HardwareDefinition(),
                new MPC20HardwareDefinition(),
                new MPC20r2HardwareDefinition(),
                new VRUHardwareDefinition(),
                new LoaderVGHardwareDefinition(),
                new EZViewHardwareDefinition(),
            };
        }
    }
}
