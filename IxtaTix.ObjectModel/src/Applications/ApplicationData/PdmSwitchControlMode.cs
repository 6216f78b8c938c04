/*
 * Names four switch responses, from NoResponse at 0 to OnIfHighOrLow at 3.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmSwitchControlMode
    {
        NoResponse,
        OnIfLow,
        OnIfHigh,
        OnIfHighOrLow
    }
}
