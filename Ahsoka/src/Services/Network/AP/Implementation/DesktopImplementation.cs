/*
 * Access-point implementation that does no adapter work. OnInit returns a configuration and a
 * request that both carry the same random adapter id. Starting and stopping return default
 * results, configuration updates are ignored, and the client list is always empty.
 */
using Ahsoka.Services.Network.AP;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network.AP.Implementation
{
    [ExcludeFromCodeCoverage]
    class DesktopImplementation : ImplementationBase
    {
        private readonly CancellationTokenSource tokenSource = new CancellationTokenSource();
        private readonly AutoResetEvent disconnectListenerCompleted = new AutoResetEvent(false);
        /// <summary>
        /// A fresh GUID for each instance, so separate instances never report the same adapter id.
        /// </summary>
        private string adapterId = Guid.NewGuid().ToString();

        protected override void OnInit(out AccessPointServiceConfiguration defaultConfiguration, out AdapterRequest defaultRequest)
        {
            defaultConfiguration = new AccessPointServiceConfiguration()
            {
                AdapterId = adapterId
            };
            defaultRequest = new AdapterRequest()
            {
                AdapterId = adapterId
            };
        }

        protected override AdapterResult OnStartAccessPoint(AdapterRequest adapterRequest)
        {
            // A new AdapterResult with default field values. Nothing here sets
            // ConfigurationSuccessful.
            return new AdapterResult();
        }

        protected override AdapterResult OnStopAccessPoint(AdapterRequest adapterRequest)
        {
            return new AdapterResult();
        }

        protected override void OnUpdateConfiguration(AccessPointServiceConfiguration adapterConfiguration)
        {
        }

        protected override AccessPointClientList OnGetClientList(AdapterRequest adapterRequest)
        {
            return new AccessPointClientList();
        }
    }
}
