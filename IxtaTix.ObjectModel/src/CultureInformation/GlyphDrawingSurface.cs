using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using IxtaTix.ObjectModel.GaugeInformation.RenderingEngine;

namespace IxtaTix.ObjectModel.CultureInformation
{
    using System.IO;

    /// <summary>
    /// Based off of http://social.msdn.microsoft.com/Forums/vstudio/en-US/dac76e0a-b5a6-4cdd-8a62-c774bec10560/full-screen-offscreen-rendering?forum=wpf.
    /// </summary>
    public class GlyphDrawingSurface : UIElement
    {
        /// <summary>
        /// Set by Render just before drawing; OnRender fills it in white.
        /// </summary>
        Geometry geometry;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlyphDrawingSurface"/> class.
        /// </summary>
        public GlyphDrawingSurface()
        {
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (drawingContext == null)
            {
                return;
            }

            // Glyph pixels are white on a transparent background, so the coverage is carried in
            // the PNG's alpha and colour values.
            drawingContext.DrawGeometry(Brushes.White, null, geometry);
            
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Renders this surface.
        /// </summary>
        /// <returns>Bytes of PNG file</returns>
        internal byte[] Render(CharacterMapGlyph glyph, Geometry geometry)
        {
            this.geometry = geometry;

            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
            TextOptions.SetTextHintingMode(this, TextHintingMode.Fixed);  // Setting this to hinting or mixed will cause premature wrapping.
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ColorDisplay == false)
            {
                TextOptions.SetTextRenderingMode(this, System.Windows.Media.TextRenderingMode.Aliased);
                RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            }

            // The surface size equals the glyph cell size, and its integer part gives the PNG's
            // pixel dimensions.
            this.RenderSize = new Size(glyph.GlyphWidth, glyph.GlyphHeight);
            this.Measure(this.RenderSize);
            this.Arrange(new Rect(new System.Windows.Point(0, 0), this.RenderSize));

            // http://msdn.microsoft.com/en-us/library/aa970032.aspx
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)glyph.GlyphWidth, (int)glyph.GlyphHeight, 96, 96, PixelFormats.Pbgra32);

            renderTarget.Render(this);

            PngBitmapEncoder encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(renderTarget));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);

                // ToArray copies the bytes out, so the result stays valid after the stream is
                // disposed.
                return memoryStream.ToArray();
            }
        }
    }
}
