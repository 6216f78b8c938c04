using System;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Text.Json;
using Ahsoka.Services.Install;
using Ahsoka.System;
using Ahsoka.Utility;
using LanbeTro.Core.DataTransferObjects;

namespace Ahsoka.Installer.InstallEngine
{
    public class InstallContext
    {

        private double percentComplete;
        private readonly double percentStep;
        private StreamWriter output = null;

        /// <summary>
        /// Install progress reporting object
        /// </summary>
        public LocalProgress<InstallProgressInfo> Progress { get; internal set; }

        /// <summary>
        /// Install message reporting object
        /// </summary>
        public LocalProgress<InstallLogInfo> Log { get; internal set; }

        /// <summary>
        /// The active InstallEngine
        /// </summary>
        public InstallEngineBase InstallEngine { get; internal set; }

        internal string PassKey { get; set; }
        private InstallService Service { get; set; }

        internal InstallContext(InstallEngineBase installEngine, InstallService service, string passKey)
        {
            Service = service;
            InstallEngine = installEngine;
            percentStep = 100 / (double)InstallEngine.PackageContents.Components.Count;

            //Percent complete is based on each step
            Progress = new LocalProgress<InstallProgressInfo>((info) =>
            {
                //Add percentages accurately to create a loading bar and protect from overflows
                var newValue = percentComplete + (percentStep * (info.PercentComplete / 100.0));
                info.PercentComplete = (int)(newValue);

                service.SendInstallProgress(info);
            });

            Log = new LocalProgress<InstallLogInfo>((info) =>
            {
                //If we have an output log, stick it there
                output?.WriteLine($"{DateTime.Now:O} - {info.LogMessageType}: {info.LogMessage}");

                //Send it back to the client
                Service.SendLog(info);
            });

        }

        internal void CloseLog()
        {
            if (output != null)
                using (output)
                {
                    output.Flush();
                    output.Close();
                }
        }

        internal void OpenLog()
        {
            //Writes to the output logs folder if one exists
            var timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            if (SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.LogRoot) != null)
            {

                var baseLogDirectory = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.LogRoot), "installer");
                if (!Directory.Exists(baseLogDirectory))
                    Directory.CreateDirectory(baseLogDirectory);

                var path = Path.Combine(baseLogDirectory, $"install-{timestamp}.log");
                output = new StreamWriter(new FileStream(path, FileMode.Create))
                {
                    AutoFlush = true
                };

            }

        }

        internal void MoveNext()
        {
            percentComplete += percentStep;
        }
    }
}
