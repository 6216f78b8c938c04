namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// A class that manages sending a GetVariableMessage and reads the receipt GetVariableMessageReceipt.
    /// </summary>
    public class GetVariableMessageHandler
        : ProtobufferConduitMessage<GetVariableMessage, GetVariableMessageReceipt>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetVariableMessageHandler()
            : base(IxtaTixProtoBufferTypes.eGetVariableMessage, IxtaTixProtoBufferTypes.eGetVariableMessageReceipt)
        {
            // These waits match the string handler; keep them equal to it unless variable replies
            // need longer.
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;
            // These two strings are the progress wording for the send step and the receipt step.
            SendDescription = "Requesting Variable Data";
            ReceiptDescription = "Waiting for Variable Data";
        }
    }
}
