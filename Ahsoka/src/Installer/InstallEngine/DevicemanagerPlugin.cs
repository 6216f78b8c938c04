/*
 * Adds the hardware configuration to every package, whatever the application type. It writes a
 * protobuf file and a JSON twin under .appinfo, both made from the same HardwareConfiguration
 * object.
 */
namespace Ahsoka.Installer.InstallEngine
{
    using Ahsoka.Services.Device;
    using Ahsoka.Services.Install;
    using Ahsoka.Utility;
    using global::System;
    using global::System.IO;
    using global::System.Text;

    internal class DeviceManagerPlugin : InstallerPlugin
    {      
        public override void AddAdditionalApplicationFiles(string buildLocation, Dictionary<string,string> attributes, Dictionary<string,byte[]> additionalFiles, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
            var deviceConfigurationDetails = JsonUtility.Serialize(info.HardwareConfiguration);

            using var deviceConfigStreamData = new MemoryStream();           
            ProtoBuf.Serializer.Serialize<HardwareConfiguration>(deviceConfigStreamData, info.HardwareConfiguration);
            additionalFiles[".appinfo/DeviceConfiguration.pbuff"] = deviceConfigStreamData.ToArray();
            additionalFiles[".appinfo/DeviceConfiguration.pbuff.json"] = Encoding.UTF8.GetBytes(deviceConfigurationDetails);
        }
    }
}
