using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Framework
{
	/// <summary>
	/// This class is a wrapper for an object in the caching loader system.
	/// It allows the system to effectively cache objects. 
	/// </summary>
	public class CachedObject
	{
		static List<CachedObject> cachedItems = new List<CachedObject>();
		static System.Guid cacheId = System.Guid.Empty;
		System.Guid localCacheID = System.Guid.Empty;
		object cachedItem;

		public object Target
		{
			get
			{
				return cachedItem;
			}
		}

		public CachedObject( object cacheItem )
		{
			localCacheID = cacheId;
			// While caching is disabled the item is not kept, so Target stays null and
			// IsCacheValid returns false.
			if ( cacheId != System.Guid.Empty )
			{
				cachedItem = cacheItem;
				cachedItems.Add( this );
			}
		}

		public bool IsCacheValid()
		{
			if ( cacheId == System.Guid.Empty )
				return false;
			// Valid only while the cache id is unchanged since creation and the item has not been
			// released.
			if ( localCacheID == cacheId && cachedItem != null )
				return true;

			// After a new EnableCaching, the first call reports invalid and adopts the new id.
			// Later calls report valid again if the item was never released.
			localCacheID = cacheId;
			return false;
		}


		/// <summary>
		/// Enables caching
		/// </summary>
		public static void EnableCaching()
		{
			// Enable a new cache id
			cacheId = System.Guid.NewGuid();
		}

		/// <summary>
		/// Disables caching and releases all the current cached objects.
		/// </summary>
		public static void DisableCaching()
		{
			// Reset the cache id
			cacheId = System.Guid.Empty;

			// Go through and remove all current pointers
			foreach ( var item in cachedItems )
				item.cachedItem = null;
			// The items are released before the list is emptied; objects created later start over
			// under the next cache id.
			cachedItems.Clear();
		}
	}
}
