using System;

namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// Interface to support local caching using the CLI attribute
    /// </summary>
    public interface IServiceCache
    {
        private static IServiceCache defaultCache;

        /// <summary>
        /// Object to fulfill calls on the CLI attribute
        /// </summary>
        public static IServiceCache Default
        {
            get => defaultCache;
            
            set
            {
                // Can be set once; setting null is always allowed and clears it so a new value can
                // follow.
                if (defaultCache != null && value != null)
                {
                    throw new InvalidOperationException("The Default Cache has been set and can not be re-assigned");
                }
                
                defaultCache = value;
            }
        }
        /// <summary>
        /// Updates a cached value
        /// </summary>
        /// <param name="serviceName">The target service name</param>
        /// <param name="key">The target cache key</param>
        /// <param name="value">The target value</param>
        /// <param name="publisherId">The target publisher id</param>
        /// <returns></returns>
        int UpdateCacheValue(string serviceName, string key, object value, string publisherId);
    }
}
