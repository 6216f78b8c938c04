/*
 * Holds command-line actions for Spark releases, each a thin wrapper around a new SparkTools
 * instance. CreateSparkManifest passes its arguments straight through. UploadToSpark takes the URL
 * and credentials as arguments. UploadToSparkWithInfo and DownloadFromSpark read the URL, login
 * and password from a Spark connection JSON file instead. CreateSparkSubscription only prints a
 * message that points to --ProvisionDisplay. None of these commands catch exceptions or set an
 * exit code.
 */
using Ahsoka.Installer;
using Ahsoka.Services;
using Ahsoka.Services.Security;
using Ahsoka.Services.System;
using Ahsoka.ServiceFramework;
using Ahsoka.Spark;
using Ahsoka.System;
using Ahsoka.Utility;
using LanbeTro.Core.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    static class SparkCommands
    {
        [CommandLineMethod("     --CreateSparkManifest: \r\n" +
                           "            [WorkingDirectory] Folder To Process - Will Create a ReleaseName.release.json file\r\n" +
                           "            [ReleaseName] Name of Release\r\n" +
                           "            [Version] Optional Version of Release")]
        static void CreateSparkManifest(string workingDirectory, string releaseName, string version)
        {
            SparkTools tools = new SparkTools();
            // Version arrives as given, possibly null when the optional argument is omitted.
            tools.CreateManifest(workingDirectory, releaseName, version);
        }

        [CommandLineMethod("     --CreateSparkSubscription:Subscribe the Display to the Spark Application\r\n" +
                           "            [TargetConnectionInfoFile] - Connection Info File (JSON)\r\n" +
                           "            [SparkConnectionInfoFile] - Spark Connection Info File (JSON)\r\n" +
                           "            [SparkSubscriptionRequest] - Spark Subscription Info File (JSON).")]
        
        static void CreateSparkSubscription(string targetConnectionInfoFile, string sparkConnectionInfoFile, string sparkSubscriptionInfoFile)
        {
            // All three arguments are accepted and ignored; nothing is read or sent.
            Console.WriteLine("The --CreateSparkSubscription Command is no longer supported.  Use '--ProvisionDisplay' instead.");
        }

        [CommandLineMethod("     --UploadToSpark: \r\n" +
                           "            [WorkingDirectory] Uploads Application Package to Spark - Should include 1 or more *.release.json files\r\n" +
                           "            [Url] Spark URL to Upload To.\r\n" +
                           "            [Login] Spark Login.\r\n" +
                           "            [Password] Spark Password.\r\n" +
                           "            [Version] Override the Version in Release Files with this version.")]
        static void UploadToSpark(string workingDirectory, string url, string login,string password, string version = null)
        {
            SparkTools tools = new SparkTools();
            // The argument order differs from the command's: the URL and credentials come first
            // and the working directory fourth. A null version is passed through unchanged.
            tools.Upload(url, login, password, workingDirectory, version);
        }

        [CommandLineMethod("     --UploadToSparkWithInfo: \r\n" +
                           "            [SparkConnectionInfoFile] - Spark Connection Info File (JSON).\r\n" +
                           "            [WorkingDirectory] Uploads Application Package to Spark - Should include 1 or more *.release.json files.\r\n" +
                           "            [Version] Override the Version in Release Files with this version.")]
        static void UploadToSparkWithInfo(string sparkConnectionInfoFile, string workingDirectory, string version = null)
        {
            // Only Url, Login and Password are taken from this file.
            var sparkConnectionInfo = JsonUtility.Deserialize<SparkConnectionInfo>(File.ReadAllText(sparkConnectionInfoFile));

            SparkTools tools = new SparkTools();
            tools.Upload(sparkConnectionInfo.Url, sparkConnectionInfo.Login, sparkConnectionInfo.Password, workingDirectory, version);
        }

        [CommandLineMethod("     --DownloadFromSpark: \r\n" +
                           "            [SparkConnectionInfoFile] - Spark Connection Info File (JSON).\r\n" +
                           "            [DownloadFolder] Folder to place downloads. All Files in the Manifest will be downloaded to the folder.\r\n" +
                           "            [ChannelName] Release Name to Download.\r\n" +
                           "            [ChannelVersion] Version to Download.\r\n" +
                           "            [FileName] File to Download (leave empty to download all items).")]
        static void DownloadFromSpark(string sparkConnectionInfoFile, string downloadFolder, string channelName, string channelVersion, string fileName = null)
        {
            var sparkConnectionInfo = JsonUtility.Deserialize<SparkConnectionInfo>(File.ReadAllText(sparkConnectionInfoFile));

            SparkTools tools = new SparkTools();
            // A null fileName is passed through; the help text above says an empty file name
            // downloads every item.
            tools.Download(sparkConnectionInfo.Url, sparkConnectionInfo.Login, sparkConnectionInfo.Password, downloadFolder, channelName, channelVersion, fileName);
        }
    }
}
