using System.Drawing;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// Colour values for the colour picker.
    /// </summary>
    public static class ColorHandler
    {
        /// <summary>A colour as red, green and blue parts, 0 to 255 each.</summary>
        public struct RGB
        {
            public int Red;
            public int Green;
            public int Blue;

            public RGB(int red, int green, int blue)
            {
                Red = red;
                Green = green;
                Blue = blue;
            }

            public Color ToColor()
            {
                return Color.FromArgb(Red, Green, Blue);
            }
        }
    }
}
