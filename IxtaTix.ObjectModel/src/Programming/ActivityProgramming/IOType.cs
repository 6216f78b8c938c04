using System;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    /// <summary>
    /// Direction of a called activity's argument, packed as an int per argument: In and Out may
    /// be combined.
    /// </summary>
    [Flags]
    public enum IOType
    {
        None = 0,
        In = 1,
        Out = 2
    }
}
