/*
 * Declares protobuf-net message contracts: two empty notification markers, a security
 * configuration, a client registration and a service error response. Each class implements
 * IExtensible, which keeps fields it does not recognize in a private extension slot, so those
 * fields survive a read and rewrite. String fields default to empty, so protobuf-net does not
 * write an empty value, and it reads back as empty rather than null.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Ahsoka.ServiceFramework
{
	[global::ProtoBuf.ProtoContract()]
  public class EmptyNotification :  global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// This field stays null until protobuf-net asks for the extension store with createIfMissing
    /// set.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract()]
  public class SecurityConfiguration :  global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// The field numbers are the identity on the wire, so renumbering breaks messages that were
    /// already serialized.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"require_challenge")]
    public ChallengeOptions RequireChallenge { get; set; }

    /// <summary>
    /// This field has no initializer, so it stays null when the field is absent from the message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"application_id")]
    public byte[] ApplicationId { get; set; }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"token_public_key")]
    [global::System.ComponentModel.DefaultValue("")]
    public string TokenPublicKey { get; set; } = "";

    /// <summary>
    /// The initializer matches the DefaultValue, so an unset key reads and writes as empty.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"token_private_key")]
    [global::System.ComponentModel.DefaultValue("")]
    public string TokenPrivateKey { get; set; } = "";

  }

	[global::ProtoBuf.ProtoContract()]
  public class InvalidResponseNotification :  global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract()]
  public class ClientRegistration :  global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1, Name=@"client_id")]
    public byte[] ClientId { get; set; }

  }

  [global::ProtoBuf.ProtoContract()]
  public class ServiceErrorThrownResponse :  global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Numbering starts at 2 and no field 1 is declared, so a field 1 from a sender goes to the
    /// extension store.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"service_name")]
    [global::System.ComponentModel.DefaultValue("")]
    public string ServiceName { get; set; } = "";

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"error_information")]
    [global::System.ComponentModel.DefaultValue("")]
    public string ErrorInformation { get; set; } = "";

  }
}
