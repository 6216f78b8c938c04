/*
 * Selects where logger output goes; External is 0 and therefore the default value.
 */
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum DataLoggerOutputLocation
    {
        External,
        Internal,
    }
}
