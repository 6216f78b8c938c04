using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

using Ahsoka.Installer;
using Ahsoka.Services;
using Ahsoka.Utility;
using ProtoBuf;

namespace Ahsoka.System
{
    /// <summary>
    /// The commands to send to the Generator
    /// </summary>
    public enum CommandTypes
    {
        /// <summary>
        /// Generate typescript and python sdk's
        /// </summary>
        SdkGenerator,

        /// <summary>
        /// Generates the protobuf models
        /// </summary>
        ModelGenerators,

        /// <summary>
        /// Extra build commands
        /// </summary>
        BuildCommands,

        /// <summary>
        /// Code generators run while packaging
        /// </summary>
        Generator
    }

    /// <summary>
    /// Enum of pre-baked endpoint behaviors
    /// </summary>
    [ProtoContract]
    public enum EndPointBehaviors
    { 
        /// <summary>
        /// Basic end point behavior
        /// </summary>
        [ProtoEnum(Name = "NO_BEHAVIOR")]
        NoBehavior,

        /// <summary>
        /// End point will synchronize against generated/expected/custom hashes and start processing registered endpoints
        /// </summary>
        [ProtoEnum(Name = "AUTO_START")]
        AutoStart,

        /// <summary>
        /// Uses the security service to respond to security requests
        /// </summary>
        [ProtoEnum(Name = "SECURITY_ENABLED")]
        SecurityEnabled,

        /// <summary>
        /// End point subscribes to the notifications of its service
        /// </summary>
        [ProtoEnum(Name = "AHSOKA_NOTIFICATION_SUBSCRIBER")]
        AhsokaNotificationSubscriber = 4
    }

    /// <summary>
    /// The type of command that will be executed.
    /// </summary>
    public enum GeneratorCommandType
    {
        /// <summary>
        /// A command is an Ahsoka command line command (ie. "install")
        /// </summary>
        AhsokaCommandLine,

        /// <summary>
        /// A command is a shell command (ie. "cp ./someFile.txt /var/home/someFolder/someFile.txt")
        /// </summary>
        ShellCommand
    }

    /// <summary>
    /// Implemented by long operations that can be stopped on request.
    /// </summary>
    public interface ICanCancel
    {
        void Cancel();
    }

    /// <summary>
    /// The interface which defines the behavior orientation of an Ahsoka Extension.
    /// This interface is specifically used to parse commands from Ahsoka at build time.
    /// </summary>
    public interface IExtensionGenerator
    {
        /// <summary>
        /// Gets the Commands to be executed by Ahsoka during the build process. 
        /// </summary>
        /// <param name="packageInfo">The package info that is used for default PV packages. Can be null.</param>
        /// <param name="commandsToExecute">A Dictionary of commands to execute, where the key is the command, and the value is the type of command.</param>
        /// <param name="commandTypes">The CommandGenerationTypes of commands to Generate</param>
        void GetCommands(PackageInformation packageInfo, Dictionary<string, GeneratorCommandType> commandsToExecute, CommandTypes commandTypes);
    }

    /// <summary>
    /// Metadata is keyed first by KeyT, then by KeyIT within it; the one-argument overload returns
    /// a single inner map.
    /// </summary>
    public interface IMetadataProvider<KeyT, KeyIT, ObjectBase, PropertyInfoT, Message>
    {
        Dictionary<KeyT, Dictionary<KeyIT, PropertyInfoT>> GetMetadata();
        Dictionary<KeyIT, PropertyInfoT> GetMetadata(KeyT keyValue);
        ObjectBase CreateObject(Message data);
    }

    /// <summary>
    /// Operations on a remote target over SSH, including journal access, prep, reboot and remote
    /// desktop control.
    /// </summary>
    public interface IRemoteTargetTool
    {
        /// <summary>
        /// Port used for remote desktop when a caller supplies none.
        /// </summary>
        public const int DefaultRdpPort = 5999;

        void Cancel();
        string ClearJournal(Ahsoka.System.Hardware.IConnectionInfo info);
        string GetApplicationJournal(Ahsoka.System.Hardware.IConnectionInfo info);
        string GetHardwareId(Ahsoka.System.Hardware.HardwareInfo info, Renci.SshNet.SshClient sshClient);
        string GetInstallerJournal(Ahsoka.System.Hardware.ITargetConnectionInfo info);
        /// <summary>
        /// manufacturingInfo defaults to null, so plain prep runs without manufacturing data.
        /// </summary>
        bool Prep(Ahsoka.System.Hardware.ITargetConnectionInfo connectionInfo, Ahsoka.Spark.SparkConnectionInfo sparkInfo, IProgress<string> progress, Ahsoka.System.Hardware.ManufacturingInfo? manufacturingInfo = null);
        string Reboot(Ahsoka.System.Hardware.IConnectionInfo info);
        /// <summary>
        /// The cancellation source lets the caller abort the wait while the target returns to the
        /// installer.
        /// </summary>
        Ahsoka.Services.System.GetHardwareInformationReply ReturnToInstaller(Ahsoka.System.Hardware.TargetConnectionInfo connectionInfo, Ahsoka.Services.System.SystemServiceClient client, global::System.Threading.CancellationTokenSource source, IProgress<string> progressString);
        string StopApplication(Ahsoka.System.Hardware.IConnectionInfo info, bool isInstaller);
        bool EnableRDP(Ahsoka.System.Hardware.HardwareInfo hardwareInfo, Ahsoka.System.Hardware.IConnectionInfo info, int rdpPort, IProgress<string> progressString);
        bool DisableRDP(Ahsoka.System.Hardware.HardwareInfo hardwareInfo, Ahsoka.System.Hardware.IConnectionInfo info, IProgress<string> progressString);
        /// <summary>
        /// Port here is uint while EnableRDP takes int; callers convert between them.
        /// </summary>
        void RunRDPSession(Ahsoka.System.Hardware.IConnectionInfo info, uint rdpPort, Task<bool> waitForTask);
    }

    /// <summary>
    /// The executed status of the message since last execution.
    /// </summary>
    [ProtoContract]
    public enum MessageReplyStatus
    {
        /// <summary>
        /// Yeah, no. No one is doing anything at this time.
        /// </summary>
        [ProtoEnum(Name = "UNDETERMINED")]
        Undetermined = 0,

        /// <summary>
        /// The message was processed and an error occurred.
        /// </summary>
        [ProtoEnum(Name = "ERROR")]
        Error = 1,

        /// <summary>
        /// The message was processed and it was success.
        /// </summary>
        [ProtoEnum(Name = "SUCCESS")]
        Success = 2,

        /// <summary>
        /// A timeout occcurred when the message was executing.
        /// </summary>
        [ProtoEnum(Name = "TIMEOUT")]
        Timeout = 3,

        /// <summary>
        /// The request is sending more data to be used to complete the request. Must be paired with <see cref="TransportSocketTypes.TcpSocket"/>
        /// </summary>
        [ProtoEnum(Name = "CONTINUE")]
        Continue = 4,

        /// <summary>
        /// The request will not be executed because of a cancellation request. 
        /// </summary>
        [ProtoEnum(Name = "CANCELLED")]
        Cancelled = 5
    }
    /// <summary>
    /// Values are sparse and fixed on the wire; Any at zero matches any platform when unset.
    /// </summary>
    [ProtoContract]
    public enum PlatformFamily
    {
        /// <summary>
        /// Any platform
        /// </summary>
        [ProtoEnum(Name = "ANY")]
        Any = 0,

        /// <summary>
        /// Windows 64-bit
        /// </summary>
        [ProtoEnum(Name = "WINDOWS_64")]
        Windows64 = 2,

        /// <summary>
        /// MACOS Arm64
        /// </summary>
        [ProtoEnum(Name = "MACOS_ARM64")]
        MacosArm64 = 3,

        /// <summary>
        /// OpenView Linux
        /// </summary>
        [ProtoEnum(Name = "OPEN_VIEW_LINUX")]
        OpenViewLinux = 4,

        /// <summary>
        /// OpenView Linux Pro
        /// </summary>
        [ProtoEnum(Name = "OPEN_VIEW_LINUX_PRO")]
        OpenViewLinuxPro = 5,

        /// <summary>
        /// Ubuntu Linux 64-bit
        /// </summary>
        [ProtoEnum(Name = "UBUNTU_64")]
        Ubuntu64 = 8,

        /// <summary>
        /// OpenView embedded 32-bit targets
        /// </summary>
        [ProtoEnum(Name = "OPEN_VIEW_EMBEDDED_32")]
        OpenViewEmbedded32 = 16,

        /// <summary>
        /// Arm Linux
        /// </summary>
        [ProtoEnum(Name = "IXTATIX")]
        IxtaTix = 32,

        /// <summary>
        /// Spark GP2 displays (packages built by the object model)
        /// </summary>
        [ProtoEnum(Name = "SPARK_GP2")]
        SparkGp2 = 64
    }

    /// <summary>
    /// Disabled is zero, so a missing field reads as disabled.
    /// </summary>
    [ProtoContract]
    public enum ServiceEnableDisable
    {
        Disabled = 0,
        Enabled = 1
    }

    /// <summary>
    /// Configures when the feature should be used if available.
    /// </summary>
    [ProtoContract]
    public enum StartOptions
    {
        /// <summary>
        /// Do not auto start
        /// </summary>
        NoAutoStart = 0,

        /// <summary>
        /// Start before application service
        /// </summary>
        BeforeApplicationStart = 1,

        /// <summary>
        /// Start after application service
        /// </summary>
        AfterApplicationStart = 2
    }

    /// <summary>
    /// The type on socket the transport will use
    /// </summary>
    [ProtoContract]
    public enum TransportSocketTypes
    {
        /// <summary>
        /// TCP Socket
        /// </summary>
        [ProtoEnum(Name = "TCP_SOCKET")]
        TcpSocket = 0,

        /// <summary>
        /// Serial Socket
        /// </summary>
        [ProtoEnum(Name = "SERIAL_SOCKET")]
        SerialSocket = 1,

        /// <summary>
        /// Control service socket
        /// </summary>
        [ProtoEnum(Name = "CONTROL_SERVICE_SOCKET")]
        ControlServiceSocket = 2
    }
}
