/*
 * Base for plugins that package one extension's configuration. Subclasses supply an extension name
 * and an output file name. The extra-files hook finds that extension in the runtime configuration
 * and reads its JSON file relative to the package information folder. It then parses the file as T
 * and stores both a protobuf encoding and the original JSON under .appinfo.
 */
using Ahsoka.Services.Device;
using Ahsoka.System;
using LanbeTro.Core.DataTransferObjects;
using ProtoBuf;
using System.Linq;
using System.Text;

namespace Ahsoka.Installer.InstallEngine
{
    using Services.Install;
    using Ahsoka.Utility;

    public class ConfigurationPluginBase<T> : InstallerPlugin
            where T : class, new()
    {
        private string extensionName;
        private string configurationFileName;

        protected ConfigurationPluginBase(string extensionName, string configurationFileName) 
        { 
            this.extensionName = extensionName;
            this.configurationFileName = configurationFileName;
        }
      
        public override void AddAdditionalApplicationFiles(string buildLocation, Dictionary<string, string> attributes, Dictionary<string, byte[]> additionalFiles, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
            //
            // Find the Extension by the Extension Name
            //
            var extension = info.ServiceInfo.RuntimeConfiguration.ExtensionInfo.FirstOrDefault(x => x.ExtensionName.Equals(this.extensionName));
            // A missing extension, or one without a configuration file, stops packaging with an
            // exception naming the extension.
            if (extension == null || extension.ConfigurationFile == null)
            {
                throw new Exception(this.extensionName +  " Not Configured.");
            }

            //
            // Get from the package information directory
            //
            var fileData = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(info.GetPackageInfoPath()),extension.ConfigurationFile));           
            // The protobuf entry holds what T serializes after parsing, while the .json entry
            // keeps the raw file bytes as read.
            var deviceConfiguration = JsonUtility.Deserialize<T>(Encoding.UTF8.GetString(fileData));
           
            using var deviceConfigStreamData = new MemoryStream();
            Serializer.Serialize<T>(deviceConfigStreamData, deviceConfiguration);
            additionalFiles[".appinfo/" + configurationFileName] = deviceConfigStreamData.ToArray();

            // Add the Json File With the Same Name.Json            
            additionalFiles[".appinfo/" + configurationFileName + ".json"] = fileData;
        }
    }
}
