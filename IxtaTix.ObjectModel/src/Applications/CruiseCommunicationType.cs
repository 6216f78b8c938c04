/*
 * Chooses between two cruise communication types, valued 0 and 1.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum CruiseCommunicationType
    {
        eControls,
        SmartCraft
    }
}
