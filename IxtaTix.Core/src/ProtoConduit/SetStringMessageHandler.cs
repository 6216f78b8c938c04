/*
 * Configures the conduit handler for string updates, pairing the request and receipt type IDs and
 * giving each connection, send and receipt stage a 2500 timeout plus descriptive text.
 */
using System;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    public class SetStringMessageHandler : ProtobufferConduitMessage<SetStringMessage, SetStringMessageReceipt>
    {
        public SetStringMessageHandler() :
            base(IxtaTixProtoBufferTypes.eSetStringMessage, IxtaTixProtoBufferTypes.eSetStringMessageReceipt)
        {
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;

            SendDescription = "Updating String Data";
            ReceiptDescription = "Waiting on String Updating";
        }
    }
}
