/*
 * Selects how a value is presented: editable in several styles, or read-only.
 */
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public enum DisplayStyleType
    {
        EditValue = 0,
        EditValueTime = 1,
        EditValueUpDown = 2,
        EditEnumeration = 3,
        ReadOnly = 4
    }
}
