/*
 * Names three init menu modes: show as dialog, show, or initialize. They are numbered 0 to 2 by
 * declaration order.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public enum InitType
    {
        [CaptionValue("Show Dialog", "pv-initmenu-type")]
        ShowDialog,

        [CaptionValue("Show", "pv-initmenu-type")]
        Show,

        [CaptionValue("Initialize", "pv-initmenu-type")]
        Initialize
    }
}
