/*
 * A plain data record of string values, one per named package component, plus a nested OTPInfo
 * record of string hardware values. It does no parsing or validation of its own.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using IxtaTix.Core.NextGenPackage;
 namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class RevisionRecord
  {
    #region Static Members
    /// <summary>
    /// Static and readonly, so it is shared by all instances; it holds the record's JSON file name.
    /// </summary>
    public static readonly string FileName = "RevisionRecord.json";
    #endregion
    #region Properties
    /// <summary>
    /// Every component field is a string and stays null until it is set.
    /// </summary>
    public string PackageType { get; set; }
    public string App { get; set; }
    public string Otp { get; set; }
    public string NorImage { get; set; }
    public string Touch { get; set; }
    public string Config { get; set; }
    public string PIC { get; set; }
    public string Bootstrap { get; set; }
    public string OS { get; set; }
    public string BTFirmware { get; set; }
    public string Ipl { get; set; }
    public string FileSystem { get; set; }
    public string SparkLogConfiguration { get; set; }    
    public string CustomFirmware { get; set; }
    public string E51Installer { get; set; }
    public string Cypress { get; set; }
    public string PrimaryBootloader { get; set; }
    public string InstallEngine { get; set; }

    /// <summary>
    /// Null until assigned; nothing in this class creates it.
    /// </summary>
    public OTPInfo OTPData { get; set; }
    #endregion
    #region OTP info
    /// <summary>
    /// Every OTP field is a string, including counts and sizes such as OtpCoreCount and
    /// OtpMemorySize, so callers must parse them before any numeric use.
    /// </summary>
    public class OTPInfo
    {
      public string OtpHardwareFamily { get; set; }
      public string OtpPic { get; set; }
      public string OtpScreenBacklight { get; set; }
      public string OtpKeypadBackight { get; set; }
      public string OtpTouch { get; set; }
      public string OtpUsb { get; set; }
      public string OtpSd { get; set; }
      public string OtpRs485 { get; set; }
      public string OtpCan { get; set; }
      public string OtpVideoIn { get; set; }
      public string OtpRadio { get; set; }
      public string OtpBluetooth { get; set; }
      public string OtpWifi { get; set; }
      public string OtpEthernet { get; set; }
      public string OtpAudio { get; set; }
      public string OtpTuner { get; set; }
      public string OtpRtc { get; set; }
      public string OtpMfi { get; set; }
      public string OtpMagneticSwitch { get; set; }
      public string OtpIoInterface { get; set; }
      public string OtpMacAddrCount { get; set; }
      public string OtpCoreCount { get; set; }
      public string OtpMemorySize { get; set; }
      public string OtpH264 { get; set; }
    }
    #endregion
  }
}
