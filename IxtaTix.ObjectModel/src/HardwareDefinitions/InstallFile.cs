using System;
using System.Runtime.InteropServices;


namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Implicit values, Unknown 0 to eTV480 9. Stored as a 4-byte int at offset 12 of
    /// InstallPackage, so add members only at the end.
    /// </summary>
    public enum HardwareTemplates
    {
        Unknown,
        eHv70014Button,     // 7" Troubleshooter Button, no bluetooth
        eHv70010Button,     // 7" Troubleshooter Button, no bluetooth
        eHv7005Button,      // 7" Troubleshooter Button, no bluetooth
        eHv7001Button,      // 7" Troubleshooter Button, no bluetooth
        eHv7008Button,      // 7" Troubleshooter Button, bluetooth
        eHv4508Button,      // 4.5" Troubleshooter Button, bluetooth
        eHv4504Button,      // 4.5" Troubleshooter Button, no bluetooth
        ePV480,             // 4.8" Rebranded Snowman
        eTV480            // 4.8" CM Screen
    };
    /// <summary>
    /// BTFirmware aliases BTFirmwareIAP (6), so PIC is 7 and End is 12. Stored as 4 bytes at offset
    /// 0 of InstallComponent, whose fields end at byte 32 with no padding.
    /// </summary>
    public enum ComponentType
    {
        Unknown,
        Begin,
        Bootstrap,
        OS,
        App,
        Config,
        BTFirmwareIAP,
        BTFirmware = BTFirmwareIAP,
        PIC,
        Ipl,
        Touch,
        Media,
        NNGMaps,
        End

    };

    /// <summary>
    /// Stored as 4 bytes at offset 8 of InstallComponent; Unknown is 0, TarGZ is 1.
    /// </summary>
    public enum ComponentDataType
    {
        Unknown,
        TarGZ
    };

    /// <summary>
    /// Modes combine bitwise: PasswordOnInstall | SerialNumberLocked is 9.
    /// </summary>
    [Flags]
    public enum SecurityModes
    {
        None = 0,                   // no security mode enabled
        PasswordOnInstall = 1,      // password is required on each install 
        PasswordOnOverwrite = 2,    // password is required only on just install or each overwrite
        ModelNumberLocked = 4,      // model number must match what was in _access.txt or no update
        SerialNumberLocked = 8      // serial number must match what was in _access.txt or no update

    };

    /// <summary>
    /// Stored as 4 bytes at offset 8 of InstallPackage.
    /// </summary>
    public enum M2HardwareFamily
    {
        Unknown,
        M2SevenInchDisplay,          // mainstream 7" with EM - normal eGUI
        M2SevenInchFeatureBitsDisplay  // mainstream 7" with EM - feature bit based GUI
    };

    /// <summary>
    /// Defines a component within an install package.
    /// </summary>
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct InstallComponent
    {
        /// <summary>
        /// Type of component to install.
        /// </summary>
        [FieldOffset(0)]
        public ComponentType ComponentType;

        /// <summary>
        /// Version of the component. currently v1.
        /// </summary>
        [FieldOffset(4)]
        public Int32 Version;

        /// <summary>
        /// Type of data contained. currently Tar.Gz or Unknown which should be ignored.
        /// </summary>
        [FieldOffset(8)]
        public ComponentDataType DataType;

        /// <summary>
        /// Size of data contained in package
        /// </summary>
        [FieldOffset(12)]
        public Int64 DataSize;

        /// <summary>
        /// Offset in package of where data is located
        /// </summary>
        [FieldOffset(20)]
        public Int64 DataOffset;

        /// <summary>
        /// CRC of data contained in package
        /// </summary>
        [FieldOffset(28)]
        public UInt32 DataCRC;
    };

    /// <summary>
    /// Defines a IxtaTix software install package
    /// </summary>
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public unsafe struct InstallPackage
    {
        /// <summary>
        /// Constant type id for file
        /// </summary>
        [FieldOffset(0)]
        public Int32 TypeID;

        /// <summary>
        /// Structure version for this index block
        /// </summary>
        [FieldOffset(4)]
        public Int32 PackageStructureVersion;

        /// <summary>
        /// Defines the platform type targeted for the update.
        /// </summary>
        [FieldOffset(8)]
        public M2HardwareFamily HardwareFamily;

        /// <summary>
        /// Defines the model number template targeted for the update.
        /// </summary>
        [FieldOffset(12)]
        public HardwareTemplates HardwareTemplate;

        /// <summary>
        /// Defines the security parameters targeted for the update.
        /// </summary>
        [FieldOffset(16)]
        public SecurityModes SecurityMode;

        /// <summary>
        /// PassKey is for file verification.
        /// </summary>
        [FieldOffset(20)]
        public fixed byte SecurityPassKey[128];

        /// <summary>
        /// Defines the model number targeted for the update.
        /// </summary>
        [FieldOffset(148)]
        public fixed byte SecurityPartNumber[128];

        /// <summary>
        /// Defines the serial number this package is targeted for.
        /// </summary>
        [FieldOffset(276)]
        public fixed byte SecuritySerialNumber[128];

        /// <summary>
        /// Fields run back to back with no padding: three 128-byte buffers span bytes 20 to 403,
        /// this 256-byte block spans 404 to 659, and the count sits at 660, so the header is 664
        /// bytes.
        /// </summary>
        [FieldOffset(404)]
        public fixed byte IxtaTixData[256];

        /// <summary>
        /// Count of components included in the file.
        /// </summary>
        [FieldOffset(660)]
        public Int32 NumberOfComponents;



    };
}
