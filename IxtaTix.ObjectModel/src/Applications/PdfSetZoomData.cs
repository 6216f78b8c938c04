/*
 * Holds the Set Zoom action's data: a zoom mode and a percentage that defaults to 100. The editor
 * shows each PdfZoomMode by its description. ToString shows either the percentage or that
 * description, depending on the mode.
 */
using Ahsoka.Utility;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Defines the data for a Set Zoom action.
    /// </summary>
    public class PdfSetZoomData : ApplicationDataBase
    {
        public static readonly EntityClass PdfSetZoomDataClass = new(PdfApplication.PdfSetZoomDataType);
        public static readonly EntityProperty ZoomModeProperty = new(100, "ZoomMode");
        /// <summary>
        /// The percentage is limited to 30 to 1000 in the editor. It only matters when ZoomMode is
        /// Percentage.
        /// </summary>
        public static readonly EntityProperty PercentageProperty = new(101, "Percentage") { MinValue = 30, MaxValue = 1000 };

        public PdfZoomMode ZoomMode { get => GetValue<PdfZoomMode>(ZoomModeProperty); set => SetValue(ZoomModeProperty, value); }
        public int Percentage { get => GetValue<int>(PercentageProperty); set => SetValue(PercentageProperty, value); }

        //===========================================================================================================
        // Constructor
        //===========================================================================================================
        public PdfSetZoomData()
        {
            // Only Percentage gets a default, and 100 lies inside the 30 to 1000 editor range;
            // ZoomMode is not set here.
            Percentage = 100;
        }

        //===========================================================================================================
        // Overrides
        //===========================================================================================================

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Only ZoomMode gets a custom drop-down; Percentage is left to the base handler, along
            // with the MinValue and MaxValue set on its property.
            if (info.PropertyName == ZoomModeProperty.PropertyName)
            {
                var result = new ConfigListItemCollection();
                foreach (PdfZoomMode mode in Enum.GetValues(typeof(PdfZoomMode)))
                {
                    // The two-argument Add shows the description and stores the enum value, unlike
                    // PdfApplication.GetActionList, whose zoom list shows the enum name.
                    result.Add(mode.GetDescription(), mode);
                }
                info.UpdateDropDownValues(result);
            }
            return base.OnAddEditableProperty(info);
        }

        public override string ToString()
        {
            // Percentage is summarised by its number, for example "(150%)". Every other mode is
            // summarised by its description.
            if(ZoomMode == PdfZoomMode.Percentage)
            {
                return $"({Percentage}%)";

            }
            // GetDescription is the same Ahsoka.Utility extension used for the drop-down, so the
            // summary matches what the editor lists.
            return $"({ZoomMode.GetDescription()})";
        }
    }
}
