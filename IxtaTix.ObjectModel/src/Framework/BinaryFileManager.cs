using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxtaTix.ObjectModel.Framework
{
	/// <summary>
	/// This class holds the binary files during serialization. It's a data structure that
	/// allows fast searches by a lot and also allows for duplicates to be removed so
	/// that only a single instance of each image per file is stored.
	/// </summary>
	public class BinaryFileManager
	{
		/// <summary>
		/// Shared through a static with no locking; whoever sets it decides which manager all
		/// callers use.
		/// </summary>
		public static BinaryFileManager Current { get; set; }
		private Dictionary<string, BinaryData> binaryDataCache = new Dictionary<string, BinaryData>();

		public ReadOnlyDictionary<string, BinaryData> BinaryFiles
		{
			get
			{
				// The wrapper is a live view over the cache, not a copy, so later adds and deletes
				// show through it.
				return new ReadOnlyDictionary<string, BinaryData>( binaryDataCache );
			}
		}

		public BinaryFileManager()
		{
		}

		/// <summary>
		/// This function returns the binary file with the given 
		/// path.
		/// </summary>
		/// <param name="path">The path of the binary file to retrieve</param>
		/// <returns>The binary data for the given path</returns>
		public BinaryData GetBinaryFile( string path )
		{
			if ( path == null )
				return null;

			// A null path returns null instead of letting the dictionary throw.
			if ( binaryDataCache.ContainsKey( path ) )
				return binaryDataCache[ path ];

			return null;
		}

		/// <summary>
		/// This function stores the binary item in a cache.
		/// </summary>
		/// <param name="binaryItem"></param>
		/// <remarks>
		/// We currently only store the thumbnails which should be small enough that
		/// this will be fine. In the event that any other images need to be stored
		/// the cache manager should be altered.
		/// </remarks>
		public void AddBinaryFile( BinaryData binaryItem )
		{
			if ( binaryItem == null )
				return;
			
			// A later item with the same Path replaces the earlier one, so each path is stored
			// once. A null Path throws ArgumentNullException.
			binaryDataCache[ binaryItem.Path ] = binaryItem;
		}

		/// <summary>
		/// This function removes the binary item from the cache.
		/// </summary>
		/// <param name="binaryItem"></param>
		public void DeleteBinaryFile( BinaryData binaryItem )
		{
			if ( binaryItem == null )
				return;

			// Removal is by Path, so any item with that Path goes; an unknown Path is ignored.
			binaryDataCache.Remove( binaryItem.Path );
		}


		/// <summary>
		/// Return's the save files list in the order they are listed. This is
		/// the important order!
		/// </summary>
		/// <returns></returns>
		public IEnumerable<BinaryData> GetSaveFilesList()
		{
			// A new list is built, so callers can change it without touching the cache.
			var binaryDataList = new List<BinaryData>();
			foreach ( var item in binaryDataCache )
			{
				binaryDataList.Add( item.Value );
			}
			return binaryDataList;
		}
	}
}
