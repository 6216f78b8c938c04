/*
 * Registers no message types for the gateway. Its only addition is the GatewayService.proto
 * resource, added to the base class's client resources.
 */
using System.Collections.Generic;
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using ProtoBuf;

namespace Ahsoka.Services.Gateway
{
    /// <summary>
    /// Defines the message types and generic messages for the GatewayService
    /// </summary>
    internal class GatewayServiceMessages : AhsokaMessagesBase
    {
        
        public GatewayServiceMessages()
        {
        }
        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // The base is always asked to include implementation, whatever the caller passed, and
            // Dictionary.Add throws if the base already returned this key.
            var result = base.OnGetAdditionalClientResources(type, true);
            result.Add(@"Ahsoka.Proto\GatewayService.proto", Properties.Resources.GatewayService);
            return result;
        }
    }
}
