namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// Writes FileData to a file on the device (or deletes the file when SendMessage.MessageType is
    /// DeleteFile); SendMessage.FileSize must hold the length of FileData.
    /// </summary>
    public class SetFileMessageHandler
        : ProtobufferConduitMessage<SetFileMessage, SetFileMessageReceipt>
    {
        public SetFileMessageHandler()
            : base(IxtaTixProtoBufferTypes.eSetFileMessage, IxtaTixProtoBufferTypes.eSetFileMessageReceipt)
        {
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;

            SendDescription = "Uploading File";
            ReceiptDescription = "Waiting for File Response";
        }
    }
}
