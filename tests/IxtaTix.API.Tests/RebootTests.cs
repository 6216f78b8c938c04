using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel;
using IxtaTix.Spark;
using LanbeTro.Core.DataTransferObjects;
using Newtonsoft.Json;
using StandIn = IxtaTix.StandInDisplay;

namespace IxtaTix.API.Tests
{
    /// <summary>
    /// Reboot as the API runs it: the reboot program from the firmware channel's prep.tar.gz goes to
    /// the display over FTP, "reboot" over telnet, then the wait for the unit (mount, protocol).
    /// </summary>
    [Collection("display")]
    public class RebootTests
    {
        sealed class Channels : IChannel
        {
            public Guid Id => Guid.Empty;
            public string ReleaseChannelName => "IxtaTix";
            public string TemplateChannelName => IxtaTixSparkService.IxtaTixTemplateChannel;
            public List<string> FirmwareChannelNames => new List<string> { IxtaTixSparkService.IxtaTixDisplayFirmwareChannel };
        }

        /// <summary>
        /// The firmware channel as an offline start finds it: the releases its last Spark run cached,
        /// and the channel's files (prep.tar.gz holding "reboot") under BinariesDirectory.
        /// </summary>
        static byte[] FirmwareChannelWithRebootProgram()
        {
            var reboot = new byte[] { 0x7F, (byte)'E', (byte)'L', (byte)'F', 1, 2, 3 };
            var version = IxtaTixSparkService.GetVersion();
            var cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IxtaTix", version.Version.Major + ".0");
            Directory.CreateDirectory(cache);
            File.WriteAllText(Path.Combine(cache, "Releases.json"), JsonConvert.SerializeObject(new[] { new SparkContainerDTO { Version = version.FullSemVersion } }));
            var firmware = new ReleaseDTO { ReleaseID = Guid.NewGuid(), Contents = new ReleaseFileCollection { new ReleaseFileDTO { Path = "M2Resources/prep.tar.gz" } } };
            var channels = new Channels();
            File.WriteAllText(Path.Combine(cache, channels.ReleaseChannelName + ".json"), JsonConvert.SerializeObject(new ReleaseDTO { ReleaseID = Guid.NewGuid(), Contents = new ReleaseFileCollection() }));
            File.WriteAllText(Path.Combine(cache, channels.TemplateChannelName + ".json"), JsonConvert.SerializeObject(new ReleaseDTO { ReleaseID = Guid.NewGuid(), Contents = new ReleaseFileCollection() }));
            File.WriteAllText(Path.Combine(cache, channels.FirmwareChannelNames[0] + ".json"), JsonConvert.SerializeObject(firmware));

            IxtaTixSparkService.BinariesDirectory = Directory.CreateTempSubdirectory().FullName;
            var prep = Path.Combine(IxtaTixSparkService.BinariesDirectory, firmware.ReleaseID.ToString(), "M2Resources", "prep.tar.gz");
            Directory.CreateDirectory(Path.GetDirectoryName(prep));
            using (var file = File.Create(prep))
                TarUtilities.PackTarFile(file, new Dictionary<string, byte[]> { ["reboot"] = reboot });

            IxtaTixSparkService.Channel = channels;
            IxtaTixSparkService.OfflineMode = true;
            try { IxtaTixSparkService.InitDependencies(IxtaTixSparkService.GetThisRelease(out _, version)); }
            finally { IxtaTixSparkService.OfflineMode = false; }
            return reboot;
        }

        [Fact]
        public void RebootPushesTheRebootProgram_RebootsOverTelnet_AndWaitsForTheDisplay()
        {
            APITests.Home();
            var reboot = FirmwareChannelWithRebootProgram();
            var state = new StandIn.DisplayState();
            using var display = new StandIn.StandInDisplay(state, -1, 1999, -1, 21, 23).Start();
            var api = JobTests.Start();
            try
            {
                api.Reboot(20);
                Assert.Equal(reboot, File.ReadAllBytes(Path.Combine(state.FileSystemRoot, "tmp", "reboot")));
                Assert.Equal(1, state.RebootCount);

                // a display that is not back within the timeout fails the reboot
                display.RebootTime = TimeSpan.FromSeconds(5);
                Assert.Equal("Failed to reboot", Assert.Throws<IxtaTixAPIException>(() => api.Reboot(2)).Message);
                Assert.Equal(2, state.RebootCount);
            }
            finally { api.ShutDownService(); }
        }
    }
}
