using System.Collections.Generic;
using Ahsoka.Installer;
using ProtoBuf;

namespace Ahsoka.Services.System
{
    /// <summary>
    /// Values are quarter turns clockwise, e.g. Rotate270 is 3.
    /// </summary>
    [ProtoContract]
    public enum BootLogoRotation
    {
        /// <summary>
        /// No rotation
        /// </summary>
        [ProtoEnum(Name = "NO_ROTATION")]
        NoRotation = 0,

        /// <summary>
        /// Rotate 90°
        /// </summary>
        [ProtoEnum(Name = "ROTATE_90")]
        Rotate90 = 1,

        /// <summary>
        /// Rotate 180°
        /// </summary>
        [ProtoEnum(Name = "ROTATE_180")]
        Rotate180 = 2,

        /// <summary>
        /// Rotate 270°
        /// </summary>
        [ProtoEnum(Name = "ROTATE_270")]
        Rotate270 = 3,
    }
    
    /// <summary>
    /// Platform-specific back end for the system service; brightness is passed as a percentage.
    /// </summary>
    internal interface IServiceImplementation
    {
        string GetHardwareSerialNumber();
        string GetHardwareModel();
        int GetBrightness();
        void SetBrightness(int percent);

        void Reboot();
        double GetCPUTemp();
        void SetBootLogo(string logoPath);
        void ShutdownApplication(int shutDownCode);
        Dictionary<string, string> GetPlatformVersions();
    }

    /// <summary>
    /// Types of shutdowns to occur
    /// </summary>
    [ProtoContract]
    public enum ShutdownTypes
    {
        /// <summary>
        /// Shuts off the control service
        /// </summary>
        [ProtoEnum(Name = "SHUTDOWN_SERVICES")]
        ShutdownServices = 0,
        /// <summary>
        /// Shuts off the application
        /// </summary>
        [ProtoEnum(Name = "SHUTDOWN_APPLICATION")]
        ShutdownApplication = 1,
        /// <summary>
        /// Reboots the hardware
        /// </summary>
        [ProtoEnum(Name = "REBOOT")]
        Reboot = 2
    }
}
