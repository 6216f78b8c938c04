/*
 * Holds command-line actions that prepare a target and query local hardware identity. FactoryPrep
 * and Prep read target and Spark connection files and pick the remote tool set for the target's
 * platform family. They then call that tool set's Prep, ending with exit code 1 when it returns
 * false. FactoryPrep also loads and passes manufacturing info, while Prep passes null in its
 * place. The two query commands call the implementation returned by SystemService.GetInterop
 * directly and print its answer after a label.
 */
using Ahsoka.Services;
using Ahsoka.Services.Security;
using Ahsoka.Services.System;
using Ahsoka.Spark;
using Ahsoka.ServiceFramework;
using System;
using System.Diagnostics.CodeAnalysis;
using Ahsoka.Utility;
using System.IO;
using Ahsoka.System;
using Ahsoka.Services.Install;
using Ahsoka.System.Hardware;
namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    static class PrepCommands
    {
        [CommandLineMethod("     --FactoryPrep: Stores Factory Information in the Cloud (PN/SN/MAC)\r\n" +
                           "            [TargetConnectionInfoFile] - Connection Info File (JSON)\r\n" +
                           "            [SparkConnectionInfoFile] - Spark Connection Info File (JSON)\r\n" +
                           "            [ManufacturingInfoFile] - Manufacturing Info File (JSON) ")]
        static void FactoryPrep(string connectionInfoFile, string sparkConnectionInfoFile, string manufacturingInfoFile)
        {
            IProgress<string> progress = new LocalProgress<string>(Console.WriteLine);

            var tgtConnectionInfo = JsonUtility.Deserialize<TargetConnectionInfo>(File.ReadAllText(connectionInfoFile));
            var sparkConnectionInfo = JsonUtility.Deserialize<SparkConnectionInfo>(File.ReadAllText(sparkConnectionInfoFile));
            // Manufacturing info is loaded only in this variant and is passed as Prep's last
            // argument.
            var mfgInfo = JsonUtility.Deserialize<ManufacturingInfo>(File.ReadAllText(manufacturingInfoFile));

            var rttool = RemoteTargetToolFactory.GetToolsForPlatform(tgtConnectionInfo.PlatformFamily);

            if (!rttool.Prep(tgtConnectionInfo, sparkConnectionInfo, progress, mfgInfo))
            {
                Console.WriteLine("FactoryPrep failed.");
                Environment.Exit(1);
            }
        }

        [CommandLineMethod("     --Prep: Stores Factory Information in the Cloud (PN/SN/MAC)\r\n" +
                           "            [TargetConnectionInfoFile] - Connection Info File (JSON)\r\n" +
                           "            [SparkConnectionInfoFile] - Spark Connection Info File (JSON)")]
        static void Prep(string connectionInfoFile, string sparkConnectionInfoFile)
        {
            IProgress<string> progress = new LocalProgress<string>(Console.WriteLine);

            var tgtConnectionInfo = JsonUtility.Deserialize<TargetConnectionInfo>(File.ReadAllText(connectionInfoFile));
            var sparkConnectionInfo = JsonUtility.Deserialize<SparkConnectionInfo>(File.ReadAllText(sparkConnectionInfoFile));

            var rttool = RemoteTargetToolFactory.GetToolsForPlatform(tgtConnectionInfo .PlatformFamily);
            // Passing null for the manufacturing info is the only difference from FactoryPrep.
            if (!rttool.Prep(tgtConnectionInfo, sparkConnectionInfo, progress, null))
            {
                Console.WriteLine("Prep failed.");
                Environment.Exit(1);
            }
        }

        [CommandLineMethod("     --GetHardwareModel: Get Model information to identify the hardware")]
        static void GetHardwareModel()
        {
            // Queries through the IServiceImplementation from SystemService.GetInterop; no
            // connection file is read and no endpoint is started.
            IServiceImplementation systemService = SystemService.GetInterop();
            var model = systemService.GetHardwareModel();
            Console.WriteLine("HardwareModel:" + model);
        }

        [CommandLineMethod("     --GetHardwareSerialNumber: Get UniqueId used to identify the hardware")]
        static void GetHardwareSerialNumber()
        {
            IServiceImplementation systemService = SystemService.GetInterop();
            var serialNumber = systemService.GetHardwareSerialNumber();
            Console.WriteLine("HardwareSerialNumber:" + serialNumber);
        }
    }
}
