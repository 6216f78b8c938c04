/*
 * Defines the enumerations that describe device hardware and firmware settings. These cover
 * application kinds, CAN ports, definition types, key presses, touch tunings, update component
 * kinds, resource locations, supported conduits and platforms, and serial port settings. Many
 * members carry explicit numbers, so each name keeps the same number wherever it appears in the
 * list. DataContract and EnumMember attributes mark the enums that take part in data-contract
 * serialization, and Description attributes hold display text.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    #region Enums

    /// <summary>
    /// The values run 0 to 42 with no gaps, and each is set explicitly, so reordering the members
    /// keeps their numbers.
    /// </summary>
    public enum ApplicationTypes
    {
        GenericApp = 0,
        Bluetooth = 1,
        CANProMgr = 2,
        CANUpdate = 3,
        CCM = 4,
        ConnectedDisplay = 5,
        Cruise = 6,
        DataSim = 7,
        DigitalIn = 8,
        Dm1 = 9,
        GoProClient = 10,
        HighCurrentPdmApp = 11,
        HttpConn = 12,
        IO = 13,
        J1939 = 14,
        Keyboard = 15,
        Keys = 16,
        Datalogger = 17,
        BTApp = 18,
        M2MapsApp = 19,
        Maps = 20,
        MediaApp = 21,
        Menu = 22,
        Mhrs = 23,
        Modbus = 24,
        NVMgr = 25,
        PdmApp = 26,
        PdfApp = 27,
        PVDiscovery = 28,
        Radio = 29,
        Screen = 30,
        System = 31,
        Storyboard = 32,
        UIApp = 33,
        VectorCANApp = 34,
        VideoApp = 35,
        DigitalVideoApp = 36,
        InternalController = 37,
        Startup = 38,
        Screenshot = 39,
        IMU = 40,
        TestApp = 41,
        OtaFirmwareUpdate = 42,
    }

    public enum CanPortId
    {
        None,
        CANPort1,
        CANPort2,
        CANPort3,
        CANPort4
    }

    /// <summary>
    /// InstrumentCluster has the same value (1) as M2HardwareDefinition, so a value of 1 cannot
    /// tell the two names apart, and converting it to text can give either name.
    /// </summary>
    public enum DefinitionTypes
    {
        UnknownType = 0,
        M2HardwareDefinition = 1,
        InstrumentCluster = M2HardwareDefinition,
        P5Platform = 2,
    }

    /// <summary>
    /// As a Flags enum, several key events combine; for example, Press | Hold is 6. Each member is
    /// an EnumMember, so every named flag is serialized.
    /// </summary>
    [DataContract(Name = "KeyPressTypes")]
    [Flags]
    public enum KeyPressTypes
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Up = 1,
        [EnumMember]
        Press = 2,
        [EnumMember]
        Hold = 4,
        [EnumMember]
        Power = 8
    }

    /// <summary>
    /// The values are not contiguous (0, 10, 30 to 33, 61 to 74 and 1000 to 1010), so code should
    /// not step through them arithmetically. The Description attribute gives the text shown for
    /// each tune.
    /// </summary>
    public enum M2TouchTuneType : int
    {
        [Description("None")]
        TouchNone = 0,
        [Description("AT-Patron (Glove Touch)")]
        Touch800x480PatronTune1 = 10,
        [Description("AT-Scallywag (Tune1)")]
        Touch800x480ScallwagTune1 = 30,
        [Description("AT-Marine 11inch (Water Rejection Legacy Tune)")]
        Touch1280x764Tune1 = 31,
        [Description("AT-Marine 11inch (Water Rejection Portrait Tune)")]
        Touch1280x764Tune3 = 33,
        [Description("AT-Marine 12inch (Tune1)")]
        Touch1280x480Tune1 = 61,
        [Description("AT-Caribou 10.25inch (Tune1)")]
        Touch1920x720CaribouTune1 = 62,
        [Description("AT-Haku (Tune1)")]
        Touch800x480HakuTune1 = 70,
        [Description("AT-Prisoner 12 (Tune1)")]
        Touch1280x800PrisonerTune1 = 71,
        [Description("AT-Prisoner 15 (Tune1)")]
        Touch1920x720PrisonerTune1 = 72,
        [Description("AT-Cosmo (Tune1)")]
        Touch800x480CosmoTune1 = 73,
        [Description("AT-Talisker (Tune1)")]
        Touch640x512TaliskerTune1 = 74,
        [Description("7inch FW04400201B3 (25s Timeout)")]
        FW04400201B3 = 1000,
        [Description("7inch Glove FW04400301A0")]
        FW04400301A0 = 1001,
        [Description("Marine 11inch +90 FW04400401A9 (25s Timeout")]
        FW04400401A9 = 1002,
        [Description("Marine 12inch FW04400501A7 (25s Timeout")]
        FW04400501A7 = 1005,
        [Description("Marine 11inch +90 FW04400701A0")]
        FW04400701A0 = 1007,
        [Description("Marine 11inch -90 FW04400801A0")]
        FW04400801A0 = 1008,
        [Description("Marine 7inch FW04400601A1")]
        FW04400601A1 = 1009,
        [Description("Marine 11inch FW04401001A1")]
        FW04401001A1 = 1010,
    }

    /// <summary>
    /// The members are listed out of numeric order. Begin is 1 and End is 12, yet several members
    /// lie above 12 (InstallEngine is 19 and HardwareConfigProto is 23), so a numeric range from
    /// Begin to End does not cover all members.
    /// </summary>
    public enum PtswComponentType
    {
        Begin = 1,
        InstallEngine = 19,
        BTFirmware = 6,
        PIC = 7,
        Touch = 9,
        Otp = 13,
        InternalController = 17,
        NorImage = 14,
        HardwareConfigProto = 23,
        Cypress = 18,
        Custom = 15,
        Config = 5,
        End = 12
    }
    /// <summary>
    /// Internal, so it is visible only inside this assembly.
    /// </summary>
    internal enum ResourceLocationType
    {
        Unknown,
        StandardColorString,
        StandardColorBinary,
        BinaryResource,
        ColorInternalString,
        ColorInternalBinary,
        SparkBinary,
        CoreProperties
    }

    public enum SupportMode
    {
        Supported,
        NotSupported,
        Possible
    }

    /// <summary>
    /// Each conduit is one bit, so a device can declare several; for example, SerialConduit |
    /// USBConduit is 18.
    /// </summary>
    [DataContract(Name = "SupportedConduits")]
    [Flags]
    public enum SupportedConduits
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        WebConduit = 1,
        [EnumMember]
        SerialConduit = 2,
        [EnumMember]
        ECOMConduit = 4,
        [EnumMember]
        RP1210Conduit = 8,
        [EnumMember]
        USBConduit = 16,
        [EnumMember]
        ProtoBufferConduit = 32
    }

    /// <summary>
    /// Not a Flags enum, so a value names exactly one platform.
    /// </summary>
    [DataContract(Name = "SupportedPlatforms")]
    public enum SupportedPlatforms
    {
        [EnumMember]
        MidCost = 0,
        [EnumMember]
        LowCost = 1,
        [EnumMember]
        BDSMonochrome = 2,
        [EnumMember]
        BDSMonochrome10 = 3,
        [EnumMember]
        ProgrammingKitLowCost = 4,
        [EnumMember]
        ProgrammingKitMidCost = 5
    }
    public enum SerialCommunicationStandard
    {
        None,
        RS232,
        RS485
    }
    public enum SerialPortParity
    {
        None = 0,
        Odd,
        Even
    }

    /// <summary>
    /// RTU and TCP variants are separate members, and master/slave and client/server roles are
    /// separate members too.
    /// </summary>
    public enum SerialPortProtocol
    {
        None = 0,
        PvaGauge = 1,
        ModbusRtuMaster = 2,
        ModbusRtuSlave = 3,
        ModbusTcpClient = 4,
        ModbusTcpServer = 5,
        Disabled = 6,
        LocalDisplay = 7,
        RemoteDisplay = 8
    }

    /// <summary>
    /// The numeric value equals the number of stop bits.
    /// </summary>
    public enum SerialPortStopBits
    {
        One = 1,
        Two = 2
    }

    #endregion Enums
}
