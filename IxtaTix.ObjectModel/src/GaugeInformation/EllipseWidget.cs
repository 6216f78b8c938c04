/*
 * Defines an editable ellipse or circle gauge element whose outline and fill settings live in a
 * keyed property store reached through GetValue and SetValue. BuildDefaultGauge seeds a 100 by 100
 * solid-filled shape. OnAddEditableProperty decides which settings the editor shows and fills two
 * drop-downs. OnGenerateDrawingPrimitives turns the current settings into one EllipsePrimitive per
 * drawing pass, and OnValidate checks the radial fill geometry. The platform serializer format,
 * read from ConfigurationService on each check, is the shared state that changes behaviour: when
 * it carries both ConfigToolFormat and LargeDeviceFormat, gradient settings are hidden, the fill
 * start color is made opaque and a circle is always drawn.
 */
namespace IxtaTix.ObjectModel.GaugeInformation;

using IxtaTix.ObjectModel.Framework;
using System;

public class EllipseWidget : PositionedObject
{
    /// <summary>
    /// Class descriptor for this widget type, built from nameof so it follows the type name.
    /// </summary>
    public static readonly EntityClass EllipseWidgetClass = new(nameof(EllipseWidget));
    /// <summary>
    /// Each descriptor below pairs a numeric id and a name with editor metadata such as label,
    /// group, help text and, for some, a declared minimum and maximum. Each is flagged for both
    /// ConfigToolFormat and LargeDeviceFormat serialization. PenWidth declares a range of 0 to 10.
    /// </summary>
    public static readonly EntityProperty PenWidthProperty = new(401, "PenWidth") { HelpText = "The outline width", Label = "Width", Group = "Outline", MaxValue = 10, MinValue = 0, SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty PenColorProperty = new(402, "PenColor") { HelpText = "The outline color", Label = "Color", Group = "Outline", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty FillColorBeginProperty = new(403, "FillColorBegin") { DisplayOrdinal = 411, Label = "Start Color", Group = "Fill", HelpText = "The color used for solid fills and the start color for gradient and radial fills", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty FillColorEndProperty = new(404, "FillColorEnd") { DisplayOrdinal = 412, Label = "End Color", Group = "Fill", HelpText = "The end color used for gradient and radial fills", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    /// <summary>
    /// Declares a range of 0 to 90, and the FillAngle accessor holds it as an int.
    /// </summary>
    public static readonly EntityProperty FillAngleProperty = new(405, "FillAngle") { DisplayOrdinal = 413, Label = "Gradient Angle", Group = "Fill", HelpText = "The angle used for gradient fills.", MaxValue = 90, MinValue = 0, SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty FillBrushStyleProperty = new(406, "FillBrushStyle") { DisplayOrdinal = 410, Label = "Style", Group = "Fill", HelpText = "The fill style used when drawing this shape.", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    /// <summary>
    /// The offsets and radial center declare -800 to 800. OnValidate measures the distance between
    /// the center point and the offset point.
    /// </summary>
    public static readonly EntityProperty FillXOffsetProperty = new(407, "FillXOffset") { IsAdvanced = true, DisplayOrdinal = 414, Label = "Radial X Offset", Group = "Fill", HelpText = "The X Offset from the center of the radial fill where the start color will begin the fill.", MaxValue = 800, MinValue = -800, SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty FillYOffsetProperty = new(408, "FillYOffset") { IsAdvanced = true, DisplayOrdinal = 415, Label = "Radial Y Offset", Group = "Fill", HelpText = "The Y Offset from the center of the radial fill where the start color will begin the fill.", MaxValue = 800, MinValue = -800, SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    /// <summary>
    /// Sits in the (Position) group with display ordinal 401, below the 410 to 418 used by the fill
    /// group.
    /// </summary>
    public static readonly EntityProperty IsCircleProperty = new(410, nameof(IsCircle)) { DisplayOrdinal = 401, Label = "Is Circle", Group = "(Position)", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty FillCenterXProperty = new(411, "FillCenterX") { IsAdvanced = true, DisplayOrdinal = 416, Label = "Radial Center X", Group = "Fill", HelpText = "The X Position of the center of the circle for a radial fill.", MaxValue = 800, MinValue = -800, SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty FillCenterYProperty = new(412, "FillCenterY") { IsAdvanced = true, DisplayOrdinal = 417, Label = "Radial Center Y", Group = "Fill", HelpText = "The Y Position of the center of the circle for a radial fill.", MaxValue = 800, MinValue = -800, SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    /// <summary>
    /// Declares -1200 to 1200. OnValidate raises an error when this is smaller than the distance
    /// from the radial center to the offset point.
    /// </summary>
    public static readonly EntityProperty FillRadiusProperty = new(413, "FillRadius") { IsAdvanced = true, DisplayOrdinal = 418, Label = "Radial Radius", Group = "Fill", HelpText = "The Radius of the circle for a radial fill.", MaxValue = 1200, MinValue = -1200, SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly EntityProperty DrawModeProperty = new(414, nameof(DrawMode)) { HelpText = "Show the widget based on the day/night setting", Label = "Drawing Mode", Group = "Drawing", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

    /// <summary>
    /// Each accessor below reads and writes the property store under its descriptor, so the values
    /// live in that store and not in fields. DrawMode is matched against the requested modes in
    /// OnGenerateDrawingPrimitives.
    /// </summary>
    public DrawingMode DrawMode
    {
        get => GetValue<DrawingMode>(DrawModeProperty);
        set => SetValue(DrawModeProperty, value);
    }

    public float FillCenterX
    {
        get => GetValue<float>(FillCenterXProperty);
        set => SetValue(FillCenterXProperty, value);
    }

    public float FillCenterY
    {
        get => GetValue<float>(FillCenterYProperty);
        set => SetValue(FillCenterYProperty, value);
    }

    public float FillRadius
    {
        get => GetValue<float>(FillRadiusProperty);
        set => SetValue(FillRadiusProperty, value);
    }

    public bool IsCircle
    {
        get => GetValue<bool>(IsCircleProperty);
        set => SetValue(IsCircleProperty, value);
    }

    public BrushType FillBrushStyle
    {
        get => GetValue<BrushType>(FillBrushStyleProperty);
        set => SetValue(FillBrushStyleProperty, value);
    }

    public float FillXOffset
    {
        get => GetValue<float>(FillXOffsetProperty);
        set => SetValue(FillXOffsetProperty, value);
    }

    public float FillYOffset
    {
        get => GetValue<float>(FillYOffsetProperty);
        set => SetValue(FillYOffsetProperty, value);
    }

    public float PenWidth
    {
        get => GetValue<float>(PenWidthProperty);
        set => SetValue(PenWidthProperty, value);
    }

    public int FillAngle
    {
        get => GetValue<int>(FillAngleProperty);
        set => SetValue(FillAngleProperty, value);
    }

    public System.Drawing.Color PenColor
    {
        get => GetValue<System.Drawing.Color>(PenColorProperty);
        set => SetValue(PenColorProperty, value);
    }

    public System.Drawing.Color FillColorBegin
    {
        get => GetValue<System.Drawing.Color>(FillColorBeginProperty);
        set => SetValue(FillColorBeginProperty, value);
    }

    public System.Drawing.Color FillColorEnd
    {
        get => GetValue<System.Drawing.Color>(FillColorEndProperty);
        set => SetValue(FillColorEndProperty, value);
    }

    public override System.Drawing.Image Icon => Properties.Resources.sport_golf_practice;

    public override string TypeDescription => "Ellipse Widget";

    /// <summary>
    /// Rebuilt on every read from the current position and size. The circle branch of
    /// OnGenerateDrawingPrimitives compares against its Height.
    /// </summary>
    public override System.Drawing.Rectangle Bounds => new(X, Y, Width, Height);

    public override GripType GripType => GripType.All;

    /// <summary>
    /// Calls the base first, so the name, size and colors set here replace any defaults it applies.
    /// Fill angle, offsets and radial geometry are not set here.
    /// </summary>
    public override void BuildDefaultGauge()
    {
        base.BuildDefaultGauge();
        this.DisplayName = "Ellipse Widget";
        // Width is set to 100, and then Height takes the same value.
        this.Height = this.Width = 100;

        // Set default fill
        this.FillColorBegin = System.Drawing.Color.AliceBlue;
        this.FillColorEnd = System.Drawing.Color.CornflowerBlue;
        this.PenColor = System.Drawing.Color.DarkBlue;
        this.FillBrushStyle = BrushType.Solid;

        this.PenWidth = 2;
        // The default follows the platform. A platform whose format has both the ConfigToolFormat
        // and large device flags starts as a circle, matching the forced circle in the drawing code.
        this.IsCircle = ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
    }

    /// <summary>
    /// DrawMode starts as DayAndNight here, and BuildDefaultGauge does not change it.
    /// </summary>
    public EllipseWidget()
    {
        this.SupportsTouch = true;
        this.DrawMode = DrawingMode.DayAndNight;
    }

    /// <summary>
    /// A false result withholds the property from the editor, as the platform check below relies
    /// on.
    /// </summary>
    protected override bool OnAddEditableProperty(Framework.PropertyEditInfo info)
    {
        if (info == null)
        {
            // Null info yields false before any property name is read.
            return false;
        }

        // On platforms whose format has both the ConfigToolFormat and large device flags only solid
        // fill is shown, so the gradient, radial-offset, style and day/night properties are hidden
        // from the editor.
        if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat))
        {
            // We don't need gradient on this platform
            if (info.PropertyName == FillAngleProperty.PropertyName ||
                info.PropertyName == FillColorEndProperty.PropertyName ||
                info.PropertyName == FillBrushStyleProperty.PropertyName ||
                info.PropertyName == FillXOffsetProperty.PropertyName ||
                info.PropertyName == FillYOffsetProperty.PropertyName ||
                info.PropertyName == DrawModeProperty.PropertyName)
            {
                // Returning here skips the drop-down setup below, so hidden properties never get
                // their value lists.
                return false;
            }
        }

        if (info.PropertyName == FillBrushStyleProperty.PropertyName)
        {
            // Item labels come from the enum names, so the style drop-down shows Solid, Gradient
            // and Radial.
            var collection = new Framework.ConfigListItemCollection()
            {
                { BrushType.Solid.ToString(), BrushType.Solid },
                { BrushType.Gradient.ToString(), BrushType.Gradient },
                { BrushType.Radial.ToString(), BrushType.Radial }
            };

            info.UpdateDropDownValues(collection);
        }

        if (info.PropertyName == DrawModeProperty.PropertyName)
        {
            // These labels differ from the enum names: DayAndNight appears as All Modes.
            var collection = new Framework.ConfigListItemCollection()
            {
                new Framework.ConfigListItem("All Modes", DrawingMode.DayAndNight),
                new Framework.ConfigListItem("Day Only", DrawingMode.Day),
                new Framework.ConfigListItem("Night Only", DrawingMode.Night)
            };

            info.UpdateDropDownValues(collection);
        }

        // IsCircle can be edited only where the platform format lacks the ConfigToolFormat and large
        // device flags together. Where it has both, circles are always drawn, so this returns early
        // and skips the base check.
        if (info.PropertyName == IsCircleProperty.PropertyName)
        {
            return !ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        }

        // Every other property, including the two drop-down ones, falls through to the base
        // decision.
        return base.OnAddEditableProperty(info);
    }

    /// <summary>
    /// Base primitives are generated first, and then at most one ellipse is added for this pass.
    /// </summary>
    public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
    {
        base.OnGenerateDrawingPrimitives(modes, currentFrame);

        // A Selection pass adds no ellipse.
        if (modes != DrawingMode.Selection)
        {
            // All fill settings are copied, whatever the brush style is.
            var ellipsePrim = new EllipsePrimitive()
            {
                DrawingMode = modes,
                PenWidth = this.PenWidth,
                PenColor = this.PenColor,
                FillColorBegin = this.FillColorBegin,
                FillColorEnd = this.FillColorEnd,
                FillAngle = this.FillAngle,
                FillXOffset = this.FillXOffset,
                FillYOffset = this.FillYOffset,
                FillBrushStyle = this.FillBrushStyle,
                FillCenterX = this.FillCenterX,
                FillCenterY = this.FillCenterY,
                FillRadius = this.FillRadius,
            };

            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat))
            {
                // On such a platform the start color is forced to full opacity and keeps its
                // RGB. For example, (128, 10, 20, 30) becomes (255, 10, 20, 30).
                if (this.FillColorBegin.A != 255)
                {
                    // Bitmap Classes don't support transparent fill
                    ellipsePrim.FillColorBegin = System.Drawing.Color.FromArgb(255, ellipsePrim.FillColorBegin);
                }
            }

            // A platform whose format has both the ConfigToolFormat and large device flags always
            // draws a circle, whatever IsCircle says, because IsCircle is hidden from editing there
            // and cannot be turned off.
            if (this.IsCircle || ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat))
            {
                // Need to use smallest dimension
                var rect = new DrawingRect(0, 0, Math.Min(this.Height, this.Width), Math.Min(this.Height, this.Width));

                // rect.Height is the smaller side, so this is true only when Width is below
                // Height. For Width 60 and Height 100 the radius is 30. For 120 by 80 the Height
                // branch gives 40, and a square also takes the Height branch with half its side.
                if (rect.Height < this.Bounds.Height)
                {
                    // Width is less.
                    ellipsePrim.YRadius = this.Width / 2;
                    // Both radii take half the same side using integer division, so an odd side
                    // such as 101 gives 50.
                    ellipsePrim.XRadius = this.Width / 2;
                }
                else
                {
                    // Height is Less    
                    ellipsePrim.YRadius = this.Height / 2;
                    ellipsePrim.XRadius = this.Height / 2;
                }
            }
            else
            {
                // For a free ellipse each radius is half its own side, so 120 by 80 gives XRadius
                // 60 and YRadius 40.
                ellipsePrim.YRadius = this.Height / 2;
                ellipsePrim.XRadius = this.Width / 2;
            }

            // HasFlag is true only when every bit of modes is set in DrawMode, so a widget whose
            // DrawMode equals the requested modes is always added. The primitive is built either
            // way but is otherwise dropped.
            if (this.DrawMode.HasFlag(modes))
            {
                this.Primitives.Add(ellipsePrim);
            }
        }
    }

    /// <summary>
    /// Only the size changes. X and Y stay as they are, and no minimum or maximum is applied.
    /// </summary>
    public override void SetBounds(int width, int height)
    {
        this.Height = height;
        this.Width = width;
    }

    protected override void OnValidate(Framework.ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
    {
        // Base validation runs first, with no cancellation source passed on.
        base.OnValidate(validationItems, null);

        // Only radial fills are checked.
        if (this.FillBrushStyle == BrushType.Radial)
        {
            // This is the squared distance between the radial center and the offset point. For a
            // center of (3, 4) and an offset of (0, 0) it is 25.
            var minRadius = Math.Pow(this.FillCenterY - this.FillYOffset, 2) + Math.Pow(this.FillCenterX - this.FillXOffset, 2);
            // The root is rounded up to a whole number, so 25 gives 5 and a squared distance of 2
            // gives 2.
            minRadius = Math.Ceiling(Math.Sqrt(minRadius));

            // A FillRadius of 4 against a minimum of 5 adds an error, while equal values pass.
            if (minRadius > this.FillRadius)
            {
                validationItems.Add(new Framework.ValidationError($"The Minimum Radial Radius for the drawing style is {(int)minRadius}", "Rectangle Widget", ErrorLevel.Error, this));
            }
        }
    }
}
