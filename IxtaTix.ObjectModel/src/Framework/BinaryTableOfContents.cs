using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.Framework
{
	/// <summary>
	/// This class keeps track of which object are in the file and their relationship
	/// to each other.
	/// </summary>
	public class BinaryTableOfContents
	{
		/// <summary>
		/// Keys match by the objects' Equals and GetHashCode, so two equal objects share one entry.
		/// </summary>
		Dictionary<object, BinaryTableOfContentsItem> crossReference = new Dictionary<object, BinaryTableOfContentsItem>();

		/// <summary>
		/// Access the created binary files
		/// </summary>
		public BinaryTableOfContentsItem[] Items
		{
			get
			{
				return crossReference.Values.ToArray();
			}
		}


		/// <summary>
		/// Returns the number of items that are in the table of contents
		/// </summary>
		public int Count
		{
			get
			{
				return crossReference.Count;
			}
		}


		/// <summary>
		///  4 bytes for the Art ID
		/// 12 bytes for the password
		/// 4 bytes for the toc
		/// n * 4 bytes for all the toc items
		/// </summary>
		public int DataStartPosition
		{
			get
			{
				// With 3 items, data begins at byte 3 * 4 + 4 + 12 = 28.
				return ( crossReference.Count * 4 ) + 4 + 12;
			}
		}


		/// <summary>
		/// Adds an item to the table of contents. Table of contents items are:
		/// 1. EntityClass
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="classInfo"></param>
		public void AddObject( Object entity, EntityClass classInfo )
		{
			// Index is the count before adding, so items get 0, 1, 2 in order of first add. A
			// repeated object keeps its first index and class.
			var itemIndex = crossReference.Count;
			if ( !crossReference.ContainsKey( entity ) )
				crossReference.Add( entity, new BinaryTableOfContentsItem() { DataObject = entity, Index = itemIndex, EntityClass = classInfo } );
		}


		/// <summary>
		/// This method captures the pointer to a property's data item and records 
		/// it in the table of contents corss refernece.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="pointerLocation"></param>
		/// <returns></returns>
		public byte[] CapturePointerToObject( object item, int pointerLocation )
		{
			BinaryTableOfContentsItem propertyItem = null;
			if ( item != null && crossReference.TryGetValue( item, out propertyItem ) )
			{
				if ( propertyItem.ReplacementPointers == null )
					propertyItem.ReplacementPointers = new List<int>();
				propertyItem.ReplacementPointers.Add( pointerLocation );

				// A zero placeholder is written at pointerLocation; the location is recorded so it
				// can be overwritten later. Null or unknown items get -1 and nothing is recorded.
				return BitConverter.GetBytes( 0 );
			}

			return BitConverter.GetBytes( -1 );
		}

		public byte[] CaptureTocEntryForItem( object item )
		{
			BinaryTableOfContentsItem propertyItem = null;
			if ( item != null && crossReference.TryGetValue( item, out propertyItem ) )
			{
				// BitConverter uses the machine's byte order, so this is four little-endian bytes
				// on x86 and x64.
				return BitConverter.GetBytes( propertyItem.Index );
			}

			return BitConverter.GetBytes( -1 );
		}
	}

	public class BinaryTableOfContentsItem
	{
		public object DataObject { get; set; }
		public EntityClass EntityClass { get; set; }
		public int Index { get; set; }

		public int FileOffset { get; set; }

		public List<int> ReplacementPointers { get; set; }
	}
}
