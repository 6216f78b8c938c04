/*
 * Posts an updatelogin action to the current server's Account endpoint and returns the response
 * text.
 */
using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Core.Client
{
    public class WebServerClient : SparkAccountClient
    {
        public string UpdateLogin()
        {
            var address = GetEndpointAddress(SparkEndPointType.Spark) + "/Account?action=updatelogin";

            return Post(address);
        }
    }
}
