namespace IxtaTix.HardwareDefinitions
{
    /// <summary>
    /// Key codes of the PowerPro keypad: keys 1 to 8 on the face, 9 to 12 on the sides. They are
    /// the codes PowerProBaselineHardwareDefinition gives its keys 1 to 12.
    /// </summary>
    internal enum PPKeyBits
    {
        KEY_1 = 1,
        KEY_2 = 2,
        KEY_3 = 3,
        KEY_4 = 4,
        KEY_5 = 5,
        KEY_6 = 6,
        KEY_7 = 7,
        KEY_8 = 8,
        KEY_SIDE_9 = 9,
        KEY_SIDE_10 = 10,
        KEY_SIDE_11 = 11,
        KEY_SIDE_12 = 12,
    }
}
