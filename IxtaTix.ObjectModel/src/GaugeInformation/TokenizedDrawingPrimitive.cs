/*
 * Draws a bitmap scaled to its Width and Height at the local origin, or a faint gray rectangle of
 * the same size when no image is set. The sizes are entity properties with ids 200 and 201. The
 * image is a plain property that Dispose releases, so the primitive owns it.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Properties;
using IxtaTix.ObjectModel.DrawingEngine;
using System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class TokenizedDrawingPrimitive : ScreenPrimitive, IDisposable
    {
        public static readonly EntityClass TokenizedDrawingPrimitivePrimitiveClass = new EntityClass("TokenizedDrawingPrimitive");
        public static readonly EntityProperty HeightProperty = new EntityProperty(200, "Height");
        public static readonly EntityProperty WidthProperty = new EntityProperty(201, "Width");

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

        public System.Drawing.Image ImageToDraw { get; set; }

        protected override void OnDraw(IDrawingEngine drawingEngine)
        {
            // Ensure we have a drawing image
            if(ImageToDraw != null)
            {
                // A non-positive width or height ends the draw with nothing painted.
                if(Width <= 0f || Height <= 0f)
                {
                    // Do not render a zero size image - it's a waste of processing
                    return;
                }

                // Normal drawing path
                using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(ImageToDraw, (int)Width, (int)Height))
                {
                    // A scaled copy is made on every draw at the truncated size and disposed right
                    // after. For example, 120.7 by 80.2 draws at 120 by 80.
                    DrawingRect destRect = new DrawingRect(0, 0, (int)Width, (int)Height);
                    drawingEngine.DrawImage(b, destRect);
                }
            }
            else
            {
                // No image, draw a translucent placeholder rectangle
                DrawingBrush lightGrayBrush = drawingEngine.CreateDrawingBrush(Color.FromArgb(50, Color.LightGray.R, Color.LightGray.G, Color.LightGray.B));
                // The placeholder fill has alpha 50 out of 255, and no outline pen is passed.
                drawingEngine.DrawRectangle(lightGrayBrush, null, new DrawingRect(0, 0, (int)(Width), (int)(Height)));
            }
        }

        public void Dispose()
        {
            ImageToDraw?.Dispose();
        }
    }
}
