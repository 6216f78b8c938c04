using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IxtaTix.ObjectModel.GaugeInformation.RenderingEngine
{
    using System;
    using System.IO;

    /// <summary>
    /// Based off of http://social.msdn.microsoft.com/Forums/vstudio/en-US/dac76e0a-b5a6-4cdd-8a62-c774bec10560/full-screen-offscreen-rendering?forum=wpf.
    /// </summary>
    public class DrawingSurface : UIElement
    {
        /// <summary>
        /// The container
        /// </summary>
        private IGaugeContainer container;

        /// <summary>
        /// The drawing engine
        /// </summary>
        private DrawingEngine drawingEngine;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingSurface"/> class.
        /// </summary>
        public DrawingSurface()
        {
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The engine draws into this context only during OnRender, so container and engine
            // must be set before WPF renders the element.
            drawingEngine.InitializeDrawingContext(drawingContext);
            container.Draw(drawingEngine);

            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Renders this surface.
        /// </summary>
        /// <returns>Image.</returns>
        internal Bitmap Render(IGaugeContainer page, DrawingEngine engine)
        {
            // A zero or negative size gives a 1x1 bitmap, because RenderTargetBitmap cannot be
            // created with those dimensions.
            if (page.DrawingSize.Height <= 0 || page.DrawingSize.Width <= 0)
            {
                return new Bitmap(1, 1);
            }

            drawingEngine = engine;
            container = page;

            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
            TextOptions.SetTextHintingMode(this, TextHintingMode.Fixed);  // Setting this to hinting or mixed will cause premature wrapping.
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ColorDisplay == false)
            {
                TextOptions.SetTextRenderingMode(this, System.Windows.Media.TextRenderingMode.Aliased);
                RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            }

            TransformGroup transform = new TransformGroup();
            transform.Children.Add(DrawingEngine.GetFlipTransform());
            // Moves the image down by height - 1 after the flip. For example, a height of 240
            // moves it by 239, so y = 0 lands on the bottom row.
            transform.Children.Add(new TranslateTransform(0, page.DrawingSize.Height - 1));   // Should be negated since Flipped, and there is a one pixel discrepancy when scaling (for now)

            this.SnapsToDevicePixels = true;
            this.RenderTransform = transform;
            this.RenderSize = page.DrawingSize;
            // Measure and Arrange must run before renderTarget.Render, or the element has no
            // layout and comes out blank.
            this.Measure(this.RenderSize);
            this.Arrange(new Rect(new System.Windows.Point(0, 0), this.RenderSize));

            // http://msdn.microsoft.com/en-us/library/aa970032.aspx
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)page.DrawingSize.Width, (int)page.DrawingSize.Height, 96, 96, PixelFormats.Pbgra32);

            renderTarget.Render(this);

            TiffBitmapEncoder encoder = new TiffBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(renderTarget));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The image goes through a TIFF stream so a System.Drawing Bitmap can be built
                // from the WPF pixels.
                encoder.Save(memoryStream);

                GC.Collect();

                // References are cleared so the surface holds no container or engine once
                // rendering ends.
                drawingEngine = null;
                container = null;

                // The stream is disposed when this block exits, while a GDI+ Bitmap made from a
                // stream expects that stream to stay open, so a copy is returned instead.
                using (Bitmap streamBitmap = new Bitmap(memoryStream))
                {
                    return new Bitmap(streamBitmap);
                }
            }
        }

        /// <summary>
        /// Sets the same render options as Render, but without flipping or rasterizing, so the
        /// element can be shown live in the WPF visual tree.
        /// </summary>
        internal void SetRenderOptions(IGaugeContainer page, DrawingEngine engine) 
        {
            drawingEngine = engine;
            container = page;

            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
            TextOptions.SetTextHintingMode(this, TextHintingMode.Fixed);
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ColorDisplay == false)
            {
                TextOptions.SetTextRenderingMode(this, System.Windows.Media.TextRenderingMode.Aliased);
                RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            }

            this.SnapsToDevicePixels = true;
            this.RenderSize = page.DrawingSize;
        }
    }
}
