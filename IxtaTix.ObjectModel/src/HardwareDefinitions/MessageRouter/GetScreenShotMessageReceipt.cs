using System.IO;
using System.Linq;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Receipt for Get Screenshot message
    /// </summary>
    public class GetScreenShotMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass GetScreenShotMessageReceiptClass = new EntityClass("GetScreenShotMessageReceipt");
        public static readonly EntityProperty ImageProperty = new EntityProperty(201, "Image");

        public byte[] Image
        {
            get => GetValue<byte[]>(ImageProperty);
            set => SetValue(ImageProperty, value);

        }

        /// <summary>
        /// Converts the image on each read, so repeated reads repeat the decode.
        /// </summary>
        public byte[] GetBitmap
        {
            get => CreateBitmap();
        }

        /// <summary>
        /// For platforms using the large device format, the image is decoded with FastBitmap and
        /// re-encoded as a 32bpp ARGB BMP. Otherwise, or when decoding yields no bitmap, the raw
        /// image bytes are returned unchanged.
        /// </summary>
        byte[] CreateBitmap()
        {
            if (ConfigurationService.CurrentConfiguration != null && ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                using (MemoryStream memoryStream = new MemoryStream(Image))
                {
                    var imageBitmap = new FastBitmap(memoryStream);
                    var old = imageBitmap.Bitmap;
                    if (old != null)
                    {
                        // Drawing onto a fresh 32bpp ARGB bitmap gives a fixed pixel format
                        // whatever format the decoder produced.
                        using (var DestinationBitmap = new System.Drawing.Bitmap(old.Width, old.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                        {
                            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(DestinationBitmap))
                            { 
                                g.DrawImage(old, System.Drawing.Point.Empty);
                            }
                            using (MemoryStream nms = new MemoryStream())
                            {
                                DestinationBitmap.Save(nms, System.Drawing.Imaging.ImageFormat.Bmp);
                                return nms.ToArray();
                            }
                        }
                    }
                }
            }
            return Image;
        }


        /// <summary>
        /// Initializes a new instance of the GetScreenShotMessageReceipt object
        /// </summary>
        public GetScreenShotMessageReceipt()
        {
        }
    }
}
