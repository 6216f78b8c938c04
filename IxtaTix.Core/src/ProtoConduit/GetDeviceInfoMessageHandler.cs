namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// A class that manages sending a GetDeviceInfoMessage and reads the receipt GetDeviceInfoMessageReceipt
    /// message.
    /// </summary>
    public class GetDeviceInfoMessageHandler
        : ProtobufferConduitMessage<GetDeviceInfoMessage, GetDeviceInfoMessageReceipt>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetDeviceInfoMessageHandler()
            : base(IxtaTixProtoBufferTypes.eGetDeviceInfoMessage, IxtaTixProtoBufferTypes.eGetDeviceInfoMessageReceipt)
        {
            // Unlike the other handlers, this one allows a shorter connection wait (1000) but a
            // longer receipt wait (5000), twice the 2500 the others use; send stays at 2500.
            ConnectionTimeout = 1000;
            ReceiptTimeout = 5000;
            SendTimeout = 2500;
            // These two strings are the progress wording shown for the send step and the receipt
            // step.
            SendDescription = "Requesting Device Information";
            ReceiptDescription = "Waiting for Device Information";
        }
    }
}
