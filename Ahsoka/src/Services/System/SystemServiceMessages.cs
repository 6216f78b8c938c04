/*
 * Defines the system service's messaging contract. The SystemServiceMessages constructor pairs
 * each message id with its request and reply types, plus one notification type, through the base
 * class's registration calls. It also lists the service's parameters under the SystemService group
 * and adds the C++ client header, the proto file and, optionally, the implementation to the client
 * resources. The protobuf-net contracts after it give the wire shape of those messages. Their tag
 * numbers and enum values cannot change without changing every peer that uses the same schema.
 */
using System.Collections.Generic;
using Ahsoka.ServiceFramework;
using Ahsoka.Properties;
using ProtoBuf;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Ahsoka.Installer;
using Ahsoka.System;

namespace Ahsoka.Services.System;

public class SystemServiceMessages : AhsokaMessagesBase
{
    /// <summary>
    /// These constants double as parameter names in OnGetParameters and as dictionary keys in the
    /// platform implementations' screen and version info, so changing a value changes both;
    /// CurrentApplicationName's value is "ApplicationName".
    /// </summary>
    public const string CurrentApplicationName = "ApplicationName";
    public const string Available = nameof(Available);
    public const string ApplicationVersion = nameof(ApplicationVersion);
    public const string ApplicationDescription = nameof(ApplicationDescription);
    public const string SDKVersion = nameof(SDKVersion);
    public const string InstallerVersion = nameof(InstallerVersion);
    public const string BSPVersion = nameof(BSPVersion);
    public const string TouchProductID = nameof(TouchProductID);
    public const string TouchVendorID = nameof(TouchVendorID);
    public const string TouchConfigCRC = nameof(TouchConfigCRC);
    public const string TouchHardwareVersion = nameof(TouchHardwareVersion);
    public const string TouchFirmwareVersion = nameof(TouchFirmwareVersion);
    public const string InstallerVersionFactory = nameof(InstallerVersionFactory);

    /// <summary>
    /// Each registration pairs an id with its request and reply types; LoadApplicationCancelled and
    /// RequestShutdown use the same type both ways, and EchoValue serves Echo, RequestNotif and the
    /// TestNotif notification.
    /// </summary>
    public SystemServiceMessages()
    {
        RegisterServiceRequest(SystemMessageTypes.Ids.Echo, typeof(EchoValue), typeof(EchoValue));
        RegisterServiceRequest(SystemMessageTypes.Ids.GetServiceInfo, typeof(EmptyNotification), typeof(ServiceInfo));
        RegisterServiceRequest(SystemMessageTypes.Ids.GetHardwareInformation, typeof(EmptyNotification), typeof(GetHardwareInformationReply));
        RegisterServiceRequest(SystemMessageTypes.Ids.LoadApplication, typeof(LoadApplication), typeof(LoadApplicationReply), false, true);
        RegisterServiceRequest(SystemMessageTypes.Ids.LoadApplicationData, typeof(LoadApplicationData), typeof(LoadApplicationDataReply), false, true);
        RegisterServiceRequest(SystemMessageTypes.Ids.LoadApplicationCancelled, typeof(LoadApplicationCancelled), typeof(LoadApplicationCancelled), false, true);
        RegisterServiceRequest(SystemMessageTypes.Ids.GetBrightness, typeof(EmptyNotification), typeof(BrightnessInfo));
        RegisterServiceRequest(SystemMessageTypes.Ids.SetBrightness, typeof(BrightnessInfo), typeof(BrightnessInfo));
        RegisterServiceRequest(SystemMessageTypes.Ids.SetBootLogo, typeof(BootLogoInfo), typeof(EmptyNotification));
        RegisterServiceRequest(SystemMessageTypes.Ids.RequestShutdown, typeof(ShutdownInformation), typeof(ShutdownInformation));
        RegisterServiceRequest(SystemMessageTypes.Ids.RequestNotif, typeof(EchoValue), typeof(EmptyNotification), false, true);

        RegisterServiceNotification(SystemMessageTypes.Ids.TestNotif, typeof(EchoValue), false, true);
    }

    /// <summary>
    /// Declares parameters under the "SystemService" group; Available is the only Boolean and the
    /// only one with a default (false), and the rest are strings with no default.
    /// </summary>
    protected override void OnGetParameters(out string group, List<ParameterData> values, PackageInformation info)
    {
        group = "SystemService";

        values.Add(new ParameterData { Name = Available, DefaultValue = false, ValueType = ParameterValueTypes.Boolean });
        values.Add(new ParameterData { Name = CurrentApplicationName, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = ApplicationVersion, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = ApplicationDescription, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = SDKVersion, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = InstallerVersion, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = BSPVersion, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = TouchProductID, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = TouchVendorID, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = TouchConfigCRC, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = TouchHardwareVersion, ValueType = ParameterValueTypes.String });
        values.Add(new ParameterData { Name = TouchFirmwareVersion, ValueType = ParameterValueTypes.String });
    }

    protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
    {
        // The base call always receives true, whatever the caller passed; the flag only decides
        // whether the .cxx implementation is added here.
        var result = base.OnGetAdditionalClientResources(type, true);
        // Keys are relative paths with backslash separators and values are file contents from
        // Resources; Add throws if a key is already present.
        result.Add(@"inc\services\SystemServiceClientExtensions.h", Resources.SystemServiceClientExtensionsH);
        result.Add(@"Ahsoka.Proto\SystemService.proto", Resources.SystemService);
        if (includeImplementation)
        {
            result.Add(@"inc\services\SystemServiceClientExtensions.cxx", Resources.SystemServiceClientExtensionsCXX);
        }
        return result;
    }
}

#region Messages

/// <summary>
/// Wrapper holding only the Ids enum that numbers every request and notification; the numbers have
/// gaps and are the wire values, so changing one breaks peers that still use the old number.
/// </summary>
[ProtoContract]
public class SystemMessageTypes : IExtensible
{
    /// <summary>
    /// Keeps fields unknown to this contract so they survive a read followed by a write; the other
    /// contracts below repeat this pattern.
    /// </summary>
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoContract]
    public enum Ids
    {
        /// <summary>
        /// ProtoEnum names give the upper-case identifiers used in the proto schema; NoMessage is
        /// 0, the protobuf default for an unset enum.
        /// </summary>
        [ProtoEnum(Name = "NO_MESSAGE")]
        NoMessage = 0,
        [ProtoEnum(Name = "ECHO")]
        Echo = 1,
        [ProtoEnum(Name = "GET_SERVICE_INFO")]
        GetServiceInfo = 4,
        [ProtoEnum(Name = "GET_HARDWARE_INFORMATION")]
        GetHardwareInformation = 8,
        [ProtoEnum(Name = "LOAD_APPLICATION")]
        LoadApplication = 10,
        [ProtoEnum(Name = "LOAD_APPLICATION_DATA")]
        LoadApplicationData = 12,
        [ProtoEnum(Name = "LOAD_APPLICATION_CANCELLED")]
        LoadApplicationCancelled = 14,
        [ProtoEnum(Name = "GET_BRIGHTNESS")]
        GetBrightness = 15,
        [ProtoEnum(Name = "SET_BRIGHTNESS")]
        SetBrightness = 17,
        [ProtoEnum(Name = "SET_BOOT_LOGO")]
        SetBootLogo = 30,
        [ProtoEnum(Name = "TEST_NOTIF")]
        TestNotif = 31,
        [ProtoEnum(Name = "REQUEST_NOTIF")]
        RequestNotif = 32,
        [ProtoEnum(Name = "REQUEST_SHUTDOWN")]
        RequestShutdown = 100,
    }
}


/// <summary>
/// Text payload for Echo requests and replies, RequestNotif requests and TestNotif notifications.
/// </summary>
[ProtoContract]
public class EchoValue : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// With DefaultValue matching the initializer, protobuf-net leaves an empty string off the
    /// wire, and a missing field reads back as "".
    /// </summary>
    [ProtoMember(1, Name = @"data_value")]
    [DefaultValue("")]
    public string DataValue { get; set; } = "";

}

/// <summary>
/// Reply to GetServiceInfo; the list is get-only and created empty, so deserialization appends into
/// it.
/// </summary>
[ProtoContract]
public class ServiceInfo : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = @"service_stats")]
    public List<ServiceStats> ServiceStats { get; } = new List<ServiceStats>();
}

/// <summary>
/// Name, address and counts of received and sent messages for one service, as listed in
/// ServiceInfo.
/// </summary>
[ProtoContract]
public class ServiceStats : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = @"service_name")]
    [DefaultValue("")]
    public string ServiceName { get; set; } = "";

    [ProtoMember(2, Name = @"service_address")]
    [DefaultValue("")]
    public string ServiceAddress { get; set; } = "";

    [ProtoMember(3, Name = @"receive_message_count")]
    public int ReceiveMessageCount { get; set; }

    [ProtoMember(4, Name = @"send_message_count")]
    public int SendMessageCount { get; set; }
}

/// <summary>
/// Reply to GetHardwareInformation, whose request carries no payload (EmptyNotification).
/// </summary>
[ProtoContract]
public class GetHardwareInformationReply : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = @"platform_family")]
    public PlatformFamily PlatformFamily { get; set; }

    [ProtoMember(2, Name = @"platform_qualifier")]
    [DefaultValue("")]
    public string PlatformQualifier { get; set; } = "";

    [ProtoMember(3, Name = @"part_number")]
    [DefaultValue("")]
    public string PartNumber { get; set; } = "";

    [ProtoMember(4, Name = @"serial_number")]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";

    [ProtoMember(5, Name = @"is_installer")]
    public bool IsInstaller { get; set; }

    [ProtoMember(6, Name = @"application_name")]
    [DefaultValue("")]
    public string ApplicationName { get; set; } = "";

    [ProtoMember(7, Name = @"device_key")]
    [DefaultValue("")]
    public string DeviceKey { get; set; } = "";

    [ProtoMember(8, Name = @"device_id")]
    [DefaultValue("")]
    public string DeviceId { get; set; } = "";

    /// <summary>
    /// Degrees Celsius, the unit GetCPUTemp returns in the platform implementations.
    /// </summary>
    [ProtoMember(9, Name = @"cpu_temp_in_c")]
    public double CpuTempInC { get; set; }

    /// <summary>
    /// Tag 100 keeps the string map apart from the scalar fields; ProtoMap writes it as a protobuf
    /// map, and the get-only dictionary is filled in place on read.
    /// </summary>
    [ProtoMember(100, Name = @"version_info")]
    [ProtoMap]
    public Dictionary<string,string> VersionInfoes { get; } = new Dictionary<string,string>();
}

/// <summary>
/// Used as both request and reply for RequestShutdown, carrying the shutdown kind and an integer
/// code.
/// </summary>
[ProtoContract]
public class ShutdownInformation : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = @"shutdown_type")]
    public ShutdownTypes ShutdownType { get; set; }

    [ProtoMember(2, Name = @"shutdown_code")]
    public int ShutdownCode { get; set; }
}

/// <summary>
/// Request body for SetBootLogo, whose reply is EmptyNotification; Path names the image file to
/// install.
/// </summary>
[ProtoContract]
public class BootLogoInfo : IExtensible
{
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = @"path")]
    [DefaultValue("")]
    public string Path { get; set; } = "";

    [ProtoMember(2, Name = @"rotation")]
    public BootLogoRotation Rotation { get; set; }
}

#endregion
