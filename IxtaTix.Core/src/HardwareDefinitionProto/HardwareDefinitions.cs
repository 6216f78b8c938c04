/*
 * Defines protobuf-net message classes for a hardware definition. The root HardwareDefinition
 * holds descriptive strings, nested configuration and capability messages, a repeated list of CAN
 * port definitions, a repeated list of component resource references, and an OtpSettings message
 * of per-feature selections. Every optional scalar uses the same scheme: a nullable private
 * backing field, a public property that substitutes a default while that field is null, a
 * ShouldSerializeX method that protobuf-net calls so it writes the field only when set, and a
 * ResetX method that returns it to unset. Each class implements IExtensible, so fields it does not
 * declare are kept through a deserialize-then-serialize round trip. Nothing here validates values;
 * the classes only carry data between the serializer and callers.
 */
namespace IxtaTix.Core.HardwareDefinitionProto
{

    /// <summary>
    /// Root message. On the wire each member is identified only by its ProtoMember number, not by
    /// its name or where it is declared. Renaming a property keeps old data readable, but changing
    /// or reusing a number makes earlier data decode into the wrong member.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class HardwareDefinition : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds any fields read from the wire whose numbers match no ProtoMember in this class.
        /// protobuf-net stores them here and writes them back on serialization, so data carrying
        /// extra fields is not lost when it passes through this type.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IExtensible
        /// reference. Extensible.GetExtensionObject writes through the ref into the backing field.
        /// With createIfMissing true it allocates storage on first use; with false it returns
        /// whatever is already there, which is null when no unknown fields were read.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Optional int32 field 1. The property hides presence: reading it gives 0 both when the
        /// field is unset and when 0 was assigned, so a caller that must tell these apart has to
        /// call ShouldSerializeDefinitionVersion.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public int DefinitionVersion
        {
            // GetValueOrDefault maps the unset (null) state to 0 without throwing.
            get => __pbn__DefinitionVersion.GetValueOrDefault();
            set => __pbn__DefinitionVersion = value;
        }
        /// <summary>
        /// protobuf-net finds this method by naming convention and calls it before writing the
        /// member; false omits field 1 entirely. Example: a new HardwareDefinition writes no field
        /// 1, but after DefinitionVersion = 0 it writes field 1 with value 0, and a reader sees the
        /// field as present.
        /// </summary>
        public bool ShouldSerializeDefinitionVersion() => __pbn__DefinitionVersion != null;
        /// <summary>
        /// After this the getter yields 0 and ShouldSerializeDefinitionVersion returns false, the
        /// same as on a freshly constructed instance.
        /// </summary>
        public void ResetDefinitionVersion() => __pbn__DefinitionVersion = null;
        /// <summary>
        /// Null means the field was never assigned or was absent from parsed data. Writing the
        /// default back through the property loses that distinction.
        /// </summary>
        private int? __pbn__DefinitionVersion;

        /// <summary>
        /// String field 2. DefaultValue("") declares the implicit value as empty, which matches
        /// what the getter returns while the field is unset.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FromIxtaTixVersion
        {
            // The getter never returns null, so callers need no null checks, but an empty result
            // does not show whether the field was present.
            get => __pbn__FromIxtaTixVersion ?? "";
            // Assigning null is the same as calling ResetFromIxtaTixVersion. Assigning ""
            // marks the field present and it is serialized as an empty string.
            set => __pbn__FromIxtaTixVersion = value;
        }
        /// <summary>
        /// Besides the serializer, callers can use this to learn whether a version string actually
        /// came from the data rather than from the empty fallback.
        /// </summary>
        public bool ShouldSerializeFromIxtaTixVersion() => __pbn__FromIxtaTixVersion != null;
        public void ResetFromIxtaTixVersion() => __pbn__FromIxtaTixVersion = null;
        private string __pbn__FromIxtaTixVersion;

        /// <summary>
        /// Field 3 is independent of field 2. Nothing here requires one to be set when the other
        /// is, or compares their contents.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ToIxtaTixVersion
        {
            get => __pbn__ToIxtaTixVersion ?? "";
            set => __pbn__ToIxtaTixVersion = value;
        }
        public bool ShouldSerializeToIxtaTixVersion() => __pbn__ToIxtaTixVersion != null;
        public void ResetToIxtaTixVersion() => __pbn__ToIxtaTixVersion = null;
        private string __pbn__ToIxtaTixVersion;

        /// <summary>
        /// Copying between instances copies the value but can change presence. Example:
        /// a.DefinitionName = b.DefinitionName, where b never set it, stores "" in a. From then on
        /// a writes field 4 as an empty string, while b writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DefinitionName
        {
            get => __pbn__DefinitionName ?? "";
            set => __pbn__DefinitionName = value;
        }
        public bool ShouldSerializeDefinitionName() => __pbn__DefinitionName != null;
        public void ResetDefinitionName() => __pbn__DefinitionName = null;
        private string __pbn__DefinitionName;

        [global::ProtoBuf.ProtoMember(5)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DefinitionDescription
        {
            get => __pbn__DefinitionDescription ?? "";
            set => __pbn__DefinitionDescription = value;
        }
        public bool ShouldSerializeDefinitionDescription() => __pbn__DefinitionDescription != null;
        public void ResetDefinitionDescription() => __pbn__DefinitionDescription = null;
        private string __pbn__DefinitionDescription;

        /// <summary>
        /// Field 6 is plain text stored exactly as assigned, with no trimming or format check.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6)]
        [global::System.ComponentModel.DefaultValue("")]
        public string InspectedBy
        {
            get => __pbn__InspectedBy ?? "";
            set => __pbn__InspectedBy = value;
        }
        public bool ShouldSerializeInspectedBy() => __pbn__InspectedBy != null;
        public void ResetInspectedBy() => __pbn__InspectedBy = null;
        private string __pbn__InspectedBy;

        /// <summary>
        /// Optional bool field 7. Unset reads as false, so false from the getter alone cannot
        /// distinguish an explicit false from absence.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7)]
        public bool OnlyInAllRelease
        {
            get => __pbn__OnlyInAllRelease.GetValueOrDefault();
            set => __pbn__OnlyInAllRelease = value;
        }
        public bool ShouldSerializeOnlyInAllRelease() => __pbn__OnlyInAllRelease != null;
        public void ResetOnlyInAllRelease() => __pbn__OnlyInAllRelease = null;
        private bool? __pbn__OnlyInAllRelease;

        /// <summary>
        /// Nested message from another namespace, held as a plain reference with no presence
        /// helpers. Null means absent, and protobuf-net writes nothing for a null member. Readers
        /// must null-check before dereferencing, because data without field 9 leaves this null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9)]
        public global::IxtaTix.Core.HardwareConfigurationProto.HardwareConfiguration HardwareConfiguration { get; set; }

        /// <summary>
        /// Repeated field 16. The list is created with the object and has no setter, so
        /// protobuf-net adds parsed items to this same instance, and callers change it with Add,
        /// Remove or Clear rather than replacing it. An empty list writes nothing. Deserializing
        /// into an instance that already has items appends to them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16)]
        public global::System.Collections.Generic.List<global::IxtaTix.Core.HardwareDefinitionProto.CANPortDefinition> CanPorts { get; } = new global::System.Collections.Generic.List<global::IxtaTix.Core.HardwareDefinitionProto.CANPortDefinition>();

        /// <summary>
        /// Field 8 is declared after field 16 here, and this has no effect: only the number decides
        /// how the field is encoded and matched.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Group
        {
            get => __pbn__Group ?? "";
            set => __pbn__Group = value;
        }
        public bool ShouldSerializeGroup() => __pbn__Group != null;
        public void ResetGroup() => __pbn__Group = null;
        private string __pbn__Group;

        /// <summary>
        /// Enum field 10. While the field is unset the getter returns eTemplateUnknown, and
        /// DefaultValue names that same member, so the declared default and the fallback agree.
        /// Assigning eTemplateUnknown explicitly still marks the field present, and it is written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.HardwareTemplateType.eTemplateUnknown)]
        public global::IxtaTix.Core.HardwareDefinitionProto.HardwareTemplateType HardwareTemplate
        {
            // The ?? fallback applies only when the nullable is null. A stored enum value that
            // matches no named member is returned unchanged.
            get => __pbn__HardwareTemplate ?? global::IxtaTix.Core.HardwareDefinitionProto.HardwareTemplateType.eTemplateUnknown;
            set => __pbn__HardwareTemplate = value;
        }
        public bool ShouldSerializeHardwareTemplate() => __pbn__HardwareTemplate != null;
        public void ResetHardwareTemplate() => __pbn__HardwareTemplate = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.HardwareTemplateType? __pbn__HardwareTemplate;

        /// <summary>
        /// Field 11 holds the OtpSettings message defined below. Like the other message-typed
        /// members, it stays null until assigned or parsed.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11)]
        public global::IxtaTix.Core.HardwareDefinitionProto.OtpSettings OTP { get; set; }

        /// <summary>
        /// Fields 19, 20 and 21 are three independent strings. Nothing here ties them together or
        /// checks that they are set as a group.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19)]
        [global::System.ComponentModel.DefaultValue("")]
        public string BootloaderFirmwareInfo
        {
            get => __pbn__BootloaderFirmwareInfo ?? "";
            set => __pbn__BootloaderFirmwareInfo = value;
        }
        public bool ShouldSerializeBootloaderFirmwareInfo() => __pbn__BootloaderFirmwareInfo != null;
        public void ResetBootloaderFirmwareInfo() => __pbn__BootloaderFirmwareInfo = null;
        private string __pbn__BootloaderFirmwareInfo;

        [global::ProtoBuf.ProtoMember(20)]
        [global::System.ComponentModel.DefaultValue("")]
        public string BootloaderPackage
        {
            get => __pbn__BootloaderPackage ?? "";
            set => __pbn__BootloaderPackage = value;
        }
        public bool ShouldSerializeBootloaderPackage() => __pbn__BootloaderPackage != null;
        public void ResetBootloaderPackage() => __pbn__BootloaderPackage = null;
        private string __pbn__BootloaderPackage;

        [global::ProtoBuf.ProtoMember(21)]
        [global::System.ComponentModel.DefaultValue("")]
        public string BootloaderFilename
        {
            get => __pbn__BootloaderFilename ?? "";
            set => __pbn__BootloaderFilename = value;
        }
        public bool ShouldSerializeBootloaderFilename() => __pbn__BootloaderFilename != null;
        public void ResetBootloaderFilename() => __pbn__BootloaderFilename = null;
        private string __pbn__BootloaderFilename;

        /// <summary>
        /// The path is stored as given; no normalization, separator handling or existence check
        /// happens in this class.
        /// </summary>
        [global::ProtoBuf.ProtoMember(22)]
        [global::System.ComponentModel.DefaultValue("")]
        public string PathToConfigInTarFile
        {
            get => __pbn__PathToConfigInTarFile ?? "";
            set => __pbn__PathToConfigInTarFile = value;
        }
        public bool ShouldSerializePathToConfigInTarFile() => __pbn__PathToConfigInTarFile != null;
        public void ResetPathToConfigInTarFile() => __pbn__PathToConfigInTarFile = null;
        private string __pbn__PathToConfigInTarFile;

        /// <summary>
        /// Repeated field 24 of InstallComponentReferences. It follows the same get-only list rules
        /// as CanPorts. Duplicate component types or locations are kept, because nothing here
        /// checks for them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(24)]
        public global::System.Collections.Generic.List<global::IxtaTix.Core.HardwareDefinitionProto.InstallComponentReferences> ResourceLocations { get; } = new global::System.Collections.Generic.List<global::IxtaTix.Core.HardwareDefinitionProto.InstallComponentReferences>();

        [global::ProtoBuf.ProtoMember(25)]
        [global::System.ComponentModel.DefaultValue("")]
        public string VersionResourceInfo
        {
            get => __pbn__VersionResourceInfo ?? "";
            set => __pbn__VersionResourceInfo = value;
        }
        public bool ShouldSerializeVersionResourceInfo() => __pbn__VersionResourceInfo != null;
        public void ResetVersionResourceInfo() => __pbn__VersionResourceInfo = null;
        private string __pbn__VersionResourceInfo;

        /// <summary>
        /// Held as one string in field 26 and not parsed here; any structure inside the text is up
        /// to whoever reads it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(26)]
        [global::System.ComponentModel.DefaultValue("")]
        public string SupportedModelNumbers
        {
            get => __pbn__SupportedModelNumbers ?? "";
            set => __pbn__SupportedModelNumbers = value;
        }
        public bool ShouldSerializeSupportedModelNumbers() => __pbn__SupportedModelNumbers != null;
        public void ResetSupportedModelNumbers() => __pbn__SupportedModelNumbers = null;
        private string __pbn__SupportedModelNumbers;

        /// <summary>
        /// Fields 12 to 15 are four separate nested messages, and each is independently null when
        /// absent. Setting one does not create the others.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12)]
        public global::IxtaTix.Core.HardwareDefinitionProto.CommunicationCapabilities CommunicationCapabilities { get; set; }

        [global::ProtoBuf.ProtoMember(13)]
        public global::IxtaTix.Core.HardwareDefinitionProto.SystemCapabilities SystemCapabilities { get; set; }

        [global::ProtoBuf.ProtoMember(14)]
        public global::IxtaTix.Core.HardwareDefinitionProto.MediaCapabilities MediaCapabilities { get; set; }

        /// <summary>
        /// Field 15 is the last member of the root message; a new member needs a number unused by
        /// every ProtoMember in this class.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15)]
        public global::IxtaTix.Core.HardwareDefinitionProto.ScreenCapabilities ScreenCapabilities { get; set; }
}

/// <summary>
/// Pairs a component type with a resource location string; instances are the items of
/// HardwareDefinition.ResourceLocations. Each item carries its own extension storage, so unknown
/// fields are kept per list entry.
/// </summary>
[global::ProtoBuf.ProtoContract()]
    public class InstallComponentReferences : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Separate from the root message's extension storage; unknown fields nested inside a list
        /// item are kept on that item.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.ComponentType.eUnknownComponentType)]
        public global::IxtaTix.Core.HardwareDefinitionProto.ComponentType ComponentType
        {
            // Unset reads as eUnknownComponentType. An entry without field 1 therefore looks the
            // same as one explicitly set to that member unless ShouldSerializeComponentType is
            // checked.
            get => __pbn__ComponentType ?? global::IxtaTix.Core.HardwareDefinitionProto.ComponentType.eUnknownComponentType;
            set => __pbn__ComponentType = value;
        }
        public bool ShouldSerializeComponentType() => __pbn__ComponentType != null;
        public void ResetComponentType() => __pbn__ComponentType = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.ComponentType? __pbn__ComponentType;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ResourceLocation
        {
            // Like the other strings, this never reads as null; an entry with only a component
            // type has an empty location.
            get => __pbn__ResourceLocation ?? "";
            set => __pbn__ResourceLocation = value;
        }
        public bool ShouldSerializeResourceLocation() => __pbn__ResourceLocation != null;
        public void ResetResourceLocation() => __pbn__ResourceLocation = null;
        private string __pbn__ResourceLocation;
    }

    /// <summary>
    /// Per-feature selections numbered 1 to 28 in declaration order. Most members are enums whose
    /// unset value is a none, unknown or default member. OtpPcb, OtpMacAddrCount and
    /// OtpModelIdentifierHash are uint32 values whose unset value is 0. Because every member tracks
    /// presence, a partly filled instance writes only the fields that were assigned.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class OtpSettings : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Unknown fields inside the OTP message are stored here, apart from those of the enclosing
        /// HardwareDefinition.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.WifiType.eWifiNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.WifiType OtpWifi
        {
            // While unset the getter falls back to eWifiNone. An explicit eWifiNone is still
            // written as field 1, because presence comes from the nullable field and not from
            // comparing against the default.
            get => __pbn__OtpWifi ?? global::IxtaTix.Core.HardwareDefinitionProto.WifiType.eWifiNone;
            set => __pbn__OtpWifi = value;
        }
        /// <summary>
        /// The same null test decides presence for every OtpSettings member, so any fallback value
        /// the getter returns can also be an explicitly written value.
        /// </summary>
        public bool ShouldSerializeOtpWifi() => __pbn__OtpWifi != null;
        public void ResetOtpWifi() => __pbn__OtpWifi = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.WifiType? __pbn__OtpWifi;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.PicType.ePicNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.PicType OtpPic
        {
            get => __pbn__OtpPic ?? global::IxtaTix.Core.HardwareDefinitionProto.PicType.ePicNone;
            set => __pbn__OtpPic = value;
        }
        public bool ShouldSerializeOtpPic() => __pbn__OtpPic != null;
        public void ResetOtpPic() => __pbn__OtpPic = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.PicType? __pbn__OtpPic;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.ScreenBacklightType.eBacklightNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.ScreenBacklightType OtpScreenBacklight
        {
            get => __pbn__OtpScreenBacklight ?? global::IxtaTix.Core.HardwareDefinitionProto.ScreenBacklightType.eBacklightNone;
            set => __pbn__OtpScreenBacklight = value;
        }
        public bool ShouldSerializeOtpScreenBacklight() => __pbn__OtpScreenBacklight != null;
        public void ResetOtpScreenBacklight() => __pbn__OtpScreenBacklight = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.ScreenBacklightType? __pbn__OtpScreenBacklight;

        /// <summary>
        /// The property, its backing field and its helper methods share the spelling
        /// OtpKeypadBackight. protobuf-net pairs ShouldSerializeOtpKeypadBackight and
        /// ResetOtpKeypadBackight with the property by exact name, so renaming only the property
        /// would break that pairing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.KeypadBacklightType.NoKeypadBacklight)]
        public global::IxtaTix.Core.HardwareDefinitionProto.KeypadBacklightType OtpKeypadBackight
        {
            get => __pbn__OtpKeypadBackight ?? global::IxtaTix.Core.HardwareDefinitionProto.KeypadBacklightType.NoKeypadBacklight;
            set => __pbn__OtpKeypadBackight = value;
        }
        public bool ShouldSerializeOtpKeypadBackight() => __pbn__OtpKeypadBackight != null;
        public void ResetOtpKeypadBackight() => __pbn__OtpKeypadBackight = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.KeypadBacklightType? __pbn__OtpKeypadBackight;

        [global::ProtoBuf.ProtoMember(5)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.TouchType.eTouchNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.TouchType OtpTouch
        {
            get => __pbn__OtpTouch ?? global::IxtaTix.Core.HardwareDefinitionProto.TouchType.eTouchNone;
            set => __pbn__OtpTouch = value;
        }
        public bool ShouldSerializeOtpTouch() => __pbn__OtpTouch != null;
        public void ResetOtpTouch() => __pbn__OtpTouch = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.TouchType? __pbn__OtpTouch;

        [global::ProtoBuf.ProtoMember(6)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.USBType.eUsbNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.USBType OtpUsb
        {
            get => __pbn__OtpUsb ?? global::IxtaTix.Core.HardwareDefinitionProto.USBType.eUsbNone;
            set => __pbn__OtpUsb = value;
        }
        public bool ShouldSerializeOtpUsb() => __pbn__OtpUsb != null;
        public void ResetOtpUsb() => __pbn__OtpUsb = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.USBType? __pbn__OtpUsb;

        [global::ProtoBuf.ProtoMember(7)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.SdType.eSdNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.SdType OtpSd
        {
            get => __pbn__OtpSd ?? global::IxtaTix.Core.HardwareDefinitionProto.SdType.eSdNone;
            set => __pbn__OtpSd = value;
        }
        public bool ShouldSerializeOtpSd() => __pbn__OtpSd != null;
        public void ResetOtpSd() => __pbn__OtpSd = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.SdType? __pbn__OtpSd;

        [global::ProtoBuf.ProtoMember(8)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.Rs485Type.eRs485None)]
        public global::IxtaTix.Core.HardwareDefinitionProto.Rs485Type OtpRs485
        {
            get => __pbn__OtpRs485 ?? global::IxtaTix.Core.HardwareDefinitionProto.Rs485Type.eRs485None;
            set => __pbn__OtpRs485 = value;
        }
        public bool ShouldSerializeOtpRs485() => __pbn__OtpRs485 != null;
        public void ResetOtpRs485() => __pbn__OtpRs485 = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.Rs485Type? __pbn__OtpRs485;

        [global::ProtoBuf.ProtoMember(9)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.CanType.eCanNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.CanType OtpCan
        {
            get => __pbn__OtpCan ?? global::IxtaTix.Core.HardwareDefinitionProto.CanType.eCanNone;
            set => __pbn__OtpCan = value;
        }
        public bool ShouldSerializeOtpCan() => __pbn__OtpCan != null;
        public void ResetOtpCan() => __pbn__OtpCan = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.CanType? __pbn__OtpCan;

        [global::ProtoBuf.ProtoMember(10)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.VideoInType.eVideoInNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.VideoInType OtpVideoIn
        {
            get => __pbn__OtpVideoIn ?? global::IxtaTix.Core.HardwareDefinitionProto.VideoInType.eVideoInNone;
            set => __pbn__OtpVideoIn = value;
        }
        public bool ShouldSerializeOtpVideoIn() => __pbn__OtpVideoIn != null;
        public void ResetOtpVideoIn() => __pbn__OtpVideoIn = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.VideoInType? __pbn__OtpVideoIn;

        [global::ProtoBuf.ProtoMember(11)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.RadioType.eRadioNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.RadioType OtpRadio
        {
            get => __pbn__OtpRadio ?? global::IxtaTix.Core.HardwareDefinitionProto.RadioType.eRadioNone;
            set => __pbn__OtpRadio = value;
        }
        public bool ShouldSerializeOtpRadio() => __pbn__OtpRadio != null;
        public void ResetOtpRadio() => __pbn__OtpRadio = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.RadioType? __pbn__OtpRadio;

        [global::ProtoBuf.ProtoMember(12)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.BluetoothType.eBluetoothNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.BluetoothType OtpBluetooth
        {
            get => __pbn__OtpBluetooth ?? global::IxtaTix.Core.HardwareDefinitionProto.BluetoothType.eBluetoothNone;
            set => __pbn__OtpBluetooth = value;
        }
        public bool ShouldSerializeOtpBluetooth() => __pbn__OtpBluetooth != null;
        public void ResetOtpBluetooth() => __pbn__OtpBluetooth = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.BluetoothType? __pbn__OtpBluetooth;

        [global::ProtoBuf.ProtoMember(13)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.EthernetType.eEthernetNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.EthernetType OtpEthernet
        {
            get => __pbn__OtpEthernet ?? global::IxtaTix.Core.HardwareDefinitionProto.EthernetType.eEthernetNone;
            set => __pbn__OtpEthernet = value;
        }
        public bool ShouldSerializeOtpEthernet() => __pbn__OtpEthernet != null;
        public void ResetOtpEthernet() => __pbn__OtpEthernet = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.EthernetType? __pbn__OtpEthernet;

        [global::ProtoBuf.ProtoMember(14)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.EepromType.eEepromNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.EepromType OtpEeprom
        {
            get => __pbn__OtpEeprom ?? global::IxtaTix.Core.HardwareDefinitionProto.EepromType.eEepromNone;
            set => __pbn__OtpEeprom = value;
        }
        public bool ShouldSerializeOtpEeprom() => __pbn__OtpEeprom != null;
        public void ResetOtpEeprom() => __pbn__OtpEeprom = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.EepromType? __pbn__OtpEeprom;

        /// <summary>
        /// The property name and the enum type name differ; on the wire only number 15 matters, and
        /// unset reads as M2AudioNone.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.M2AudioType.M2AudioNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.M2AudioType OtpAudio
        {
            get => __pbn__OtpAudio ?? global::IxtaTix.Core.HardwareDefinitionProto.M2AudioType.M2AudioNone;
            set => __pbn__OtpAudio = value;
        }
        public bool ShouldSerializeOtpAudio() => __pbn__OtpAudio != null;
        public void ResetOtpAudio() => __pbn__OtpAudio = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.M2AudioType? __pbn__OtpAudio;

        [global::ProtoBuf.ProtoMember(16)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.TunerType.eTunerNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.TunerType OtpTuner
        {
            get => __pbn__OtpTuner ?? global::IxtaTix.Core.HardwareDefinitionProto.TunerType.eTunerNone;
            set => __pbn__OtpTuner = value;
        }
        public bool ShouldSerializeOtpTuner() => __pbn__OtpTuner != null;
        public void ResetOtpTuner() => __pbn__OtpTuner = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.TunerType? __pbn__OtpTuner;

        [global::ProtoBuf.ProtoMember(17)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.RtcType.eRtcNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.RtcType OtpRtc
        {
            get => __pbn__OtpRtc ?? global::IxtaTix.Core.HardwareDefinitionProto.RtcType.eRtcNone;
            set => __pbn__OtpRtc = value;
        }
        public bool ShouldSerializeOtpRtc() => __pbn__OtpRtc != null;
        public void ResetOtpRtc() => __pbn__OtpRtc = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.RtcType? __pbn__OtpRtc;

        [global::ProtoBuf.ProtoMember(18)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.MfiType.eMfiNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.MfiType OtpMfi
        {
            get => __pbn__OtpMfi ?? global::IxtaTix.Core.HardwareDefinitionProto.MfiType.eMfiNone;
            set => __pbn__OtpMfi = value;
        }
        public bool ShouldSerializeOtpMfi() => __pbn__OtpMfi != null;
        public void ResetOtpMfi() => __pbn__OtpMfi = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.MfiType? __pbn__OtpMfi;

        [global::ProtoBuf.ProtoMember(19)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.MagneticSwitchType.eMagneticSwitchNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.MagneticSwitchType OtpMagneticSwitch
        {
            get => __pbn__OtpMagneticSwitch ?? global::IxtaTix.Core.HardwareDefinitionProto.MagneticSwitchType.eMagneticSwitchNone;
            set => __pbn__OtpMagneticSwitch = value;
        }
        public bool ShouldSerializeOtpMagneticSwitch() => __pbn__OtpMagneticSwitch != null;
        public void ResetOtpMagneticSwitch() => __pbn__OtpMagneticSwitch = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.MagneticSwitchType? __pbn__OtpMagneticSwitch;

        /// <summary>
        /// Unsigned 32-bit field 20 with no DefaultValue attribute. Unset reads as 0 via
        /// GetValueOrDefault, and an explicit 0 is still written because presence is a null check,
        /// not a zero check.
        /// </summary>
        [global::ProtoBuf.ProtoMember(20)]
        public uint OtpPcb
        {
            get => __pbn__OtpPcb.GetValueOrDefault();
            set => __pbn__OtpPcb = value;
        }
        /// <summary>
        /// Example: after OtpPcb = 0 this returns true and field 20 is written; after ResetOtpPcb
        /// it returns false.
        /// </summary>
        public bool ShouldSerializeOtpPcb() => __pbn__OtpPcb != null;
        public void ResetOtpPcb() => __pbn__OtpPcb = null;
        private uint? __pbn__OtpPcb;

        [global::ProtoBuf.ProtoMember(21)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.KeypadType.eKeyPadNone)]
        public global::IxtaTix.Core.HardwareDefinitionProto.KeypadType OtpKeyPad
        {
            get => __pbn__OtpKeyPad ?? global::IxtaTix.Core.HardwareDefinitionProto.KeypadType.eKeyPadNone;
            set => __pbn__OtpKeyPad = value;
        }
        public bool ShouldSerializeOtpKeyPad() => __pbn__OtpKeyPad != null;
        public void ResetOtpKeyPad() => __pbn__OtpKeyPad = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.KeypadType? __pbn__OtpKeyPad;

        /// <summary>
        /// Unlike most neighbours, the fallback here is eIoDefault rather than a none member, so an
        /// unset value reads as that member.
        /// </summary>
        [global::ProtoBuf.ProtoMember(22)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.IoInterfaceType.eIoDefault)]
        public global::IxtaTix.Core.HardwareDefinitionProto.IoInterfaceType OtpIoInterface
        {
            get => __pbn__OtpIoInterface ?? global::IxtaTix.Core.HardwareDefinitionProto.IoInterfaceType.eIoDefault;
            set => __pbn__OtpIoInterface = value;
        }
        public bool ShouldSerializeOtpIoInterface() => __pbn__OtpIoInterface != null;
        public void ResetOtpIoInterface() => __pbn__OtpIoInterface = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.IoInterfaceType? __pbn__OtpIoInterface;

        [global::ProtoBuf.ProtoMember(23)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.HardwareFamilyType.eFamilyUnknown)]
        public global::IxtaTix.Core.HardwareDefinitionProto.HardwareFamilyType OtpHardwareFamily
        {
            get => __pbn__OtpHardwareFamily ?? global::IxtaTix.Core.HardwareDefinitionProto.HardwareFamilyType.eFamilyUnknown;
            set => __pbn__OtpHardwareFamily = value;
        }
        public bool ShouldSerializeOtpHardwareFamily() => __pbn__OtpHardwareFamily != null;
        public void ResetOtpHardwareFamily() => __pbn__OtpHardwareFamily = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.HardwareFamilyType? __pbn__OtpHardwareFamily;

        /// <summary>
        /// Held as uint, so the value cannot be negative; no upper bound is applied here. Unset and
        /// 0 both read as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(24)]
        public uint OtpMacAddrCount
        {
            get => __pbn__OtpMacAddrCount.GetValueOrDefault();
            set => __pbn__OtpMacAddrCount = value;
        }
        public bool ShouldSerializeOtpMacAddrCount() => __pbn__OtpMacAddrCount != null;
        public void ResetOtpMacAddrCount() => __pbn__OtpMacAddrCount = null;
        private uint? __pbn__OtpMacAddrCount;

        /// <summary>
        /// Stored exactly as assigned; nothing in this class computes the value or checks it
        /// against any model string.
        /// </summary>
        [global::ProtoBuf.ProtoMember(25)]
        public uint OtpModelIdentifierHash
        {
            get => __pbn__OtpModelIdentifierHash.GetValueOrDefault();
            set => __pbn__OtpModelIdentifierHash = value;
        }
        public bool ShouldSerializeOtpModelIdentifierHash() => __pbn__OtpModelIdentifierHash != null;
        public void ResetOtpModelIdentifierHash() => __pbn__OtpModelIdentifierHash = null;
        private uint? __pbn__OtpModelIdentifierHash;

        /// <summary>
        /// An enum rather than an integer count. Unset reads as eUnknownCore, and turning the
        /// member into a number of cores is left to callers.
        /// </summary>
        [global::ProtoBuf.ProtoMember(26)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.CoreCount.eUnknownCore)]
        public global::IxtaTix.Core.HardwareDefinitionProto.CoreCount OtpCoreCount
        {
            get => __pbn__OtpCoreCount ?? global::IxtaTix.Core.HardwareDefinitionProto.CoreCount.eUnknownCore;
            set => __pbn__OtpCoreCount = value;
        }
        public bool ShouldSerializeOtpCoreCount() => __pbn__OtpCoreCount != null;
        public void ResetOtpCoreCount() => __pbn__OtpCoreCount = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.CoreCount? __pbn__OtpCoreCount;

        [global::ProtoBuf.ProtoMember(27)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.MemorySize.eUnknownMemory)]
        public global::IxtaTix.Core.HardwareDefinitionProto.MemorySize OtpMemorySize
        {
            get => __pbn__OtpMemorySize ?? global::IxtaTix.Core.HardwareDefinitionProto.MemorySize.eUnknownMemory;
            set => __pbn__OtpMemorySize = value;
        }
        public bool ShouldSerializeOtpMemorySize() => __pbn__OtpMemorySize != null;
        public void ResetOtpMemorySize() => __pbn__OtpMemorySize = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.MemorySize? __pbn__OtpMemorySize;

        /// <summary>
        /// Field 28 is the last OtpSettings member; unset reads as eNoH264. A new member needs an
        /// unused number plus the same nullable field, getter fallback, ShouldSerialize and Reset
        /// to behave like the others.
        /// </summary>
        [global::ProtoBuf.ProtoMember(28)]
        [global::System.ComponentModel.DefaultValue(global::IxtaTix.Core.HardwareDefinitionProto.H264.eNoH264)]
        public global::IxtaTix.Core.HardwareDefinitionProto.H264 OtpH264
        {
            get => __pbn__OtpH264 ?? global::IxtaTix.Core.HardwareDefinitionProto.H264.eNoH264;
            set => __pbn__OtpH264 = value;
        }
        public bool ShouldSerializeOtpH264() => __pbn__OtpH264 != null;
        public void ResetOtpH264() => __pbn__OtpH264 = null;
        private global::IxtaTix.Core.HardwareDefinitionProto.H264? __pbn__OtpH264;
    }

}
