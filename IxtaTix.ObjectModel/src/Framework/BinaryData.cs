using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace IxtaTix.ObjectModel.Framework
{
	/// <summary>
	/// This class is used to wrap binary data associated with a binary file like a jpg image.
	/// The Save Files List gets generated after all the items are serialized. The serialization is done twice,
	/// and the GUID of each image located in the MoleculeViewer file is paired witht he memory location (IntPtr).
	/// Then during serialization of the Thumbnail, the IntPtr is found in the Binary manager (using Dictionary)
	/// and the Thumb Manager assigns the GUIDL to the entity UNT packet.
	/// </summary>
	public class BinaryData
	{
		/// <summary>
		/// The entity guidl to uniquely identify this binary item
		/// </summary>
		public string Path { get; set; }


		/// <summary>
		/// The path with an extension for actual data saving
		/// </summary>
		public string PathWithExtension
		{
			get
			{
				// Any Path containing "/" gets ".as" whatever the data holds. Other paths use the
				// detected type, so a Path of "abc" with PNG bytes gives "abc.png". A null Path or
				// Data throws here.
				if ( Path.ToString().Contains( "/" ) )
				{
					return Path + ".as";
				}

				return Path + "." + GetImageType( Data ).ToString().ToLower();
			}
		}


		/// <summary>
		/// These class contains the binary data that the system requires
		/// </summary>
		public byte[] Data { get; set; }


		/// <summary>
		/// This function looks at the start of the image to determine it's 
		/// actual extension.
		/// </summary>
		/// <param name="data">Binary data passed to this function</param>
		/// <returns>Image file type</returns>
		public static ImageFileType GetImageType( byte[] data )
		{
			// Anything under 16 bytes counts as BIN, even when it starts with a known signature.
			// Null data throws.
			if ( data.Length < 16 )
				return ImageFileType.BIN;

			// The first byte selects which signature to compare; a mismatch on the rest falls back
			// to BIN.
			switch ( data[ 0 ] )
			{
				case 255:
					if ( !CompareBytes( data, "ÿØÿ".ToCharArray() ) )
						return ImageFileType.BIN;

					return ImageFileType.JPEG;

				case 137:
					if ( !CompareBytes( data, "\u0089PNG\r\n\u001A\n".ToCharArray() ) )
						return ImageFileType.BIN;

					return ImageFileType.PNG;

				case 73:
					if ( !CompareBytes( data, "II*\0".ToCharArray() ) )
						return ImageFileType.BIN;

					return ImageFileType.TIFF;

				case 77:
					if ( !CompareBytes( data, "MM\0*".ToCharArray() ) )
						return ImageFileType.BIN;

					return ImageFileType.TIFF;

				case 66:
					if ( !CompareBytes( data, "BM".ToCharArray() ) )
						return ImageFileType.BIN;

					return ImageFileType.BMP;

				default:
					return ImageFileType.BIN;
			}
		}

		private static bool CompareBytes( byte[] data, char[] v )
		{
			// Each char is compared with a byte by its code value, so signature chars must stay
			// below 256 to stand for one byte each.
			if ( data.Length < v.Length )
				return false;

			for ( var i = 0; i < v.Length; i++ )
			{
				if ( data[ i ] != v[ i ] )
					return false;
			}

			return true;
		}
	}
}
