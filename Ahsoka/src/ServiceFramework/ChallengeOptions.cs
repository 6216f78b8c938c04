/*
 * Protobuf-serializable choice of whether a display challenge is required.
 */
using ProtoBuf;

namespace Ahsoka.ServiceFramework
{
    [ProtoContract]
    public enum ChallengeOptions
    {
        NotRequired,
        RequireDisplayChallenge
    }
}
