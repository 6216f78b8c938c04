/*
 * Nine logger actions valued 0 to 8, with OutputNewFile last at 8.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum LoggerAction
    {
        Output,
        Start,
        Stop,
        Store,
        Clear,
        ViewEntry,
        ViewRecord,
        Export,
        OutputNewFile
    }
}
