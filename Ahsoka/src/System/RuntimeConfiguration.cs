/*
 * Defines the runtime configuration contracts, which serve both as protobuf-net messages and as
 * targets of the property-by-property parser behind ICanDeserializeBase. RuntimeConfiguration
 * holds the service list and startup settings. Only its Services list carries a ProtoMember
 * number, while the other settings have none. While parsing, every nested object the parser asks
 * for becomes a new ServiceConfiguration already appended to Services, which the parser then fills
 * through SetProperty and finishes with ParseComplete. Both classes keep unknown protobuf fields
 * in an IExtension store so they are carried along on reserialization.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using Newtonsoft.Json;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Ahsoka.System
{
    [ProtoContract]
    public class RuntimeConfiguration : ICanDeserializeBase, IExtensible
    {
        private IExtension extensionData;

        /// <summary>
        /// Only forwards to the base, so no setting of this class is read by name here.
        /// </summary>
        internal override void SetProperty(string propertyName, string value)
        {
            base.SetProperty(propertyName, value);
        }

        /// <summary>
        /// propertyName is ignored, so every nested object in the parsed input becomes a service.
        /// </summary>
        internal override ICanDeserializeBase CreatePropertyObject(string propertyName)
        {
            var serviceConfiguration = new ServiceConfiguration();
            Services.Add(serviceConfiguration);
            return serviceConfiguration;
        }

        [ProtoMember(1, Name = "services")]
        public List<ServiceConfiguration> Services { get; } = [];


        /// <summary>
        /// StartupDelay starts at 3 and keeps that value unless something sets it later.
        /// </summary>
        public RuntimeConfiguration()
        {
            StartupDelay = 3;
        }

        public StartOptions ServiceStartup { get; set; }

        public StartOptions ReleaseOption { get; set; }

        public List<ExtensionInfo> ExtensionInfo { get; set; }

        public int StartupDelay { get; set; }
        public string ServiceKey { get; set; }

        public ChallengeOptions RequireChallenge { get; set; }

        /// <summary>
        /// protobuf-net uses this store for fields the contract does not define.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionData, createIfMissing);
        }
    }

    [ProtoContract]
    public class ServiceConfiguration : ICanDeserializeBase, IExtensible
    {
        private IExtension extensionData;

        /// <summary>
        /// A service whose behaviors were never set or parsed to NoBehavior is promoted to AutoStart, so
        /// NoBehavior can never survive parsing.
        /// </summary>
        internal override void ParseComplete()
        {
            base.ParseComplete();
            if (Behaviors == EndPointBehaviors.NoBehavior)
            {
                Behaviors = EndPointBehaviors.AutoStart;
            }
        }

        /// <summary>
        /// Unrecognized names are ignored. int.Parse and bool.Parse throw on malformed text, and
        /// the enum values are parsed case-insensitively, so "autostart" yields AutoStart while an
        /// unknown name throws.
        /// </summary>
        internal override void SetProperty(string propertyName, string value)
        {
            if (propertyName == "serviceName")
            {
                ServiceName = value;
            }
            else if (propertyName == "dataChannel")
            {
                DataChannel = int.Parse(value);
            }
            else if (propertyName == "tcpListenAddress")
            {
                TcpListenAddress = value;
            }
            else if (propertyName == "tcpConnectionAddress")
            {
                TcpConnectionAddress = value;
            }
            else if (propertyName == "socketType")
            {
                SocketType = Enum.Parse<TransportSocketTypes>(value, true);
            }
            else if (propertyName == "isExtension")
            {
                IsExtension = bool.Parse(value);
            }
            else if (propertyName == "behaviors")
            {
                Behaviors = Enum.Parse<EndPointBehaviors>(value, true);
            }
        }

        [ProtoMember(1, Name = "socket_type")]
        public TransportSocketTypes SocketType { get; set; }

        /// <summary>
        /// DefaultValue matches the initializer, so protobuf-net treats an empty string as the
        /// default and does not write it.
        /// </summary>
        [ProtoMember(2, Name = "service_name")]
        [global::System.ComponentModel.DefaultValue("")]
        public string ServiceName { get; set; } = "";

        [ProtoMember(3, Name = "tcp_listen_address")]
        [global::System.ComponentModel.DefaultValue("")]
        public string TcpListenAddress { get; set; } = "";

        [ProtoMember(4, Name = "tcp_connection_address")]
        [global::System.ComponentModel.DefaultValue("")]
        public string TcpConnectionAddress { get; set; } = "";

        [JsonIgnore]
        public string DataURI
        {
            get
            {
                return $"tcp://{TcpConnectionAddress}:{DataChannel}";
            }
        }

        /// <summary>
        /// Same form as DataURI but built from TcpListenAddress.
        /// </summary>
        [JsonIgnore]
        public string DataListenURI
        {
            get
            {
                return $"tcp://{TcpListenAddress}:{DataChannel}";
            }
        }

        /// <summary>
        /// Used as the port in both DataURI and DataListenURI.
        /// </summary>
        [ProtoMember(6, Name = "data_channel")]
        public int DataChannel { get; set; }

        [ProtoMember(8, Name = "is_extension")]
        public bool IsExtension { get; set; }

        [ProtoMember(10, Name = "behaviors")]
        public EndPointBehaviors Behaviors { get; set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionData, createIfMissing);
        }
    }
}
