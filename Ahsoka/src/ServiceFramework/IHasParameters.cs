/*
 * Lets a type supply its system parameter data for a package.
 */
using Ahsoka.Installer;

namespace Ahsoka.ServiceFramework
{
    public interface IHasParameters
    {
        SystemParameterData GetParameters(PackageInformation info);
    }
}
