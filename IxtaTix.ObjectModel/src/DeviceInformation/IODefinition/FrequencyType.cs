/*
 * Frequency unit, Hertz (0) or Counts (1), each labelled through a Description attribute.
 */
using IxtaTix.ObjectModel.Framework;

using System.ComponentModel;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public enum FrequencyType
    {
        [Description("Hertz")]
        Hertz,
        [Description("Counts")]
        Counts,
    }
}
