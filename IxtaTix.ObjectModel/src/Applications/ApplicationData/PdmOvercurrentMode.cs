/*
 * Chooses autonomous retry (0) or manual reset (1) after an overcurrent.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmOvercurrentMode
    {
        AutonomousRetry,
        ManualReset,
    }
}
