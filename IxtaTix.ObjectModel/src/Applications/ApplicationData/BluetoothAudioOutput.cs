/*
 * Names three Bluetooth audio output choices, valued 0, 1 and 2 by declaration order.
 */
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum BluetoothAudioOutput
    {
        Analog,
        I2S,
        I2SMaster,
    }
}
