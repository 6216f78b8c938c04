namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// A class that manages sending a GetStringMessage and reads the receipt GetStringMessageReceipt.
    /// </summary>
    public class GetStringMessageHandler
        : ProtobufferConduitMessage<GetStringMessage, GetStringMessageReceipt>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetStringMessageHandler()
            : base(IxtaTixProtoBufferTypes.eGetStringMessage, IxtaTixProtoBufferTypes.eGetStringMessageReceipt)
        {
            // The same 2500 wait as most handlers; only GetDeviceInfoMessageHandler differs, with
            // 1000 and 5000.
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;
            // This progress wording is all that marks a text value request as distinct in the
            // progress shown.
            SendDescription = "Requesting String Data";
            ReceiptDescription = "Waiting for String Data";
        }
    }
}
