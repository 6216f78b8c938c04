/*
 * Writes an install package to a caller-supplied stream. CreatePackageFile fetches each requested
 * component's data from the hardware definition, builds a fixed-layout header with
 * CreateInstallPackageHeader, and passes header, components and the configured signing certificate
 * to NextGenPackageUtility.CreateInstallComponents. The header is filled from
 * ConfigurationService.CurrentConfiguration, so a current configuration must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel.Framework;
using System.IO.Compression;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public static class NextGenPackageGenerator
    {
        public static void CreatePackageFile<T>(M2HardwareDefinitionBase hardwareDefinition, IxtaTixPackageTypes installType, bool encryptContents, List<InstallComponentInfo> componentsToAdd, Stream stream, CancellationTokenSource cancellationTokenSource) where T : IInstallComponent, new()
        {
            ConfigurationService.DisplayStatus(90, "Creating Install Package File");

            var componentsToBeNeeded = new List<KeyValuePair<T, Stream>>();

            foreach (var component in componentsToAdd)
            {
                var componentStream = hardwareDefinition.GetComponentData(component.ComponentType, installType, cancellationTokenSource);
                // Components whose data comes back null are dropped, so the count written to the
                // header is how many components actually have data, not componentsToAdd.Count.
                if (componentStream == null)
                {
                    continue;
                }
                
                // CRC, offset and size start at zero; this method never sets them afterwards.
                componentsToBeNeeded.Add(new KeyValuePair<T, Stream>(new T { ComponentType = component.ComponentType, DataType = component.DataType, Version = hardwareDefinition.GetVersion(component.ComponentType), DataCrc = 0, DataOffset = 0, DataSize = 0 }, componentStream));
            }

            var numberOfComponents = componentsToBeNeeded.Count;
            
            // A throwaway T instance is built only to read its PackageType, which the header uses
            // to choose its structure version.
            var startOfFileBytes = new List<byte>(CreateInstallPackageHeader(numberOfComponents, new T().PackageType, encryptContents));

            var configurationInfo = ConfigurationService.CurrentConfiguration.ConfigurationInformation;

            // The certificate is looked up by the serial number stored in the current
            // configuration.
            var cert = ConfigurationService.GetSigningCertificateBySerialNumber(configurationInfo.SigningCertificateSerialNumber, true);
            
            NextGenPackageUtility.CreateInstallComponents(stream, componentsToBeNeeded, startOfFileBytes, encryptContents: encryptContents, signingCertificate: cert );
        }
        
        public static unsafe byte[] CreateInstallPackageHeader(int numberOfComponents, PackageType packageType, bool isEncrypted=true)
        {
            var configurationInfo = ConfigurationService.CurrentConfiguration.ConfigurationInformation;

            var installPackage =
                new InstallPackage()
                {
                    TypeID = HashCode32.GetHashCode32(nameof(InstallPackage)),
                    PackageStructureVersion = packageType == PackageType.PV2 ? 2 : 1,
                    HardwareFamily = ConfigurationService.CurrentConfiguration.HardwareDefinition.DeviceFamily,
                    HardwareTemplate = ((M2HardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).HardwareTemplate,
                    SecurityMode = SecurityModes.None
                };

            // The flags are OR'd onto None. For example, password locking on, model locking off
            // and isEncrypted false gives PasswordOnInstall | Unencrypted.
            if (configurationInfo.PasswordLockingEnabled)
                installPackage.SecurityMode |= SecurityModes.PasswordOnInstall;
            if (configurationInfo.ModelLockingEnabled)
                installPackage.SecurityMode |= SecurityModes.ModelNumberLocked;
            if (!isEncrypted)
                installPackage.SecurityMode |= SecurityModes.Unencrypted;
            
            // An empty password or model number is replaced by 128 zero bytes, so those header
            // fields are still written rather than left as they were.
            CopyToStruct(configurationInfo.PasswordBytes.Length == 0 ? new byte[128] : configurationInfo.PasswordBytes, installPackage.SecurityPassKey);
            CopyToStruct(configurationInfo.ModelNumberBytes.Length == 0 ? new byte[128] : configurationInfo.ModelNumberBytes, installPackage.SecurityPartNumber);
            CopyToStruct(new byte[128], installPackage.SecuritySerialNumber);
            CopyToStruct(configurationInfo.ScreenInfoData, installPackage.IxtaTixData);
            installPackage.NumberOfComponents = numberOfComponents;

            return NextGenPackageUtility.GetStructBytes(installPackage);
        }

        /// <summary>
        /// Copies every byte of data into destination without checking its size, so destination
        /// must have room for at least data.Length bytes.
        /// </summary>
        internal static unsafe void CopyToStruct(byte[] data, byte* destination)
        {
            for (var index=0; index<data.Length; index++)
                destination[index] = data[index];
        }
    }
}
