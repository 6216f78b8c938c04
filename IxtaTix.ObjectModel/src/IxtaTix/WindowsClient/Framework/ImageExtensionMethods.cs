/*
 * Extension methods on GDI+ images that save files with a quality setting or redraw images into
 * new bitmaps. The save methods look up a codec by format GUID and pass one quality encoder
 * parameter. The resize methods draw the source into a fresh Bitmap, which the caller then owns
 * and should dispose.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;

namespace IxtaTix.WindowsClient.Framework
{
	public static class ImageExtensionMethods
	{
		private static ImageCodecInfo GetEncoder( ImageFormat format )
		{
			// Yields null when no codec matches the format GUID; SingleOrDefault throws if more
			// than one matches.
			return ImageCodecInfo.GetImageDecoders().SingleOrDefault( c => c.FormatID == format.Guid );
		}

		public static void SaveAsJpeg( this Image Img, string FileName, long Quality )
		{
			if ( Img == null ) throw new System.ArgumentNullException( "Img" );

			ImageCodecInfo JpegEncoder = GetEncoder( ImageFormat.Jpeg );

			System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;

			using ( EncoderParameters myEncoderParameters = new EncoderParameters(1) )
			using ( EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, Quality) )
			{
				// The only parameter slot carries Quality; for JPEG this runs from 0 to 100, where
				// lower values give smaller, lossier files.
				myEncoderParameters.Param[0] = myEncoderParameter;
				Img.Save(FileName, JpegEncoder, myEncoderParameters);
			}
		}

		public static void SaveAsGif( this Image Img, string FileName, long Quality )
		{
			if ( Img == null ) throw new System.ArgumentNullException( "Img" );

			ImageCodecInfo gifEncoder = GetEncoder( ImageFormat.Gif );

			System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;

			using ( EncoderParameters myEncoderParameters = new EncoderParameters(1) )
			using ( EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, Quality) )
			{
				myEncoderParameters.Param[0] = myEncoderParameter;
				Img.Save(FileName, gifEncoder, myEncoderParameters);
			}
		}


		/// <summary>
		/// Stretches the whole image to Width by Height without keeping its aspect ratio, so a
		/// 400x200 image resized to 100x100 is squeezed horizontally.
		/// </summary>
		public static Image Resize( this Image Img, int Width, int Height, InterpolationMode InterpolationMode )
		{
			if ( Img == null ) throw new System.ArgumentNullException( "Img" );

			// create a bitmap of the requested size
			Image NewImage = new Bitmap( Width, Height );

			// copy the image
			using ( Graphics Gr = Graphics.FromImage( NewImage ) )
			{
				Gr.SmoothingMode = SmoothingMode.AntiAlias;
				Gr.InterpolationMode = InterpolationMode;
				Gr.PixelOffsetMode = PixelOffsetMode.HighQuality;
				Gr.DrawImage( Img, 0, 0, Width, Height );
			}

			return NewImage;
		}

		public static Image Resize( this Image Img, int Width, int Height )
		{
			return Resize( Img, Width, Height, InterpolationMode.HighQualityBicubic );
		}

		public static Image ResizeToCanvas( this Image Img, int Width, int Height, RectangleF CR )
		{
			return ResizeToCanvas( Img, Width, Height, InterpolationMode.HighQualityBicubic, CR );
		}

		public static Image ResizeToCanvas( this Image Img, int Width, int Height, InterpolationMode InterpolationMode, RectangleF CR )
		{
			// create a bitmap of the requested size
			Image NewImage = new Bitmap( Width, Height );

			// copy the image
			using ( Graphics Gr = Graphics.FromImage( NewImage ) )
			{
				Gr.SmoothingMode = SmoothingMode.HighQuality;
				Gr.InterpolationMode = InterpolationMode;
				Gr.PixelOffsetMode = PixelOffsetMode.HighQuality;
				// CR picks a source region in pixels, and that region is scaled to fill the whole
				// new bitmap; for example, a CR of (50,50,100,100) drawn into 200x200 is enlarged
				// twofold.
				Gr.DrawImage( Img, new Rectangle( 0, 0, Width, Height ), CR, GraphicsUnit.Pixel );
			}

			return NewImage;
		}
	}
}
