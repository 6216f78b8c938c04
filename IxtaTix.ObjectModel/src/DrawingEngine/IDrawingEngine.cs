/*
 * Adds the drawing operations to the builders: brushes, pens, shape, path, image and string
 * drawing, and stacked clip and transform state. GenerateScreenImage renders a whole screen
 * container to a Bitmap using the DrawingServices it is given. Drawing calls are made after clips
 * and transforms have been pushed, and each push is balanced by the matching pop once its content
 * is drawn.
 */
using System.Drawing;

using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.ObjectModel.DrawingEngine
{
    //this interface consumes IDrawingBuilders because anything that does consume it
    //can also use everything defined within IDrawingBuilders to do methods this interface defines
    public interface IDrawingEngine : IDrawingBuilders
    {
        Bitmap GenerateScreenImage(IScreenObjectContainer gaugeContainer, DrawingServices services);
        DrawingBrush CreateDrawingBrush(Color color);
        DrawingPen CreateDrawingPen(Color color, double penWidth);
        /// <summary>
        /// The offsets shift the fill primitive's brush, so it lines up with a shape that is not
        /// drawn at the origin.
        /// </summary>
        DrawingBrush CreatePrimitiveBrush(FillPrimitive primitive, float xOffset, float yOffset);
        Color CreatePrimitiveColor(ScreenPrimitive primitive, Color originalColor);
        void DrawEllipse(DrawingBrush brush, DrawingPen pen, DrawingPoint center, double radiusX, double radiusY);
        void DrawImage(Image image, DrawingRect rect);
        void DrawLine(DrawingPen pen, DrawingPoint point0, DrawingPoint point1);
        void DrawPath(DrawingBrush brush, DrawingPen pen, DrawingPath path);
        void DrawRectangle(DrawingBrush brush, DrawingPen pen, DrawingRect rect);
        void DrawRoundedRectangle(DrawingBrush brush, DrawingPen pen, DrawingRect rect, double radiusX, double radiusY);
        /// <summary>
        /// Returns a DrawingPoint, letting the caller continue placing text from where this string
        /// ended.
        /// </summary>
        DrawingPoint DrawString(CharacterMapRenderTransform charMap, GraphemeLine text, Color labelColor, DrawingPoint point);
        void PopClip();
        /// <summary>
        /// PushClip pairs with PopClip, and the four Push...Transform methods pair with
        /// PopTransform; pushes nest, so pops must come in reverse order.
        /// </summary>
        void PushClip(double x, double y, double width, double height);
        void PopTransform();
        /// <summary>
        /// Flips the local y direction about the given height.
        /// </summary>
        void PushLocalFlipTransform(double height);
        /// <summary>
        /// Rotation happens about the pin point rather than the origin.
        /// </summary>
        void PushRotateTransform(double rotation, double rotationPinX, double rotationPinY);
        void PushScaleTransform(double scaleX, double scaleY);
        void PushTranslateTransform(double x, double y);
    }
}
