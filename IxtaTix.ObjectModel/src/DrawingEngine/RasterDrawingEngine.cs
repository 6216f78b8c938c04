/*
 * Renders screen primitives in managed code. Render sizes the ARGB buffer, resets the shared
 * transform and clip state, then runs the services' draw loop, which calls back into the Draw,
 * Push and Pop methods. Each shape becomes a list of polygon figures: DrawFigures fills the closed
 * ones with an even-odd scanline pass and strokes every segment as a filled quad, and Blend
 * composites each covered pixel into Pixels. The current matrix and clip rectangle are shared by
 * all drawing, so every Push must be matched by a Pop in reverse order, and Render must run before
 * anything is drawn because it sets Width, Height and the buffer. The builders return DrawingPaths
 * that wrap figure lists; CreateDrawingPathInfo encodes a path into bytes and CreateDrawingPath
 * reads that encoding back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Numerics;

using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.ObjectModel.DrawingEngine
{
    /// <summary>
    /// A managed IDrawingEngine that draws the screen primitives into its own ARGB pixel buffer
    /// (Pixels, GetPixel), so a screen preview can be built without WPF or GDI+. Only
    /// GenerateScreenImage (the Bitmap copy), DrawImage (reading a Bitmap) and the font builders
    /// need GDI+.
    /// Screen coordinates are bottom-up, so row 0 of the buffer is the top of the screen and
    /// y = 0 lands on the bottom row. Paths are lists of polygon figures; their PathData is this
    /// engine's own encoding (per figure: a closed flag, a point count and x, y floats).
    /// Gradient and radial fills are drawn in their start colour. Fonts, character maps and glyphs
    /// are built with GDI+; text, needle and tick-mark building are not supported here.
    /// </summary>
    public class RasterDrawingEngine : IDrawingEngine
    {
        /// <summary>
        /// One polygon in local coordinates. Closed decides whether it can be filled and whether
        /// the last-to-first segment is stroked.
        /// </summary>
        private sealed class Figure
        {
            public PointF[] Points;
            public bool Closed;
        }

        /// <summary>
        /// The NativePen made by CreateDrawingPen. Width is in local units, because the stroke
        /// quads are built before the transform is applied.
        /// </summary>
        private sealed class Pen
        {
            public Color Color;
            public double Width;
        }

        /// <summary>
        /// Each Push saves the previous matrix here and PopTransform restores it; popping an empty
        /// stack throws InvalidOperationException.
        /// </summary>
        private readonly Stack<Matrix3x2> transforms = new Stack<Matrix3x2>();
        /// <summary>
        /// Saved clip rectangles, restored by PopClip in reverse order of PushClip.
        /// </summary>
        private readonly Stack<RectangleF> clips = new Stack<RectangleF>();
        /// <summary>
        /// The local-to-device matrix made of Render's flip and every pushed transform.
        /// </summary>
        private Matrix3x2 current = Matrix3x2.Identity;
        /// <summary>
        /// The clip in device pixels: the buffer intersected with every pushed clip.
        /// </summary>
        private RectangleF clip;

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>ARGB values, row by row from the top of the screen.</summary>
        public int[] Pixels { get; private set; } = Array.Empty<int>();

        /// <summary>
        /// x and y are buffer columns and rows counted from the top, not bottom-up screen y. x must
        /// be below Width and y below Height.
        /// </summary>
        public Color GetPixel(int x, int y) => Color.FromArgb(Pixels[y * Width + x]);

        /// <summary>
        /// Draws the container into the pixel buffer at its DrawingSize through the services' draw
        /// loop (primitives are regenerated for the services' DrawingMode and frame).
        /// </summary>
        public void Render(IScreenObjectContainer gaugeContainer, DrawingServices services)
        {
            // The size is truncated and kept at least 1, so a drawing 0.6 wide gets a 1-pixel-wide
            // buffer rather than an empty one.
            Width = Math.Max(1, (int)gaugeContainer.DrawingSize.Width);
            Height = Math.Max(1, (int)gaugeContainer.DrawingSize.Height);
            // A new buffer starts as all zeros, which is transparent black.
            Pixels = new int[Width * Height];
            // Clearing both stacks means pushes left over from an earlier render cannot reach this
            // one.
            transforms.Clear();
            clips.Clear();
            // Bottom-up screen coordinates: flip y and move it down by Height - 1.
            current = Matrix3x2.CreateScale(1, -1) * Matrix3x2.CreateTranslation(0, Height - 1);
            // With Height 240, the flip above sends screen y 0 to row 239 and y 239 to row 0. The
            // clip starts as the whole buffer, and PushClip only narrows it.
            clip = new RectangleF(0, 0, Width, Height);
            // The loop calls back into this engine's methods, and they draw into the buffer set up
            // above.
            services.ExecuteDrawLoop(gaugeContainer);
        }

        public Bitmap GenerateScreenImage(IScreenObjectContainer gaugeContainer, DrawingServices services)
        {
            // Render has to run first, because Width, Height and Pixels are set there.
            Render(gaugeContainer, services);
            // The buffer and the bitmap both run top-down, so pixel (x, y) copies across
            // unchanged.
            var bitmap = new Bitmap(Width, Height);
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    bitmap.SetPixel(x, y, GetPixel(x, y));
                }
            }
            return bitmap;
        }

        #region Brushes, pens and colours

        /// <summary>
        /// The brush's native value is the Color itself; DrawFigures reads it back as a Color.
        /// </summary>
        public DrawingBrush CreateDrawingBrush(Color color) => new DrawingBrush(color);

        public DrawingPen CreateDrawingPen(Color color, double penWidth) => new DrawingPen(new Pen { Color = color, Width = penWidth });

        /// <summary>
        /// Only the begin colour is used, passed through CreatePrimitiveColor so that inactive
        /// primitives are tinted.
        /// </summary>
        public DrawingBrush CreatePrimitiveBrush(FillPrimitive primitive, float xOffset, float yOffset)
        {
            return CreateDrawingBrush(CreatePrimitiveColor(primitive, primitive.FillColorBegin));
        }

        /// <summary>
        /// Inactive primitives with a blend colour (gauges in error) keep 25% of the colour and
        /// take 75% of the blend colour, as ImagePrimitive does; others keep their colour.
        /// </summary>
        public Color CreatePrimitiveColor(ScreenPrimitive primitive, Color originalColor)
        {
            // A null primitive, an active one, or one without a blend colour leaves the colour
            // unchanged.
            if (primitive == null || primitive.DrawActive || primitive.BlendColor.IsEmpty)
            {
                return originalColor;
            }

            // Example: red 200 blended with red 40 gives 200 × 0.25 + 40 × 0.75 = 80. Alpha is
            // kept from the original colour.
            const float diff = 0.25f;
            return Color.FromArgb(originalColor.A,
                (int)(originalColor.R * diff + primitive.BlendColor.R * (1.0f - diff)),
                (int)(originalColor.G * diff + primitive.BlendColor.G * (1.0f - diff)),
                (int)(originalColor.B * diff + primitive.BlendColor.B * (1.0f - diff)));
        }

        #endregion

        #region Drawing

        public void DrawRectangle(DrawingBrush brush, DrawingPen pen, DrawingRect rect)
        {
            // The rectangle becomes one closed four-corner figure, so the fill and stroke share
            // the same outline.
            DrawFigures(brush, pen, new[] { RectangleFigure(rect) });
        }

        public void DrawRoundedRectangle(DrawingBrush brush, DrawingPen pen, DrawingRect rect, double radiusX, double radiusY)
        {
            var points = new List<PointF>();
            // Each radius is capped at half the side, so opposite arcs cannot overlap. For
            // example, a rect 10 high with radiusY 8 uses 5.
            double rx = Math.Min(radiusX, rect.Width / 2), ry = Math.Min(radiusY, rect.Height / 2);
            // Each corner arc is centred inset by the radii and sweeps 90°, starting where the
            // previous arc ended. The joined points make one closed outline, with 19 points per
            // arc from AddArc.
            AddArc(points, rect.Right - rx, rect.Bottom - ry, rx, ry, 0, 90);
            AddArc(points, rect.Left + rx, rect.Bottom - ry, rx, ry, 90, 90);
            AddArc(points, rect.Left + rx, rect.Top + ry, rx, ry, 180, 90);
            AddArc(points, rect.Right - rx, rect.Top + ry, rx, ry, 270, 90);
            DrawFigures(brush, pen, new[] { new Figure { Points = points.ToArray(), Closed = true } });
        }

        public void DrawEllipse(DrawingBrush brush, DrawingPen pen, DrawingPoint center, double radiusX, double radiusY)
        {
            var points = new List<PointF>();
            // A full sweep gives 72 steps and 73 points; the last point repeats the first.
            AddArc(points, center.X, center.Y, radiusX, radiusY, 0, 360);
            DrawFigures(brush, pen, new[] { new Figure { Points = points.ToArray(), Closed = true } });
        }

        public void DrawLine(DrawingPen pen, DrawingPoint point0, DrawingPoint point1)
        {
            // A line is an open two-point figure with no brush, so it is only stroked.
            DrawFigures(null, pen, new[] { new Figure { Points = new[] { ToPoint(point0.X, point0.Y), ToPoint(point1.X, point1.Y) } } });
        }

        public void DrawPath(DrawingBrush brush, DrawingPen pen, DrawingPath path)
        {
            // A path whose native value is not this engine's figure list yields no figures and
            // draws nothing.
            DrawFigures(brush, pen, Figures(path));
        }

        /// <summary>
        /// Scales the bitmap into rect (nearest pixel). Reading the image needs GDI+.
        /// </summary>
        public void DrawImage(Image image, DrawingRect rect)
        {
            // Nothing is drawn for a non-Bitmap image, an empty rect, or a transform that cannot
            // be inverted, such as a zero scale.
            if (!(image is Bitmap bitmap) || rect.Width <= 0 || rect.Height <= 0 || !Matrix3x2.Invert(current, out var inverse))
            {
                return;
            }

            // Only pixels inside the device bounding box of the transformed rect, limited by the
            // clip, are visited.
            var bounds = DeviceBounds(new[] { RectangleFigure(rect) });
            for (int y = bounds.Top; y < bounds.Bottom; y++)
            {
                for (int x = bounds.Left; x < bounds.Right; x++)
                {
                    // Each pixel centre is mapped back into local coordinates to find where it
                    // falls in the rect.
                    var local = Vector2.Transform(new Vector2(x + 0.5f, y + 0.5f), inverse);
                    // u and v are fractions across the rect. Under rotation, the corners of the
                    // bounding box fall outside [0, 1) and are skipped below.
                    double u = (local.X - rect.X) / rect.Width, v = (local.Y - rect.Y) / rect.Height;
                    if (u < 0 || u >= 1 || v < 0 || v >= 1)
                    {
                        continue;
                    }
                    // Image rows run top-down while local y runs bottom-up.
                    Blend(x, y, bitmap.GetPixel((int)(u * bitmap.Width), (int)((1 - v) * bitmap.Height)));
                }
            }
        }

        public DrawingPoint DrawString(CharacterMapRenderTransform charMap, GraphemeLine text, Color labelColor, DrawingPoint point)
        {
            // The services are expected to avoid text here, since this always throws.
            throw new NotSupportedException("Text drawing needs the font renderer.");
        }

        #endregion

        #region Transforms and clipping

        public void PushTranslateTransform(double x, double y) => Push(Matrix3x2.CreateTranslation((float)x, (float)y));

        public void PushScaleTransform(double scaleX, double scaleY) => Push(Matrix3x2.CreateScale((float)scaleX, (float)scaleY));

        public void PushRotateTransform(double rotation, double rotationPinX, double rotationPinY)
        {
            // The angle in degrees is converted to radians, and the rotation turns around the pin
            // point.
            Push(Matrix3x2.CreateRotation((float)(rotation * Math.PI / 180.0), new Vector2((float)rotationPinX, (float)rotationPinY)));
        }

        public void PushLocalFlipTransform(double height)
        {
            // Inside a local box of the given height, y becomes height - 1 - y, the same flip
            // Render applies to the whole screen.
            Push(Matrix3x2.CreateScale(1, -1) * Matrix3x2.CreateTranslation(0, (float)(height - 1)));
        }

        /// <summary>
        /// Restores the matrix saved by the matching Push.
        /// </summary>
        public void PopTransform() => current = transforms.Pop();

        public void PushClip(double x, double y, double width, double height)
        {
            // The previous clip is saved so that PopClip can restore it exactly.
            clips.Push(clip);
            // The box is converted to device pixels through the current transform, so a rotated
            // clip becomes its bounding box. DeviceBounds also limits it to the current clip and
            // the buffer.
            var box = DeviceBounds(new[] { RectangleFigure(new DrawingRect(x, y, width, height)) });
            // Disjoint rectangles give an empty clip, and then nothing is drawn until PopClip.
            clip = RectangleF.Intersect(clip, new RectangleF(box.X, box.Y, box.Width, box.Height));
        }

        public void PopClip() => clip = clips.Pop();

        private void Push(Matrix3x2 local)
        {
            transforms.Push(current);
            // With System.Numerics row vectors, local is applied before current, so each new push
            // works inside the coordinates set by earlier ones.
            current = local * current;
        }

        #endregion

        #region Builders

        public DrawingPath CreateArcPath(DrawingRect innerRectangle, DrawingRect outerRectangle, double startDegrees, double sweepDegrees)
        {
            var points = new List<PointF>();
            // The outer arc runs from start through the sweep around the rect's centre, with half
            // its width and height as radii.
            AddArc(points, outerRectangle.X + outerRectangle.Width / 2, outerRectangle.Y + outerRectangle.Height / 2, outerRectangle.Width / 2, outerRectangle.Height / 2, startDegrees, sweepDegrees);
            var inner = new List<PointF>();
            AddArc(inner, innerRectangle.X + innerRectangle.Width / 2, innerRectangle.Y + innerRectangle.Height / 2, innerRectangle.Width / 2, innerRectangle.Height / 2, startDegrees, sweepDegrees);
            // The inner arc is reversed so the outline goes out along one edge and back along the
            // other, closing into a band.
            inner.Reverse();
            points.AddRange(inner);
            return new DrawingPath(new List<Figure> { new Figure { Points = points.ToArray(), Closed = true } });
        }

        public DrawingPath CreateCirclePath(double centerX, double centerY, double radius)
        {
            var points = new List<PointF>();
            AddArc(points, centerX, centerY, radius, radius, 0, 360);
            return new DrawingPath(new List<Figure> { new Figure { Points = points.ToArray(), Closed = true } });
        }

        public DrawingPath CreateMergedPath(IEnumerable<DrawingPath> paths)
        {
            // Figures are simply concatenated. Because filling is even-odd, regions where merged
            // figures overlap are left unfilled.
            return new DrawingPath(paths.SelectMany(Figures).ToList());
        }

        public DrawingPath CreateDrawingPath(byte[] pathData)
        {
            var figures = new List<Figure>();
            int offset = 0;
            // Each figure is 1 closed byte, a 4-byte count, then 8 bytes per point, in the
            // machine's byte order. A figure of 3 points takes 29 bytes. Reading stops when fewer
            // than 5 bytes remain, and a count larger than the remaining bytes makes BitConverter
            // throw.
            while (offset + 5 <= pathData.Length)
            {
                bool closed = pathData[offset] != 0;
                int count = BitConverter.ToInt32(pathData, offset + 1);
                offset += 5;
                var points = new PointF[count];
                for (int i = 0; i < count; i++, offset += 8)
                {
                    points[i] = new PointF(BitConverter.ToSingle(pathData, offset), BitConverter.ToSingle(pathData, offset + 4));
                }
                figures.Add(new Figure { Points = points, Closed = closed });
            }
            return new DrawingPath(figures);
        }

        /// <summary>
        /// Bounds of all points, and PathData relative to the bounds origin (PathPrimitive draws
        /// it translated by its X and Y).
        /// </summary>
        public DrawingPathInfo CreateDrawingPathInfo(DrawingPath path)
        {
            var figures = Figures(path);
            var all = figures.SelectMany(f => f.Points).ToList();
            var info = new DrawingPathInfo();
            // An empty path gets empty data and leaves Bounds at its default.
            if (all.Count == 0)
            {
                info.PathData = Array.Empty<byte>();
                return info;
            }

            // Every point is shifted so the minimum becomes 0. For example, points (10,20) and
            // (30,50) give bounds 10,20,20,30 and data (0,0),(20,30).
            float minX = all.Min(p => p.X), minY = all.Min(p => p.Y);
            info.Bounds = new DrawingRect(minX, minY, all.Max(p => p.X) - minX, all.Max(p => p.Y) - minY);
            var bytes = new List<byte>();
            foreach (var figure in figures)
            {
                bytes.Add((byte)(figure.Closed ? 1 : 0));
                bytes.AddRange(BitConverter.GetBytes(figure.Points.Length));
                foreach (var p in figure.Points)
                {
                    bytes.AddRange(BitConverter.GetBytes(p.X - minX));
                    bytes.AddRange(BitConverter.GetBytes(p.Y - minY));
                }
            }
            info.PathData = bytes.ToArray();
            return info;
        }

        public DrawingPath CreateGraphSeriesPath(List<float> dataPoints, float minValue, float maxValue, int maxPoints, float height, float width, bool areaStyle)
        {
            var points = new List<PointF>();
            float range = maxValue - minValue;
            for (int i = 0; i < dataPoints.Count; i++)
            {
                // Points are spaced over maxPoints slots, not over the data count. With width 100
                // and maxPoints 5, x runs 0, 25, 50, 75, 100, and fewer data points stop short of
                // the full width.
                float x = maxPoints > 1 ? width * i / (maxPoints - 1) : 0;
                // Values are clamped, then scaled to height. With min 0, max 50 and height 80, the
                // value 25 maps to 40 and 70 maps to 80; a zero range puts every point at 0.
                float y = range == 0 ? 0 : height * (Math.Clamp(dataPoints[i], minValue, maxValue) - minValue) / range;
                points.Add(new PointF(x, y));
            }
            if (areaStyle && points.Count > 0)
            {
                // For area style, the figure drops to y 0 under the last point and returns to the
                // origin, and is closed so it can be filled.
                points.Add(new PointF(points[points.Count - 1].X, 0));
                points.Add(new PointF(0, 0));
            }
            return new DrawingPath(new List<Figure> { new Figure { Points = points.ToArray(), Closed = areaStyle } });
        }

        public GraphInfo CreateGraphBackground(DrawingRect rect, float xAxisYPosition, int tickCount, float tickLength)
        {
            var ticks = new List<Figure>();
            // tickCount + 1 ticks include both ends, so X 0, width 100 and tickCount 4 give 0, 25,
            // 50, 75, 100. A count of zero or less gives no ticks.
            for (int i = 0; i <= tickCount && tickCount > 0; i++)
            {
                float x = (float)(rect.X + rect.Width * i / tickCount);
                // Each tick runs from the x-axis toward lower y by tickLength.
                ticks.Add(new Figure { Points = new[] { new PointF(x, xAxisYPosition), new PointF(x, xAxisYPosition - tickLength) } });
            }
            return new GraphInfo()
            {
                XAxis = new DrawingPath(new List<Figure> { new Figure { Points = new[] { new PointF((float)rect.Left, xAxisYPosition), new PointF((float)rect.Right, xAxisYPosition) } } }),
                YAxis = new DrawingPath(new List<Figure> { new Figure { Points = new[] { new PointF((float)rect.Left, (float)rect.Top), new PointF((float)rect.Left, (float)rect.Bottom) } } }),
                TickMarks = new DrawingPath(ticks),
            };
        }

        /// <summary>
        /// Unicode bidi rule L2: from the highest level down to the lowest odd level, every run at
        /// that level or higher is reversed.
        /// </summary>
        public string ConvertLogicalToVisual(string logicalOrder, byte[] levels)
        {
            // Missing levels, or fewer levels than characters, return the text unchanged.
            if (string.IsNullOrEmpty(logicalOrder) || levels == null || levels.Length < logicalOrder.Length)
            {
                return logicalOrder;
            }

            var chars = logicalOrder.ToCharArray();
            var lv = levels.Take(chars.Length).ToArray();
            // With no odd level the minimum defaults to 255. The loop then runs only if the
            // maximum is also 255, which is odd, so text with no odd level is left as it is.
            int lowestOdd = lv.Where(l => l % 2 == 1).DefaultIfEmpty((byte)255).Min();
            // Example: "abcd" with levels 1,2,2,1. Level 2 reverses indices 1–2 to give "acbd",
            // then level 1 reverses all four to give "dbca".
            for (int level = lv.Max(); level >= lowestOdd && level > 0; level--)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    if (lv[i] < level)
                    {
                        continue;
                    }
                    int end = i;
                    while (end + 1 < chars.Length && lv[end + 1] >= level)
                    {
                        end++;
                    }
                    Array.Reverse(chars, i, end - i + 1);
                    // Levels are reversed together with the characters, so each level stays with
                    // its character for the lower passes.
                    Array.Reverse(lv, i, end - i + 1);
                    // Continue after the reversed run so it is not reversed again at this level.
                    i = end;
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// The map's metrics at fontSize pixels from the face's design units: the baseline sits an
        /// ascent below the top and a line is the face's line spacing.
        /// </summary>
        public CharacterMap CreateCharacterMap(ApplicationFont appFont, int fontSize)
        {
            var family = Family(appFont.Typeface);
            var style = GlyphStyle(family);
            float em = family.GetEmHeight(style);
            // Metrics are scaled from design units. For example, size 16, ascent 1638 and em 2048
            // give 12.8, which rounds up to 13.
            return new CharacterMap(appFont.Typeface, fontSize, (int)Math.Ceiling(fontSize * family.GetCellAscent(style) / em),
                (int)Math.Ceiling(fontSize * family.GetLineSpacing(style) / em), 0);
        }

        /// <summary>The font file in a GDI+ collection (its families live as long as it).</summary>
        public DrawingFont CreateDrawingFont(string path)
        {
            var fonts = new PrivateFontCollection();
            // A file GDI+ cannot load makes AddFontFile throw.
            fonts.AddFontFile(path);
            return new DrawingFont(fonts);
        }

        /// <summary>
        /// The glyph as a PNG of white text on transparent, one advance wide and one line high
        /// (aliased on monochrome screens), the way the device draws it.
        /// </summary>
        public CharacterMapGlyph CreateGlyph(string item, DrawingFont font, CharacterMap map)
        {
            var family = Family(font);
            // The font size is the map's CharacterHeight in pixels.
            using var gdiFont = new Font(family, map.CharacterHeight, GlyphStyle(family), GraphicsUnit.Pixel);
            using var format = new StringFormat(StringFormat.GenericTypographic);
            // The typographic format drops GDI+ padding, and trailing spaces are measured so a
            // space gets a width instead of zero.
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            float advance;
            // The 1×1 bitmap only supplies a Graphics for measuring.
            using (var pixel = new Bitmap(1, 1))
            using (var measure = Graphics.FromImage(pixel))
            {
                advance = measure.MeasureString(item, gdiFont, PointF.Empty, format).Width;
            }
            // The pixel width is the advance rounded up, at least 1, while CharacterOffset keeps
            // the fractional advance. An advance of 7.3 gives width 8 and offset 7.3.
            var glyph = new CharacterMapGlyph { CharacterValue = item, CharacterOffset = advance, GlyphWidth = Math.Max(1, (int)Math.Ceiling(advance)), GlyphHeight = Math.Max(1, map.LineHeight) };
            using var bitmap = new Bitmap((int)glyph.GlyphWidth, (int)glyph.GlyphHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                // Only a configuration that says false gives 1-bit grid-fitted text; a missing
                // configuration or a colour display is anti-aliased.
                graphics.TextRenderingHint = ConfigurationService.CurrentConfiguration?.HardwareDefinition?.ScreenCapabilities?.ColorDisplay == false ? TextRenderingHint.SingleBitPerPixelGridFit : TextRenderingHint.AntiAlias;
                graphics.DrawString(item, gdiFont, Brushes.White, 0, 0, format);
            }
            using var png = new MemoryStream();
            // The PNG bytes become the glyph's data.
            bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            glyph.CharacterData = png.ToArray();
            return glyph;
        }

        private static FontFamily Family(DrawingFont font)
        {
            // The first family of the collection is taken; CreateDrawingFont adds one file to it.
            var family = ((PrivateFontCollection)font.NativeFont).Families[0];
            // libgdiplus cannot measure or draw the families of a private collection ("Font '?'
            // cannot be found"): off Windows the installed family of that name draws the glyphs.
            return OperatingSystem.IsWindows() ? family : new FontFamily(family.Name);
        }

        /// <summary>Regular where the face has it, else its first style (as ApplicationFont.GetFontForSize).</summary>
        private static FontStyle GlyphStyle(FontFamily family)
            => new[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic }.FirstOrDefault(family.IsStyleAvailable);

        public DrawingPath CreateStringPath(CharacterMapRenderTransform map, GraphemeLine text, DrawingPoint point) => throw new NotSupportedException("Text paths need the font renderer.");

        public TickMarkInfo CreateCircleTickMarkInfo(CharacterMapRenderTransform map, double gaugeRadius, double startAngle, double endAngle, double startValue, double endValue, int majorCount, int majorLength, int minorCount, int minorLength, bool centerLabels, double distanceToLabel)
            => throw new NotSupportedException("Tick-mark labels need the font renderer.");

        public TickMarkInfo CreateRectangleTickMarks(DrawingRect borderRect, BarDrawModes drawMode, float majorCount, float majorWidth, float majorLength, float minorCount, float minorWidth, float minorLength, List<ZoneInfo> zones)
            => throw new NotSupportedException("Tick marks are not built by this engine.");

        public DrawingPath CreateNeedlePath(double gaugeRadius, double hubRadius, double baseWidth, double middleWidth, double endWidth, double section1Length, double section2Length,
            bool isClippedNeedle, double clipOffset, double clipBaseWidth, double clipMiddleWidth, double clipEndWidth, double clipSection1Length, double clipSection2Length)
            => throw new NotSupportedException("Needles are not built by this engine.");

        #endregion

        #region Rasterising

        private static PointF ToPoint(double x, double y) => new PointF((float)x, (float)y);

        /// <summary>
        /// Corners are listed in order around the rect, and the figure is closed.
        /// </summary>
        private static Figure RectangleFigure(DrawingRect r) => new Figure
        {
            Points = new[] { ToPoint(r.Left, r.Top), ToPoint(r.Right, r.Top), ToPoint(r.Right, r.Bottom), ToPoint(r.Left, r.Bottom) },
            Closed = true
        };

        private static void AddArc(List<PointF> points, double cx, double cy, double rx, double ry, double startDegrees, double sweepDegrees)
        {
            // One step per 5° with at least 4 steps, both ends included. A 90° sweep gives 18
            // steps and 19 points; a 10° sweep gives 4 steps. A negative sweep walks the other
            // way.
            int steps = Math.Max(4, (int)Math.Ceiling(Math.Abs(sweepDegrees) / 5));
            for (int i = 0; i <= steps; i++)
            {
                double a = (startDegrees + sweepDegrees * i / steps) * Math.PI / 180.0;
                points.Add(ToPoint(cx + rx * Math.Cos(a), cy + ry * Math.Sin(a)));
            }
        }

        /// <summary>
        /// Anything other than this engine's figure list reads as no figures.
        /// </summary>
        private static List<Figure> Figures(DrawingPath path) => path?.NativePath as List<Figure> ?? new List<Figure>();

        /// <summary>
        /// Maps local points through the current matrix into buffer pixels.
        /// </summary>
        private PointF[] ToDevice(PointF[] points) => points.Select(p => { var v = Vector2.Transform(new Vector2(p.X, p.Y), current); return new PointF(v.X, v.Y); }).ToArray();

        private Rectangle DeviceBounds(IEnumerable<Figure> figures)
        {
            var pts = figures.SelectMany(f => ToDevice(f.Points)).ToList();
            if (pts.Count == 0)
            {
                return Rectangle.Empty;
            }
            // The box takes the floor and ceiling so partly covered pixels are included, then is
            // cut to the clip and the buffer. Anything left empty returns Rectangle.Empty.
            int left = Math.Max((int)Math.Floor(Math.Max(pts.Min(p => p.X), clip.Left)), 0);
            int top = Math.Max((int)Math.Floor(Math.Max(pts.Min(p => p.Y), clip.Top)), 0);
            int right = Math.Min((int)Math.Ceiling(Math.Min(pts.Max(p => p.X), clip.Right)), Width);
            int bottom = Math.Min((int)Math.Ceiling(Math.Min(pts.Max(p => p.Y), clip.Bottom)), Height);
            return right > left && bottom > top ? Rectangle.FromLTRB(left, top, right, bottom) : Rectangle.Empty;
        }

        private void DrawFigures(DrawingBrush brush, DrawingPen pen, IList<Figure> figures)
        {
            // The fill needs a Color with some alpha. All closed figures with at least 3 points
            // are filled in one pass, so even-odd holes work across figures.
            if (brush?.NativeBrush is Color fill && fill.A > 0)
            {
                FillPolygons(figures.Where(f => f.Closed && f.Points.Length > 2).Select(f => ToDevice(f.Points)).ToList(), fill);
            }

            if (pen?.NativePen is Pen stroke && stroke.Color.A > 0 && stroke.Width > 0)
            {
                // Widths below 1 are drawn 1 wide, so a pen of width 0.4 gets half-width 0.5.
                double half = Math.Max(stroke.Width, 1) / 2;
                foreach (var figure in figures)
                {
                    var pts = figure.Points;
                    // A closed figure adds the segment from its last point back to its first.
                    int segments = figure.Closed ? pts.Length : pts.Length - 1;
                    for (int i = 0; i < segments; i++)
                    {
                        PointF a = pts[i], b = pts[(i + 1) % pts.Length];
                        double dx = b.X - a.X, dy = b.Y - a.Y, len = Math.Sqrt(dx * dx + dy * dy);
                        // A zero-length segment is drawn as a square dot.
                        double nx = len > 0 ? -dy / len * half : 0, ny = len > 0 ? dx / len * half : half;
                        // n is the segment normal and e the direction, both scaled by half. From
                        // a(0,0) to b(10,0) with width 2, the quad is (-1,1), (11,1), (11,-1),
                        // (-1,-1), which extends half a width past each end.
                        double ex = len > 0 ? dx / len * half : half, ey = len > 0 ? dy / len * half : 0;
                        var quad = new[]
                        {
                            ToPoint(a.X - ex + nx, a.Y - ey + ny), ToPoint(b.X + ex + nx, b.Y + ey + ny),
                            ToPoint(b.X + ex - nx, b.Y + ey - ny), ToPoint(a.X - ex - nx, a.Y - ey - ny)
                        };
                        // Each quad is converted to device pixels and filled on its own.
                        FillPolygons(new List<PointF[]> { ToDevice(quad) }, stroke.Color);
                    }
                }
            }
        }

        /// <summary>
        /// Even-odd scanline fill sampled at pixel centres, inside the current clip.
        /// </summary>
        private void FillPolygons(List<PointF[]> polygons, Color color)
        {
            if (polygons.Count == 0)
            {
                return;
            }

            var all = polygons.SelectMany(p => p).ToList();
            // Only rows between the polygons' extremes, within the clip and the buffer, are
            // scanned.
            int top = Math.Max((int)Math.Floor(Math.Max(all.Min(p => p.Y), clip.Top)), 0);
            int bottom = Math.Min((int)Math.Ceiling(Math.Min(all.Max(p => p.Y), clip.Bottom)), Height);
            var crossings = new List<double>();
            for (int y = top; y < bottom; y++)
            {
                // Pixels are sampled at their centres.
                double sy = y + 0.5;
                crossings.Clear();
                foreach (var poly in polygons)
                {
                    for (int i = 0; i < poly.Length; i++)
                    {
                        PointF a = poly[i], b = poly[(i + 1) % poly.Length];
                        // An edge counts only when it straddles the sample line with one end
                        // inclusive, so horizontal edges never count and a shared vertex is
                        // counted once.
                        if ((a.Y <= sy && b.Y > sy) || (b.Y <= sy && a.Y > sy))
                        {
                            // The crossing's x is found by linear interpolation along the edge.
                            crossings.Add(a.X + (sy - a.Y) * (b.X - a.X) / (b.Y - a.Y));
                        }
                    }
                }
                crossings.Sort();
                // Sorted crossings are taken in pairs: inside runs from the 1st to the 2nd, the
                // 3rd to the 4th, and so on, which is the even-odd rule.
                for (int i = 0; i + 1 < crossings.Count; i += 2)
                {
                    // A pixel is filled when its centre x + 0.5 lies within the span. Crossings
                    // 2.3 and 5.7 give x0 = 2 and x1 = 6, which fills pixels 2 to 5.
                    int x0 = Math.Max((int)Math.Ceiling(crossings[i] - 0.5), Math.Max((int)Math.Ceiling(clip.Left), 0));
                    int x1 = Math.Min((int)Math.Ceiling(crossings[i + 1] - 0.5), Math.Min((int)Math.Floor(clip.Right), Width));
                    for (int x = x0; x < x1; x++)
                    {
                        Blend(x, y, color);
                    }
                }
            }
        }

        private void Blend(int x, int y, Color source)
        {
            // Fully transparent sources leave the pixel unchanged; fully opaque ones overwrite it
            // directly.
            if (source.A == 0)
            {
                return;
            }
            int index = y * Width + x;
            if (source.A == 255)
            {
                Pixels[index] = source.ToArgb();
                return;
            }
            var target = Color.FromArgb(Pixels[index]);
            // Source-over compositing. For example, red at alpha 128 over opaque blue gives alpha
            // 1, R ≈ 128 and B ≈ 127.
            double sa = source.A / 255.0, ta = target.A / 255.0 * (1 - sa), a = sa + ta;
            Pixels[index] = Color.FromArgb((int)Math.Round(a * 255),
                (int)Math.Round((source.R * sa + target.R * ta) / a),
                (int)Math.Round((source.G * sa + target.G * ta) / a),
                (int)Math.Round((source.B * sa + target.B * ta) / a)).ToArgb();
        }

        #endregion
    }
}
