/*
 * Reads a runtime configuration from JSON and checks its services' default behaviors, derived data
 * URI and a channel written as a string.
 */
using Ahsoka.System;
using Ahsoka.Utility;

namespace Ahsoka.Tests;

public class ConfigurationTests
{
    [Fact]
    public void ServicesReadThroughTheirHooksStartAutomaticallyUnlessTold()
    {
        var configuration = JsonUtility.Deserialize<RuntimeConfiguration>("""
            { "startupDelay": 7, "services": [
              { "serviceName": "SystemService", "dataChannel": 5001, "socketType": "tcpsocket", "tcpConnectionAddress": "127.0.0.1" },
              { "serviceName": "IotService", "dataChannel": "5009", "behaviors": "SecurityEnabled" } ] }
            """);

        Assert.Equal(7, configuration.StartupDelay);
        Assert.Equal(2, configuration.Services.Count);
        // The first service names no behaviors, so AutoStart is expected by default.
        Assert.Equal(EndPointBehaviors.AutoStart, configuration.Services[0].Behaviors);
        Assert.Equal("tcp://127.0.0.1:5001", configuration.Services[0].DataURI);
        Assert.Equal(EndPointBehaviors.SecurityEnabled, configuration.Services[1].Behaviors);
        Assert.Equal(5009, configuration.Services[1].DataChannel);
    }
}
