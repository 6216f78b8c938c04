/*
 * Holds one cached object and ties it to a cache id taken from the hash code of the current
 * configuration, so that items cached under one configuration are not reused under another.
 * EnableCaching sets the shared id, and objects created while the id is nonzero are added to a
 * static list. DisableCaching resets the id to 0, releases every listed item and clears the list.
 * IsCacheValid always reports false while caching is off.
 */
using System.Collections.Generic;
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Framework
{
    public class ConfigurationCachedObject
    {
        private static List<ConfigurationCachedObject> cachedItems = new List<ConfigurationCachedObject>();

        private static int cacheID = 0;

        private object cachedItem;

        private int localCacheID;

        public static void EnableCaching()
        {
            // If the configuration's hash code is 0, this leaves caching off, because 0 is the
            // value that means disabled everywhere else in the class.
            cacheID = IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.GetHashCode();
        }

        public static void DisableCaching()
        {
            cacheID = 0;
            foreach (ConfigurationCachedObject cachedObject in cachedItems)
            {
                cachedObject.cachedItem = null;
            }
            cachedItems.Clear();
        }

        public ConfigurationCachedObject(object cacheItem)
        {
            cachedItem = cacheItem;
            localCacheID = cacheID;
            // Only objects created while caching is on are listed, so DisableCaching releases only
            // those items.
            if (cacheID != 0)
            {
                cachedItems.Add(this);
            }
        }

        public object Target
        {
            get
            {
                return cachedItem;
            }
        }

        public bool IsCacheValid()
        {
            if (cacheID == 0)
            {
                return false;
            }
            if (localCacheID == cacheID && Target != null)
            {
                return true;
            }
            // After a miss the object takes the current id and releases its item, which belongs
            // to the earlier id, so it is never reported valid for the new configuration.
            localCacheID = cacheID;
            cachedItem = null;
            return false;
        }

    }
}
