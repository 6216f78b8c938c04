/*
 * Video playback states, each a distinct single-bit value: 1, 2, 4 and 8.
 */
using ProtoBuf;

namespace Ahsoka.Services.Video
{
    [ProtoContract]
    public enum PlaybackState
    {
        Ready = 1,
        Paused = 2,
        Playing = 4,
        Stopped = 8
    }
}
