namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// Fetches a file from the device; ProtoApi leaves the file contents in FileData, positioned
    /// at the start, once the receipt reports Success.
    /// </summary>
    public class GetFileMessageHandler
        : ProtobufferConduitMessage<GetFileMessage, GetFileMessageReceipt>
    {
        public GetFileMessageHandler()
            : base(IxtaTixProtoBufferTypes.eGetFileMessage, IxtaTixProtoBufferTypes.eGetFileMessageReceipt)
        {
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;

            SendDescription = "Requesting File";
            ReceiptDescription = "Downloading File";
        }
    }
}
