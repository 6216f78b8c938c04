/*
 * Connection status: NotConnected is 0 and the default, and Connected is 1.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum WiFiServerStatusValue
    {
        NotConnected,
        Connected
    }
}
