/*
 * Places a resizable, touch-enabled widget that draws one fixed PDF image stretched to its current
 * width and height, with a default size of 100 by 200.
 */
using IxtaTix.ObjectModel.GaugeInformation;
using System.Drawing;
using IxtaTix.ObjectModel.Applications;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    class PdfWidget : PositionedObject ,IHasApplication
    {
        public static readonly Framework.EntityClass PdfWidgetClass = new Framework.EntityClass("PdfWidget");

        /// <summary>
        /// Built fresh from the current position and size on each read.
        /// </summary>
        override public Rectangle Bounds
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        /// <summary>
        /// Only the size changes, and X and Y keep their values.
        /// </summary>
        override public void SetBounds(int width, int height)
        {
            Width = width;
            Height = height;
        }

        override public GripType GripType
        {
            get { return GripType.All; }
        }

        override public Image Icon
        {
            get { return Properties.Resources.PdfIcon; }
        }

        public PdfWidget() : base()
        {
            this.SupportsTouch = true;
        }

        public override void BuildDefaultGauge()
        {
            // The base defaults run first, so the name and size written below are the last values
            // set.
            base.BuildDefaultGauge();

            this.DisplayName = "PDF Widget";

            this.Width = 100;
            this.Height = 200;
        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // The base call runs before this primitive is appended, so the image comes after any
            // primitives the base adds.
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            TokenizedDrawingPrimitive drawingPrimitive = new TokenizedDrawingPrimitive()
            {
                DrawingMode = modes,
                Height = this.Height,
                Width = this.Width,
                ImageToDraw = Properties.Resources.PdfImage
            };

            this.Primitives.Add(drawingPrimitive);
        }
    }
}
