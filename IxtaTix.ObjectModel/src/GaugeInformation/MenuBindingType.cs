/*
 * Names four kinds of menu binding: text, icon, data source value and units format. Each has a
 * caption, and the implicit values run 0 to 3 in declaration order.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public enum MenuBindingType
    {
        [CaptionValue("Menu Text Binding", "pv-measureaxisbinding-menubindingtype")]
        MenuText,

        [CaptionValue("Menu Icon Binding", "pv-measureaxisbinding-menubindingtype")]
        MenuIcon,

        [CaptionValue("Menu Data Source Value", "pv-measureaxisbinding-menubindingtype")]
        MenuDataValue,

        [CaptionValue("Menu Data Units Format", "pv-measureaxisbinding-menubindingtype")]
        MenuUnitText,
    }
}
