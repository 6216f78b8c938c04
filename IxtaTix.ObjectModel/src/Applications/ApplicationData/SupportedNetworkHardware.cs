/*
 * Lists three network hardware options, with USBEthernet first at value 0.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum SupportedNetworkHardware
    {
        USBEthernet,
        OnboardEthernet,
        OnboardWiFi
    }
}
