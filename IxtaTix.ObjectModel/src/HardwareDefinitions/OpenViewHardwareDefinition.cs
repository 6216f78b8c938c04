/*
 * Concrete OpenView hardware definition: it passes the hardware message to the shared base and
 * hides the base platform-family property; protobuf-net skips its constructor when deserializing.
 */
using Ahsoka.System;
using ProtoBuf;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    [ProtoContract(SkipConstructor = true)]
    public class OpenViewHardwareDefinition : OpenViewHardwareDefinitionBase
    {
        public new PlatformFamily OpenPVPlatformFamily { get; set; }

        public OpenViewHardwareDefinition(Core.HardwareDefinitionProto.HardwareDefinition hardwareDefinition) : base(hardwareDefinition)
        {
        }
    }
}
