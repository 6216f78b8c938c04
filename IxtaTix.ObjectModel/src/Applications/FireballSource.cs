/*
 * Lists input sources with implicit values, from NoInput at 0 up to AnalogInput3 at 8.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum FireballSource { NoInput, TunerAM, TunerFM, TunerWX, Bluetooth, AnalogInput1, UsbAudio, AnalogInput2, AnalogInput3 }
}
