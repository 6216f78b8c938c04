/*
 * Holds byte counts for the parts of a configuration and turns each into size text and a fraction
 * for display. OtherDataBytes is the part of ConfigSizeBytes not covered by the font, screen,
 * image, programming and string counts. Fractions divide by TotalAvailableBytes when
 * ShowBarAsCapacity is set, and by ConfigSizeBytes otherwise.
 */
using System;

namespace IxtaTix.ObjectModel.Framework;

public class ResourceData
{
    public bool ShowBarAsCapacity { get; set; }
    public long TotalAvailableBytes { get; set; }
    public long ProgrammingDataBytes { get; set; }
    public long ScreenDataBytes { get; set; }
    public long StringDataBytes { get; set; }
    public long ImageDataBytes { get; set; }
    public long FontDataBytes { get; set; }
    public long DeviceDataBytes { get; set; }
    public long CultureDataBytes { get; set; }
    public long ConfigSizeBytes { get; set; }
    public long OtherDataBytes
    {
        get
        {
            // Device and culture counts are not subtracted, so they stay inside this remainder.
            // With a config of 10000, fonts 4000, screens 3000 and the others zero, the result is
            // 3000. It goes negative when the parts add up to more than the config size.
            return (ConfigSizeBytes - FontDataBytes - ScreenDataBytes - ImageDataBytes - ProgrammingDataBytes - StringDataBytes);
        }
    }

    public string TotalAvailable { get { return GetDescription(TotalAvailableBytes); } }
    public string ProgrammingData { get { return GetDescription(ProgrammingDataBytes); } }
    public string ScreenData { get { return GetDescription(ScreenDataBytes); } }
    public string StringData { get { return GetDescription(StringDataBytes); } }
    public string ImageData { get { return GetDescription(ImageDataBytes); } }
    public string FontData { get { return GetDescription(FontDataBytes); } }
    public string CultureData { get { return GetDescription(CultureDataBytes); } }
    public string DeviceData { get { return GetDescription(DeviceDataBytes); } }
    public string ConfigSizeBytesData { get { return GetDescription(ConfigSizeBytes); } }
    public string OtherData { get { return GetDescription(OtherDataBytes); } }

    public double TotalAvailablePercent { get { return GetPercent(TotalAvailableBytes); } }
    public double ProgrammingDataPercent { get { return GetPercent(ProgrammingDataBytes); } }
    public double ScreenDataPercent { get { return GetPercent(ScreenDataBytes); } }
    public double StringDataPercent { get { return GetPercent(StringDataBytes); } }
    public double ImageDataPercent { get { return GetPercent(ImageDataBytes); } }
    public double FontDataPercent { get { return GetPercent(FontDataBytes); } }
    public double DeviceDataPercent { get { return GetPercent(DeviceDataBytes); } }
    public double CultureDataPercent { get { return GetPercent(CultureDataBytes); } }
    public double ConfigSizeDataPercent { get { return GetPercent(ConfigSizeBytes); } }
    public double OtherDataPercent { get { return GetPercent(OtherDataBytes); } }

    private double GetPercent(long bytes)
    {
        if (ShowBarAsCapacity == true)
        {
            // Returns a fraction rather than a percentage: 512 of 1024 gives 0.5. A zero divisor
            // gives infinity or NaN under double division instead of throwing.
            return ((double)bytes / (double)TotalAvailableBytes);
        }
        else
        {
            return ((double)bytes / (double)ConfigSizeBytes);
        }
    }
    private static string GetDescription(long count)
    {
        // Example: 1000 gives "1000 bytes", 1536 gives "1.50 KB" and 3145728 gives "3.0 MB".
        // Negative counts fall into the bytes branch.
        if (count < 1024)
        {
            return String.Format("{0} bytes", count);
        }else if (count >= 1024 && count < 1024 * 1024)
        {
            return String.Format("{0:0.00} KB", count / 1024.0);
        }
        else 
        {
            return String.Format("{0:0.0} MB", count / (1024.0 * 1024.0));
        }
    }
}
