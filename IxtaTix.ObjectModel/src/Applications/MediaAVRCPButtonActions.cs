/*
 * Press and release pairs for fast forward (0, 1) and rewind (2, 3).
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum MediaAVRCPButtonActions
    {
        FastForwardPress,
        FastForwardRelease,
        RewindPress,
        RewindRelease
    }
}
