/*
 * Sends the --Test command to one test routine chosen by its first argument. Matching is exact and
 * case-sensitive. Each recognised name runs its routine and returns, and an unrecognised name
 * prints a message. When there are no arguments, nothing happens.
 */
using Ahsoka.Services;
using Ahsoka.Services.Security;
using Ahsoka.Services.System;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using Ahsoka.Services.Network.ESPWifi;
using Ahsoka.Services.Network.Platform;
using Ahsoka.Services.System.Platform;
using Ahsoka.Services.Video;
namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    static class TestCommands
    {
        [CommandLineMethod("     --Test: Run Test Script\r\n" +
                           "            [WiFi] Test WiFi Directly\r\n" +
                           "            [WiFiService] Test WiFi Via Ahsoka Services\r\n" +
                           "            DISABLED [WiFiServiceAP] Test WiFi AccessPoint Via Ahsoka Services\r\n" +
                           "            [SystemService] Test System Services\r\n" +
                           "            [DeviceService] Test Device Services\r\n" +
                           "            [MonitorIgnitionNotification] Test Ignition Pin Notifications\r\n" +
                           "            [IOService] Test IO on the Display.")]
        static void Test(string[] args)
        {
            // An empty args array skips every branch, so nothing is printed.
            if (args.Length >= 1)
            {
                if (args[0] == "WiFi")
                {
                    ESPTest.RunTest();
                    return;
                }
                else if (args[0] == "WiFiService")
                {
                    NetworkTests.TestNetworkService();
                    return;
                }
                else if (args[0] == "WiFiServiceAP")
                {
                    // This name is still dispatched even though the help text lists it as
                    // disabled.
                    NetworkTests.TestNetworkServiceAP();
                    return;
                }
                else if (args[0] == "SystemService")
                {
                    SystemTests.TestSystemService();
                    return;
                }
                else if (args[0] == "DeviceService")
                {
                    SystemTests.TestDeviceService();
                    return;
                }
                else if (args[0] == "VideoTest")
                {
                    // Reads args[1], so this branch needs a second argument; with only one, the
                    // indexing throws IndexOutOfRangeException.
                    VideoTests.TestVideo(args[1]);
                    return;
                }

                else
                {
                    Console.WriteLine("Unrecognized test: " + args[0]);
                }
            }
        }
    }
}
