/*
 * Picks the main stream (0) or the sub stream (1).
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum StreamId
    {
        MainStream,
        SubStream
    }
}
