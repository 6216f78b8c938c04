using System.IO;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// One request/receipt exchange with a device, as ProtoApi sends it: the request is framed as
    /// [int16 SendMessageType][int32 length][protobuf body] and the receipt arrives the same way.
    /// </summary>
    public interface IProtobufferMessageHandler
    {
        int ConnectionTimeout { get; set; }
        int SendTimeout { get; set; }
        int ReceiptTimeout { get; set; }

        string SendDescription { get; set; }
        string ReceiptDescription { get; set; }

        IxtaTixProtoBufferTypes SendMessageType { get; }
        IxtaTixProtoBufferTypes ReceiptMessageType { get; }

        object SendMessageObject { get; }
        object ReceiptMessageObject { get; }

        /// <summary>
        /// File contents that travel after the request (set file) or after the receipt (get file).
        /// </summary>
        Stream FileData { get; set; }

        void SerializeToStream(Stream stream);
        void DeserializeToObject(Stream stream);
        T DeserializeToObject<T>(Stream stream) where T : class;
    }

    /// <summary>
    /// The base of every message handler: SendMessage is created empty so callers can fill it in
    /// an object initializer; ReceiptMessage stays null until a receipt of ReceiptMessageType has
    /// been read.
    /// </summary>
    public class ProtobufferConduitMessage<TSend, TReceipt> : IProtobufferMessageHandler
        where TSend : class, new()
        where TReceipt : class
    {
        public ProtobufferConduitMessage(IxtaTixProtoBufferTypes sendType, IxtaTixProtoBufferTypes receiptType)
        {
            SendMessageType = sendType;
            ReceiptMessageType = receiptType;
            SendMessage = new TSend();
        }

        public int ConnectionTimeout { get; set; } = 2500;
        public int SendTimeout { get; set; } = 2500;
        public int ReceiptTimeout { get; set; } = 2500;

        public string SendDescription { get; set; }
        public string ReceiptDescription { get; set; }

        public IxtaTixProtoBufferTypes SendMessageType { get; }
        public IxtaTixProtoBufferTypes ReceiptMessageType { get; }

        public TSend SendMessage { get; set; }
        public TReceipt ReceiptMessage { get; set; }

        public object SendMessageObject => SendMessage;
        public object ReceiptMessageObject => ReceiptMessage;

        public Stream FileData { get; set; }

        public void SerializeToStream(Stream stream)
        {
            Serializer.Serialize(stream, SendMessage);
        }

        public void DeserializeToObject(Stream stream)
        {
            ReceiptMessage = Serializer.Deserialize<TReceipt>(stream);
        }

        public T DeserializeToObject<T>(Stream stream) where T : class
        {
            return Serializer.Deserialize<T>(stream);
        }
    }
}
