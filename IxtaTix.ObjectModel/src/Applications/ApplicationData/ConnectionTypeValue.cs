/*
 * Chooses between DHCP addressing, value 0, and a static IP, value 1.
 */
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum ConnectionTypeValue
    {
        DHCP,
        StaticIP
    }
}
