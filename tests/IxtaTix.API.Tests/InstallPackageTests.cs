using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxtaTix.Core.Framework;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel;
using IxtaTix.Tests;
using StandIn = IxtaTix.StandInDisplay;

namespace IxtaTix.API.Tests
{
    /// <summary>
    /// GenerateInstallPackage as a production host runs it on the example display (an M2 definition):
    /// the Full package of the configuration, its components' versions read from the firmware
    /// channel's version file, its fonts drawn with GDI+; then loaded onto the stand-in display.
    /// </summary>
    [Collection("display")]
    public class InstallPackageTests
    {
        [Fact]
        public void TheFullPackageOfTheConfigurationIsGeneratedAndLoadsOntoTheDisplay()
        {
            APITests.Home();
            FirmwareChannel.Offline("M2Resources/version.txt", Encoding.ASCII.GetBytes("App: 3.4.5\nIPL: 1.0.2\nOS: 2.1.0\n"));
            var state = new StandIn.DisplayState();
            using var display = new StandIn.StandInDisplay(state, -1, 1999, -1).Start();
            var api = JobTests.Start();
            try
            {
                var path = api.GenerateInstallPackage(IxtaTixPackageTypes.Full, null);

                using var package = File.OpenRead(path);
                var (header, components) = NextGenPackageUtility.GetHeaderDataFromBytes(package);
                Assert.Equal(NextGenPackageUtility.BinaryIdentifierInstallPackage, header.TypeID);
                // no firmware resources named: the configuration alone, encrypted for the device
                Assert.Equal(ComponentType.SystemConfiguration, Assert.Single(components).ComponentType);
                Assert.False(header.SecurityMode.HasFlag(SecurityModes.Unencrypted));
                var clear = new MemoryStream();
                NextGenPackageUtility.RepackPV2ClearFormat(package, clear, null, null);
                var entry = NextGenPackageUtility.GetHeaderDataFromBytes(clear).Item2.Single();
                clear.Position = entry.DataOffset;
                var files = TarUtilities.ExtractTARGZFileToDictionary(new MemoryStream(new BinaryReader(clear).ReadBytes((int)entry.DataSize)));
                Assert.Contains("Configuration.bin", files.Keys);
                // the manifest carries the versions of the firmware channel's version file
                Assert.Contains("3.4.5", Encoding.UTF8.GetString(files["configurationInfo/configuration.manifest"]));

                package.Position = 0;
                Assert.Equal("Success", api.Load(package));
                Assert.Equal(File.ReadAllBytes(path), state.Files.Single(f => f.Key.Location == FileLocation.ExtendedTemporary).Value);
            }
            finally { api.ShutDownService(); }
        }
    }
}
