using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.ObjectModel.Graphics;
using IxtaTix.ObjectModel.SystemSetup;
using IxtaTix.ObjectModel.SystemSetup.LEDS;
using ProtoBuf;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// SkipConstructor makes protobuf-net create instances without running the constructor, so the
    /// base constructor logic does not run on deserialization.
    /// </summary>
    [ProtoContract(SkipConstructor = true)]
    public class M2HardwareDefinition : M2HardwareDefinitionBase
    {
        public M2HardwareDefinition(HardwareDefinition hardwareDefinition) : base(hardwareDefinition)
        {
        }
    }
}
