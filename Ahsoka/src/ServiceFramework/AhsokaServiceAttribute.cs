using System;

namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// Attribute used when using the framework to start the service end points
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class AhsokaServiceAttribute : Attribute
    {
        /// <summary>
        /// The name of the service
        /// </summary>
        public string ServiceName {get; init;}
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceName">The name of the service</param>
        public AhsokaServiceAttribute(string serviceName)
        {
            // Must equal the ServiceName in the configuration for CreateServicesFromConfiguration
            // to find the class.
            ServiceName = serviceName;
        }
    }
}
