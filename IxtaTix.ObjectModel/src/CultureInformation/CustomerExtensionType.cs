/*
 * Six customer extension kinds, from Application at 0 to SimplifiedUIGauge at 5.
 */
namespace IxtaTix.ObjectModel.CultureInformation
{
    public enum CustomerExtensionType
    {
        Application,
        SharedObject,
        File,
        SecuritySharedObject,
        CustomInstallTargz,
        SimplifiedUIGauge
    }
}
