/*
 * Internal list of telnet script identifiers, valued 0 to 18 by declaration order, so inserting a
 * member renumbers every member after it.
 */
namespace IxtaTix.API
{
    internal enum TelnetScripts
    {
        ExitTelnetSession,
        SlayBootloader,
        ShowDisplayText,
        UpgradeNOR,
        UpgradePIC,
        UpgradeTouch,
        UpgradeBluetooth,
        PrepareFileSystems,
        SyncFileSystem,
        GetDirectoryList,
        Reboot,
        RebootToLoader,
        ClearFileSystems,
        UpgradeTITouch,
        PrepareProductionTest,
        StopTouch,
        UpgradeTouchStandalone,
        PrepareBootloader,
        IsProductionNor,
    }
}
