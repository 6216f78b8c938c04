using LanbeTro.Core.DataTransferObjects;
using Newtonsoft.Json;

namespace LanbeTro.Core.Client
{
    /// <summary>
    /// Team client with its own login (a provisioning account) for factory and device provisioning.
    /// </summary>
    public class SparkProvisioningClient : SparkTeamClient
    {
        public static new SparkProvisioningClient SharedSparkClient { get; } = new SparkProvisioningClient();

        protected SparkProvisioningClient()
        {
        }

        /// <summary>
        /// Stores the factory record of a device; the server returns the record as stored.
        /// </summary>
        public DeviceFactoryInfoDTO CreateFactoryInfo(DeviceFactoryInfoDTO factoryInfo)
        {
            var url = GetUrl("/Devices/FactoryInfo");

            return JsonConvert.DeserializeObject<DeviceFactoryInfoDTO>(Put(url.ToString(), factoryInfo));
        }
    }

    /// <summary>
    /// Account client with its own login, for the management service.
    /// </summary>
    public class SparkManagementClient : SparkAccountClient
    {
        public static new SparkManagementClient SharedSparkClient { get; } = new SparkManagementClient();

        protected SparkManagementClient()
            : base(SparkEndPointType.Management)
        {
        }
    }
}
