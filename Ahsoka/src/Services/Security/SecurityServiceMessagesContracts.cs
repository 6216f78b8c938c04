/*
 * Defines the protobuf-net message contracts for the security service: the message id enum plus
 * the request, challenge and token payloads. Fields are matched on the wire by their ProtoMember
 * numbers, not by declaration order or property name, so those numbers must stay stable. Each
 * class keeps unknown fields in its IExtensible extension data, so they survive a decode and
 * re-encode.
 */
namespace Ahsoka.Services.Security
{
    using global::System.ComponentModel;
    using global::System.Collections.Generic;
    using ProtoBuf;

    using Ahsoka.System;

    [ProtoContract()]
    public class SecurityMessageTypes : IExtensible
    {
        /// <summary>
        /// Holds fields found in decoded input that this class does not declare; GetExtensionObject
        /// creates it lazily when createIfMissing is true.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);

        /// <summary>
        /// Values travel as their integers, and the ProtoEnum names are those used in the .proto
        /// schema; the unused numbers 1 and 3 must stay unused so peers decode the same ids.
        /// </summary>
        [ProtoContract()]
        public enum Ids
        {
            [ProtoEnum(Name = @"NONE")]
            None = 0,
            [ProtoEnum(Name = @"REQUEST_TOKEN")]
            RequestToken = 2,
            [ProtoEnum(Name = @"CHALLENGE_RECEIVED")]
            ChallengeReceived = 4,
            [ProtoEnum(Name = @"COMPLETE_CHALLENGE")]
            CompleteChallenge = 5,
            [ProtoEnum(Name = @"AUTHORIZATION_COMPLETE")]
            AuthorizationComplete = 6,
        }
    }

    [ProtoContract()]
    public class TokenRequestInfo : IExtensible
    {
        /// <summary>
        /// DefaultValue of empty, matched by the initializer, means an empty string is not written
        /// and decodes back as empty.
        /// </summary>
        [ProtoMember(1, Name = @"api_key")]
        [DefaultValue("")]
        public string ApiKey {
            get;
            set;
        } = "";

        /// <summary>
        /// Getter-only, so protobuf-net appends decoded items to this list; AppKeyTokenSource turns
        /// each entry into a Guid, so each must be 16 bytes.
        /// </summary>
        [ProtoMember(2, Name = @"client_ids")]
        public List<byte[]> ClientIds
             { get; } = new List<byte[]>();

        [ProtoMember(3, Name = @"client_description")]
        [DefaultValue("")]
        public string ClientDescription {
            get;
            set;
        } = "";

        /// <summary>
        /// Compared verbatim in EnableToken with the code sent back in ChallengeCompleteInfo.
        /// </summary>
        [ProtoMember(4, Name = @"client_code")]
        [DefaultValue("")]
        public string ClientCode {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    [ProtoContract()]
    public class TokenRequestResponse : IExtensible
    {
        /// <summary>
        /// The 16 bytes of the Guid the service generated; echoed in ChallengeRequestInfo,
        /// ChallengeCompleteInfo and Token to tie them to one request.
        /// </summary>
        [ProtoMember(1, Name = @"request_id")]
        public byte[] RequestId {
            get;
            set;
        }

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    /// <summary>
    /// Payload of ChallengeReceived; carries the client's code and description so the accepting
    /// side can show them before deciding.
    /// </summary>
    [ProtoContract()]
    public class ChallengeRequestInfo : IExtensible
    {
        [ProtoMember(1, Name = @"request_id")]
        public byte[] RequestId {
            get;
            set;
        }

        [ProtoMember(2, Name = @"client_code")]
        [DefaultValue("")]
        public string ClientCode {
            get;
            set;
        } = "";

        [ProtoMember(3, Name = @"client_description")]
        [DefaultValue("")]
        public string ClientDescription {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    [ProtoContract()]
    public class ChallengeCompleteInfo : IExtensible
    {
        [ProtoMember(1, Name = @"request_id")]
        public byte[] RequestId {
            get;
            set;
        }

        /// <summary>
        /// When false, the service replies with a token holding only the request id.
        /// </summary>
        [ProtoMember(3, Name = @"accept_request")]
        public bool AcceptRequest {
            get;
            set;
        }

        /// <summary>
        /// RSA signature over the sender's client id, as produced by
        /// SecurityServiceClient.GetLocalSecret.
        /// </summary>
        [ProtoMember(4, Name = @"client_id_signed")]
        public byte[] ClientIdSigned {
            get;
            set;
        }

        [ProtoMember(2, Name = @"client_code")]
        [DefaultValue("")]
        public string ClientCode {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    /// <summary>
    /// Sent both as the CompleteChallenge reply and in the AuthorizationComplete notification.
    /// </summary>
    [ProtoContract()]
    public class Token : IExtensible
    {
        [ProtoMember(1, Name = @"request_id")]
        public byte[] RequestId {
            get;
            set;
        }

        /// <summary>
        /// The token Guid's 16 bytes; left null when no token was issued or unlocked.
        /// </summary>
        [ProtoMember(2, Name = @"client_token")]
        public byte[] ClientToken {
            get;
            set;
        }

        /// <summary>
        /// False while a display challenge is pending, after a refused challenge, or on any reply
        /// that carries only the request id.
        /// </summary>
        [ProtoMember(3, Name = @"token_is_valid")]
        public bool TokenIsValid {
            get;
            set;
        }

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }
}
