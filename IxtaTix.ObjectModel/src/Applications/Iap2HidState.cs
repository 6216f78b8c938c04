/*
 * HID button state: Iap2HidUp is 0 and Iap2HidDown is 1.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum Iap2HidState
    {
        Iap2HidUp,
        Iap2HidDown
    }
}
