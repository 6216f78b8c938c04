namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// A class that sends a GetListDataMessage to the server and reads the data for that
    /// list from the receipt GetListDataMessageReceipt message.
    /// </summary>
    public class GetListDataMessageHandler 
        : ProtobufferConduitMessage<GetListDataMessage, GetListDataMessageReceipt>
    {
        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public GetListDataMessageHandler()
            : base(IxtaTixProtoBufferTypes.eGetListDataMessage, IxtaTixProtoBufferTypes.eGetListDataMessageReceipt)
        {
            // All three waits share one value, 2500; raising just ReceiptTimeout would give larger
            // lists more time to arrive.
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;
            // This progress wording pairs with GetListInfoMessageHandler's, so the two list
            // requests read alike in progress text.
            SendDescription = "Requesting List Data";
            ReceiptDescription = "Waiting for List Data";
        }
    }
}
