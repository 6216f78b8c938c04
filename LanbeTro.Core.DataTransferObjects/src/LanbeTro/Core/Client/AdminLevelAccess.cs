/*
 * Lists six admin areas with implicit values, Logs at 0 through Maps at 5.
 */
namespace LanbeTro.Core.Client
{
    public enum AdminLevelAccess
    {
        Logs,
        Groups,
        Devices,
        Accounts,
        Containers,
        Maps
    }
}
