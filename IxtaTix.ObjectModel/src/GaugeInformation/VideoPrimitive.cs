/*
 * Paints a video area. Inside a VideoWidget it shows a test pattern scaled to its size; elsewhere
 * it draws a gray rectangle with a square video image over it. Position and size are entity
 * properties with ids 200 to 203, but drawing uses only Width and Height, measured from the local
 * origin.
 */
using System;
using System.Drawing;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class VideoPrimitive : ScreenPrimitive
    {
        public static readonly EntityClass RectanglePrimitiveClass = new EntityClass("VideoPrimitive");
        public static readonly EntityProperty XProperty = new EntityProperty(200, nameof(X));
        public static readonly EntityProperty YProperty = new EntityProperty(201, nameof(Y));
        public static readonly EntityProperty HeightProperty = new EntityProperty(202, nameof(Height));
        public static readonly EntityProperty WidthProperty = new EntityProperty(203, nameof(Width));

        public float X
        {
            get => GetValue<float>(XProperty);
            set => SetValue(XProperty, value);
        }

        public float Y
        {
            get => GetValue<float>(YProperty);
            set => SetValue(YProperty, value);
        }

        public float Height
        {
            get => GetValue<float>(HeightProperty);
            set => SetValue(HeightProperty, value);
        }

        public float Width
        {
            get => GetValue<float>(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        protected override void OnDraw(IDrawingEngine drawingEngine)
        {
            // The engine argument is checked before the base draw runs.
            Arg.ValidateNotNull(nameof(drawingEngine), drawingEngine);

            base.OnDraw(drawingEngine);

            // Ensure we are not trying to paint a zero width or height, which
            // will fail.
            if (Height <= 0 || Width <= 0)
            {
                return;
            }

            // Only the immediate parent's type is tested to choose between the two drawings.
            if (Parent is VideoWidget)
            {
                // We are in a video widget, draw the image
                using (System.Drawing.Bitmap test = new System.Drawing.Bitmap(Resources.test_pattern, (int)Width, (int)Height))
                {
                    // The test pattern is rescaled to the truncated size on every draw and
                    // disposed afterwards.
                    DrawingRect drawRect = new DrawingRect(0, 0, (int)(Width), (int)(Height));
                    drawingEngine.DrawImage(test, drawRect);
                }
            }
            else
            {
                // Just draw the rectangle

                // Draw a big rectangle over the whole area
                DrawingBrush lightGrayBrush = drawingEngine.CreateDrawingBrush(Color.Gainsboro);


                drawingEngine.DrawRectangle(lightGrayBrush, null, new DrawingRect(0, 0, (int)(Width), (int)(Height)));

                // Draw an image that is at most 175x175 or the height/width whichever is smaller in the upper right corner
                int imageSize = Math.Min(175, Math.Min((int)Height, (int)Width));

                using (Bitmap image = new Bitmap(Resources.DigitalVideoBK, imageSize, imageSize))
                {
                    // With Width 400, Height 300 and size 175, integer halving gives 87, so the
                    // image starts at x = 200 - 87 = 113 and y = -150 + 87 = -63.
                    DrawingRect destRect = new DrawingRect((int)(Width / 2 - imageSize / 2), (int)(-Height / 2 + imageSize / 2), image.Width, image.Height);
                    drawingEngine.DrawImage(image, destRect);
                }
            }

        }
    }
}
