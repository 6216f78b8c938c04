/*
 * Lists the menu data values, each with a caption. They are the constants False and True, the menu
 * item value and current value, and the converted minimum, maximum and increment values.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public enum MenuDataValues
    {
        /// <summary>
        /// The values are implicit, so False is 0 and True is 1, and inserting a member above any
        /// entry renumbers everything after it.
        /// </summary>
        [CaptionValue("False", "pv-menudatavalues")]
        False,

        [CaptionValue("True", "pv-menudatavalues")]
        True,

        [CaptionValue("Menu Item Value", "pv-menudatavalues")]
        MenuItemValue,

        [CaptionValue("Menu Current Value", "pv-menudatavalues")]
        MenuCurrentValue,

        [CaptionValue("Menu Converted Minimum Value", "pv-menudatavalues")]
        MenuConvertedMinValue,

        [CaptionValue("Menu Converted Maximum Value", "pv-menudatavalues")]
        MenuConvertedMaxValue,

        [CaptionValue("Converted Increment Value", "pv-menudatavalues")]
        ConvertedIncrementValue,
    }
}
