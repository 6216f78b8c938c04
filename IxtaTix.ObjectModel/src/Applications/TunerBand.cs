/*
 * Tuner bands on an explicit int base, from NoInput at 0 to TunerDAB at 4.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum TunerBand : int
    {
        NoInput,
        TunerAM,
        TunerFM,
        TunerWX,
        TunerDAB
    }
}
