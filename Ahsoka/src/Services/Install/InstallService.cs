/*
 * Runs one package install at a time for a client request. The package file named in the request
 * is opened, and InstallEngineBase picks an engine from that stream. The engine runs with this
 * service and the pass key. The internal Send methods reuse the stored clientRequest and rewrite
 * its transport id, so each reply is tagged as progress, log or completion. They therefore work
 * only while an install is running. Once completion has been sent, all endpoints are stopped on a
 * background task.
 */
using Ahsoka.Installer.InstallEngine;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using System;
using System.IO;
using System.Threading.Tasks;
using static Ahsoka.Services.Install.InstallMessageTypes;

namespace Ahsoka.Services.Install
{
    [AhsokaService(Name)]
    public class InstallService : AhsokaServiceBase<Ids>
    {
        public const string Name = "InstallService";

        public InstallService() : this(ConfigurationLoader.GetServiceConfig(Name))
        { }

        public InstallService(ServiceConfiguration config) : base(config, new InstallServiceMessages())
        {
            
        }


        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            switch (request.TransportId)
            {
                case Ids.InstallPackage:
                    ExecuteInstall(request, request.Message as InstallPackageRequest);
                    break;
            }
        }

        private InstallProgressInfo lastInfo = null;
        private AhsokaServiceRequest clientRequest = null;

        private void ExecuteInstall(AhsokaServiceRequest messageHeader, InstallPackageRequest installInfo)
        {
            // A non-null clientRequest means an install is already running. The refusal is tagged
            // InstallPackage, so the caller receives it as that request's completion result.
            if(clientRequest != null)
            {
                var error = new InstallCompleteInfo { Message =  "Install in Progress", Result = InstallResult.PreviousInstallInProgress };
                messageHeader.Header.TransportId = Ids.InstallPackage.EnumToInt();
                SendResponse(messageHeader, error);
                return;
            }
            clientRequest = messageHeader;
            try
            {
                InstallCompleteInfo resultResponse = null;
                using (var fs = new FileStream(installInfo.InstallPackagePath, FileMode.Open))
                {
                    var engine = InstallEngineBase.GetInstallEngine(fs);
                    resultResponse = engine.RunInstall(this, installInfo.InstallPassKey);
                }
                // This must run before the finally clears clientRequest, because
                // SendInstallComplete reads it. If opening the file or running the engine throws,
                // no completion reply is sent from here. The finally still clears the slot, and
                // the exception propagates.
                SendInstallComplete(resultResponse);
            }
            finally
            {
                // Cleared after the completion reply has been sent, or when the install fails.
                clientRequest = null;
            }
        }

        /// <summary>
        /// Drops duplicate progress. If the percentage is unchanged, the update is skipped when the
        /// message also matches, or when only the percent was meant to change. For example, last
        /// 40%/"Copying" and new 40%/"Copying" is dropped, and 40%/"Verifying" is sent unless
        /// UpdatePercentOnly is set. A null lastInfo never matches, so the first update always goes
        /// out.
        /// </summary>
        internal void SendInstallProgress(InstallProgressInfo info)
        {
            if (lastInfo?.PercentComplete == info.PercentComplete)
            {
                if (lastInfo?.Message == info.Message)
                {
                    return;
                }
                else if (info.UpdatePercentOnly)
                {
                    return;
                }
            }
            // This needs clientRequest to be set, so it is only valid during ExecuteInstall.
            clientRequest.Header.TransportId = Ids.InstallProgress.EnumToInt();
            SendResponse(clientRequest, info);
            lastInfo = info;
        }
        internal void SendLog(InstallLogInfo info)
        {
            clientRequest.Header.TransportId = Ids.InstallLog.EnumToInt();
            SendResponse(clientRequest, info);
        }
        internal void SendInstallComplete(InstallCompleteInfo info)
        {
            clientRequest.Header.TransportId = Ids.InstallPackage.EnumToInt();
            SendResponse(clientRequest, info);
            // Stopping runs on a thread-pool task, so this method returns without waiting for the
            // endpoints to stop.
            Task.Run(() =>
            {
                AhsokaRuntime.Default.StopAllEndPoints(true,true);
            });
        }
    }
}
