/*
 * ProjectionCustomDataKeyCode lists projection input key codes. Each code carries a
 * System.ComponentModel Description attribute that gives it a readable display label.
 */
namespace IxtaTix.ObjectModel.Applications
{
    #region Using Directives

    using System.ComponentModel;

    #endregion

    public enum ProjectionCustomDataKeyCode : int
    {
        /// <summary>
        /// The physical key codes run without gaps from 0x0000 to 0x000e, which is 0 to 14. The
        /// virtual keys below jump to 20 and to 30.
        /// </summary>
        [Description("None")]
        None = 0x0000,

        [Description("Push To Talk")]
        PushToTalk = 0x0001,

        [Description("Scroll Up")]
        ScrollUp = 0x0002,

        [Description("Scroll Down")]
        ScrollDown = 0x0003,

        [Description("Page Up")]
        PageUp = 0x0004,

        [Description("Page Down")]
        PageDown = 0x0005,

        [Description("Value Up")]
        ValueUp = 0x0006,

        [Description("Value Down")]
        ValueDown = 0x0007,

        [Description("Phone Lift Receiver")]
        PhoneLiftReceiver = 0x0008,

        [Description("Phone Ring Off")]
        PhoneRingOff = 0x0009,

        /// <summary>
        /// The values 0x000a to 0x000e are 10 to 14 in decimal, which keeps these codes contiguous
        /// with the ones above.
        /// </summary>
        [Description("Volume Up")]
        VolumeUp = 0x000a,

        [Description("Volume Down")]
        VolumeDown = 0x000b,

        [Description("Ok")]
        Ok = 0x000c,

        [Description("Cancel")]
        Cancel = 0x000d,

        [Description("Back")]
        Back = 0x000e,

        // Virtual Keys
        [Description("Knob Tick CW")]
        KnobTickCW = 20,

        [Description("Knob Tick CCW")]
        KnobTickCCW = 21,

        /// <summary>
        /// The D-pad directions use 30 to 33, a separate block from the knob ticks at 20 and 21.
        /// </summary>
        [Description("D-Pad Up")]
        DPadUp = 30,

        [Description("D-Pad Down")]
        DPadDown = 31,

        [Description("D-Pad Left")]
        DPadLeft = 32,

        [Description("D-Pad Right")]
        DPadRight = 33
    }
}
