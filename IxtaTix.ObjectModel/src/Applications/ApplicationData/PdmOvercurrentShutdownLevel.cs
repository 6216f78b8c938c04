/*
 * Levels step by 2.5 A by name, so value n names n × 2.5 A; for example, Amps10p0 is 4 and
 * Amps40p0 is 16.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmOvercurrentShutdownLevel
    {
        Amps00p0,
        Amps02p5,
        Amps05p0,
        Amps07p5,
        Amps10p0,
        Amps12p5,
        Amps15p0,
        Amps17p5,
        Amps20p0,
        Amps22p5,
        Amps25p0,
        Amps27p5,
        Amps30p0,
        Amps32p5,
        Amps35p0,
        Amps37p5,
        Amps40p0,
    }
}
