/*
 * Protobuf-net contracts describing a Wi-Fi access point: the service configuration that names the
 * adapter and wraps the radio and DHCP settings, the radio settings, the DHCP address pool, and
 * the list of connected clients with their signal strength. Nested messages are held as
 * references, so an absent section deserializes as null. Strings default to "" and are left out of
 * the encoding when empty.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ahsoka.Services.Network
{
    [ProtoContract()]
    public class AccessPointServiceConfiguration : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = @"adapter_id", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string AdapterId { get; set; } = "";

        [ProtoMember(2, Name = @"description", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Description { get; set; } = "";

        /// <summary>
        /// Both nested sections may be null after deserialization, so code reading them has to
        /// check before use.
        /// </summary>
        [ProtoMember(5, Name = @"access_point_configuration", DataFormat = DataFormat.Default)]
        public global::Ahsoka.Services.Network.AccessPointConfiguration AccessPointConfiguration { get; set; }

        [ProtoMember(6, Name = @"dhcp_server_configuration", DataFormat = DataFormat.Default)]
        public global::Ahsoka.Services.Network.DHCPServerConfiguration DhcpServerConfiguration { get; set; }

        [ProtoMember(7, Name = @"override_mac_address", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string OverrideMacAddress { get; set; } = "";

        /// <summary>
        /// Field number 99 keeps this flag well apart from the numbers used for the configuration
        /// data.
        /// </summary>
        [ProtoMember(99, Name = "save_as_default", DataFormat = DataFormat.Default)]
        public bool SaveAsDefault { get; set; }


    }

    [ProtoContract()]
    public class AccessPointConfiguration : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = @"ssid", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Ssid { get; set; } = "";

        /// <summary>
        /// When the field is absent, the SecurityType member with number 0 is used.
        /// </summary>
        [ProtoMember(2, Name = @"security_type", DataFormat = DataFormat.Default)]
        public global::Ahsoka.Services.Network.SecurityType SecurityType { get; set; }

        [ProtoMember(5, Name = @"encryption_pass_key", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string EncryptionPassKey { get; set; } = "";

        [ProtoMember(6, Name = @"broadcast_ssid", DataFormat = DataFormat.Default)]
        public bool BroadcastSsid { get; set; }

        /// <summary>
        /// Stored as given with no range check here; 0 is the implicit default and is not written.
        /// </summary>
        [ProtoMember(7, Name = @"channel_number", DataFormat = DataFormat.Default)]
        public int ChannelNumber { get; set; }

        /// <summary>
        /// A DHCP section can appear both here and directly on AccessPointServiceConfiguration, as
        /// two separate fields of the same type.
        /// </summary>
        [ProtoMember(10, Name = @"dhcp_server_configuration", DataFormat = DataFormat.Default)]
        public DHCPServerConfiguration DHCPServerConfiguration { get; set; }
    }

    [ProtoContract()]
    public class DHCPServerConfiguration : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = @"dhcp_ip_base_address", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DhcpIpBaseAddress { get; set; } = "";

        /// <summary>
        /// DhcpBaseOffset and DhcpBasePoolSize are stored as given; nothing in this contract ties
        /// them to DhcpIpBaseAddress or checks them against each other.
        /// </summary>
        [ProtoMember(2, Name = @"dhcp_base_offset", DataFormat = DataFormat.Default)]
        public int DhcpBaseOffset { get; set; }

        [ProtoMember(3, Name = @"dhcp_base_pool_size", DataFormat = DataFormat.Default)]
        public int DhcpBasePoolSize { get; set; }

        [ProtoMember(6, Name = @"dns", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Dns { get; set; } = "";
    }

    [ProtoContract()]
    public class AccessPointClientList : IExtensible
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
        /// ClientCount is a separate field, not computed from Clients, so the two match only if the
        /// sender keeps them in step.
        /// </summary>
        [ProtoMember(2, Name = @"client_count", DataFormat = DataFormat.Default)]
        public int ClientCount { get; set; }

        /// <summary>
        /// Getter-only and created empty, so protobuf-net adds decoded clients into this existing
        /// list and it is never null.
        /// </summary>
        [ProtoMember(3, Name = @"clients", DataFormat = DataFormat.Default)]
        public List<global::Ahsoka.Services.Network.AccessPointClient> Clients { get; } = new List<global::Ahsoka.Services.Network.AccessPointClient>();

    }

    [ProtoContract()]
    public class AccessPointClient : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, Name = @"mac_address", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MacAddress { get; set; } = "";

        /// <summary>
        /// Signal strength is an int here, unlike the string readings in the cellular information
        /// message.
        /// </summary>
        [ProtoMember(2, Name = @"rssi", DataFormat = DataFormat.Default)]
        public int Rssi { get; set; }
    }
}
