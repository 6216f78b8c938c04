/*
 * Selects a digital input by a zero-based value, so DigitalInput01 is 0 and DigitalInput12 is 11.
 * Disabled is -1, and the default 0 selects input 01.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmSwitchControlSource
    {
        Disabled = -1,
        DigitalInput01 = 0,
        DigitalInput02 = 1,
        DigitalInput03 = 2,
        DigitalInput04 = 3,
        DigitalInput05 = 4,
        DigitalInput06 = 5,
        DigitalInput07 = 6,
        DigitalInput08 = 7,
        DigitalInput09 = 8,
        DigitalInput10 = 9,
        DigitalInput11 = 10,
        DigitalInput12 = 11,
    };
}
