using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Gives four menu scroll directions with explicit values. ScrollLeft is 4 rather than 3, so
    /// the numbers are not contiguous and cannot be assumed to be.
    /// </summary>
    public enum MenuDirection
    {
        [CaptionValue("Scroll Down", "pv-gaugemenu-menudirection")]
        ScrollDown = 0,

        [CaptionValue("Scroll Up", "pv-gaugemenu-menudirection")]
        ScrollUp = 1,

        [CaptionValue("Scroll Right", "pv-gaugemenu-menudirection")]
        ScrollRight = 2,

        [CaptionValue("Scroll Left", "pv-gaugemenu-menudirection")]
        ScrollLeft = 4,
    }
}
