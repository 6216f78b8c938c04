/*
 * Checks RoundedRectangleUtility.RoundedRect. With radius 8 the path's bounds, rounded, equal the
 * 100 by 50 rectangle at (10, 20), and with radius 0 the path is just four points.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using IxtaTix.Core.WindowsClient.Framework;

namespace IxtaTix.Core.WindowsClient.Tests
{
    public class RoundedRectangleUtilityTests
    {
        [WindowsFact]
        public void RoundedPathFillsTheBounds_ZeroRadiusIsAPlainRectangle()
        {
            Rectangle bounds = new Rectangle(10, 20, 100, 50);
            using (GraphicsPath rounded = RoundedRectangleUtility.RoundedRect(bounds, 8))
            {
                Assert.Equal(Rectangle.Round(rounded.GetBounds()), bounds);
            }
            using (GraphicsPath plain = RoundedRectangleUtility.RoundedRect(bounds, 0))
            {
                Assert.Equal(4, plain.PointCount);
            }
        }
    }
}
