/*
 * Saves an image as JPEG into a memory stream, using the system JPEG encoder with a quality
 * setting when one is found.
 */
using System; 
using System.Drawing; 
using System.Drawing.Imaging; 
using System.IO;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  class JPEGHelperFunctions
  {
    public static void SaveJPEG(System.Drawing.Image Image, MemoryStream Stream, int CompressionLevel)
    {
      ImageCodecInfo myImageCodecInfo = null;
      // When more than one encoder has the JPEG FormatID, the last one wins.
      foreach (var encoder in ImageCodecInfo.GetImageEncoders()) {
        if (encoder.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
          myImageCodecInfo = encoder;
      }
      // With no JPEG encoder, the image is saved with default settings and CompressionLevel is
      // ignored.
      if(myImageCodecInfo == null) {
        Image.Save(Stream, System.Drawing.Imaging.ImageFormat.Jpeg);
        return;
      }

      System.Drawing.Imaging.Encoder myEncoder1 = System.Drawing.Imaging.Encoder.Quality;
      
      EncoderParameters myEncoderParameters1 = new EncoderParameters(1);
      
      // CompressionLevel is passed as the Quality parameter, which GDI+ treats as higher quality
      // for higher values.
      EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder1, CompressionLevel);
      myEncoderParameters1.Param[0] = myEncoderParameter;
      Image.Save(Stream, myImageCodecInfo, myEncoderParameters1);
    }
  }
}
