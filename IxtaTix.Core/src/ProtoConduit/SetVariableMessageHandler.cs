/*
 * Configures the conduit handler for variable data, pairing request and receipt type IDs and
 * giving connection, send and receipt stages a 2500 timeout plus descriptive text.
 */
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    public class SetVariableMessageHandler : ProtobufferConduitMessage<SetVariableMessage, SetVariableMessageReceipt>
    {
        public SetVariableMessageHandler() :
            base(IxtaTixProtoBufferTypes.eSetVariableMessage, IxtaTixProtoBufferTypes.eSetVariableMessageReceipt)
        {
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;

            SendDescription = "Sending Variable Data";
            ReceiptDescription = "Waiting for Result";
        }
    }
}
