/*
 * Declares a socket that connects to a service endpoint, disconnects from it, and sends service
 * messages.
 */
using Ahsoka.System;
using LanbeTro.Core;
using LanbeTro.Core.DataTransferObjects;
using Ahsoka.ServiceFramework;
using Ahsoka.Installer;

namespace Ahsoka.ServiceFramework
{
    public interface IAhsokaServiceSocket
    {
        void Connect(IAhsokaServiceEndPoint endPoint);
        void Disconnect();
        void SendMessage(AhsokaServiceMessage message);
    }
}
