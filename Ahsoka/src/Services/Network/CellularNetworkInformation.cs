/*
 * Carries the cellular status reported for one adapter as a protobuf-net contract numbered 1 to 9:
 * its connection state, service and operator names, signal readings and IP details.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System.ComponentModel;

namespace Ahsoka.Services.Network
{
    [ProtoContract()]
    public class CellularNetworkInformation : IExtensible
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
        /// An enum property with no initializer, so when the field is absent a reader sees the enum
        /// member whose number is 0.
        /// </summary>
        [ProtoMember(2, Name = @"connection_state", DataFormat = DataFormat.Default)]
        public CellularNetworkState ConnectionState { get; set; }

        [ProtoMember(3, Name = @"service_name", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ServiceName { get; set; } = "";

        [ProtoMember(4, Name = @"network_operator_name", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string NetworkOperatorName { get; set; } = "";

        /// <summary>
        /// The four signal readings are strings, so any units or numeric parsing are up to whoever
        /// produces or consumes them.
        /// </summary>
        [ProtoMember(5, Name = @"rssi", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Rssi { get; set; } = "";

        [ProtoMember(6, Name = @"rsrq", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Rsrq { get; set; } = "";

        [ProtoMember(7, Name = @"rsrp", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Rsrp { get; set; } = "";

        [ProtoMember(8, Name = @"snr", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Snr { get; set; } = "";

        /// <summary>
        /// No initializer, so this stays null unless the message contains the field.
        /// </summary>
        [ProtoMember(9, Name = @"ip_info", DataFormat = DataFormat.Default)]
        public IPInfo IpInfo { get; set; }
    }
}
