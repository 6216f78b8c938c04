/*
 * Queue action: Current (0), ReplaceAll (1) or AppendAll (2).
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum QueueType
    {
        Current,
        ReplaceAll,
        AppendAll
    }
}
