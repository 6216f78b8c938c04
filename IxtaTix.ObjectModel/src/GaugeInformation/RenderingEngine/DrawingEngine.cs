namespace IxtaTix.ObjectModel.GaugeInformation.RenderingEngine
{
    using IxtaTix.ObjectModel.CultureInformation;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.Utility;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Wraps a WPF DrawingContext that is only valid between InitializeDrawingContext and
    /// ClearDrawingContext; every draw, push and pop call uses it directly and has no null check of
    /// its own.
    /// </summary>
    public class DrawingEngine : IDisposable
    {
        private DrawingContext drawingContext;

        /// <summary>
        /// Gets or sets the type of the rendering.
        /// </summary>
        /// <value>The type of the rendering.</value>
        public DrawingMode DrawingMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to dynamically generate primitives on the draw.
        /// </summary>
        /// <value><c>true</c> if [generate primitives on draw]; otherwise, <c>false</c>.</value>
        public bool GeneratePrimitivesOnDraw { get; set; } 

        /// <summary>
        /// The current transform
        /// </summary>
        private Stack<Transform> currentTransform = new Stack<Transform>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingEngine"/> class.
        /// </summary>
        public DrawingEngine()
        {
            // Primitives are generated during drawing unless the caller turns this off.
            GeneratePrimitivesOnDraw = true;
        }

        /// <summary>
        /// Gets the flip transform.
        /// </summary>
        /// <returns></returns>
        public static Transform GetFlipTransform()
        {
            // Mirrors on the Y axis around the relative point (0.5, 0.5), turning the bottom-up
            // gauge coordinates into WPF's top-down ones.
            return new ScaleTransform(1.0, -1.0, 0.5f, 0.5f);
        }

        /// <summary>
        /// Renders the image of the Gauge Apparatus.
        /// </summary>
        /// <param name="gaugeContainer">The gauge container.</param>
        /// <returns>Bitmap.</returns>
        public System.Drawing.Image GetScreenImage(IGaugeContainer gaugeContainer)
        {
            Arg.ValidateNotNull(nameof(gaugeContainer), gaugeContainer);

            // Without a loaded configuration a 1x1 placeholder bitmap is returned instead of
            // throwing.
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.GaugeAppConfiguration == null)
            {
                return new System.Drawing.Bitmap(1, 1);
            }

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // Monochrome screens are always drawn with the day palette, whatever mode the caller
            // set.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ColorDisplay == false)
            {
                this.DrawingMode = DrawingMode.Day;
            }

            DrawingSurface surface = new DrawingSurface();
            System.Drawing.Bitmap result = surface.Render(gaugeContainer, this);
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ColorDisplay == false)
            {
                // The rendered bitmap is disposed once its black-and-white copy has been made;
                // only the copy is returned.
                using (result)
                {
                    System.Drawing.Bitmap newImage = FastBitmap.ConvertBlackAndWhite(result, true);
                    return newImage;
                }
            }
            else
            {
                // Colour images are stamped with the system DPI so they show at their pixel size
                // on this machine.
                System.Drawing.Point dpi = IxtaTix.Core.ObjectModel.NativeMethodsCore.GetSystemDpi();
                result.SetResolution(dpi.X, dpi.Y);

                sw.Stop();
                System.Console.WriteLine("Generate Screen Bitmap in " + sw.ElapsedMilliseconds);
                return result;
            }
        }

        /// <summary>
        /// Gets the screen element that can be rendered on screen.
        /// </summary>
        /// <param name="gaugeContainer">The gauge container.</param>
        /// <returns>UIElement.</returns>
        public UIElement GetScreenElement(IGaugeContainer gaugeContainer)
        {
            Arg.ValidateNotNull(nameof(gaugeContainer), gaugeContainer);

            // Returns null when there is no configuration, so callers must handle a missing
            // element.
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.GaugeAppConfiguration == null)
            {
                return null;
            }

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            DrawingSurface surface = new DrawingSurface();
            // The surface is returned without being rendered; WPF calls OnRender later, when it
            // lays out the element.
            surface.SetRenderOptions(gaugeContainer, this);
            return surface;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources. We need to support this since WPF has UI components.
        /// </summary>
        public void Dispose()
        {
            OnDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called when [dispose].
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void OnDispose(bool disposing)
        {
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="drawingMode">The drawing mode.</param>
        /// <param name="activeDay">The active day.</param>
        /// <param name="activeNight">The active night.</param>
        /// <returns>System.Drawing.Color.</returns>
        public static System.Drawing.Color GetColor(DrawingMode drawingMode, System.Drawing.Color activeDay, System.Drawing.Color activeNight)
        {
            // Day wins whenever its flag is set, even if other flags are also set; in every other
            // case the night colour is used.
            if (drawingMode.HasFlag(DrawingMode.Day))
            {
                return activeDay;
            }
            else
            {
                return activeNight;
            }
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="drawingMode">The drawing mode.</param>
        /// <param name="activeDay">The active day.</param>
        /// <param name="activeNight">The active night.</param>
        /// <returns>The image for the drawing mode, or null if it is empty.</returns>
        public static ImageInstance GetImage(DrawingMode drawingMode, ImageInstance activeDay, ImageInstance activeNight)
        {
            // An Empty image becomes null, so callers need only one null check to skip drawing.
            if (drawingMode.HasFlag(DrawingMode.Day))
            {
                if (activeDay != ImageInstance.Empty)
                {
                    return activeDay;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (activeNight != ImageInstance.Empty)
                {
                    return activeNight;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the local flip transform.
        /// </summary>
        /// <param name="localHeight">Height of the local.</param>
        /// <returns>Transform.</returns>
        public static Transform GetLocalFlipTransform(double localHeight)
        {
            // Flips the Y axis, then moves the result down by localHeight - 1. For example, a
            // height of 100 shifts by 99, so row 0 lands on the bottom pixel row.
            return new TransformGroup() { Children = { GetFlipTransform(), new TranslateTransform(0, localHeight - 1) } };
        }

        /// <summary>
        /// Pushes the transform.
        /// </summary>
        /// <param name="transform">The transform.</param>
        public void PushTransform(Transform transform)
        {
            // The local stack and the context's push stack must stay in step, so every push needs
            // a matching PopTransform.
            currentTransform.Push(transform);
            drawingContext.PushTransform(transform);
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="point0">The point0.</param>
        /// <param name="point1">The point1.</param>
        public void DrawLine(Pen pen, Point point0, Point point1)
        {
            drawingContext.DrawLine(pen, point0, point1);
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="rectangle">The rectangle.</param>
        public void DrawRectangle(Brush brush, Pen pen, Rect rectangle)
        {
            drawingContext.DrawRectangle(brush, pen, rectangle);
        }

        /// <summary>
        /// Draws the geometry.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="geometry">The geometry.</param>
        public void DrawGeometry(Brush brush, Pen pen, Geometry geometry)
        {
            drawingContext.DrawGeometry(brush, pen, geometry);
        }

        /// <summary>
        /// Draws the ellipse.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="center">The center.</param>
        /// <param name="radiusX">The radius x.</param>
        /// <param name="radiusY">The radius y.</param>
        public void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY)
        {
            drawingContext.DrawEllipse(brush, pen, center, radiusX, radiusY);
        }

        /// <summary>
        /// Draws the rounded rectangle.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="rectangle">The rectangle.</param>
        /// <param name="radiusX">The radius x.</param>
        /// <param name="radiusY">The radius y.</param>
        public void DrawRoundedRectangle(Brush brush, Pen pen, Rect rectangle, double radiusX, double radiusY)
        {
            drawingContext.DrawRoundedRectangle(brush, pen, rectangle, radiusX, radiusY);
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="imageSource">The image source.</param>
        /// <param name="rectangle">The rectangle.</param>
        public void DrawImage(ImageSource imageSource, Rect rectangle)
        {
            drawingContext.DrawImage(imageSource, rectangle);
        }

        /// <summary>
        /// Pops the transform.
        /// </summary>
        public void PopTransform()
        {
            // Context pops are shared by clips and transforms, so pops must come in the reverse
            // order of the pushes.
            currentTransform.Pop();
            drawingContext.Pop();
        }

        /// <summary>
        /// Initializes the drawing context with the specified drawing context.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        internal void InitializeDrawingContext(DrawingContext drawingContext)
        {
            this.drawingContext = drawingContext;
        }

        /// <summary>
        /// Clears the initialized drawing context with the specified drawing context.
        /// </summary>
        internal void ClearDrawingContext()
        {
            this.drawingContext = null;
        }

        /// <summary>
        /// Pushes the clip.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        internal void PushClip(Rect rectangle)
        {
            // Must be matched by PopClip, which pops whatever was pushed last, whether a clip or a
            // transform.
            drawingContext.PushClip(new RectangleGeometry(rectangle));
        }

        /// <summary>
        /// Pops the clip.
        /// </summary>
        internal void PopClip()
        {
            drawingContext.Pop();
        }
    }
}
