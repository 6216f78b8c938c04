namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Constants of the M2 Bluetooth application's actions.
    /// </summary>
    public static class BluetoothConstants
    {
        /// <summary>
        /// Data of the "Enable Bluetooth" action: normal application mode or environmental test.
        /// </summary>
        public enum BluetoothEnableMode
        {
            Default = 0,
            Test = 1,
        }
    }
}
