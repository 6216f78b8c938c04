using System;
using System.Runtime.InteropServices;
using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.Core.NextGenPackage
{
    /// <summary>
    /// Security options of an install package header; PasswordOnInstall and ModelNumberLocked are
    /// the install-time password and model number checks, Unencrypted marks clear component data
    /// and Asymmetric a package signed with a certificate.
    /// </summary>
    [Flags]
    public enum SecurityModes
    {
        None = 0,
        PasswordOnInstall = 1,
        PasswordOnOverwrite = 2,
        ModelNumberLocked = 4,
        SerialNumberLocked = 8,
        Unencrypted = 16,
        Asymmetric = 32,
    }

    /// <summary>
    /// The 664-byte header at the start of every install package; NumberOfComponents component
    /// entries follow it.
    /// </summary>
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public unsafe struct InstallPackage
    {
        [FieldOffset(0)] public Int32 TypeID;
        [FieldOffset(4)] public Int32 PackageStructureVersion;
        [FieldOffset(8)] public HardwareFamilyType HardwareFamily;
        [FieldOffset(12)] public HardwareTemplateType HardwareTemplate;
        [FieldOffset(16)] public SecurityModes SecurityMode;
        [FieldOffset(20)] public fixed byte SecurityPassKey[128];
        [FieldOffset(148)] public fixed byte SecurityPartNumber[128];
        [FieldOffset(276)] public fixed byte SecuritySerialNumber[128];
        [FieldOffset(404)] public fixed byte IxtaTixData[256];
        [FieldOffset(660)] public Int32 NumberOfComponents;
    }
}
