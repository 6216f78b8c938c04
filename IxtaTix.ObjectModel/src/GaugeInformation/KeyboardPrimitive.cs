/*
 * Draws a keyboard picture stretched to the primitive's Width and Height. It looks up the
 * application named "Keyboard" in the current programming configuration and then the keyboard
 * whose GUID string equals the Keyboard property. It draws that keyboard's image when one is
 * present. When the application, its keyboard data, a matching keyboard or its image is missing,
 * it draws the built-in keypad resource instead.
 */
using System.Drawing;
using IxtaTix.ObjectModel.DrawingEngine;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class KeyboardPrimitive : ScreenPrimitive
{
    public static readonly new EntityClass KeyboardPrimitiveClass = new EntityClass("KeyboardPrimitive");
    public static readonly new EntityProperty HeightProperty = new EntityProperty(200, "Height");
    public static readonly new EntityProperty WidthProperty = new EntityProperty(201, "Width");
    public static readonly new EntityPointerProperty KeyboardProperty = new EntityPointerProperty(202, "Keyboard");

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

    public string Keyboard
    {
        get { return GetValue<string>(KeyboardProperty); }
        set { SetValue(KeyboardProperty, value); }
    }

    protected override void OnDraw(IDrawingEngine drawingEngine)
    {
        // FirstOrDefault yields null when no application has that name, and the null-conditional
        // pattern test below then falls through to the built-in keypad.
        ApplicationInformation application =
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x =>
                x.ApplicationName == "Keyboard");

        if (application?.ApplicationDataEntity is KeyboardData kd)
        {
            foreach (Keyboard keyboard in kd.Keyboards)
            {
                if (keyboard.GuidAsString == Keyboard)
                {
                    // A matching keyboard with an empty image does not stop the loop, so a later
                    // entry with the same GUID can still supply an image.
                    if (keyboard.ImageInstance != ImageInstance.Empty)
                    {
                        // The source returned by CloneImage and its resized bitmap are both
                        // disposed. The return keeps the fallback keypad from being drawn on top.
                        using (var source = keyboard.ImageInstance.CloneImage())
                        using (Image image = new Bitmap(source, (int)Width,
                                   (int)Height))
                        {
                            DrawingRect r = new DrawingRect(0, 0, (int)Width, (int)Height);
                            drawingEngine.DrawImage(image, r);
                        }

                        return;
                    }
                }
            }
        }

        // Float sizes are truncated by the casts; a Width of 120.9 gives a 120-pixel keypad.
        using (Image image = new Bitmap(Properties.Resources.keypad_CSAll, (int)Width, (int)Height))
        {
            DrawingRect r = new DrawingRect(0, 0, (int)Width, (int)Height);
            drawingEngine.DrawImage(image, r);
        }
    }
}
