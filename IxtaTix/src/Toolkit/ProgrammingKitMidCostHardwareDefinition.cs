/*
 * Hardware definition for the mid-cost programming kit, built on M2HardwareDefinitionBase.
 * PrepareDefinition runs the base setup first, then selects the second conduit. A blank default
 * configuration is supplied from embedded resources. LoadInstall reads a 32-bit header to pick a
 * path. Two package identifiers are converted into a temporary upload file by the selected conduit
 * and then sent. Application or configuration message files go straight to SendInstall, and any
 * other header throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.Toolkit.Properties;
using System.Runtime.CompilerServices;
using IxtaTix.ObjectModel;

namespace IxtaTix.Toolkit
{
    // This is the programming kit hardware definition.
    public class ProgrammingKitMidCostHardwareDefinition : M2HardwareDefinitionBase
    {
        public override List<IxtaTixPackageTypes> TargetPackageTypes
        {
            // A fresh empty list is returned on each call, so this definition targets no package
            // types, and callers that modify the list leave it unchanged.
            get { return new List<IxtaTixPackageTypes>(); }
        }

        public override string DefinitionName
        {
			get { return SupportedPlatforms.ProgrammingKitMidCost.ToString(); }
        }
		
		/// <summary>
		/// Hides the base member with new and resolves the family from the global current
		/// configuration, not from this instance.
		/// </summary>
		public new string DeviceFamily
        {
            get { return GetHardwareFamily(); }
        }

        public override string DefinitionDescription
        {
			get { return SupportedPlatforms.ProgrammingKitMidCost.ToString(); }
        }

        public ProgrammingKitMidCostHardwareDefinition()
		{
        }

        public override void PrepareDefinition()
        {
            base.PrepareDefinition();
            ScreenCapabilities = ScreenCapabilities.None;
            // Indexes the second conduit, so Conduits must hold at least two entries once the base
            // preparation has run.
            SelectedCommuncationConduit = Conduits[1];
        }

        protected override void GetDefaultConfigurationFiles(Dictionary<String, HardwareBaseline> configFiles)
        {
            if (configFiles != null)
            {
                HardwareBaseline blankConfiguration = new HardwareBaseline()
                                                        {
                                                            DefinitionName = "Blank Configuration.zaldarenConfig",
                                                            FileData = IxtaTix.Toolkit.Properties.Resources.StandardConfig
                                                        };
                // The indexer replaces an existing entry with the same key instead of throwing as
                // Add would.
                configFiles[blankConfiguration.DefinitionName] = blankConfiguration;
            }
        }

        public static String GetHardwareFamily()
        {
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.HardwareDefinition == null
                || ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit == null)
            {
                return String.Empty;
            }

            Dictionary<String, String> deviceNames = ConfigurationService.CurrentConfiguration.HardwareDefinition.GetSupportedHardwareList();

            String deviceName = String.Empty;
            
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.DeviceFamily != null)
            {
                // Keyed by the connected DeviceFamily. On a miss, TryGetValue leaves deviceName
                // null, which the following check turns into String.Empty.
                deviceNames.TryGetValue(ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.DeviceFamily,
                                                  out deviceName);
            }

            if (!String.IsNullOrEmpty(deviceName))
            {
                return deviceName;
            }

            return String.Empty;
        }

        public override void LoadInstall(Stream fileStream)
        {
            // Rewinds so the header is read from the start even if the caller has already read the
            // stream. This requires a seekable stream.
            fileStream.Seek(0, SeekOrigin.Begin);
            // The reader is not disposed. Disposing a BinaryReader closes the underlying stream by
            // default, and fileStream is still used below.
            BinaryReader reader = new BinaryReader(fileStream);
            Int32 header = reader.ReadInt32();

            if (header == 559903 || header == NextGenPackageUtility.BinaryIdentifierPV1)
            {
                String fileName = ConfigurationPath.GetTempFileName();

                // OpenOrCreate opens an existing file without truncating it.
                using (Stream outputFileStream = new FileStream(fileName, FileMode.OpenOrCreate))
                {
                    ConfigurationService.DisplayStatus((Int32)ConfigurationService.StatusCodes.Information, "Preparing Package For Upload...");
                    // The conduit writes the converted upload into outputFileStream from the
                    // source package.
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.CreateUploadFile(outputFileStream, fileStream, "HV700");

                    ConfigurationService.DisplayStatus((Int32)ConfigurationService.StatusCodes.Information, "Beginning Package Upload...");
                    // The same output stream is sent while still open, inside the using block.
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendInstall(outputFileStream);
                }

                // The delete runs after the using block has closed the file handle.
                File.Delete(fileName);
            }
            else if (header == LoadApplicationFileMessage.LoadApplicationFileMessageClass.BinaryIdentifier ||
                    header == LoadConfigurationFileMessage.LoadConfigurationFileMessageClass.BinaryIdentifier)
            {
                // Raw application or configuration message files are sent unchanged, with no
                // temporary file.
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendInstall(fileStream);
            }
            else
            {
                throw new InvalidOperationException("This platform only supports loading *.tar.gz or *.gciBin formatted packages");
            }
        }

        public override String ExtractPICVersion()
        {
            // Returns a fixed "0" for every device.
            return "0";
        }
    }
}
