/*
 * Defines the protobuf-net message ids for the Wi-Fi access point service. They cover listing
 * adapters, starting or stopping the access point, reading or changing its configuration, listing
 * clients, and notices when a client is added or removed.
 */
using Newtonsoft.Json;
using ProtoBuf;

namespace Ahsoka.Services.Network
{
    [ProtoContract()]
    public class WiFiAPMessageTypes : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Values 4, 5 and 7 are unassigned; the numbers are wire values and must stay as they are.
        /// </summary>
        [ProtoContract()]
        public enum Ids
        {
            [ProtoEnum(Name = @"NONE")]
            None = 0,
            [ProtoEnum(Name = @"GET_ADAPTERS")]
            GetAdapters = 1,
            [ProtoEnum(Name = @"START_ACCESS_POINT")]
            StartAccessPoint = 2,
            [ProtoEnum(Name = @"STOP_ACCESS_POINT")]
            StopAccessPoint = 3,
            [ProtoEnum(Name = @"GET_NETWORK_CONFIGURATION")]
            GetNetworkConfiguration = 6,
            [ProtoEnum(Name = @"SET_NETWORK_CONFIGURATION")]
            SetNetworkConfiguration = 8,
            [ProtoEnum(Name = @"GET_CLIENT_LIST")]
            GetClientList = 9,
            [ProtoEnum(Name = @"CLIENT_ADDED")]
            ClientAdded = 10,
            [ProtoEnum(Name = @"CLIENT_REMOVED")]
            ClientRemoved = 11,
        }

    }
}
