/*
 * Identifies a list column's data type; Invalid is -1, so the default value 0 means Integer32.
 */
using System;

namespace IxtaTix.ObjectModel.Programming.Structures
{
    public enum ListColumnType : int
    {
        Invalid = -1,
        Integer32 = 0,
        Float = 1,
        Double = 2,
        Bool = 3,
        Integer16 = 4,
        Integer8 = 5,
        CharArray = 6,
        Integer64 = 7
    }
}
