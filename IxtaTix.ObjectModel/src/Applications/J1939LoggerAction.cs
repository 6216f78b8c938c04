/*
 * Four logger actions, from output CSV to clear, valued 0 to 3.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum J1939LoggerAction
    {
        LoggerOutputCSV,
        LoggerStart,
        LoggerStop,
        LoggerClear
    }
}
