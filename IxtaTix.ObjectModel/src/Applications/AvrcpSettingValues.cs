namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Values of the AVRCP player application settings (AvrcpSettingType), as the Bluetooth AVRCP
    /// specification numbers them; BluetoothApplication.GetActionList offers them as action data.
    /// </summary>
    public enum AvrcpEqualizer
    {
        Off = 1,
        On = 2,
    }

    public enum AvrcpRepeat
    {
        Off = 1,
        SingleTrack = 2,
        AllTracks = 3,
        Group = 4,
    }

    public enum AvrcpShuffle
    {
        Off = 1,
        AllTracks = 2,
        Group = 3,
    }

    public enum AvrcpScan
    {
        Off = 1,
        AllTracks = 2,
        Group = 3,
    }
}
