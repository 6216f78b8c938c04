/*
 * Declares the builder methods that compute drawing data and return it without drawing anything:
 * arc, circle, needle, merged, string and graph-series paths, fonts, character maps, glyphs,
 * tick-mark layouts and graph backgrounds. IDrawingEngine inherits every one of these, so an
 * engine that draws can also build what it draws. Several builders depend on others' results: a
 * DrawingFont and a CharacterMap feed CreateGlyph, and a CharacterMapRenderTransform feeds the
 * string and tick-mark builders.
 */
using System.Collections.Generic;

using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.ObjectModel.DrawingEngine
{
    //these are the methods that explicitly know how to create the objects that they return
    public interface IDrawingBuilders
    {
        /// <summary>
        /// The two rectangles bound the inner and outer edges of the arc, and both angles are given
        /// in degrees.
        /// </summary>
        DrawingPath CreateArcPath(DrawingRect innerRectangle, DrawingRect outerRectangle, double startDegrees, double sweepDegrees);
        CharacterMap CreateCharacterMap(ApplicationFont appFont, int fontSize);
        /// <summary>
        /// Reorders text from logical (stored) order into visual (display) order, guided by the
        /// supplied level bytes.
        /// </summary>
        string ConvertLogicalToVisual(string logicalOrder, byte[] levels);
        DrawingPath CreateCirclePath(double centerX, double centerY, double radius);
        TickMarkInfo CreateCircleTickMarkInfo(CharacterMapRenderTransform map, double gaugeRadius, double startAngle, double endAngle, double startValue, double endValue, int majorCount, int majorLength, int minorCount, int minorLength, bool centerLabels, double distanceToLabel);
        DrawingFont CreateDrawingFont(string path);
        /// <summary>
        /// Builds a path from serialized bytes rather than from geometry arguments.
        /// </summary>
        DrawingPath CreateDrawingPath(byte[] pathData);
        DrawingPathInfo CreateDrawingPathInfo(DrawingPath path);
        CharacterMapGlyph CreateGlyph(string item, DrawingFont font, CharacterMap map);
        /// <summary>
        /// Combines several paths into one returned path.
        /// </summary>
        DrawingPath CreateMergedPath(IEnumerable<DrawingPath> paths);
        /// <summary>
        /// The first line of parameters shapes the needle in two sections; the clip parameters form
        /// a matching set with their own widths and section lengths.
        /// </summary>
        DrawingPath CreateNeedlePath(double gaugeRadius, double hubRadius, double baseWidth, double middleWidth, double endWidth, double section1Length, double section2Length,
            bool isClippedNeedle, double clipOffset, double clipBaseWidth, double clipMiddleWidth, double clipEndWidth, double clipSection1Length, double clipSection2Length);
        TickMarkInfo CreateRectangleTickMarks(DrawingRect borderRect, BarDrawModes drawMode, float majorCount, float majorWidth, float majorLength, float minorCount, float minorWidth, float minorLength, List<ZoneInfo> zones);
        /// <summary>
        /// The text is drawn as a path placed at the given point, with glyph shapes taken from the
        /// render-transformed character map.
        /// </summary>
        DrawingPath CreateStringPath(CharacterMapRenderTransform map, GraphemeLine text, DrawingPoint point);
        /// <summary>
        /// Data values are bounded by minValue and maxValue and laid out within the given width and
        /// height; maxPoints caps the series length, and areaStyle selects a filled area over a
        /// plain line.
        /// </summary>
        DrawingPath CreateGraphSeriesPath(List<float> dataPoints, float minValue, float maxValue, int maxPoints, float height, float width, bool areaStyle);
        GraphInfo CreateGraphBackground(DrawingRect rect, float xAxisYPosition, int tickCount, float tickLength);
    }
}
