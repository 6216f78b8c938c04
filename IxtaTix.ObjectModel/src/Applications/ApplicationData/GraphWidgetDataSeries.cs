using System.Collections.Generic;
using System.ComponentModel.Design;

using IxtaTix.ObjectModel.Framework;
using System;
using System.Drawing;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Data series for a graph widget; holds list-bound color and width settings plus generated
    /// preview and simulation values.
    /// </summary>
    public class GraphWidgetDataSeries : EntityBase, IListBinding
    {
        public static readonly EntityClass GraphWidgetDataSeriesClass = new EntityClass("GraphWidgetDataSeries");

        #region Init
        /// <summary>
        /// Standard entity constructor.
        /// </summary>
        public GraphWidgetDataSeries()
        {
            // StaticPoints is left null until GenerateStaticPoints runs, while SimulationPoints
            // starts empty so AddSimulationPoint can append at once.
            SimulationPoints = new List<float>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Property for the ListBinding.
        /// </summary>
        public static readonly EntityProperty ListBindingProperty = new EntityProperty(100, "ListBinding");

        /// <summary>
        /// List info used to drive the animated of the symbol.
        /// </summary>
        public ListBinding ListBinding
        {
            get
            {
                return GetValue<ListBinding>(ListBindingProperty);
            }
            set
            {
                SetValue(ListBindingProperty, value);
            }
        }

        /// <summary>
        /// Property for the PenColor.
        /// </summary>
        public static readonly EntityProperty PenColorProperty = new EntityProperty(101, "PenColor");

        /// <summary>
        /// Color to draw the outline of the chart.
        /// </summary>
        public Color PenColor
        {
            get
            {
                return GetValue<Color>(PenColorProperty);
            }
            set
            {
                SetValue(PenColorProperty, value);
            }
        }

        /// <summary>
        /// Property for the FillColor.
        /// </summary>
        public static readonly EntityProperty FillColorProperty = new EntityProperty(102, "FillColor");

        /// <summary>
        /// Color to fill the chart.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return GetValue<Color>(FillColorProperty);
            }
            set
            {
                SetValue(FillColorProperty, value);
            }
        }

        /// <summary>
        /// Width of the line chart.  Must be at least 0, which indicates no change to line.
        /// </summary>
        public static readonly EntityProperty WidthProperty = new EntityProperty(103, "Width");

        /// <summary>
        /// Width of the line chart.  Must be at least 0, which indicates no change to line.
        /// </summary>
        public int Width
        {
            get
            {
                return GetValue<int>(WidthProperty);
            }
            set
            {
                SetValue(WidthProperty, value);
            }
        }

        public List<float> StaticPoints { get; set; }
        public List<float> SimulationPoints { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// This will generate a set of points.  These will be created once and then "animated" as
        /// the values on the screen change.
        /// </summary>
        internal void GenerateStaticPoints(int seriesNumber, float min, float max, int numberOfPoints)
        {
            // Each call replaces the whole list, so repeated calls never accumulate values.
            StaticPoints = new List<float>();

            // With min 0 and max 100, range is 100; series 0 then peaks at 30 and series 1 at
            // 37.5.
            float range = max - min;

            // x = sin(theta)*r0,y = cos(theta)*r1,g = min + (i * (range / p))
            if (seriesNumber == 0)
            {
                // Series One Rendering Setting
                var thetaChange = Convert.ToSingle((2 * Math.PI) / numberOfPoints);
                // With numberOfPoints 0, thetaChange becomes infinite but the loop never runs, so
                // the list stays empty.
                for (var i = 0; i < numberOfPoints; i++)
                {
                    StaticPoints.Add(Convert.ToSingle(Math.Sin(i * thetaChange)) * range * 0.3f); // Series One Pen Radius
                }
            }
            else if (seriesNumber == 1)
            {
                // Series Two Rendering Setting
                var thetaChange = Convert.ToSingle((2 * Math.PI) / numberOfPoints);
                for (var i = 0; i < numberOfPoints; i++)
                {
                    StaticPoints.Add(Convert.ToSingle(Math.Cos(i * thetaChange)) * range * 0.375f); // Series Two Pen Radius
                }
            }
            else if (seriesNumber == 2)
            {
                // Series Three Rendering Setting
                var rangeEvenOut = range / numberOfPoints;
                for (var i = 0; i < numberOfPoints; i++)
                {
                    // Series 2 is a rising ramp that stops one step short of max: min 0, max 100
                    // and 4 points give 0, 25, 50, 75.
                    StaticPoints.Add(min + i * rangeEvenOut);
                }
            }
            else if (seriesNumber == 3)
            {
                // Series Four Rendering Setting
                var rangeEvenOut = range / numberOfPoints;
                for (var i = 0; i < numberOfPoints; i++)
                {
                    // Series 3 falls from max / 2, not from max: max 100, min 0 and 4 points give
                    // 50, 25, 0, -25.
                    StaticPoints.Add(max / 2 - i * rangeEvenOut);
                }
            }
        }

        /// <summary>
        /// Appends one value per call and keeps at most numberOfPoints values, dropping the oldest
        /// first, so the list acts as a sliding window.
        /// </summary>
        internal void AddSimulationPoint(int seriesNumber, float min, float max, int numberOfPoints, int iterator)
        {
            float range = max - min;
            var thetaChange = Convert.ToSingle((2 * Math.PI) / numberOfPoints);

            if (seriesNumber == 0 || seriesNumber == 2)
            {
                // Series 0 and 2 are sines shifted by seriesNumber quarter turns, so series 2 is
                // series 0 inverted; amplitude is 90 percent of the range.
                SimulationPoints.Add(Convert.ToSingle(Math.Sin(iterator * thetaChange - (seriesNumber * Math.PI / 2))) * range * 0.9f);
            }
            else
            {
                // Series 1 and 3 become shifts 0 and 2 of a cosine, so series 3 is series 1
                // inverted; any number above 3 also lands here.
                seriesNumber -= 1;
                SimulationPoints.Add(Convert.ToSingle(Math.Cos(iterator * thetaChange - (seriesNumber * Math.PI / 2))) * range * 0.9f);
            }

            // A single removal keeps the window only if the count grows by one per call; lowering
            // numberOfPoints between calls leaves extra values.
            if (SimulationPoints.Count > numberOfPoints)
            {
                SimulationPoints.RemoveAt(0);
            }
        }

        #endregion

        #region Export Related Methods
        /// <summary>
        /// Handles all of the work required to allow this object to be exported to an external file.
        /// </summary>
        /// <param name="package">What we'll add the exported item to for later serialization.</param>
        /// <param name="validationitems">A list of any validation issues</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);

            // The list binding is optional, so it is exported only when set.
            ListBinding?.PrepareForExport(package, validationitems);
        }

        /// <summary>
        /// Handles all the work required to import this entity.
        /// </summary>
        ///
        /// <param name="exportItem">The export item that holds our persistance.</param>
        /// <param name="reprocessItems">The list of items to be reprocessed once we bind back to real items.</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)//==Override
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // Imports the binding after the base entity so it reads from the same export item.
            ListBinding?.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }
        #endregion

        #region IList Binding Related
        /// <summary>
        /// This binding supports numeric values.
        /// </summary>
        bool IListBinding.SupportsNumericBinding
        {
            get { return true; }
        }

        /// <summary>
        /// This binding does not support string values.
        /// </summary>
        bool IListBinding.SupportsStringBinding
        {
            get { return false; }
        }
        #endregion
    }
}
