using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using IxtaTix.Core.ProtoConduit;
using StandIn = IxtaTix.StandInDisplay;

namespace IxtaTix.API.Tests
{
    [Collection("display")]
    public class ScreenShotTests
    {
        [Fact]
        public void TheDisplaysScreenCaptureComesBackAsA32BitBitmap()
        {
            var state = new StandIn.DisplayState();
            using (var capture = new Bitmap(3, 2, PixelFormat.Format24bppRgb))
            using (var png = new MemoryStream())
            {
                // A single red pixel at (2,1) shows whether rows and columns keep their places
                // through the conversion.
                capture.SetPixel(2, 1, Color.Red);
                capture.Save(png, ImageFormat.Png);
                state.Files[(FileLocation.eScriptFolder, "ScreenCapture.png")] = png.ToArray();
            }
            using var display = new StandIn.StandInDisplay(state, -1, 1999, -1).Start();
            var api = JobTests.Start();
            try
            {
                var bmp = api.GetScreenShot();
                // Bytes 0-1 of a BMP file are the "BM" signature, and bytes 28-29 hold its bits
                // per pixel.
                Assert.Equal(("BM", 32), (System.Text.Encoding.ASCII.GetString(bmp, 0, 2), System.BitConverter.ToInt16(bmp, 28)));
                using var shot = new Bitmap(new MemoryStream(bmp));
                Assert.Equal((3, 2), (shot.Width, shot.Height));
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(2, 1).ToArgb());
            }
            finally { api.ShutDownService(); }
        }
    }
}
