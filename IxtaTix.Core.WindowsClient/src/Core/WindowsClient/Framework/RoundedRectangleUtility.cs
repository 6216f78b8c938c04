/*
 * Builds GraphicsPath outlines of rectangles with rounded corners and adds Graphics extension
 * methods that draw or fill such a path. RoundedRect places one quarter-circle arc per corner,
 * moving a corner-sized box clockwise from the top-left. The extension methods dispose the path
 * once it has been used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxtaTix.Core.WindowsClient.Framework
{
    public static class RoundedRectangleUtility
    {
        public static GraphicsPath RoundedRect(System.Drawing.Rectangle bounds, int radius, float scaleX = 1.0f, float scaleY = 1.0f)
        {
            int diameter = radius * 2;
            // The arc box spans the full diameter and can be stretched per axis. For example,
            // radius 5 with scaleX 1.5 gives a 15 by 10 box.
            Size size = new Size((int)(diameter * scaleX), (int)(diameter * scaleY));
            Rectangle arc = new Rectangle(bounds.Location, size);
            GraphicsPath path = new GraphicsPath();

            // A zero radius yields a plain rectangle path with square corners.
            if (radius == 0)
            {
                path.AddRectangle(bounds);
                return path;
            }

            // top left arc  
            path.AddArc(arc, 180, 90);

            // top right arc  
            arc.X = bounds.Right - (int)(diameter * scaleX);
            path.AddArc(arc, 270, 90);

            // bottom right arc  
            arc.Y = bounds.Bottom - (int)(diameter * scaleY);
            path.AddArc(arc, 0, 90);

            // bottom left arc 
            arc.X = bounds.Left;
            path.AddArc(arc, 90, 90);

            // GDI+ joins consecutive arcs in one figure with straight lines, which form the top,
            // right and bottom edges. Closing the figure adds the left edge back to the first arc.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Throws for a null graphics or pen. The temporary path is disposed after drawing.
        /// </summary>
        public static void DrawRoundedRectangle(this Graphics graphics, Pen pen, System.Drawing.Rectangle bounds, int cornerRadius)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (pen == null)
                throw new ArgumentNullException("pen");

            using (GraphicsPath path = RoundedRect(bounds, cornerRadius))
            {
                graphics.DrawPath(pen, path);
            }
        }

        public static void FillRoundedRectangle(this Graphics graphics, Brush brush, System.Drawing.Rectangle bounds, int cornerRadius)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (brush == null)
                throw new ArgumentNullException("brush");

            using (GraphicsPath path = RoundedRect(bounds, cornerRadius))
            {
                graphics.FillPath(brush, path);
            }
        }
    }
}
