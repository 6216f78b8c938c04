/*
 * Flags enumeration of sync actions. Ignore is 0, the empty set, and actions combine by bit, so
 * AddToStoryboard | DeleteFromIxtaTix is 2 + 16 = 18.
 */
using System;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard
{
    [Flags]
    public enum StoryboardSyncActions
    {
        Ignore					= 0,
        AddToIxtaTix		= 1 << 0,
        AddToStoryboard			= 1 << 1,
        UpdateIxtaTixEvent	= 1 << 2,
        UpdateStoryboardEvent	= 1 << 3,
        DeleteFromIxtaTix	= 1 << 4,
        DeleteFromStoryboard	= 1 << 5,
        ErrorImporting          = 1 << 6,
    }
}
