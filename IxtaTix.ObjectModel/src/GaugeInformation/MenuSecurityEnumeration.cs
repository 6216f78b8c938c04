using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Three menu security levels, Low, Medium and High, with implicit values 0 to 2 rising with
    /// security.
    /// </summary>
    public enum MenuSecurityEnumeration
    {
        [CaptionValue("Low Security", "pv-security-description")]
        Low,

        [CaptionValue("Medium Security", "pv-security-description")]
        Medium,

        [CaptionValue("High Security", "pv-security-description")]
        High
    }
}
