/*
 * Event directions are single bits, Incoming at 32 and Outgoing at 64, with None at 0.
 */
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard
{
    public enum StoryboardEventType
    {
        None,
        Incoming  = 1 << 5, // 32
        Outgoing  = 1 << 6  // 64
    }
}
