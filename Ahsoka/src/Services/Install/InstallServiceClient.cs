using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;
using Ahsoka.System;
using Hardware = Ahsoka.System.Hardware;
using Ahsoka.Installer.InstallEngine;
using Ahsoka.Installer;
using Ahsoka.Installer.Components;
using System.Linq;
using System.IO.Compression;

namespace Ahsoka.Services.Install
{
    /// <summary>
    /// Client that drives a package install: it unpacks the installer, starts the install service,
    /// sends one install request and forwards progress and log notifications to the attached UI.
    /// </summary>
    public class InstallServiceClient : AhsokaClientBase<InstallMessageTypes.Ids>
    {
        /// <summary>
        /// Optional UI sink; every use is null-conditional, so installing with no UI attached only
        /// drops progress and log output.
        /// </summary>
        IInstallerUI installerUI;
        public void SetInstallerUI(IInstallerUI installerUI)
        {
            this.installerUI = installerUI;
        }
        public InstallServiceClient() : 
            base(ConfigurationLoader.GetServiceConfig("InstallService"), new InstallServiceMessages(), false) 
        {
        }
        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new InstallService(ServiceConfig);
        }
        /// <summary>
        /// Runs two tasks. The extract task unpacks the installer and hosts the service, and the
        /// install task sends the request once the unpack finishes. The package file at installFile
        /// is always deleted before returning, whatever the result.
        /// </summary>
        public InstallResult StartServiceAndInstall(string installFile, string passCode, bool useLocalInstaller)
        {
            // The install task blocks on this event. Every branch of the extract task sets it
            // exactly once, success or failure, so the install task cannot hang waiting here.
            AutoResetEvent unpackReady = new AutoResetEvent(false);
            bool unpackSuccessful = false;
            InstallService internalService = null;

            //Start a task to watch start the Install Service in another process as well as extract the installer
            var extractTask = Task.Run(() =>
           {
               //Extra the installer engine
               if (useLocalInstaller)
               {
                   // The local installer skips unpacking and hosts the service in this process.
                   // WaitForStop keeps the extract task alive until the service is stopped near
                   // the end of this method.
                   unpackSuccessful = true;
                   internalService = new InstallService();
                   internalService.Start();
                   unpackReady.Set();
                   internalService.WaitForStop();
               }
               else
               {
                   string extractedInstallFile = String.Empty, installArgs = String.Empty;
                   bool unpacked;
                   try
                   {
                       unpacked = UnPackInstaller(installFile, out extractedInstallFile, out installArgs);
                   }
                   catch
                   {
                       unpacked = false;
                   }
                   AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Installer unpacked with result: {unpacked}");
                   //Check that the file exists
                   if (unpacked && File.Exists(extractedInstallFile))
                   {
                       // The success flag must be written before Set so the install task reads
                       // true after it wakes.
                       unpackSuccessful = true;
                       unpackReady.Set();
                       //Start out service in another process so that its protected from the OS potentially killing the process
                       RunServiceOutOfProcess(extractedInstallFile, installArgs);
                       AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Installer Process Finished.");
                       //Delete the install files
                       var installDir = Path.GetDirectoryName(extractedInstallFile);
                       // Deletion is retried every 100 ms until the folder is gone. The installer
                       // process may still hold files briefly, and with no retry limit a file
                       // locked for good would block this task forever.
                       while (Path.Exists(installDir))
                       {
                           try
                           {
                               Directory.Delete(installDir, true);
                           }
                           catch
                           {
                               Task.Delay(100).Wait();
                           }
                       }
                   }
                   else
                   {
                       AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Installer Error Occurred");
                       // Sets the event with unpackSuccessful still false, so the install task
                       // returns InvalidFile and sends no request.
                       unpackReady.Set();
                   }
               }
           });

            //Start the installer in another task
            var installTask = Task.Run(() =>
            {
                //Wait for when we are able to sand the message (this usually happens after we get are able to unpack the available installer)
                unpackReady.WaitOne();
                // This read is only meaningful after the WaitOne above, because the flag is
                // written on the other task.
                if (!unpackSuccessful)
                    return new InstallCompleteInfo() { Message = "Unable to Read Package", Result = InstallResult.InvalidFile };
                else
                    return ExecuteInstall(installFile, passCode);

            });


            //Wait for both the ExtractTask and Install Task to complete
            var result = InstallResult.UnknownError;
            //Wait for the extract task to end (the local service only stops once the install task ends)
            if (useLocalInstaller)
                Task.WaitAny(installTask);
            else
                extractTask.Wait();

            //Wait for the install task to end
            if (installTask.Wait(5000))
            {
                // The install task gets only 5 seconds after the extract task ends. By then the
                // installer process or local service should have already answered the request.
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Client Completed Successfully");
                installerUI?.InstallComplete(installTask.Result);
                result = installTask.Result.Result;
            }
            else
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Installer Client Process Ended Abnormally");
                // On timeout this client endpoint is stopped, which is meant to release the
                // install task still waiting on its int.MaxValue response.
                AhsokaRuntime.Default.StopEndPoints(new IAhsokaEndPoint[] { this });
                result = InstallResult.UnknownError;
                installerUI?.InstallComplete(new InstallCompleteInfo()
                {
                    Result = InstallResult.UnknownError,
                    Message = "The install process did not end successfully"
                });
            }

            // Only set in the local-installer path. Stopping it releases the WaitForStop in the
            // extract task, which is why it must follow the install-task wait.
            if(internalService != null)
            {
                AhsokaRuntime.Default.StopEndPoints(new IAhsokaEndPoint[] { internalService });
            }

            //Since we are at the end, delete the temp file
            File.Delete(installFile);
            return result;
        }
        /// <summary>
        /// Progress and log notifications go straight to the UI. An unexpected payload type arrives
        /// as null through the as-casts.
        /// </summary>
        protected override void OnReceiveNotification(AhsokaNotificationArgs args)
        {
            switch (args.TransportId)
            {
                case InstallMessageTypes.Ids.InstallProgress:
                    installerUI?.InstallProgress(args.NotificationObject as InstallProgressInfo);
                    break;
                case InstallMessageTypes.Ids.InstallLog:
                    installerUI?.Log(args.NotificationObject as InstallLogInfo);
                    break;
            }
        }
        /// <summary>
        /// The wait is int.MaxValue, so this can block with no limit. The caller's 5-second window
        /// is what bounds the overall call.
        /// </summary>
        InstallCompleteInfo? ExecuteInstall(string installFile, string passKey)
        {
            //Create the Request
            var request = new InstallPackageRequest() { InstallPackagePath = installFile, InstallPassKey = passKey };

            //Make the request for the device
            var response =  SendMessageWithResponse<InstallCompleteInfo>(InstallMessageTypes.Ids.InstallPackage, request, int.MaxValue);
            return response;
        }
        /// <summary>
        /// Starts the unpacked installer engine as its own process and relays its output to the UI
        /// as log lines.
        /// </summary>
        void RunServiceOutOfProcess(string installerPath, string installerArgs)
        {
            if (!OperatingSystem.IsWindows())
            {
                // On non-Windows targets the extracted file is not executable after zip
                // extraction, so the execute bit is added first.
                Process.Start("chmod", "+x " + installerPath).WaitForExit();
            }

            CancellationTokenSource tokenSource = new CancellationTokenSource();
            IProgress<CommandOutput> progress = new Progress<CommandOutput>((info) =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(info.Data))
                    {
                        // Lines the process wrote to stderr are flagged as Error, and all other
                        // lines become Information.
                        if (!info.Error)
                        {
                            installerUI?.Log(new InstallLogInfo()
                            {
                                LogMessage = info.Data,
                                LogMessageType = LogMessageType.Information
                            });
                        }
                        else
                        {
                            installerUI?.Log(new InstallLogInfo()
                            {
                                LogMessage = info.Data,
                                LogMessageType = LogMessageType.Error,
                            });
                        }
                    }
                }
                catch (Exception)
                {
                    //Timers dont deal well with the testrunner so we just do nothing
                }
            });

            //This process will start the Installer engine with all of the appropriate dependencies so that they don't get wiped out durning the install
            var result = ProcessUtility.RunProcessAsync(installerPath, installerArgs, null, progress, tokenSource.Token);
            result.Wait();
        }
        /// <summary>
        /// Pulls the command-line component from the signed package, inflates it into a temp folder
        /// and reads the file name and arguments from the component attributes. Any exception
        /// returns false with both outputs set to empty.
        /// </summary>
        bool UnPackInstaller(string path, out string pathToInstallerFile, out string installerArguements)
        {
            //Create Temp Directrory for upacking
            var tempPath = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Hardware.RootPaths.TempRoot);
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            //USe the installer's engine type to unpack the installer
            using (var file = new FileStream(path, FileMode.Open))
            {
                //Create an instance of the install engine scratch to extract the files we need
                var result = InstallEngineBase.GetInstallEngine(file);
                // The component is first written as a zip to a temp file, then extracted, and that
                // zip is deleted afterwards.
                var archivePath = SystemInfo.HardwareInfo.TargetPathInfo.GetTempFileName() + ".zip";
                installerUI?.InstallProgress(new InstallProgressInfo()
                {
                    Message = "Extracting Installer..."
                });
                installerUI?.Log(new InstallLogInfo()
                {
                    LogMessage = "Extracting Installer to " + archivePath,
                    LogMessageType = LogMessageType.Information
                });
                try
                {
                    //Extract the installer files and dll's (don't need languages for the installer to function, that is extrated by the installer UI component)
                    using (var archiveFile = new FileStream(archivePath, FileMode.Create))
                    {
                        result.ExtractPackage(CommandLineComponent.CommandLineComponentType, archiveFile, null);
                    }

                    //The working package folder is the location of which we will unpack the installer
                    string installerFolder = SystemInfo.HardwareInfo.TargetPathInfo.GetTempFileName();
                    Directory.CreateDirectory(installerFolder);

                    installerUI?.InstallProgress(new InstallProgressInfo()
                    {
                        Message = "Inflating Installer..."
                    });
                    installerUI?.Log(new InstallLogInfo()
                    {
                        LogMessage = "Inflating Installer to " + installerFolder,
                        LogMessageType = LogMessageType.Information
                    });
                    ZipFile.ExtractToDirectory(archivePath, installerFolder);

                    File.Delete(archivePath);

                    //Since we should now have the Installer Engine, load the install engine logic to figure out the correct engine to run based on the attributes
                    var installerEngineAttribs = result.GetComponentAttributes(CommandLineComponent.CommandLineComponentType);
                    // The attribute lookups fail if a key is missing, and the catch below then
                    // reports it as an unpack failure.
                    pathToInstallerFile = Path.Combine(installerFolder, installerEngineAttribs["installerFileName"]);

                    installerArguements = installerEngineAttribs["installerArgs"];
                    installerUI?.Log(new InstallLogInfo()
                    {
                        LogMessage = "Path: " + pathToInstallerFile + " Args:" + installerArguements,
                        LogMessageType = LogMessageType.Information
                    });
                    
                    return true;
                }
                catch
                {
                    // Out parameters must be assigned on every path, so failures still return
                    // empty strings.
                    installerArguements = pathToInstallerFile = String.Empty;
                    installerUI?.Log(new InstallLogInfo()
                    {
                        LogMessage = "Could not unpack the installer. Verify that it was signed with the correct key as well as space is available to unpack.",
                        LogMessageType = LogMessageType.Error,
                    });
                }
            }
            return false;
        }
    }
}
