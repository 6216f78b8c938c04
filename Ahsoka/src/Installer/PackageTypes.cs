using ProtoBuf;
using System;

namespace Ahsoka.Installer
{
    public enum PackageType
    {
        unknown,
        opvEncrypted, // Contains Encrypted Package, must be installed on a device
        opvClear, // Contains Zip Package that can be opened with any unpacker
        File, // A single firmware file
        Software, // A software package
    }

    /// <summary>
    /// These values are bit flags that can be combined, for example PassKeyOnInstall |
    /// SerialNumberLocked = 0x9.
    /// </summary>
    public enum SecurityModes
    {
        None = 0,
        PassKeyOnInstall = 0x1,
        PassKeyOnOverwrite = 0x2,
        ModelNumberLocked = 0x4,
        SerialNumberLocked = 0x8,
        UnencryptedFile = 0x10,

        /// <summary>
        /// Install needs the pass key, kept in a hardware key
        /// </summary>
        HardwareKey = 0x20,

        /// <summary>
        /// Install needs the pass key, kept in a software key
        /// </summary>
        SoftwareKey = 0x40,
    }

    public enum CPPProjectType
    {
        QT,
        VSCode
    }

    public enum ApplicationType
    {
        Unknown = 0,
        Script,
        Dotnet,
        /// <summary>
        /// Cpp is fixed at 4, so value 3 is unassigned; CODESYS is 5 and IxtaTix is 6.
        /// </summary>
        Cpp = 4,
        CODESYS,
        IxtaTix,
        Firmware,
        NotApplicable,
    }
    /// <summary>
    /// Key file storage is used for multiple keys (device Key, Package Signing Key)
    /// This Enum indicates the type of Key that was loaded.
    /// </summary>
    public enum KeyTypes
    {
        DeviceKey,
        PackageSigningKey,
        ServiceKey,
    }
}
