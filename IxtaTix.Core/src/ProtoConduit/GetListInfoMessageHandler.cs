namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// A class that requests a list's information.
    /// </summary>
    public class GetListInfoMessageHandler 
        : ProtobufferConduitMessage<GetListInfoMessage, GetListInfoMessageReceipt>
    {
        /// <summary>
        /// Initialize the handler.
        /// </summary>
        public GetListInfoMessageHandler()
            :base(IxtaTixProtoBufferTypes.eGetListInfoMessage, 
                 IxtaTixProtoBufferTypes.eGetListInfoMessageReceipt)
        {
            // These waits equal GetListDataMessageHandler's, so list details and list data use the
            // same limits.
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;
            // These two strings are the progress wording for the send step and the receipt step of
            // this request.
            SendDescription = "Requesting List Information";
            ReceiptDescription = "Waiting for List Information";
        }
    }
}
