/*
 * Selects high-side switch output (0) or H-bridge output (1).
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmOutputMode
    {
        HighSideSwitch,
        HBridge,
    }
}
