/*
 * Registers the install service's wire messages: one request, InstallPackage, taking
 * InstallPackageRequest and answered with InstallCompleteInfo, plus notifications for progress and
 * log text. These registrations tie each transport id to its payload types.
 */
using System.Collections.Generic;
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using ProtoBuf;

namespace Ahsoka.Services.Install
{
    internal class InstallServiceMessages : AhsokaMessagesBase
    {
        public InstallServiceMessages()
        {
            //Client Initiated Messages
            RegisterServiceRequest(InstallMessageTypes.Ids.InstallPackage, typeof(InstallPackageRequest), typeof(InstallCompleteInfo));
            RegisterServiceNotification(InstallMessageTypes.Ids.InstallProgress, typeof(InstallProgressInfo));
            RegisterServiceNotification(InstallMessageTypes.Ids.InstallLog, typeof(InstallLogInfo));
        }
        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // The base is always asked to include implementation; InstallService.proto is then
            // added, and Dictionary.Add throws if that key already exists.
            var result = base.OnGetAdditionalClientResources(type, true);
            result.Add(@"Ahsoka.Proto\InstallService.proto", Properties.Resources.InstallService);
            return result;
        }
    }
}
