using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using System;
using System.Threading;

namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// All end points in the Ahsoka Service Architecture need to inherit from this class
    /// </summary>
    /// <typeparam name="TTransportIds">This Service/Client Communication Enum</typeparam>
    public abstract class AhsokaEndPoint<TTransportIds> : IAhsokaEndPoint where TTransportIds : Enum
    {
        #region Internal Properties
        uint IAhsokaEndPoint.EndPointId => endpointId;
        AhsokaRuntime IAhsokaEndPoint.CurrentRuntime { get; set; }
        #endregion

        /// <summary>
        /// This Service Configuration
        /// </summary>
        public ServiceConfiguration ServiceConfig { get; protected set; }
        /// <summary>
        /// The Service Message Information
        /// </summary>
        public AhsokaMessagesBase ServiceMessageInfo => serviceMessageInfo;

        private readonly ManualResetEventSlim shutdownWaiter = new ManualResetEventSlim(false);
        private uint endpointId;
        private readonly AhsokaMessagesBase serviceMessageInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config">This Service Configuraiton</param>
        /// <param name="messages">The Service Message Information</param>
        public AhsokaEndPoint(ServiceConfiguration config, AhsokaMessagesBase messages)
        {
            // The id is a 32-bit hash of the service name, so two endpoints with the same name
            // share an id and GetServiceByEndPointId returns the first one registered.
            endpointId = (uint)HashCode32.GetHashCode32(config.ServiceName);
            ServiceConfig = config;
            serviceMessageInfo = messages;

            //Weird Frame work related issue with localhost
            if (SystemInfo.CurrentPlatform == PlatformFamily.Windows64)
            {
                // Only the wildcard host is rewritten; this mutates the caller's configuration
                // object as well as ServiceConfig, since both are the same instance.
                config.TcpListenAddress = config.TcpListenAddress.Replace("*", "localhost");
            }
        }

        /// <summary>
        /// If Implemented this event will be call before the service is started
        /// </summary>
        protected virtual void OnEndPointStarting()
        {

        }
        /// <summary>
        /// If Implemented this event will be call after the service has stopped
        /// </summary>
        protected virtual void OnEndPointStopped()
        {
            // Overrides must call the base method, or WaitForStop and the wait handle never
            // release.
            shutdownWaiter.Set();
        }
        /// <summary>
        /// If Implemented this event will be call after the service has started
        /// </summary>
        protected virtual void OnEndPointStarted()
        {

        }

        /// <summary>
        /// Waits indefinitely for the Endpoint to be stopped
        /// </summary>
        public void WaitForStop()
        {
            // Blocks with no timeout; the event is never reset, so after the first stop every
            // later wait returns at once.
            shutdownWaiter.Wait();
        }

        /// <summary>
        /// Returns the wait handle for cross platform wait and interaction
        /// </summary>
        /// <returns>The WaitHandle</returns>
        public WaitHandle GetWaitHandle()
        {
            return shutdownWaiter.WaitHandle;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public abstract bool IsStarted { get; }
    }
}
