/*
 * Protobuf-net request contracts for joining a wireless network, either a named one with its pass
 * key or through automatic connection. Each carries the adapter id and three wait limits in
 * seconds. The two use the same field numbers, 1 and 8 to 10, for the fields they have in common.
 */
using Ahsoka.Utility;
using Mono.Unix.Native;
using Newtonsoft.Json;
using ProtoBuf;

namespace Ahsoka.Services.Network
{
    [ProtoContract]
    public class WirelessConnectionRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = @"adapter_id", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string AdapterId { get; set; } = "";

        /// <summary>
        /// Numbering jumps from 1 to 4; numbers 2 and 3 are not used by this contract.
        /// </summary>
        [ProtoMember(4, Name = @"ssid", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Ssid { get; set; } = "";

        /// <summary>
        /// The pass key is carried as a plain string field in the serialized message.
        /// </summary>
        [ProtoMember(5, Name = @"pass_key", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string PassKey { get; set; } = "";

        [ProtoMember(6, Name = @"remember", DataFormat = DataFormat.Default)]
        public bool Remember { get; set; }

        [ProtoMember(7, Name = @"encrypted", DataFormat = DataFormat.Default)]
        public bool Encrypted { get; set; }

        [ProtoMember(8, Name = @"wait_for_connection_seconds", DataFormat = DataFormat.Default)]
        public int WaitForConnectionSeconds { get; set; }

        [ProtoMember(9, Name = @"wait_for_ip_address_seconds", DataFormat = DataFormat.Default)]
        public int WaitForIPAddressSeconds { get; set; }

        [ProtoMember(10, Name = @"wait_for_time_sync_seconds", DataFormat = DataFormat.Default)]
        public int WaitForTimeSyncSeconds { get; set; }

        /// <summary>
        /// Sets default waits of 60 seconds to connect, 30 for an address and 30 for clock sync, so
        /// a new request starts with non-zero limits unless the caller changes them.
        /// </summary>
        public WirelessConnectionRequest()
        {
            WaitForConnectionSeconds = 60;
            WaitForIPAddressSeconds = 30;
            WaitForTimeSyncSeconds = 30;
        }

    }

    [ProtoContract]
    public class AutoConnectRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = @"adapter_id", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string AdapterId { get; set; } = "";

        [ProtoMember(8, Name = @"wait_for_connection_seconds", DataFormat = DataFormat.Default)]
        public int WaitForConnectionSeconds { get; set; }

        [ProtoMember(9, Name = @"wait_for_ip_address_seconds", DataFormat = DataFormat.Default)]
        public int WaitForIPAddressSeconds { get; set; }

        [ProtoMember(10, Name = @"wait_for_time_sync_seconds", DataFormat = DataFormat.Default)]
        public int WaitForTimeSyncSeconds { get; set; }

        /// <summary>
        /// Uses the same 60, 30 and 30 second defaults as WirelessConnectionRequest.
        /// </summary>
        public AutoConnectRequest()
        {
            WaitForConnectionSeconds = 60;
            WaitForIPAddressSeconds = 30;
            WaitForTimeSyncSeconds = 30;
        }
    }
}
