/*
 * Pairs a header with its protobuf-encoded payload as it moves between endpoints and sockets;
 * ClientId reads and writes the header field, so Header must be set first.
 */
namespace Ahsoka.ServiceFramework
{
    public class AhsokaServiceMessage
    {
        public AhsokaMessageHeader Header { get; set; }
        public byte[] MessageData { get; set; }

        public byte[] ClientId
        {
            get
            {
                return Header.ClientId;
            }
            set
            {
                Header.ClientId = value;
            }
        }

        public bool IsNotification { get; set; }
    }
}
