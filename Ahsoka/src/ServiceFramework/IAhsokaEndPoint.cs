/*
 * Lifecycle shared by endpoints. ServiceCommands blocks on GetWaitHandle, and StartInstallService
 * blocks on WaitForStop, until the endpoint stops.
 */
using System.Threading;

namespace Ahsoka.ServiceFramework
{
    public interface IAhsokaEndPoint
    {
        public Ahsoka.System.ServiceConfiguration ServiceConfig { get; }
        public AhsokaRuntime CurrentRuntime { get; set; }
        public bool IsStarted { get; }
        public void Start();
        public void Stop();
        public uint EndPointId { get; }
        public void WaitForStop();
        public WaitHandle GetWaitHandle();
    }
}
