/*
 * Defines the protobuf-net contract for the header sent ahead of every payload on the service
 * sockets. It carries the transport id that selects the message type, the endpoint id used for
 * gateway routing, the client identity, the payload size and compression flag, and an optional
 * service token that is checked when security is enabled.
 */
using ProtoBuf;

namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// A Standard Header for all Socket Messages to Indicate the type of messages coming from the client.
    /// </summary>
    [ProtoContract]
    public class AhsokaMessageHeader : IExtensible
    {
        /// <summary>
        /// Backing store for the IExtensible support, which lets protobuf-net keep fields this
        /// contract does not declare.
        /// </summary>
        private IExtension __pbn__extensionData;

        /// <summary>
        /// These ProtoMember numbers form the wire format shared by both ends, so changing one
        /// breaks decoding by peers that still use the old number.
        /// </summary>
        [ProtoMember(1, Name = @"transport_id")]
        public int TransportId { get; set; }

        [ProtoMember(2, Name = @"client_message_id")]
        public int ClientMessageId { get; set; }

        [ProtoMember(3, Name = @"client_id")]
        public byte[] ClientId { get; set; }

        [ProtoMember(4, Name = @"message_size")]
        public int MessageSize { get; set; }

        [ProtoMember(5, Name = @"endpoint_id")]
        public uint EndpointId { get; set; }

        [ProtoMember(6, Name = @"is_message_compressed")]
        public bool IsMessageCompressed { get; set; }


        [ProtoMember(7, Name = @"service_token")]
        public byte[] ServiceToken { get; set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
