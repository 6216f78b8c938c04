/*
 * Regions take 0 to 7 by order. China is set to 11, which leaves 8 to 10 unnamed, and Testing
 * follows at 12.
 */
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Applications
{
    public enum TunerRegion
    {
        [Description("North America")]
        NorthAmerica,
        Europe,
        [Description("Europe (50 KHz)")]
        Europe50kHz,
        Japan,
        Australia,
        Taiwan,
        [Description("South America")]
        SouthAmerica,
        Brazil,
        China = 11,
        Testing
    }
}
