using System;
using System.Collections.Generic;
using System.IO;

namespace IxtaTix.ObjectModel.Framework
{
	public class ByteBuilder:IDisposable
	{
		List<byte[]> bytes = new List<byte[]>();
		int currentPosition = 0;

		/// <summary>
		/// Accesses the current position of the byte builder
		/// </summary>
		public int CurrentPosition
		{
			get
			{
				return currentPosition;
			}
		}


		/// <summary>
		/// This function adds bytes to store and pads the bytes at 4 byte segments
		/// </summary>
		/// <param name="bytesToStore"></param>
		public void AddBytes( byte[] bytesToStore )
		{
			currentPosition += bytesToStore.Length;

			// The caller's array is stored by reference, not copied, so later changes to it show
			// up in the output.
			bytes.Add( bytesToStore );

			// 5 bytes get 3 pad bytes, leaving CurrentPosition at 8; a multiple of 4 gets none.
			var pad = GetPadLength( bytesToStore.Length );
			if ( pad != 0 )
			{
				currentPosition += pad;
				var padArray = new byte[ pad ];
				bytes.Add( padArray );
			}
		}

		/// <summary>
		/// This function determines the pad length necessary to keep
		/// the data aligned on a 4 byte boundary.
		/// </summary>
		/// <param name="bytesToStore"></param>
		/// <returns></returns>
		public static int GetPadLength( int bytesToStore )
		{
			int padLength = 0;
			// 4 gives 0, 6 gives 2, 7 gives 1.
			if ( bytesToStore % 4 != 0 )
			{
				//If the bytes to store in the remainder is not 0
				padLength = 4 - bytesToStore % 4;
			}

			return padLength;
		}

		/// <summary>
		/// This function loads the serialized file into stream
		/// </summary>
		/// <param name="stream"></param>
		public void LoadStream( Stream stream )
		{
			foreach ( var b in bytes )
			{
				stream.Write( b, 0, b.Length );
			}
		}

		public MemoryStream GetStream()
		{
			// Capacity is the exact total, so the buffer never grows. The returned stream is
			// positioned at its end, and readers must seek to 0 first.
			var stream = new MemoryStream( currentPosition );
			foreach ( var b in bytes )
				stream.Write( b, 0, b.Length );
			return stream;
		}

		public byte[] GetBytes()
		{
			// With capacity equal to the written length, the buffer holds no trailing unused
			// bytes.
			return this.GetStream().GetBuffer();
		}

		public void Dispose()
		{
		}
	}
}
