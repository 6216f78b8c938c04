/*
 * Provides plain double-based geometry types and thin holders for native drawing objects, used to
 * pass shapes, paths and tick-mark results around without tying them to one graphics type.
 * ToDrawingSize converts a System.Drawing.Size and collapses any non-positive size to zero. The
 * pen, brush, path and font classes wrap an untyped native object that users must cast back. The
 * info classes bundle those paths with bounds, colours and labels. TickMarkInfo creates its lists
 * up front, while ZoneInfo, GraphInfo and DebugShapeCollection leave their reference members null
 * until assigned.
 */
using System.Collections.Generic;
using System.Drawing;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public static class DrawingUtility
    {
        public static DrawingSize ToDrawingSize(this Size size)
        {
            // If either side is zero or negative, both become zero, so Size(100, -5) gives 0 by 0
            // rather than 100 by 0.
            if ((size.Width <= 0) || (size.Height <= 0))
                return new DrawingSize(0, 0);
            
            return new DrawingSize(size.Width, size.Height);
        }
    }

    public class DrawingSize
    {
        public double Height { get; set; }
        public double Width { get; set; }

        /// <summary>
        /// Arguments come as width then height, the reverse of the order the properties are
        /// assigned.
        /// </summary>
        public DrawingSize(double width, double height)
        {
            Height = height;
            Width = width;
        }
    }

    public class DrawingPoint
    {
        public double X { get; set; }
        public double Y { get; set; }

        public DrawingPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public class DrawingRect
    {
        public double Height { get; set; }
        public double Width { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        public double Top
        {
            get
            {
                return Y;
            }
        }

        /// <summary>
        /// The value is derived, not stored: X = 10 and Width = 30 give Right = 40, and changing
        /// either moves it.
        /// </summary>
        public double Right
        {
            get
            {
                return X + Width;
            }
        }

        public double Bottom
        {
            get
            {
                return Y + Height;
            }
        }

        public double Left
        {
            get
            {
                return X;
            }
        }

        public DrawingRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Moves the rectangle by the given amounts while keeping its size, so Left, Right, Top and
        /// Bottom all shift by the same amounts.
        /// </summary>
        public void Offset(double x, double y)
        {
            X += x;
            Y += y;
        }
    }

    public class DrawingLine
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }

        public DrawingLine(double x1, double y1, double x2, double y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }
    }

    public class DrawingPen
    {
        /// <summary>
        /// Held as object so any backend's pen can be stored, and readers must cast it back to the
        /// type that was put in.
        /// </summary>
        public object NativePen { get; set; }

        public DrawingPen(object nativePen)
        {
            NativePen = nativePen;
        }
    }

    public class DrawingBrush
    {
        public object NativeBrush { get; set; }

        public DrawingBrush(object nativeBrush)
        {
            NativeBrush = nativeBrush;
        }
    }

    public class DrawingPath
    {
        public object NativePath { get; set; }

        public DrawingPath(object nativePath)
        {
            NativePath = nativePath;
        }
    }

    public class DrawingPathInfo
    {
        public DrawingRect Bounds { get; set; }

        /// <summary>
        /// Raw path bytes stay null until assigned, because the constructor sets only Bounds.
        /// </summary>
        public byte[] PathData { get; set; }

        public DrawingPathInfo()
        {
            // Defaults to a 1 by 1 rectangle at the origin, so Bounds is not null right after
            // construction.
            Bounds = new DrawingRect(0, 0, 1, 1);
        }
    }

    public class DrawingFont
    {
        public object NativeFont { get; set; }

        public DrawingFont(object nativeFont)
        {
            NativeFont = nativeFont;
        }
    }

    public class ZoneInfo
    {
        public DrawingPath ZonePath { get; set; }
        public Color Color { get; set; }
        public DrawingRect Bounds { get; set; }
        
        public ZoneInfo()
        {
        }
    }

    public class DrawingLabel
    {
        public string Label { get; set; }
        public DrawingPath Path { get; set; }
        public DrawingRect Bounds { get; set; }

        public DrawingLabel(string label, DrawingPath path, DrawingRect bounds)
        {
            Label = label;
            Bounds = bounds;
            Path = path;
        }
    }

    public class DebugShapeCollection
    {
        /// <summary>
        /// Each shape starts null and is set by whatever fills the collection.
        /// </summary>
        public DrawingRect TickRect { get; set; }
        public DrawingLine TickLine { get; set; }
        public DrawingRect LabelRect { get; set; }
        public DrawingRect LabelAdjustedRect { get; set; }

        public DebugShapeCollection()
        {
        }
    }

    public class TickMarkInfo
    {
        public DrawingPath MajorPath { get; set; }
        public DrawingPath MinorPath { get; set; }
        public DrawingPath LabelPath { get; set; }
        /// <summary>
        /// Both lists are created in the constructor, so callers can add zones and debug shapes
        /// without null checks.
        /// </summary>
        public List<ZoneInfo> ZoneInfo { get; set; }
        public List<DebugShapeCollection> DebugShapes { get; set; }

        public TickMarkInfo()
        {
            ZoneInfo = new List<ZoneInfo>();
            DebugShapes = new List<DebugShapeCollection>();
        }
    }

    public class GraphInfo
    {
        public DrawingPath XAxis { get; set; }
        public DrawingPath YAxis { get; set; }
        public DrawingPath TickMarks { get; set; }

        public GraphInfo()
        {
        }
    }

}
