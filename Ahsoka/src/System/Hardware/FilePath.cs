using System;

namespace Ahsoka.System.Hardware
{
    /// <summary>
    /// Path to the root elements of the system
    /// </summary>
    public enum RootPaths
    {
        /// <summary>
        /// No explicit values, so each root's number is its position in the list; insert only at
        /// the end.
        /// </summary>
        ApplicationRoot,
        BackupRoot,
        TempRoot,
        FactoryRoot,
        FieldRoot,
        LogRoot,
        CloudRoot,
        ServiceDataRoot
    }

    /// <summary>
    /// Path to the databases containing service data
    /// Each path is consider a top level folder that can contain other folders or files.
    /// </summary>
    public enum ServiceDataPaths
    {
        /// <summary>
        /// The folder that contains each network profile for each cellular and wireless network
        /// setup using the NetworkService.
        /// </summary>
        NetworkProfileFolder
    }

    /// <summary>
    /// Path to the files on the hardware that are associated with the Installer
    /// </summary>
    public enum InstallerPaths
    {
        /// <summary>
        /// Watch folder is used for manual installs
        /// </summary>
        WatchFolder,
        /// <summary>
        /// Values follow declaration order after WatchFolder; appending keeps existing numbers
        /// stable.
        /// </summary>
        InstallerUIRoot,
        InstallerUIExecutablePath,
        CommandLineRoot,
        CommandLineExecutablePath,
        BootLogoFileName,
        ApplicationVersion,
        ApplicationId,
        ApplicationDescription,
        InstallerVersion,
        ApplicationName,
        ApplicationType,
        StartConfig,
        CoProcessorApplicationPath,
        ApplicationSigningKeyPath,
        ServiceSecurityFile,
        FirmwareUpgradePath
    }

    /// <summary>
    /// Path to files and folders relevant to the factory
    /// </summary>
    public enum FactoryPaths
    {
        /// <summary>
        /// Numbered by position; reordering shifts every later file key.
        /// </summary>
        HardwareRoot,
        HardwareInformationFile,
        HardwareDeviceSigningXmlKeyFile,
        HardwareDeviceSigningKeyPEMFile,
        HardwarePackageValidationKeyPEMFile,
        HardwareManifestFile,
        HardwareManifestSignatureFile,
        ApplicationScriptFile,
        HardwareDeviceSigningXmlPublicKeyFile,
        HardwareDeviceSigningPublicKeyPEMFile,
        ModuleLicenseFile
    }

    /// <summary>
    /// Path to the files on the hardware that are associated with the Cloud.
    /// </summary>
    public enum CloudPaths
    {
        /// <summary>
        /// Numbered by position, so SparkSubscriptionFile is 0.
        /// </summary>
        SparkSubscriptionFile,
        FactorySubscriptionFile
    }
}
