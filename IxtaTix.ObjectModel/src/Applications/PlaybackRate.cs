/*
 * Six playback speeds; NormalSpeed is 2, so the default value 0 is QuarterSpeed.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum PlaybackRate
    {
        QuarterSpeed,
        HalfSpeed,
        NormalSpeed,
        OneAndAQuarterSpeed,
        OneAndAHalfSpeed,
        DoubleSpeed
    }
}
