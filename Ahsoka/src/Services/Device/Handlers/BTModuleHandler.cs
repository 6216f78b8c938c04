/*
 * Defines a device handler that adds nothing to DeviceHandlerBase's default behaviour.
 */
using Ahsoka.Utility;
using Ahsoka.ServiceFramework;

namespace Ahsoka.Services.Device.Handlers
{
    internal class BTModuleHandler : DeviceHandlerBase
    {
        public BTModuleHandler()
        {

        }
    }
}
