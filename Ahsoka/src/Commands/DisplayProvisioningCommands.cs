/*
 * Provides two command-line actions that provision displays through Spark. Each action reads its
 * input files from disk and deserializes them into connection and request objects. It then passes
 * them to SparkCustomerTools, along with a progress reporter that writes each message to the
 * console. When that call returns false, it prints a failure line and ends the process with exit
 * code 1. ProvisionDisplay works against one target described by a connection file.
 * PreProvisonDisplays takes a device info file path instead, and no target connection is read.
 */
using Ahsoka.System;
using Ahsoka.Spark;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    static class DisplayProvisioningCommands
    {
        [CommandLineMethod("     --ProvisionDisplay: License the Display For the Specified Modules\r\n" +
                           "            [TargetConnectionInfoFile] - Connection Info File (JSON)\r\n" +
                           "            [SparkConnectionInfoFile] - Spark Connection Info File (JSON)\r\n" +
                           "            [ProvisioningFile] - Provisioning File with OTA and License Info (JSON).")]
        static void ProvisionDisplay(string targetConnectionInfoFile, string sparkConnectionInfoFile, string provisioningFile )
        {
            // Progress<T> posts each report through the SynchronizationContext captured here; a
            // console process normally has none, so callbacks run on the thread pool and can
            // interleave with other console output.
            IProgress<string> progress = new Progress<string>((string info) => { Console.WriteLine(info); });
            var targetConnectionInfo = JsonUtility.Deserialize < TargetConnectionInfo > (File.ReadAllText(targetConnectionInfoFile));
            var sparkConnectionInfo = JsonUtility.Deserialize < SparkConnectionInfo > (File.ReadAllText(sparkConnectionInfoFile));
            var provisioningInfo = JsonUtility.Deserialize < ProvisionDisplayRequest > (File.ReadAllText(provisioningFile));

            // Only a false return is treated as failure here; exceptions from reading or
            // deserializing the three files propagate uncaught. The last argument is passed as
            // null.
            if (!SparkCustomerTools.ProvisionDisplayInSpark(targetConnectionInfo, sparkConnectionInfo, provisioningInfo, progress, null))
            {
                Console.WriteLine("Display Provisioning failed.");
                // Exit code 1 is the only failure signal to a calling script; on success the
                // method simply returns.
                Environment.Exit(1);
            }
        }

        [CommandLineMethod("     --ProvisionDisplay: Setup Displays to acquire licenses on first Spark connection\r\n" +
                           "            [DeviceInfoFile] - Device Info File (csv)\r\n" +
                           "            [SparkConnectionInfoFile] - Spark Connection Info File (JSON)\r\n" +
                           "            [ProvisioningFile] - Provisioning File with OTA and License Info (JSON).")]
        static void PreProvisonDisplays(string deviceInfoFile, string sparkConnectionInfoFile, string provisioningFile)
        {
            IProgress<string> progress = new Progress<string>((string info) => { Console.WriteLine(info); });
            var sparkConnectionInfo = JsonUtility.Deserialize<SparkConnectionInfo>(File.ReadAllText(sparkConnectionInfoFile));
            var provisioningInfo = JsonUtility.Deserialize<ProvisionDisplayRequest>(File.ReadAllText(provisioningFile));

            // deviceInfoFile is handed over as a path and is not read here, unlike the two JSON
            // files above.
            if (!SparkCustomerTools.PreProvisionDevices(deviceInfoFile, sparkConnectionInfo, provisioningInfo, progress, null))
            {
                Console.WriteLine("Display Provisioning failed.");
                Environment.Exit(1);
            }
        }
    }
}
