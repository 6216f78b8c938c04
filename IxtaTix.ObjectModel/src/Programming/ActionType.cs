/*
 * Identifies whether an action runs on entry (0) or on exit (1).
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    public enum ActionType : int
    {
        OnEntry = 0,
        OnExit = 1
    }
}
