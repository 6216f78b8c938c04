/*
 * Names four installer kinds, valued 0 to 3 in declaration order.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum InstallerType
    {
        CustomInstall,
        DisplayFirmware,
        CANUpdateFirmware,
        RemoteDisplayFirmware
    }
}
