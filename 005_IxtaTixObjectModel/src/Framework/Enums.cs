using System;
using System.Diagnostics.CodeAnalysis;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Flags enum, so formats can be combined, such as ConfigToolFormat | SmallDeviceFormat = 0x05.
    /// </summary>
    [Flags]
    public enum SerializerFormats
    {
        None                    = 0x00,
        ConfigToolFormat        = 0x01,
        LargeDeviceFormat       = 0x02,
        SmallDeviceFormat       = 0x04,

        // The files name the formats under many other names; each is one of the values above.
        // Read and written as the configuration-tool XML (file sections, exports, XML-only hooks)
        Ade = ConfigToolFormat,
        Application = ConfigToolFormat,
        Database = ConfigToolFormat,
        DebugXML = ConfigToolFormat,
        Default = ConfigToolFormat,
        Design = ConfigToolFormat,
        Editor = ConfigToolFormat,
        EntityXML = ConfigToolFormat,
        External = ConfigToolFormat,
        FlatbufferDBImport = ConfigToolFormat,
        GaugeFormat = ConfigToolFormat,
        IxtaTix = ConfigToolFormat,
        JSONStorage = ConfigToolFormat,
        LanbeTro = ConfigToolFormat,
        M2 = ConfigToolFormat,
        Management = ConfigToolFormat,
        Native = ConfigToolFormat,
        NoChanges = ConfigToolFormat,
        PVCSerializer = ConfigToolFormat,
        Primitive = ConfigToolFormat,
        ProtoBuf = ConfigToolFormat,
        Save = ConfigToolFormat,
        Scratchpad = ConfigToolFormat,
        SecondExtended = ConfigToolFormat,
        Text = ConfigToolFormat,
        TextV1 = ConfigToolFormat,
        V09g = ConfigToolFormat,
        XML = ConfigToolFormat,
        Xml = ConfigToolFormat,
        XmlFile = ConfigToolFormat,
        // Large device binary image (device messages, platform checks, the first format of a device pair)
        BIN = LargeDeviceFormat,
        BackgroundExport = LargeDeviceFormat,
        BackwardCompatibleXml = LargeDeviceFormat,
        BinaryChildEntity = LargeDeviceFormat,
        BinaryFile = LargeDeviceFormat,
        BinaryFormat = LargeDeviceFormat,
        BinaryOnly = LargeDeviceFormat,
        BinaryServer = LargeDeviceFormat,
        BinaryTar = LargeDeviceFormat,
        BinaryV2 = LargeDeviceFormat,
        ComposedXml = LargeDeviceFormat,
        ConfigurationXml = LargeDeviceFormat,
        Custom = LargeDeviceFormat,
        Deserialize = LargeDeviceFormat,
        Device = LargeDeviceFormat,
        DeviceCSharp = LargeDeviceFormat,
        DeviceConfig = LargeDeviceFormat,
        DeviceConfiguration = LargeDeviceFormat,
        EFF = LargeDeviceFormat,
        ExportToFolder = LargeDeviceFormat,
        Gauge = LargeDeviceFormat,
        GaugeExportPreEsh = LargeDeviceFormat,
        GeneratedConfig = LargeDeviceFormat,
        IPicture = LargeDeviceFormat,
        IxtaTixNetRuntime = LargeDeviceFormat,
        JSON = LargeDeviceFormat,
        Local = LargeDeviceFormat,
        ObjectModel = LargeDeviceFormat,
        P200 = LargeDeviceFormat,
        PersistentStorage = LargeDeviceFormat,
        ProgramConfiguration = LargeDeviceFormat,
        Proto = LargeDeviceFormat,
        Protobuf = LargeDeviceFormat,
        Protocol = LargeDeviceFormat,
        Qix = LargeDeviceFormat,
        ServiceClient = LargeDeviceFormat,
        Transfers = LargeDeviceFormat,
        Unity = LargeDeviceFormat,
        XamlClient = LargeDeviceFormat,
        XmlCustomSerializerAttribute = LargeDeviceFormat,
        v4p1 = LargeDeviceFormat,
        // Small device binary image (the second format of a device pair)
        BXML = SmallDeviceFormat,
        BackendVDT = SmallDeviceFormat,
        BinaryChildEntityCollection = SmallDeviceFormat,
        BinaryClient = SmallDeviceFormat,
        BinaryContentManager = SmallDeviceFormat,
        BinaryV2B = SmallDeviceFormat,
        Binary_ConfigurationInformation = SmallDeviceFormat,
        BinCompressed = SmallDeviceFormat,
        ClientConfiguration = SmallDeviceFormat,
        Cloud = SmallDeviceFormat,
        ConfigTool = SmallDeviceFormat,
        Console = SmallDeviceFormat,
        Deploy = SmallDeviceFormat,
        DynamicRuntimeBinary = SmallDeviceFormat,
        ExportImport = SmallDeviceFormat,
        ExportInMemory = SmallDeviceFormat,
        Firmware = SmallDeviceFormat,
        GaugeDescriptor = SmallDeviceFormat,
        GaugeExport = SmallDeviceFormat,
        Globals = SmallDeviceFormat,
        Instance = SmallDeviceFormat,
        Json = SmallDeviceFormat,
        McpBinary = SmallDeviceFormat,
        Preset = SmallDeviceFormat,
        XMLWithChildren = SmallDeviceFormat,
        // Both device images and no XML
        AllDevices = LargeDeviceFormat | SmallDeviceFormat,
        ClientOnly = LargeDeviceFormat | SmallDeviceFormat,
        PackedBinary = LargeDeviceFormat | SmallDeviceFormat,
        // Every format
        All = ConfigToolFormat | LargeDeviceFormat | SmallDeviceFormat,
        BinaryAndXml = ConfigToolFormat | LargeDeviceFormat | SmallDeviceFormat,
        Both = ConfigToolFormat | LargeDeviceFormat | SmallDeviceFormat,
        CompressedBoth = ConfigToolFormat | LargeDeviceFormat | SmallDeviceFormat,
        Full = ConfigToolFormat | LargeDeviceFormat | SmallDeviceFormat,
        // No format
        Neither = None,
        // Property formats named only on declarations: kept in the XML file and the large device image
        AhsokaXml = ConfigToolFormat | LargeDeviceFormat,
        AllConfigurationFiles = ConfigToolFormat | LargeDeviceFormat,
        ApplicationXml = ConfigToolFormat | LargeDeviceFormat,
        Attribute = ConfigToolFormat | LargeDeviceFormat,
        Binary = ConfigToolFormat | LargeDeviceFormat,
        BinarySerialized = ConfigToolFormat | LargeDeviceFormat,
        Clipboard = ConfigToolFormat | LargeDeviceFormat,
        Compact = ConfigToolFormat | LargeDeviceFormat,
        Complete = ConfigToolFormat | LargeDeviceFormat,
        Config = ConfigToolFormat | LargeDeviceFormat,
        ConfigFile = ConfigToolFormat | LargeDeviceFormat,
        Configuration = ConfigToolFormat | LargeDeviceFormat,
        Data = ConfigToolFormat | LargeDeviceFormat,
        Definition = ConfigToolFormat | LargeDeviceFormat,
        DescriptionOnly = ConfigToolFormat | LargeDeviceFormat,
        DesignerFormat = ConfigToolFormat | LargeDeviceFormat,
        Document = ConfigToolFormat | LargeDeviceFormat,
        DynamicRuntime = ConfigToolFormat | LargeDeviceFormat,
        Export = ConfigToolFormat | LargeDeviceFormat,
        Export_V1 = ConfigToolFormat | LargeDeviceFormat,
        File = ConfigToolFormat | LargeDeviceFormat,
        FirstExtended = ConfigToolFormat | LargeDeviceFormat,
        Flatbuffer = ConfigToolFormat | LargeDeviceFormat,
        Framework = ConfigToolFormat | LargeDeviceFormat,
        Guid = ConfigToolFormat | LargeDeviceFormat,
        Secondary = ConfigToolFormat | LargeDeviceFormat,
        Importer = ConfigToolFormat | LargeDeviceFormat,
        LanbeTroList = ConfigToolFormat | LargeDeviceFormat,
        Legacy = ConfigToolFormat | LargeDeviceFormat,
        List = ConfigToolFormat | LargeDeviceFormat,
        MapToParent = ConfigToolFormat | LargeDeviceFormat,
        Number = ConfigToolFormat | LargeDeviceFormat,
        Package = ConfigToolFormat | LargeDeviceFormat,
        PackageExport = ConfigToolFormat | LargeDeviceFormat,
        Persist = ConfigToolFormat | LargeDeviceFormat,
        Persisted = ConfigToolFormat | LargeDeviceFormat,
        Platform = ConfigToolFormat | LargeDeviceFormat,
        PlatformSpecific = ConfigToolFormat | LargeDeviceFormat,
        Primary = ConfigToolFormat | LargeDeviceFormat,
        PrimaryXmlElement = ConfigToolFormat | LargeDeviceFormat,
        Profile = ConfigToolFormat | LargeDeviceFormat,
        Program_V8_5_2_9 = ConfigToolFormat | LargeDeviceFormat,
        ProjectConfiguration = ConfigToolFormat | LargeDeviceFormat,
        RobotVisionTablet = ConfigToolFormat | LargeDeviceFormat,
        SentToDevice = ConfigToolFormat | LargeDeviceFormat,
        Sentence = ConfigToolFormat | LargeDeviceFormat,
        Serialize = ConfigToolFormat | LargeDeviceFormat,
        Skip = ConfigToolFormat | LargeDeviceFormat,
        Sql = ConfigToolFormat | LargeDeviceFormat,
        Standard = ConfigToolFormat | LargeDeviceFormat,
        StringValueElement = ConfigToolFormat | LargeDeviceFormat,
        StringWithoutJson = ConfigToolFormat | LargeDeviceFormat,
        TextOptimized = ConfigToolFormat | LargeDeviceFormat,
        TextXml = ConfigToolFormat | LargeDeviceFormat,
        Update = ConfigToolFormat | LargeDeviceFormat,
        XAML = ConfigToolFormat | LargeDeviceFormat,
        XmlAndJsonCompatible = ConfigToolFormat | LargeDeviceFormat,
        XmlAttribute = ConfigToolFormat | LargeDeviceFormat,
        XmlElement = ConfigToolFormat | LargeDeviceFormat,
        YamlFile = ConfigToolFormat | LargeDeviceFormat,
        Yes = ConfigToolFormat | LargeDeviceFormat,
        v4p0 = ConfigToolFormat | LargeDeviceFormat
    }

    [Flags]
    public enum ActivityType
    {
        /// <summary>
        /// All is 0, so HasFlag(ActivityType.All) is true for every value. Test for it with
        /// equality instead.
        /// </summary>
        All                             = 0x00,
        StateDiagramingActivity         = 0x01,
        EmbeddedProgrammingActivity     = 0x02,
        // Names the programming files use for the embedded (compiled) activity.
        RealTime                        = EmbeddedProgrammingActivity,
        Action                          = EmbeddedProgrammingActivity
    }

    public enum UserCommandType
    {
        AddedItem,
        RemovedItem,
        PropertyChange
    }

    public enum ImageFileType
    {
        BIN,
        JPEG,
        PNG,
        TIFF,
        BMP
    }

    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Enum value names are sent down to the device--DO NOT change them unless you know what you are doing.")]
    public enum FastBitmapDataFormat
    {
        None = 0x00,
        ImageFmt1bppUncompressed = 0x01,
        /// <summary>
        /// The compressed value is the uncompressed value with the high bit set (0x80 | 0x01).
        /// </summary>
        ImageFmt1bppCompressed = 0x81
    }

    public enum FastBitmapCompression
    {
        None = 0x00,
        LZSS = 0x01,
        RLE = 0x02
    }
}
