/*
 * Client side of the system service. Each public call sends one message id and waits for the typed
 * reply the service returns for it. Uploads are delegated to a FileTransferClientHelper kept in a
 * field, so a later cancel call reaches the transfer started last. LoadApplicationInternal chains
 * a blocking upload with an application shutdown request.
 */
using Ahsoka.Services.System;
using Ahsoka.System;
using Ahsoka.Utility;
using Ahsoka.ServiceFramework;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Ahsoka.Services.System
{
    public class SystemServiceClient : AhsokaClientBase<SystemMessageTypes.Ids>
    {
        public SystemServiceClient() : this(ConfigurationLoader.GetServiceConfig(SystemService.Name))
        {
        }

        /// <summary>
        /// Creates an in-process SystemService with the same configuration when the base class
        /// needs a default endpoint.
        /// </summary>
        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new SystemService(this.ServiceConfig);
        }

        public SystemServiceClient(ServiceConfiguration config) :
            base(config, new SystemServiceMessages(), true)
        {
        }

        public string EchoValue(String dataValue)
        {
            var reply = this.SendMessageWithResponse<EchoValue>(SystemMessageTypes.Ids.Echo, new EchoValue() { DataValue = dataValue });

            return reply.DataValue;
        }

        internal void EchoNotif(String dataValue)
        {
            // The service answers with the same message and then sends a TestNotif notification to
            // this client.
            this.SendMessageWithResponse<EmptyNotification>(SystemMessageTypes.Ids.RequestNotif, new EchoValue() { DataValue = dataValue });

        }

        public ServiceInfo GetRunningServices() => this.SendMessageWithResponse<ServiceInfo>(SystemMessageTypes.Ids.GetServiceInfo);

        public void RequestServiceShutdown(ShutdownTypes type = ShutdownTypes.ShutdownServices,
                                        Int32 exitCode = 0,
                                        int timeoutInMs = int.MaxValue)
        {
            
            // The service replies before acting, so the response arrives even for
            // ShutdownServices; the default timeout is effectively unbounded.
            this.SendMessageWithResponse<ShutdownInformation>(SystemMessageTypes.Ids.RequestShutdown, new ShutdownInformation() { ShutdownType = type, ShutdownCode = exitCode }, timeoutInMs);
        }

        public GetHardwareInformationReply GetHardwareInformation(int timeoutInMs = Int32.MaxValue)
        {
            return this.SendMessageWithResponse<GetHardwareInformationReply>(SystemMessageTypes.Ids.GetHardwareInformation, null, timeoutInMs);

        }


        FileTransferClientHelper client;

        public async Task<MessageReplyStatus> LoadApplicationAsync(Stream stream, bool autoLoad, IProgress<Utility.FileTransmitProgressInfo> progress)
        {
            // Each call replaces the stored helper, so CancelLoadApplication only ever targets the
            // most recent upload.
            this.client = new FileTransferClientHelper(this);

            // The transfer runs on a pool thread, and the awaited result is the final status of
            // the whole upload.
            return await Task.Run(()=> client.LoadFile(stream, autoLoad, progress)) ;

        }

        public void CancelLoadApplication()
        {
            // Does nothing if no upload has been started on this client.
            this.client?.CancelTransfer();
        }

        /// <summary>
        /// Uploads the file with autoload set and blocks until it finishes, throwing if the status
        /// is not Success. A missing file skips the upload, but the shutdown request below is still
        /// sent.
        /// </summary>
        public void LoadApplicationInternal(String pathToFile)
        {

            if (File.Exists(pathToFile))
            {
                using (FileStream stream = new FileStream(pathToFile, FileMode.Open, FileAccess.Read))
                {
                

                    // Progress is only echoed to the console as percent and message.
                    var progress = new Progress<FileTransmitProgressInfo>(info => Console.WriteLine($"InternalLoad: {info.PercentComplete}% - {info.Message}"));

                    var task = LoadApplicationAsync(stream, true, progress);

                    if (task.GetAwaiter().GetResult() != MessageReplyStatus.Success)
                        throw new ApplicationException($"Loading {pathToFile} for automatic install failed.");

                }

            }

            // Asks the service to shut the application down with exit code 0, waiting without a
            // practical time limit.
            this.RequestServiceShutdown(ShutdownTypes.ShutdownApplication, 0, Int32.MaxValue);

        }


        public BrightnessInfo GetBrightness() => this.SendMessageWithResponse<BrightnessInfo>(SystemMessageTypes.Ids.GetBrightness, null);

        /// <summary>
        /// Returns the service's stored brightness after the change, not the object passed in.
        /// </summary>
        public BrightnessInfo SetBrightness(BrightnessInfo brightnessInfo) => this.SendMessageWithResponse<BrightnessInfo>(SystemMessageTypes.Ids.SetBrightness, brightnessInfo);

        public void SetBootLogo(BootLogoInfo bootLogoInfo)
        {
            this.SendMessageWithResponse<EmptyNotification>(SystemMessageTypes.Ids.SetBootLogo, bootLogoInfo);
        }

    }
}
