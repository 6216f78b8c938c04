/*
 * Declares the protobuf-net message contracts used by the network service. They cover adapter
 * lists, adapter configuration and results, IP settings and live IP info, wireless scan results,
 * connection notifications and responses, profile and time-sync requests, and the per-adapter
 * profile list that NetworkProfileHelper reads and writes as JSON. Every class implements
 * IExtensible and keeps fields it does not recognize in its private __pbn__extensionData, so
 * unknown data from a peer survives being serialized again. The numbers in ProtoMember and the
 * values of Ids are wire tags and must stay fixed for existing peers to keep decoding. C# names
 * and declaration order can change freely.
 */
using ProtoBuf;
namespace Ahsoka.Services.Network;
/// <summary>
/// Has no ProtoMember fields of its own; its content is the nested Ids enum plus the extension
/// store.
/// </summary>
[ProtoBuf.ProtoContract()]
public class WiFiClientMessageTypes : global::ProtoBuf.IExtensible
{
  /// <summary>
  /// Stays null until GetExtensionObject is called with createIfMissing true, which protobuf-net
  /// does when it meets an unknown field while reading.
  /// </summary>
  private global::ProtoBuf.IExtension __pbn__extensionData;
  /// <summary>
  /// Implemented explicitly, so it is reached only through the IExtensible interface, which is how
  /// protobuf-net calls it.
  /// </summary>
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// The integer is what travels on the wire, for example 12 for ConnectToNetwork, and the
  /// ProtoEnum name is the schema spelling. The values are not contiguous, so a new id must take a
  /// number that is not already listed.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public enum Ids
  {

      /// <summary>
      /// Zero is the value an unset enum field decodes to, so a message carrying no id reads back
      /// as None.
      /// </summary>
      [global::ProtoBuf.ProtoEnum(Name = @"NONE")]
      None = 0,

      [global::ProtoBuf.ProtoEnum(Name = @"GET_ADAPTERS")]
      GetAdapters = 1,

      [global::ProtoBuf.ProtoEnum(Name = @"GET_NETWORK_CONFIGURATION")]
      GetNetworkConfiguration = 6,

      [global::ProtoBuf.ProtoEnum(Name = @"SET_NETWORK_CONFIGURATION")]
      SetNetworkConfiguration = 8,

      [global::ProtoBuf.ProtoEnum(Name = @"DISCOVER_NETWORKS")]
      DiscoverNetworks = 9,

      [global::ProtoBuf.ProtoEnum(Name = @"CONNECT_TO_NETWORK")]
      ConnectToNetwork = 12,

      [global::ProtoBuf.ProtoEnum(Name = @"DISCONNECT_NETWORK")]
      DisconnectNetwork = 13,

      [global::ProtoBuf.ProtoEnum(Name = @"CONNECTION_STATE_NOTIFICATION")]
      ConnectionStateNotification = 14,

      [global::ProtoBuf.ProtoEnum(Name = @"GET_NETWORK_PROFILES")]
      GetNetworkProfiles = 15,

      [global::ProtoBuf.ProtoEnum(Name = @"SET_NETWORK_PROFILES")]
      SetNetworkProfiles = 17,

      [global::ProtoBuf.ProtoEnum(Name = @"GET_NETWORK_INFO")]
      GetNetworkInfo = 18,

      [global::ProtoBuf.ProtoEnum(Name = @"WIRELESS_SIGNAL_CHANGED")]
      WirelessSignalChanged = 19,

      [global::ProtoBuf.ProtoEnum(Name = @"ATTEMPT_AUTO_CONNECT")]
      AttemptAutoConnect = 20,
  }

}
[ProtoBuf.ProtoContract()]
public class AdapterRequestList : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// Getter-only with an initializer: protobuf-net adds decoded items into this existing list
  /// instead of assigning a new one, so it is never null and callers fill it with Adapters.Add.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, Name = @"adapters")]
  public global::System.Collections.Generic.List<AdapterRequest> Adapters { get; } = new global::System.Collections.Generic.List<AdapterRequest>();

}
[ProtoBuf.ProtoContract()]
public class AdapterRequest : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// With DefaultValue("") matching the initializer, protobuf-net does not write an empty
  /// AdapterId, and a message without tag 1 reads back as "" rather than null.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

}
[ProtoBuf.ProtoContract()]
public class AdapterConfiguration : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  [global::ProtoBuf.ProtoMember(2, Name = @"description")]
  [global::System.ComponentModel.DefaultValue("")]
  public string Description { get; set; } = "";

  /// <summary>
  /// A nested message with no initializer, so it is null whenever the sender omitted it and must be
  /// checked before its fields are read.
  /// </summary>
  [global::ProtoBuf.ProtoMember(4, Name = @"client_configuration")]
  public IPConfiguration ClientConfiguration { get; set; }

  [global::ProtoBuf.ProtoMember(7, Name = @"override_mac_address")]
  [global::System.ComponentModel.DefaultValue("")]
  public string OverrideMacAddress { get; set; } = "";

  /// <summary>
  /// Tag 99 sits well apart from this message's other tags. A bool without DefaultValue treats
  /// false as its implicit default, so false is not written and an absent field reads back as
  /// false.
  /// </summary>
  [global::ProtoBuf.ProtoMember(99, Name = @"save_as_default")]
  public bool SaveAsDefault { get; set; }
}
[ProtoBuf.ProtoContract()]
public class AdapterResult : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  [global::ProtoBuf.ProtoMember(2, Name = @"error_description")]
  [global::System.ComponentModel.DefaultValue("")]
  public string ErrorDescription { get; set; } = "";

  /// <summary>
  /// Because an omitted bool decodes as false, a result whose sender never set this flag reads as a
  /// failed configuration.
  /// </summary>
  [global::ProtoBuf.ProtoMember(3, Name = @"configuration_successful")]
  public bool ConfigurationSuccessful { get; set; }
}

[ProtoBuf.ProtoContract()]
public class IPConfiguration : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// Decodes to the enum's zero member when the sender leaves it out.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, Name = @"connection_type")]
  public IPAddressConfiguration ConnectionType { get; set; }

  [global::ProtoBuf.ProtoMember(2, Name = @"ip_address")]
  [global::System.ComponentModel.DefaultValue("")]
  public string IPAddress { get; set; } = "";

  [global::ProtoBuf.ProtoMember(3, Name = @"gateway_ip")]
  [global::System.ComponentModel.DefaultValue("")]
  public string GatewayIP { get; set; } = "";

  /// <summary>
  /// A single string here, while IPInfo.Dns is a repeated list. Nothing in these classes converts
  /// between the two forms.
  /// </summary>
  [global::ProtoBuf.ProtoMember(4, Name = @"dns")]
  [global::System.ComponentModel.DefaultValue("")]
  public string Dns { get; set; } = "";
}
[ProtoBuf.ProtoContract()]
public class WirelessNetworkInfoList : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  /// <summary>
  /// Repeated field filled in place during decoding, like the other getter-only lists.
  /// </summary>
  [global::ProtoBuf.ProtoMember(2, Name = @"networks")]
  public global::System.Collections.Generic.List<WirelessNetworkInfo> Networks { get; } = new global::System.Collections.Generic.List<WirelessNetworkInfo>();

}
[ProtoBuf.ProtoContract()]
public class WirelessNetworkInfo : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// Fields are matched by tag number, not by declaration order: Ssid is tag 5 even though it is
  /// listed first. No member here uses tags 1 or 3, so data arriving under those tags goes to the
  /// extension store.
  /// </summary>
  [global::ProtoBuf.ProtoMember(5, Name = @"ssid")]
  [global::System.ComponentModel.DefaultValue("")]
  public string Ssid { get; set; } = "";

  [global::ProtoBuf.ProtoMember(2, Name = @"security_type")]
  public SecurityType SecurityType { get; set; }

  [global::ProtoBuf.ProtoMember(4, Name = @"state")]
  public WirelessConnectionState State { get; set; }

  /// <summary>
  /// An int with no DefaultValue, so a level of 0 is not written and a missing field reads back as
  /// 0.
  /// </summary>
  [global::ProtoBuf.ProtoMember(6, Name = @"signal_level")]
  public int SignalLevel { get; set; }
}
/// <summary>
/// Uses the same tags as WirelessConnectionResponse (adapter_id 1, state 2, ssid 3) with the same
/// types, so bytes written from one decode field for field as the other.
/// </summary>
[ProtoBuf.ProtoContract()]
public class WirelessConnectionNotification : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  [global::ProtoBuf.ProtoMember(3, Name = @"ssid")]
  [global::System.ComponentModel.DefaultValue("")]
  public string Ssid { get; set; } = "";

  [global::ProtoBuf.ProtoMember(2, Name = @"state")]
  public WirelessConnectionState State { get; set; }
}
[ProtoBuf.ProtoContract()]
public class WirelessConnectionResponse : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  [global::ProtoBuf.ProtoMember(3, Name = @"ssid")]
  [global::System.ComponentModel.DefaultValue("")]
  public string Ssid { get; set; } = "";

  [global::ProtoBuf.ProtoMember(2, Name = @"state")]
  public WirelessConnectionState State { get; set; }
}
[ProtoBuf.ProtoContract()]
public class ProfileRequest : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  /// <summary>
  /// Left out of the output when false, and an absent field reads back as false.
  /// </summary>
  [global::ProtoBuf.ProtoMember(2, Name = @"use_os_profiles")]
  public bool UseOSProfiles { get; set; }
}
[ProtoBuf.ProtoContract()]
public class TimeSyncRequest : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// Zero is the implicit default, so a request with TimeoutSeconds 0 carries no field at all.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, Name = @"timeout_seconds")]
  public int TimeoutSeconds { get; set; }
}
[ProtoBuf.ProtoContract()]
public class TimeSyncResponse : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"time_sync_complete")]
  public bool TimeSyncComplete { get; set; }
}
/// <summary>
/// NetworkProfileHelper keeps one of these per adapter in NetworkProfiles.json, inside a folder
/// built from AdapterId under the service data path. It serializes the list with JsonUtility, not
/// protobuf.
/// </summary>
[ProtoBuf.ProtoContract()]
public class NetworkProfilesList : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  /// <summary>
  /// Each entry is a WirelessConnectionRequest whose Encrypted flag records whether PassKey holds
  /// base64 IV-plus-ciphertext. AddNetworkProfile skips a request whose Ssid is already present,
  /// and otherwise inserts it at index 0, so the newest profile comes first.
  /// </summary>
  [global::ProtoBuf.ProtoMember(2, Name = @"network_profiles")]
  public global::System.Collections.Generic.List<WirelessConnectionRequest> NetworkProfiles { get; } = new global::System.Collections.Generic.List<WirelessConnectionRequest>();

}
/// <summary>
/// Reports the addresses an adapter currently holds, as opposed to the settings requested through
/// IPConfiguration.
/// </summary>
[ProtoBuf.ProtoContract()]
public class IPInfo : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMember(1, Name = @"adapter_id")]
  [global::System.ComponentModel.DefaultValue("")]
  public string AdapterId { get; set; } = "";

  [global::ProtoBuf.ProtoMember(2, Name = @"mac_address")]
  [global::System.ComponentModel.DefaultValue("")]
  public string MacAddress { get; set; } = "";

  [global::ProtoBuf.ProtoMember(3, Name = @"ip_address")]
  [global::System.ComponentModel.DefaultValue("")]
  public string IPAddress { get; set; } = "";

  [global::ProtoBuf.ProtoMember(4, Name = @"gateway_ip")]
  [global::System.ComponentModel.DefaultValue("")]
  public string GatewayIP { get; set; } = "";

  /// <summary>
  /// Repeated, so an adapter can report several DNS servers; an empty list is written as no field
  /// and decodes to an empty list.
  /// </summary>
  [global::ProtoBuf.ProtoMember(5, Name = @"dns")]
  public global::System.Collections.Generic.List<string> Dns { get; } = new global::System.Collections.Generic.List<string>();
}
