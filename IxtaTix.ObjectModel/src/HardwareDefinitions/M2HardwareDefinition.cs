/*
 * Adds no members to M2HardwareDefinitionBase. SkipConstructor lets protobuf-net create instances
 * without running the constructor.
 */
using IxtaTix.Core.HardwareDefinitionProto;
using ProtoBuf;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    [ProtoContract(SkipConstructor = true)]
    public class M2HardwareDefinition : M2HardwareDefinitionBase
    {
        public M2HardwareDefinition(HardwareDefinition hardwareDefinition) : base(hardwareDefinition)
        {
        }
    }
}
