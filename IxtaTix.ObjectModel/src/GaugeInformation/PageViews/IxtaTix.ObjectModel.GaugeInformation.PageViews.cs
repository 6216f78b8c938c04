/*
 * Names the phases of a touch: a single tap, or a start, continue and release sequence.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation.PageViews
{
    #region Enums
    public enum TouchActionType
    {
        Tap,
        Start,
        Continue,
        Release,
    }

    #endregion Enums
}
