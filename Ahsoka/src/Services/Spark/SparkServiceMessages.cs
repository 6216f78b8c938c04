/*
 * Defines the protobuf-serialized download request and registers every Spark request and
 * notification id with its message types. SparkReleaseDownloadRequest carries the release id,
 * target path and timeout into HandleGetRelease. SparkServiceMessages is passed to both the
 * service and the client base, so both sides agree on the types for each id.
 */
using Ahsoka.Installer;
using Ahsoka.Properties;
using Ahsoka.ServiceFramework;
using LanbeTro.Core.DataTransferObjects;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ahsoka.Services.Spark
{
    /// <summary>
    /// Field numbers 1 to 3 identify the members on the wire, so changing them breaks compatibility
    /// with existing senders.
    /// </summary>
    [ProtoContract]
    public class SparkReleaseDownloadRequest : IExtensible
    {
        [ProtoMember(1, Name = "release_id")]
        [DefaultValue("")]
        public string ReleaseId { get; set; } = "";
        [ProtoMember(2, Name = "path_to_file")]
        [DefaultValue("")]
        public string PathToFile { get; set; } = "";
        [ProtoMember(3, Name = "timeout_in_seconds")]
        public int TimeoutInSeconds { get; set; }

        /// <summary>
        /// Without a DefaultValue attribute, protobuf-net treats 0 as the implicit default for this
        /// int and omits it when serializing. A receiver that gets no value keeps the 15 set here.
        /// </summary>
        public SparkReleaseDownloadRequest()
        {
            TimeoutInSeconds = 15 ;
        }

        /// <summary>
        /// Keeps fields with unknown numbers in __pbn__extensionData, so they survive a
        /// read-modify-write round trip.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        private IExtension __pbn__extensionData;
    }
    internal class SparkServiceMessages : AhsokaMessagesBase
    {
        public SparkServiceMessages()
        {
            // Each request id is paired with its request type and response type. Notification ids
            // below take a single payload type.
            RegisterServiceRequest(SparkMessageTypes.Ids.SetSparkSubscription, typeof(SparkSubscription), typeof(EmptyNotification));
            RegisterServiceRequest(SparkMessageTypes.Ids.GetSparkSubscription, typeof(EmptyNotification), typeof(SparkSubscriptionInfo));
            RegisterServiceRequest(SparkMessageTypes.Ids.GetAvailableReleases, typeof(EmptyNotification), typeof(SparkReleaseInfo));
            RegisterServiceRequest(SparkMessageTypes.Ids.GetRelease, typeof(SparkReleaseDownloadRequest), typeof(SparkReleaseDownloadCompleted));
            RegisterServiceNotification(SparkMessageTypes.Ids.GetReleaseNotification, typeof(SparkReleaseDownloadNotification));
            RegisterServiceRequest(SparkMessageTypes.Ids.UpdateLicenseInfo, typeof(ModuleLicenseInfo), typeof(EmptyNotification), false, true);
            RegisterServiceRequest(SparkMessageTypes.Ids.SubscribeToAppChange, typeof(EmptyNotification), typeof(EmptyNotification));
            RegisterServiceRequest(SparkMessageTypes.Ids.UnsubscribeToAppChange, typeof(EmptyNotification), typeof(EmptyNotification));
            RegisterServiceNotification(SparkMessageTypes.Ids.AppChangeNotification, typeof(AppChangeInfo));
        }
        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // The proto schema resource is added to the base set. Dictionary.Add throws if the
            // base already contains the same key.
            var resources = base.OnGetAdditionalClientResources(type, true);
            resources.Add($@"Ahsoka.Proto\SparkService.proto", Resources.SparkService);
            return resources;
        }
    }
}
