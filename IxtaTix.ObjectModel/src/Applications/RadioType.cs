/*
 * Radio models; value 2 has no member because the third entry is set to 3, so the last entry is 6.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum RadioType
    {
        None,
        MBQuart,
        ClarionCMD6 = 3,
        FusionAV600,
        FusionAV700,
        Jensen2212,
        SonyH910,
    }
}
