using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel;
using IxtaTix.Tests;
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
        [Fact]
        public void RebootPushesTheRebootProgram_RebootsOverTelnet_AndWaitsForTheDisplay()
        {
            APITests.Home();
            var reboot = new byte[] { 0x7F, (byte)'E', (byte)'L', (byte)'F', 1, 2, 3 };
            var prep = new MemoryStream();
            TarUtilities.PackTarFile(prep, new Dictionary<string, byte[]> { ["reboot"] = reboot });
            FirmwareChannel.Offline("M2Resources/prep.tar.gz", prep.ToArray());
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

                // nor is a display that is back but has not mounted /fs/etfs
                display.RebootTime = TimeSpan.FromSeconds(1);
                state.ShellAnswers["mount"] = "/dev/shmem on / type shmem\r\n";
                Assert.Equal("Failed to reboot", Assert.Throws<IxtaTixAPIException>(() => api.Reboot(3)).Message);
                Assert.Equal(3, state.RebootCount);
            }
            finally { api.ShutDownService(); }
        }
    }
}
