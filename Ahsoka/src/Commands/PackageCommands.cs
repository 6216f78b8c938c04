/*
 * Provides command-line actions to build, install and inspect .opv application packages.
 * LoadApplication starts a system-service client and polls until the target answers. It then
 * streams the package file to the target and stops all endpoints before setting any exit code.
 * Package and PackageCustom may change the process working directory, then hand one named
 * PackageInfo file, or every *.PackageInfo.json file in that folder, to ProcessPackage.
 * ProcessPackage loads the description and an optional signing key, builds the package on a worker
 * task, and prints its manifest through the PrintManifest command.
 */
using Ahsoka.Installer;
using Ahsoka.Services.Install;
using Ahsoka.Services.System;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using Ahsoka.Installer.InstallEngine;
using Ahsoka.System.Hardware;
using Ahsoka.Spark;
namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    static class PackageCommands
    {
        [CommandLineMethod("     --LoadApplication: Loads and Installs an .opv File\r\n" +
                           "            [TargetConnectionInfoFile] - Connection Info File(JSON)\r\n" +
                           "            [ApplicationFile] Path to an opv file")]
        static void LoadApplication(string connectionInfoFile, string applicationFile)
        {
            var tgtConnectionInfo = JsonUtility.Deserialize<TargetConnectionInfo>(File.ReadAllText(connectionInfoFile));

            ServiceConfiguration serviceConfig = new ServiceConfiguration()
            {
                ServiceName = "SystemService",
                TcpConnectionAddress = tgtConnectionInfo.HostName ?? "192.168.7.1",
                DataChannel = 5001,
            };

            SystemServiceClient service = new SystemServiceClient(serviceConfig);

            // The client must be started before WaitForConnection can send it requests.
            AhsokaRuntime.Default.StartEndPoints(new IAhsokaEndPoint[] { service });

            Console.WriteLine("Connecting to " + serviceConfig.DataURI + "...");

            int exitCode = 0;
            // A failed connection is recorded rather than exiting at once, so the endpoints are
            // still stopped below.
            if (!WaitForConnection(service))
            {
                Console.WriteLine("Not connected.");
                exitCode = 1;
            }
            else
            {
                LocalProgress<FileTransmitProgressInfo> progress = new LocalProgress<FileTransmitProgressInfo>((FileTransmitProgressInfo info) => { Console.WriteLine(info.Message); });
                MessageReplyStatus result;
                using (var fileStream = new FileStream(applicationFile, FileMode.Open, FileAccess.Read))
                {
                    // .Result blocks this thread until the load finishes, which keeps the stream
                    // open for the whole transfer; a faulted task surfaces here as an
                    // AggregateException.
                    result = service.LoadApplicationAsync(fileStream, true, progress).Result;
                }
                if (result != MessageReplyStatus.Success)
                {
                    Console.WriteLine($"LoadApplication failed: {result}");
                    exitCode = 1;
                }
            }

            // Stops every endpoint in the default runtime, not only this client, before the
            // process may exit with the recorded code.
            AhsokaRuntime.Default.StopAllEndPoints(true, true);
            if (exitCode != 0)
            {
                Environment.Exit(exitCode);
            }
        }

        /// <summary>
        /// Makes up to 30 hardware-information requests, each with a 2000 ms argument. The counter
        /// steps 0, 2000, ... 58000 against the 60000 limit, so the limit is a count of tries
        /// rather than measured time. Returns true on the first non-null reply.
        /// </summary>
        static bool WaitForConnection(SystemServiceClient client)
        {
            const int timeout = 60 * 1000;

            GetHardwareInformationReply hwInfo = null;
            for (int t = 0; t < timeout; t += 2000)
            {
                hwInfo = client.GetHardwareInformation(2000);
                if (hwInfo != null)
                {
                    return true;
                }

                // After each unanswered request, the client's own configuration is applied to it
                // again before the next try.
                client.UpdateConfiguration(client.ServiceConfig);
            }
            return false;
        }

        [CommandLineMethod("     --Package: Package as an opv file.  Will use info from 'PackageInfo.json\r\n" +
                           "            [WorkingDirectory] Optional - Base Path to use when Executing Packaging\r\n" +
                           "            [PathToInstallFile] Optional - Specify an alternative 'PackageInfo.json")]
        static void Package(string workingDirectory, string packageInfoPath)
        {
            // A null working directory keeps the current one. Otherwise the process-wide current
            // directory changes, and every relative path used afterwards resolves against it.
            if (workingDirectory != null)
            {
                Environment.CurrentDirectory = workingDirectory;
            }
            var currentDirectoy = Environment.CurrentDirectory;
            Console.WriteLine("Packaging Outputs relative to " + currentDirectoy);
            Console.WriteLine();

            if (packageInfoPath == null)
            {
                var dirInfo = new DirectoryInfo(Environment.CurrentDirectory);

                // Only files directly in this folder match. Each one is processed by its bare
                // name, which resolves against the current directory set above. When nothing
                // matches, only the header lines are printed.
                var fileInfos = dirInfo.GetFiles("*.PackageInfo.json");

                foreach (var info in fileInfos)
                {
                    ProcessPackage(info.Name, false);
                }

                return;
            }

            ProcessPackage(packageInfoPath, false);
        }

        [CommandLineMethod("     --PackageCustom: Package as an opv file.  Will use info from 'PackageInfo.json\r\n" +
                           "            [WorkingDirectory] - Base Path to use when Executing Packaging\r\n" +
                           "            [PathToInstallFile] - Specify an alternative 'PackageInfo.json'\r\n" +
                           "            [CustomPackagePath] - Path to Customer 'CustomInfo.json'")]
        static void PackageCustom(string workingDirectory, string packageInfoPath, string customPackagePath)
        {
            if (workingDirectory != null)
            {
                Environment.CurrentDirectory = workingDirectory;
            }
            var currentDirectoy = Environment.CurrentDirectory;
            Console.WriteLine("Packaging Outputs relative to " + currentDirectoy);
            Console.WriteLine();

            if (packageInfoPath == null)
            {
                var dirInfo = new DirectoryInfo(Environment.CurrentDirectory);

                var fileInfos = dirInfo.GetFiles("*.PackageInfo.json");

                foreach (var info in fileInfos)
                {
                    // Every matched package file is built with the same custom package info path.
                    ProcessPackage(info.Name, true, customPackagePath);
                }

                return;
            }

            ProcessPackage(packageInfoPath, true, customPackagePath);
        }

        /// <summary>
        /// Each failed precondition prints a message and returns without throwing. For a custom
        /// build, the custom info file is checked and read before the package file is checked.
        /// </summary>
        static void ProcessPackage(string packageInfoPath, bool customPackage, string customPackageInfo = "")
        {
            CustomPackageInfo customInfo = null;

            if ( customPackage)
            {
                if ( !File.Exists(customPackageInfo))
                {
                    Console.WriteLine("Path to Custom Package Info was not found at " + customPackageInfo);
                    return;
                }
                customInfo = JsonUtility.Deserialize < CustomPackageInfo>(File.ReadAllText(customPackageInfo));
            }

            if (!File.Exists(packageInfoPath))
            {
                Console.WriteLine("Path to PackageInfo was not found " + packageInfoPath + " in " + Environment.CurrentDirectory);
                return;
            }

            string signingSignature = null;

            PackageInformation package = PackageInformation.LoadPackageInformation(packageInfoPath);

            // A key is read only when the package names a cert file and the path from
            // GetPackageCertPath exists; otherwise signingSignature stays null when it is passed
            // to the engine.
            if (!string.IsNullOrEmpty(package.PackageSigningCertFile))
            {
                var signingCertFile = package.GetPackageCertPath();
                if (File.Exists(signingCertFile))
                {
                    DeviceKeyInfo deviceInfo = JsonUtility.Deserialize < DeviceKeyInfo > (File.ReadAllText(signingCertFile));
                    // The public key from the key file is what the packaging engine receives as
                    // its signature argument.
                    signingSignature = deviceInfo.PublicKey;
                    Console.WriteLine("Creating Package with Private Key " + package.PackageSigningCertFile);
                    Console.WriteLine("  Note: Use of a private key requires the device be provisioned with this public key to install.");
                    Console.WriteLine("");
                }  
            }

            LocalProgress<PackageProgressInfo> progress = new LocalProgress<PackageProgressInfo>((PackageProgressInfo info) => { Console.WriteLine(info.Message); });
            // Packaging runs on a thread-pool task. The lambda returns a message for both
            // outcomes, so only an exception leaves the task faulted.
            var createPackageTask = Task<PackageCompleteInfo>.Run(() =>
            {
                InstallEngineBase engine = InstallEngineBase.GetPackagingEngine(package);
                string result = engine.CreateInstallPackage(signingSignature, progress, customInfo);
                
                // CreateInstallPackage returns a string that is treated as the output path. When
                // no file exists there, the same string is placed into the failure message.
                if (!File.Exists(result))
                {
                    string message = package.DotNetInfo != null ? "\r\nFor DotNet Applications, check that the project and publish files are specified in the DotNetSetup Tab." : string.Empty;
                    return new PackageCompleteInfo() { Message = "\r\nPackage Creation Failed - " + result + ".\r\nPlease verify that the 'Application Output' matches the output of your application compile in your PackageInfoFile.  " + message };
                }
                else
                {
                    // Reuses the PrintManifest command below, with the cert path as its key file;
                    // that method reads a key only if the file exists.
                    PrintManifest(result, package.GetPackageCertPath());
                    return new PackageCompleteInfo() { Message = "Package Creation at " + result + " completed." };
                }
            });

            try
            {
                // Wait rethrows a fault as an AggregateException; it is swallowed here so that the
                // IsFaulted check below can report it.
                createPackageTask.Wait();
            }
            catch(Exception)
            {
            }
            Console.WriteLine();

            if (createPackageTask.IsFaulted)
            {
                // Exception here is the AggregateException that wraps whatever the packaging code
                // threw.
                Console.WriteLine(createPackageTask.Exception.Message.ToString());
            }
            else
            {
                Console.WriteLine(createPackageTask.Result.Message.ToString());
            }
        }

        [CommandLineMethod("     --PrintManifest: Print Contents of opv package file\r\n" +
                           "            [PathToPackageFile] Optional = File to print manifest for\r\n" +
                           "            [PathToKeyFile] Optional = Private Key File used to Sign / Encrypt this Package")]
        static void PrintManifest(string packageFile, string pathToKeyFile)
        {
            IProgress<string> progress = new LocalProgress<string>((string info) => { Console.WriteLine(info); });
            string signingKey = null;

            // The private key is read only when pathToKeyFile names an existing file; otherwise
            // PrintPackageManifest receives a null key.
            if (File.Exists(pathToKeyFile))
            {
                var keyInfo = JsonUtility.Deserialize<DeviceKeyInfo>(File.ReadAllText(pathToKeyFile));
                signingKey = keyInfo.PrivateKey;
                Console.WriteLine("Using Private Device Key (" + Path.GetFileName(pathToKeyFile) + ") to Read Package");
            }
            InstallEngineBase.PrintPackageManifest(packageFile, signingKey, progress);
        }

        [CommandLineMethod("     --Verify: Verify that Factory Folder is Complete and Valid")]
        static void Verify()
        {
            // The result decides only which message is printed; this command sets no exit code.
            bool result = SystemInfo.ValidatePlatform();

            if (result)
            {
                Console.WriteLine("Platform Folder " + SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.FactoryRoot) + " is Valid");
            }
            else
            {
                Console.WriteLine("Platform Folder " + SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.FactoryRoot) + " is Not Valid");
            }
        }
    }
}
