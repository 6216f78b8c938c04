/*
 * Lists Bluetooth chip choices; Discover comes first at value 0, ahead of three named chips.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum M2BluetoothChipType
    {
        Discover,
        BT111,
        WT32i,
        Wiced
    }
}
