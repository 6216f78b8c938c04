using ProtoBuf;
using System;

namespace Ahsoka.Services.Iot
{
    /// <summary>
    /// Zero is NoState so a fresh message does not claim a connection.
    /// </summary>
    [ProtoContract]
    public enum ClientState
    {
        /// <summary>
        /// No state, default.
        /// </summary>
        [ProtoEnum(Name = "NO_STATE")]
        NoState = 0,

        /// <summary>
        /// Client is connected.
        /// </summary>
        [ProtoEnum(Name = "CONNECTED")]
        Connected = 1,

        /// <summary>
        /// Client is currently subscribing to a topic.
        /// </summary>
        [ProtoEnum(Name = "TOPIC_SUBSCRIBED")]
        TopicSubscribed = 2,

        /// <summary>
        /// Client is currently unsubscribing to a topic.
        /// </summary>
        [ProtoEnum(Name = "TOPIC_UNSUBSCRIBED")]
        TopicUnsubscribed = 3,

        /// <summary>
        /// Client is disconnecting.
        /// </summary>
        [ProtoEnum(Name = "DISCONNECTED")]
        Disconnected = 4,

        /// <summary>
        /// An error has ocurred, client will have to retry.
        /// </summary>
        [ProtoEnum(Name = "CONNECTION_ERROR")]
        ConnectionError = 5
    }

    /// <summary>
    /// Represents the QOS level of the topic.
    /// </summary>
    [ProtoContract]
    public enum TopicQualityOfService
    {
        /// <summary>
        /// Message will be sent once.
        /// </summary>
        [ProtoEnum(Name = "AT_MOST_ONCE")]
        AtMostOnce = 0,

        /// <summary>
        /// At least once message delivery..
        /// </summary>
        [ProtoEnum(Name = "AT_LEAST_ONCE")]
        AtLeastOnce = 1,

        /// <summary>
        /// Exactly one message delivery.
        /// </summary>
        [ProtoEnum(Name = "EXACTLY_ONCE")]
        ExactlyOnce = 2
    }

    /// <summary>
    /// Enum for the result of a topic subscribe or unsubscribe attempt. 
    /// </summary> <remarks>These enum values will match up with the <see cref="MqttClientUnsubscribeResultCode"/> values names.
    /// So if this is updated, <see cref="MqttClientUnsubscribeResultCode"/> should be updated.
    /// </remarks>
    [ProtoContract]
    public enum TopicResultStatus
    {
        /// <summary>
        /// The operation was successful.
        /// </summary>
        [ProtoEnum(Name = "SUCCESS")]
        Success = 0,

        /// <summary>
        /// An error occurred.
        /// </summary>
        [ProtoEnum(Name = "ERROR")]
        Error = 1
    }
}
