/*
 * Adds the screen layer configuration only for the OpenViewLinuxPro platform family. It writes a
 * protobuf file and a JSON twin under .appinfo, both made from the same ScreenConfiguration
 * object.
 */
namespace Ahsoka.Installer.InstallEngine
{
    using Ahsoka.Services.Install;
    using Ahsoka.Services.LayerManager;
    using Ahsoka.System;
    using Ahsoka.Utility;
    using global::System;
    using global::System.IO;
    using global::System.Text;
    internal class LayerManagerPlugin : InstallerPlugin
    {
        public override void AddAdditionalApplicationFiles(string buildLocation, Dictionary<string, string> attributes, Dictionary<string, byte[]> additionalFiles, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
            // Other platform families get no surface configuration files at all.
            if (info.PlatformFamily != PlatformFamily.OpenViewLinuxPro) return;

            var screenConfigurationDetails = JsonUtility.Serialize(info.ScreenConfiguration);

            using var screenConfigStreamData = new MemoryStream();
            ProtoBuf.Serializer.Serialize<LayerManagerConfiguration>(screenConfigStreamData, info.ScreenConfiguration);
            additionalFiles[".appinfo/SurfaceConfiguration.pbuff"] = screenConfigStreamData.ToArray();
            additionalFiles[".appinfo/SurfaceConfiguration.pbuff.json"] = Encoding.UTF8.GetBytes(screenConfigurationDetails);
        }
    }
}
