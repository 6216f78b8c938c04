using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Core.Client
{
    /// <summary>
    /// Single shared instance with a private constructor, so every caller shares one login state
    /// and token.
    /// </summary>
    public class SparkDisplayClient : SparkClientBase
    {
        public static SparkDisplayClient SharedSparkClient { get; } = new SparkDisplayClient();

        private SparkDisplayClient()
        {
            
        }

        public DeviceReleaseDTOCollection GetContainers()
        {
            // Uses the ConnectedDisplay endpoint, unlike the account client which uses the Spark
            // endpoint.
            var address = GetEndpointAddress(SparkEndPointType.ConnectedDisplay) + "/Releases";

            return Get<DeviceReleaseDTOCollection>(address);
        }
    }
}
