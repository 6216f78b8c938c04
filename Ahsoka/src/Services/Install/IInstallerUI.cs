using System;
using Ahsoka.Installer;
using ProtoBuf;

namespace Ahsoka.Services.Install
{
    /// <summary>
    /// Callbacks an installer front end receives: progress updates, log lines and one completion
    /// report.
    /// </summary>
    public interface IInstallerUI
    {
        void InstallProgress(InstallProgressInfo info);
        void Log(InstallLogInfo info);
        void InstallComplete(InstallCompleteInfo info);
    }

    /// <summary>
    /// Codes are sparse and grouped by hundreds; numbers are on the wire, so never renumber
    /// existing entries.
    /// </summary>
    [ProtoContract]
    public enum InstallResult
    {
        /// <summary>
        /// Success
        /// </summary>
        [ProtoEnum(Name = "SUCCESS")]
        Success = 0,

        /// <summary>
        /// Unknown error
        /// </summary>
        [ProtoEnum(Name = "UNKNOWN_ERROR")]
        UnknownError = 1,

        /// <summary>
        /// Previous install in progress
        /// </summary>
        [ProtoEnum(Name = "PREVIOUS_INSTALL_IN_PROGRESS")]
        PreviousInstallInProgress = 2,

        /// <summary>
        /// Exception was thrown during install
        /// </summary>
        [ProtoEnum(Name = "EXCEPTION_THROWN_DURING_INSTALL")]
        ExceptionThrownDuringInstall = 3,

        /// <summary>
        /// Package was null
        /// </summary>
        [ProtoEnum(Name = "INVALID_FILE")]
        InvalidFile = 301,

        /// <summary>
        /// The components part number does not match the ids of the platform
        /// </summary>
        [ProtoEnum(Name = "PART_NUMBER_MATCH_FAILED")]
        PartNumberMatchFailed = 303,

        /// <summary>
        /// Invalid component file encountered, cannot find component type
        /// </summary>
        [ProtoEnum(Name = "INVALID_COMPONENT_FILE")]
        InvalidComponentFile = 304,

        /// <summary>
        /// The required component is invalid
        /// </summary>
        [ProtoEnum(Name = "INVALID_COMPONENT_TYPE")]
        InvalidComponentType = 307,

        /// <summary>
        /// The password passed to a helper script was incorrect
        /// </summary>
        [ProtoEnum(Name = "PASS_KEY_INCORRECT")]
        PassKeyIncorrect = 309,

        /// <summary>
        /// The hardware family is unknown
        /// </summary>
        [ProtoEnum(Name = "UNKNOWN_HARDWARE_FAMILY")]
        UnknownHardwareFamily = 402,

        /// <summary>
        /// The part number was not specified on the command line
        /// </summary>
        [ProtoEnum(Name = "MISSING_PART_NUMBER")]
        MissingPartNumber = 403,

        /// <summary>
        /// The serial number was not specified on the command line
        /// </summary>
        [ProtoEnum(Name = "MISSING_SERIAL_NUMBER")]
        MissingSerialNumber = 404,

        /// <summary>
        /// The board is missing a license for an onboard module
        /// </summary>
        [ProtoEnum(Name = "MISSING_LICENSE_FOR_COMPONENT")]
        MissingLicenseForComponent = 405
    }

    /// <summary>
    /// Error is zero, so an unset type field reads as an error rather than information.
    /// </summary>
    [ProtoContract]
    public enum LogMessageType
    {
        /// <summary>
        /// Print error msg
        /// </summary>
        [ProtoEnum(Name = "ERROR")]
        Error = 0,

        /// <summary>
        /// Print warning msg
        /// </summary>
        [ProtoEnum(Name = "WARNING")]
        Warning = 1,

        /// <summary>
        /// Print information msg
        /// </summary>
        [ProtoEnum(Name = "INFORMATION")]
        Information = 2
    }
}
