/*
 * Device handler that adds nothing of its own to DeviceHandlerBase and inherits everything.
 */
using Ahsoka.Services.Install;

namespace Ahsoka.Services.Device.Handlers
{
    using global::System.Collections.Generic;
    using Ahsoka.Services.Device;
    
    class EthernetHandler : DeviceHandlerBase
    {
        public EthernetHandler()
        {
        }
    }
}
