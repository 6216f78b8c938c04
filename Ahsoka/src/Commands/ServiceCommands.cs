/*
 * Hosts the services described by a configuration file and keeps the process alive until they
 * stop. The file format is chosen from the path: names ending in pbuff are read as protobuf and
 * all others as JSON. Services are created from the resulting configuration and started on the
 * default runtime. The command then blocks on the wait handle of every endpoint that runtime
 * holds.
 */
using Ahsoka.Services;
using Ahsoka.Services.Security;
using Ahsoka.Services.System;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.IO;
using ProtoBuf;
namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    static class ServiceCommands
    {
        [CommandLineMethod("     --StartServices: Start Services for the Passed in Configuration\r\n" +
                           "            [ConfigurationFile] Path to a Configuration.json or .pbuff file")]
        static void StartServices(string configurationFile)
        {
            RuntimeConfiguration runtimeConfiguration;

            Console.WriteLine("Starting Services with Configuration - " + configurationFile);
            // EndsWith(string) is culture-sensitive and case-sensitive, so a name ending in PBUFF
            // goes to the JSON branch.
            if (configurationFile.EndsWith("pbuff"))
            {
                // FileShare.ReadWrite lets other handles keep the file open for reading or writing
                // while it is deserialized.
                using (var fileStream = new FileStream(configurationFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    runtimeConfiguration = Serializer.Deserialize<RuntimeConfiguration>(fileStream);
                }
            }
            else
            {
              var configJson = File.ReadAllText(configurationFile);
               runtimeConfiguration = JsonUtility.Deserialize<RuntimeConfiguration>(configJson);
            }
            
            var services = AhsokaRuntime.CreateServicesFromConfiguration(runtimeConfiguration);
   
            AhsokaRuntime.Default.StartEndPoints(services);

            // Takes every endpoint in the default runtime's ServiceEndPoints, not only those
            // created from this configuration.
            WaitHandle[] waitHandles = AhsokaRuntime.Default.ServiceEndPoints.Select(x => x.GetWaitHandle()).ToArray();
            // Returns only when every handle is signaled; WaitHandle.WaitAll accepts at most 64
            // handles.
            WaitHandle.WaitAll(waitHandles);
            Console.WriteLine("Service Shutdown Completed");
        }
    }
}
