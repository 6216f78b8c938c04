namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// A class that manages sending a GetFileListMessage and reads the receipt GetFileListMessageReceipt 
    /// message.
    /// </summary>
    public class GetFileListMessageHandler 
        : ProtobufferConduitMessage<GetFileListMessage,GetFileListMessageReceipt>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetFileListMessageHandler()
            : base(IxtaTixProtoBufferTypes.eGetFileListMessage, IxtaTixProtoBufferTypes.eGetFileListMessageReceipt)
        {
            // All three waits are 2500, matching the list, string and variable handlers.
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;
            // The wording names a package, not a file list; changing it changes only the progress
            // text shown during this request.
            SendDescription = "Requesting Package";
            ReceiptDescription = "Downloading Package";
        }
    }
}
