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

        /// <summary>
        /// For a display definition written in code (see HardwareDefinitionBase).
        /// </summary>
        protected DisplayHardwareDefinitionBase()
        {
        }
    }
}
