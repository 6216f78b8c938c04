/*
 * ProjectionCustomDataKeyType lists key event kinds from 0 to 6, each with a Description label.
 * Because None is 0, default(ProjectionCustomDataKeyType) is None.
 */
namespace IxtaTix.ObjectModel.Applications
{
    #region Using Directives

    using System;
    using System.ComponentModel;

    #endregion

    public enum ProjectionCustomDataKeyType : int
    {
        [Description("None")]
        None = 0x00,

        [Description("Press")]
        Press = 0x01,

        [Description("Release")]
        Release = 0x02,

        [Description("Long Press")]
        LongPress = 0x03,

        /// <summary>
        /// Click and DoubleClick are plain values, separate from Press and Release, and are not
        /// combinable flags.
        /// </summary>
        [Description("Click")]
        Click = 0x04,

        [Description("Double Click")]
        DoubleClick = 0x05,

        [Description("Abort")]
        Abort = 0x06
    }
}
