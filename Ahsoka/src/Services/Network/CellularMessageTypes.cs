/*
 * Protocol-buffer contracts for the cellular service: the message ids it exchanges, the
 * configuration that selects an adapter and its access point name and credentials, and the result
 * of starting a connection. Each class keeps unknown fields in a protobuf-net extension object, so
 * a message read and written again keeps fields this contract does not declare.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System.ComponentModel;

namespace Ahsoka.Services.Network
{
    [ProtoContract()]
    public class CellularMessageTypes : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// The numbers are the wire values and are not contiguous; changing one breaks
        /// compatibility with peers that still use the old number.
        /// </summary>
        [ProtoContract()]
        public enum Ids
        {
            [ProtoEnum(Name = @"NONE")]
            None = 0,
            [ProtoEnum(Name = @"GET_ADAPTERS")]
            GetAdapters = 1,
            [ProtoEnum(Name = @"START_NETWORK")]
            StartNetwork = 2,
            [ProtoEnum(Name = @"STOP_NETWORK")]
            StopNetwork = 3,
            [ProtoEnum(Name = @"GET_NETWORK_INFORMATION")]
            GetNetworkInformation = 6,
            [ProtoEnum(Name = @"NETWORK_STATE_CHANGED")]
            NetworkStateChanged = 8,
        }
    }

    [ProtoContract()]
    public class CellularServiceConfiguration : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Encoding follows the field numbers, not declaration order, so listing this field first
        /// has no effect on the wire layout.
        /// </summary>
        [ProtoMember(7, Name = @"wait_for_time_sync_seconds", DataFormat = DataFormat.Default)]
        public int WaitForTimeSyncSeconds { get; set; }

        /// <summary>
        /// The declared default matches the initializer, so protobuf-net omits an empty string when
        /// writing and a missing field reads back as "" rather than null.
        /// </summary>
        [ProtoMember(1, Name = @"adapter_id", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string AdapterId { get; set; } = "";

        [ProtoMember(2, Name = @"description", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Description { get; set; } = "";

        [ProtoMember(3, Name = @"apn", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Apn { get; set; } = "";

        [ProtoMember(4, Name = @"apn_user", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ApnUser { get; set; } = "";

        /// <summary>
        /// Field number 6 follows 4 here; number 5 is not used by this contract.
        /// </summary>
        [ProtoMember(6, Name = @"apn_password", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ApnPassword { get; set; } = "";

    }
    [ProtoContract()]
    public class CellularConnectionResult : IExtensible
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
        /// False is the implicit default and is left out of the encoded message.
        /// </summary>
        [ProtoMember(2, Name = @"connection_started", DataFormat = DataFormat.Default)]
        public bool ConnectionStarted { get; set; }

        [ProtoMember(3, Name = @"description", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Description { get; set; } = "";
    }
}
