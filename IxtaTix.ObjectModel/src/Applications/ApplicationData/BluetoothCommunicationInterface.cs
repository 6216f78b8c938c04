/*
 * Lists the Bluetooth communication interface choices, with Disabled last at value 2.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum BluetoothCommunicationInterface
    {
        InternalSerial,
        UsbSerial,
        Disabled
    }
}
