/*
 * Draws a caller-supplied image stretched to the primitive's Width and Height, or a faint
 * translucent grey rectangle of that size when no image is set. Height and Width hide the base
 * members and are kept in the entity properties with ids 200 and 201.
 */
using System.Drawing;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class AppDrawingPrimitive : ScreenPrimitive
{
    public static readonly new EntityClass AppDrawingPrimitiveClass = new EntityClass("AppDrawingPrimitive");
    public static readonly new EntityProperty HeightProperty = new EntityProperty(200, "Height");
    public static readonly new EntityProperty WidthProperty = new EntityProperty(201, "Width");
    public Image ImageToDraw { get; set; }

    public new float Height
    {
        get { return GetValue<float>(HeightProperty); }
        set { SetValue(HeightProperty, value); }
    }

    public new float Width
    {
        get { return GetValue<float>(WidthProperty); }
        set { SetValue(WidthProperty, value); }
    }

    protected override void OnDraw(IDrawingEngine drawingEngine)
    {
        if (ImageToDraw != null)
        {
            // Nothing is drawn when either side is zero or negative, because a Bitmap cannot be
            // built with a non-positive size.
            if ((Width > 0) && (Height > 0))
            {
                // The float sizes are truncated by the casts, so 10.7 becomes 10. The resized
                // bitmap is disposed once it has been drawn.
                using (Image image = new Bitmap(ImageToDraw, (int)Width, (int)Height))
                {
                    DrawingRect r = new DrawingRect(0, 0, (int)Width, (int)Height);
                    drawingEngine.DrawImage(image, r);
                }
            }
        }
        else
        {
            // Alpha 50 out of 255 keeps the placeholder mostly transparent over what lies beneath
            // it.
            DrawingBrush normalBrush =
                drawingEngine.CreateDrawingBrush(Color.FromArgb(50, Color.LightGray.R, Color.LightGray.G,
                    Color.LightGray.B));
            drawingEngine.DrawRectangle(normalBrush, null, new DrawingRect(0, 0, (int)Width, (int)Height));
        }
    }
}
