namespace IxtaTix.ObjectModel.DeviceInformation
{
    /// <summary>
    /// Mode codes of a configurable analog channel, as stored for the chosen mode; the same codes
    /// the mode lists give with their captions (for example "Analog in: 4-20mA" is 210).
    /// </summary>
    public enum InputOutputModeType
    {
        AnalogInput = 0x50,
        AnalogInput400OhmPullUp = 0x51,
        DigitalInput = 0x60,
        AnalogInput420mA = 0xd2,
    }
}
