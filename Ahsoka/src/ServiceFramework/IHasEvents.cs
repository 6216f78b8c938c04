/*
 * Lets a type supply its system event data for a package.
 */
using Ahsoka.Installer;

namespace Ahsoka.ServiceFramework
{
    public interface IHasEvents
    {
        SystemEventData GetEvents(PackageInformation info);
    }
}
