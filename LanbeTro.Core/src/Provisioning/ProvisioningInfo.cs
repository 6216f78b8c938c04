using System;

namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// A provisioning request: the device and the licences asked for it.
    /// </summary>
    public class ProvisioningInfo
    {
        public ModuleLicenseList ModuleLicenseList { get; set; }

        public DeviceDTO DeviceInfo { get; set; }
    }

    /// <summary>
    /// Spark's answer to a provisioning request: the device as stored, the signed licence file and,
    /// for an auto-provisioned device, the application it is subscribed to.
    /// </summary>
    public class ProvisioningResult
    {
        public DeviceDTO DeviceInfo { get; set; }

        public ModuleLicenseInfo ModuleLicenseInfo { get; set; }

        public ProvisioningSubscriptionInfo SubscriptionInfo { get; set; }
    }

    public class ProvisioningSubscriptionInfo
    {
        public Guid ApplicationId { get; set; }

        public string ApplicationName { get; set; }
    }

    /// <summary>
    /// What a display sends to be provisioned automatically.
    /// </summary>
    public class AutoProvisionDeviceDTO
    {
        public Guid DeviceID { get; set; }

        public string DeviceHardwareID { get; set; }

        public string DevicePublicKey { get; set; }

        public string PartNumber { get; set; }

        public string SerialNumber { get; set; }

        public string PlatformFamily { get; set; }
    }

    /// <summary>
    /// A change to the application a display is subscribed to. AppEvent: 0 no changes, 1 update
    /// to a new release.
    /// </summary>
    public class AppChangesDTO
    {
        public string ChannelName { get; set; }

        public string ReleaseName { get; set; }

        public int AppEvent { get; set; }

        public string Message { get; set; }
    }
}
