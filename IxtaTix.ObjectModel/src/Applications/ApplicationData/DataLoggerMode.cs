/*
 * Selects the data logger mode: Standard is 0 and therefore the default, and Snapshot is 1.
 */
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum DataLoggerMode
    {
        Standard,
        Snapshot,
    }
}
