/*
 * Client proxy for the layer manager. Each public method sends one request id registered by
 * LayoutManagerMessages to the service named by Name and waits for the reply. The default
 * constructor loads that service's configuration by name. The other constructor turns off the
 * notification-subscriber behavior on the configuration it receives. No in-process default service
 * is offered.
 */
using Ahsoka.Installer;
using Ahsoka.Properties;
using Ahsoka.ServiceFramework;
using Ahsoka.System;

namespace Ahsoka.Services.LayerManager
{
    /// <summary>
    /// LayerManagerServiceClient
    /// </summary>
    public class LayerManagerServiceClient : AhsokaClientBase<LayerManagerMessageTypes.Ids>
    {
        /// <summary>
        /// Name
        /// </summary>
        public static readonly string Name = "LayoutManagerService";

        /// <summary>
        /// Default Constructor
        /// </summary>
        public LayerManagerServiceClient() : this(ConfigurationLoader.GetServiceConfig(Name))
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LayerManagerServiceClient(ServiceConfiguration config) : base(config, new LayoutManagerMessages())
        {
            // Unsubscribe from notifications so we don't loop into ourselves
            config.Behaviors &= ~EndPointBehaviors.AhsokaNotificationSubscriber;
        }

        /// <summary>
        /// Creates an instance of this service for use by other processes
        /// </summary>
        /// <returns>IAhsokaServiceEndPoint</returns>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "AnnotateNotNullParameter")]
        protected override IAhsokaServiceEndPoint? OnCreateDefaultService()
        {
            // NO DEFAULT SERVICE
            return null;
        }

        /// <summary>
        /// Sends a null payload; the registration declares EmptyNotification for this id.
        /// </summary>
        public void StopLogo()
        {
            // Every call in this class passes int.MaxValue as the last argument.
            SendMessageWithResponse(LayerManagerMessageTypes.Ids.StopLogo, null, int.MaxValue);
        }

        public void UpdateSurfaceSetup(SurfaceSetup setup)
        {
            SendMessageWithResponse(LayerManagerMessageTypes.Ids.UpdateSurfaceSetup, setup, int.MaxValue);
        }

        public SurfaceSetup GetSurfaceSetup(SurfaceRequest request)
        {
            // GetSurfaceSetup is the only method that hands the reply back, typed as the
            // SurfaceSetup registered for this id.
            return SendMessageWithResponse<SurfaceSetup>(LayerManagerMessageTypes.Ids.GetSurfaceSetup, request, int.MaxValue);
        }

        public void UpdateSurfaceLocation(SurfaceRectangle locationInfo)
        {
            SendMessageWithResponse(LayerManagerMessageTypes.Ids.UpdateSurfaceLocation, locationInfo, int.MaxValue);
        }

        public void UpdateSurfaceSource(SurfaceRectangle sourceInfo)
        {
            SendMessageWithResponse(LayerManagerMessageTypes.Ids.UpdateSurfaceSource, sourceInfo, int.MaxValue);
        }

        public void UpdateSurfaceVisibility(SurfaceVisibility visibility)
        {
            SendMessageWithResponse(LayerManagerMessageTypes.Ids.UpdateSurfaceVisibility, visibility, int.MaxValue);
        }

        public void UpdateSurfaceZOrder(SurfaceOrder order)
        {
            // The whole SurfaceOrder is sent as given; any ordering of its ids is left to the
            // service.
            SendMessageWithResponse(LayerManagerMessageTypes.Ids.UpdateSurfaceZOrder, order, int.MaxValue);
        }
    }
}
