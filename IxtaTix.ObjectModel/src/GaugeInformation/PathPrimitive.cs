/*
 * Draws a vector path stored as bytes, filled and stroked according to two flags, at the X/Y
 * offset plus half a pixel. SetPathInfo fills the bounds and the bytes from a DrawingPathInfo.
 * OnDraw uses the same selector rule as ImagePrimitive: it draws only when RuntimeSelectorID
 * equals SelectorID or SelectorID is 255. It lets the base class draw first, then pushes two
 * translations, draws the path, and pops both translations.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class PathPrimitive : FillPrimitive
{
    public static readonly new EntityClass PathPrimitiveClass = new EntityClass("PathPrimitive");

    /// <summary>
    /// These property ids start at 300, unlike the 200 range of the other primitives in this
    /// namespace.
    /// </summary>
    public static readonly new EntityProperty XProperty = new EntityProperty(300, "X");
    public static readonly new EntityProperty YProperty = new EntityProperty(301, "Y");
    public static readonly new EntityProperty HeightProperty = new EntityProperty(302, "Height");
    public static readonly new EntityProperty WidthProperty = new EntityProperty(303, "Width");

    public static readonly new EntityProperty StrokedProperty = new EntityProperty(304, "Stroked");
    public static readonly new EntityProperty FilledProperty = new EntityProperty(305, "Filled");
    public static readonly new EntityProperty PathDataProperty = new EntityProperty(307, "PathData");

    public static readonly new EntityProperty SelectorIDProperty = new EntityProperty(308, "SelectorID", SerializerFormats.ConfigToolFormat);

    /// <summary>
    /// This is a plain property rather than a stored entity value. OnDraw compares it with
    /// SelectorID.
    /// </summary>
    public int RuntimeSelectorID { get; set; }

    public int SelectorID
    {
        get { return GetValue<int>(SelectorIDProperty); }
        set { SetValue(SelectorIDProperty, value); }
    }

    public bool Stroked
    {
        get { return GetValue<bool>(StrokedProperty); }
        set { SetValue(StrokedProperty, value); }
    }

    public bool Filled
    {
        get { return GetValue<bool>(FilledProperty); }
        set { SetValue(FilledProperty, value); }
    }

    public float X
    {
        get { return GetValue<float>(XProperty); }
        set { SetValue(XProperty, value); }
    }

    public float Y
    {
        get { return GetValue<float>(YProperty); }
        set { SetValue(YProperty, value); }
    }

    public float Height
    {
        get { return GetValue<float>(HeightProperty); }
        set { SetValue(HeightProperty, value); }
    }

    public float Width
    {
        get { return GetValue<float>(WidthProperty); }
        set { SetValue(WidthProperty, value); }
    }

    /// <summary>
    /// The bytes are passed unchanged to the drawing engine's CreateDrawingPath, which defines
    /// their format.
    /// </summary>
    public byte[] PathData
    {
        get { return GetValue<byte[]>(PathDataProperty); }
        set { SetValue(PathDataProperty, value); }
    }

    /// <summary>
    /// Defaults to the wildcard selector 255, so a new path always draws.
    /// </summary>
    public PathPrimitive()
    {
        SelectorID = 255;
    }

    /// <summary>
    /// Copies the bounds into X, Y, Height and Width as floats, along with the path bytes. OnDraw
    /// here uses only X, Y and the bytes.
    /// </summary>
    public void SetPathInfo(DrawingPathInfo info)
    {
        X = (float)info.Bounds.X;
        Y = (float)info.Bounds.Y;
        Height = (float)info.Bounds.Height;
        Width = (float)info.Bounds.Width;

        PathData = info.PathData;
    }

    protected override void OnDraw(IDrawingEngine drawingEngine)
    {
        Arg.ValidateNotNull("drawingEngine", drawingEngine);
        if ((RuntimeSelectorID != SelectorID)
            && (SelectorID != 255))
        {
            return;
        }

        base.OnDraw(drawingEngine);

        // A cleared flag gives a null brush or pen, so with both flags false DrawPath receives two
        // nulls. The pen colour goes through the engine's primitive colour mapping, like
        // recoloured images.
        DrawingBrush? fillBrush = Filled ? drawingEngine.CreatePrimitiveBrush(this, 0f, 0f) : null;
        DrawingPen? penBrush = Stroked ? drawingEngine.CreateDrawingPen(drawingEngine.CreatePrimitiveColor(this, PenColor), PenWidth) : null;
        
        // The two translations add together. X 10 and Y 20 put the path origin at 10.5, 20.5.
        drawingEngine.PushTranslateTransform(X, Y);
        drawingEngine.PushTranslateTransform(.5, .5);
        
        // Null or empty path data skips drawing, but the transforms are still pushed and popped.
        if (PathData is { Length: > 0 })
        {
            DrawingPath drawingPath = drawingEngine.CreateDrawingPath(PathData);
            drawingEngine.DrawPath(fillBrush, penBrush, drawingPath);
        }

        // There are two pops for the two pushes; they must stay balanced.
        drawingEngine.PopTransform();
        drawingEngine.PopTransform();
    }
}
