/*
 * Draws an image at an X/Y offset with a per-axis scale and optional horizontal alignment. When
 * the primitive is not active, it first recolours the image pixel by pixel. The image is either
 * DesignerImage or an image looked up by the ImageValue key in the current configuration's culture
 * image cache. Position, scale, size, selector, stretch and alignment values are held in entity
 * properties. OnDraw skips the primitive unless its runtime selector matches SelectorID or
 * SelectorID is 255. It then pushes a translate and a scale transform, draws, and pops both. In
 * the property editor, the raw key, size and selector are hidden and an ImageInstance entry is
 * shown in their place.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class ImagePrimitive : ScreenPrimitive, IDisposable
{
    public static readonly new EntityClass ImagePrimitiveClass = new EntityClass("ImagePrimitive");

    /// <summary>
    /// Editor metadata keeps positions whole numbers within -9999 to 9999.
    /// </summary>
    public static readonly new EntityProperty XProperty =
        new EntityProperty(200, "X")
        {
            DisplayOrdinal = 300,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = (decimal)9999,
            MinValue = (decimal)-9999,
            HelpText = "X Position. Origin is bottom left."
        };

    public static readonly new EntityProperty YProperty =
        new EntityProperty(201, "Y")
        {
            DisplayOrdinal = 301,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = (decimal)9999,
            MinValue = (decimal)-9999,
            HelpText = "Y Position. Origin is bottom left."
        };

    public static readonly new EntityImageIdProperty ImageValueProperty = new EntityImageIdProperty(204, "ImageValue");

    /// <summary>
    /// The scale properties are serialized only in the config-tool and small-device formats. They
    /// are drawn as a transform factor, so 1 means the image's own pixel size.
    /// </summary>
    public static readonly new EntityProperty XScaleProperty =
        new EntityProperty(206, "XScale", SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat)
        {
            DisplayOrdinal = 302,
            Group = "(Scale)",
            DecimalPlaces = 0,
            MaxValue = (decimal)999,
            MinValue = (decimal)-999,
            HelpText = "Stretch the Image in the X Direction."
        };

    public static readonly new EntityProperty YScaleProperty =
        new EntityProperty(207, "YScale", SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat)
        {
            DisplayOrdinal = 302,
            Group = "(Scale)",
            DecimalPlaces = 0,
            MaxValue = (decimal)999,
            MinValue = (decimal)-999,
            HelpText = "Stretch the Image in the Y Direction."
        };

    public static readonly new EntityProperty WidthProperty =
        new EntityProperty(208, "Width", SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat)
        {
            DisplayOrdinal = 302,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = (decimal)9999,
            MinValue = (decimal)0,
            HelpText = "Height of Rectangle."
        };

    public static readonly new EntityProperty HeightProperty =
        new EntityProperty(209, "Height", SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat)
        {
            DisplayOrdinal = 303,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = (decimal)9999,
            MinValue = (decimal)0,
            HelpText = "Width of Rectangle."
        };

    /// <summary>
    /// SelectorID is written only in the config-tool format. The constructor sets its default of
    /// 255.
    /// </summary>
    public static readonly new EntityProperty SelectorIDProperty =
        new EntityProperty(210, "SelectorID", SerializerFormats.ConfigToolFormat);

    public static readonly new EntityProperty StretchProperty =
        new EntityProperty(211, "Stretch", SerializerFormats.ConfigToolFormat);

    public static readonly new EntityProperty HorizontalAlignmentProperty =
        new EntityProperty(212, "HorizontalAlignment", SerializerFormats.ConfigToolFormat);

    /// <summary>
    /// When set, OnDraw draws this bitmap instead of the cached image and never disposes it.
    /// QrCodeAnimator replaces it and disposes the old one itself.
    /// </summary>
    public Bitmap DesignerImage { get; set; }

    public Alignment HorizontalAlignment
    {
        get { return GetValue<Alignment>(HorizontalAlignmentProperty); }
        set { SetValue(HorizontalAlignmentProperty, value); }
    }

    public bool Stretch
    {
        get { return GetValue<bool>(StretchProperty); }
        set { SetValue(StretchProperty, value); }
    }

    /// <summary>
    /// This is a plain property rather than a stored entity value. OnDraw compares it with
    /// SelectorID to decide whether to draw.
    /// </summary>
    public int RuntimeSelectorID { get; set; }

    public int SelectorID
    {
        get { return GetValue<int>(SelectorIDProperty); }
        set { SetValue(SelectorIDProperty, value); }
    }


    public float X
    {
        get { return GetValue<float>(XProperty); }
        set { SetValue(XProperty, value); }
    }

    public float XScale
    {
        get { return GetValue<float>(XScaleProperty); }
        set { SetValue(XScaleProperty, value); }
    }

    public float YScale
    {
        get { return GetValue<float>(YScaleProperty); }
        set { SetValue(YScaleProperty, value); }
    }

    public float Y
    {
        get { return GetValue<float>(YProperty); }
        set { SetValue(YProperty, value); }
    }

    public string ImageValue
    {
        get { return GetValue<string>(ImageValueProperty); }
        set { SetValue(ImageValueProperty, value); }
    }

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

    /// <summary>
    /// The getter looks the image up in the cache by ImageValue on every read. The setter ignores
    /// null, so assigning null leaves the current image and size unchanged.
    /// </summary>
    public ImageInstance ImageValueInstance
    {
        get
        {
            return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[ImageValue];
        }
        set
        {
            if (value != null)
            {
                ImageValue = value.GuidAsString;
                // The image's pixel size is copied into Width and Height, which OnDraw uses for
                // right and centre alignment.
                Width = value.Width;
                Height = value.Height;
            }
        }
    }

    /// <summary>
    /// Adds an editor entry for ImageValueInstance. OnAddEditableProperty hides the ImageValue key,
    /// so the user picks an image object instead of typing the key.
    /// </summary>
    public override List<PropertyEditInfo> GetEditableProperties()
    {
        List<PropertyEditInfo> result = base.GetEditableProperties();

        result.Add(new PropertyEditInfo { HelpText = "The image to display when the Day/Night variable is set to Day", PropertyName = "ImageValueInstance", PropertyType = typeof(ImageInstance), PropertyLabel = "Image", PropertyGroup = "Image" });

        return result;
    }

    /// <summary>
    /// Returns false for null info and for the selector, image key, width and height properties,
    /// which keeps them out of the editor. Every other property is decided by the base class.
    /// </summary>
    protected override bool OnAddEditableProperty(PropertyEditInfo info)
    {
        if (info == null) return false;

        if ((info.PropertyName == SelectorIDProperty.PropertyName)
            || (info.PropertyName == ImageValueProperty.PropertyName)
            || (info.PropertyName == WidthProperty.PropertyName)
            || (info.PropertyName == HeightProperty.PropertyName))
        {
            return false; //Don't show SelectorID in the Edit Properties
        }

        return base.OnAddEditableProperty(info);
    }

    protected override void OnDraw(IDrawingEngine drawingEngine)
    {
        Arg.ValidateNotNull("drawingEngine", drawingEngine);
        // 255 acts as a wildcard. With SelectorID 3 the image draws only while RuntimeSelectorID
        // is 3, whereas with 255 it always draws.
        if ((RuntimeSelectorID != SelectorID)
            && (SelectorID != 255))
        {
            return;
        }

        // The image returned by CloneImage is disposed at the end of OnDraw, while DesignerImage
        // is left alone.
        Image image = (DesignerImage != null) ? DesignerImage : ImageValueInstance.CloneImage();

        base.OnDraw(drawingEngine);
        
        // The destination rectangle is the image's own pixel size, and the scale transform
        // enlarges it. For example, a 40×20 image with XScale 2 covers 80 pixels horizontally.
        DrawingRect destRect = new DrawingRect(0, 0, image.Size.Width, image.Size.Height);

        DrawingPoint tempPoint = new DrawingPoint(X, Y);

        // Alignment applies only when Stretch is false, and it replaces the X property entirely.
        // With Width 100 and an image 40 wide, Right gives 60 and Center gives 30. Y always comes
        // from the Y property.
        if (HorizontalAlignment != Alignment.Left && !Stretch)
        {
            if (HorizontalAlignment == Alignment.Right) tempPoint.X = Width - image.Width;
            else if (HorizontalAlignment == Alignment.Center) tempPoint.X = (Width - image.Width) / 2.0f;
        }

        // The translation is pushed before the scale, so X and Y are not multiplied by the scale
        // factors.
        drawingEngine.PushTranslateTransform(tempPoint.X, tempPoint.Y);
        drawingEngine.PushScaleTransform(XScale, YScale);
        
        if (DrawActive)
        {
            drawingEngine.DrawImage(image, destRect);
        }
        else
        {
            // In the inactive case, a bitmap of the same size is recoloured in place, drawn, and
            // then disposed.
            using (Bitmap bmp = new Bitmap(image, image.Width, image.Height))
            {
                RecolorImage(drawingEngine, bmp);
                drawingEngine.DrawImage(bmp, destRect);
            }
        }

        // There are two pops for the two pushes above. They must stay balanced, or the transforms
        // leak into later primitives.
        drawingEngine.PopTransform();
        drawingEngine.PopTransform();

        if (image != DesignerImage) image.Dispose();
    }

    /// <summary>
    /// The defaults are unit scale, wildcard selector 255, no stretch and left alignment, so a new
    /// image draws at its natural size at X, Y.
    /// </summary>
    public ImagePrimitive()
    {
        XScale = 1.0f;
        YScale = 1.0f;
        SelectorID = 255;
        Stretch = false;
        HorizontalAlignment = Alignment.Left;
    }

    /// <summary>
    /// Rewrites every pixel of bmp in place with the colour the engine maps it to for this
    /// primitive. The bitmap must be locked before the column-by-column loop and unlocked
    /// afterwards. It does nothing for a null bitmap or an active primitive.
    /// </summary>
    public void RecolorImage(IDrawingEngine engine, Bitmap bmp)
    {
        if ((bmp == null) || DrawActive)
        {
            return;
        }

        FastBitmap fastBitmap = new FastBitmap(bmp);
        fastBitmap.LockImage();
        int height = bmp.Height;
        int width = bmp.Width;
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                Color replaceColor = engine.CreatePrimitiveColor(this, fastBitmap.GetPixel(x, y));
                fastBitmap.SetPixel(x, y, replaceColor);
            }
        }

        fastBitmap.UnlockImage();
    }

    /// <summary>
    /// Keeps the alpha and blends 25% of the original with 75% of BlendColor. For example, a red
    /// value of 200 with a blend red of 0 gives 50.
    /// </summary>
    private Color GetColor(Color originalColor)
    {
        if (DrawActive)
        {
            return originalColor;
        }

        float diff = 0.25f;

        return Color.FromArgb(originalColor.A,
            (int)(originalColor.R * diff + BlendColor.R * (1.0f - diff)),
            (int)(originalColor.G * diff + BlendColor.G * (1.0f - diff)),
            (int)(originalColor.B * diff + BlendColor.B * (1.0f - diff)));
    }

    public void Dispose()
    {
    }
}
