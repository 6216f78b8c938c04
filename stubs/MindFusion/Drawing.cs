// Stand-in for MindFusion's drawing and common types (see MindFusion.csproj): pens, brushes and unit conversion.
using System.Drawing;

namespace MindFusion.Drawing
{
    /// <summary>A fill used by diagram items and the diagram background.</summary>
    public abstract class Brush
    {
        internal abstract System.Drawing.Brush CreateGdiBrush();
    }

    /// <summary>A fill of one colour.</summary>
    public class SolidBrush : Brush
    {
        public SolidBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        internal override System.Drawing.Brush CreateGdiBrush()
        {
            return new System.Drawing.SolidBrush(Color);
        }
    }

    /// <summary>An outline: colour and width in document units (0 draws one pixel wide).</summary>
    public class Pen
    {
        public Pen(Color color, float width)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; set; }
        public float Width { get; set; }
        public Brush Brush { get; set; }

        internal System.Drawing.Pen CreateGdiPen()
        {
            return new System.Drawing.Pen(Color, Width);
        }
    }
}

namespace MindFusion.Common
{
    /// <summary>Converts lengths between graphics units (document units and screen pixels).</summary>
    public static class UnitConverter
    {
        public static float UnitsPerInch(GraphicsUnit unit, float dpi)
        {
            switch (unit)
            {
                case GraphicsUnit.Point: return 72f;
                case GraphicsUnit.Inch: return 1f;
                case GraphicsUnit.Document: return 300f;
                case GraphicsUnit.Millimeter: return 25.4f;
                case GraphicsUnit.Display: return 100f;
                default: return dpi;
            }
        }

        public static float Convert(float value, GraphicsUnit from, GraphicsUnit to, float dpi)
        {
            return value / UnitsPerInch(from, dpi) * UnitsPerInch(to, dpi);
        }
    }
}
