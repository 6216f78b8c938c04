using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// A HardwareDefinitionBase for devices with a display.
    /// </summary>
    public abstract class DisplayHardwareDefinitionBase : HardwareDefinitionBase
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="hardwareDefinition"></param>
        public DisplayHardwareDefinitionBase(HardwareDefinition hardwareDefinition) : base(hardwareDefinition)
        {
        }
    }
}
