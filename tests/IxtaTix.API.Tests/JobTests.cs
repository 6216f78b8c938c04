using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using IxtaTix.Core.Framework;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.Tests;
using StandIn = IxtaTix.StandInDisplay;

namespace IxtaTix.API.Tests
{
    /// <summary>
    /// The API's device jobs as a host program joins them (start, SetHardware, SetConduit, address),
    /// against the stand-in display on 127.0.0.1, which records what it is sent.
    /// </summary>
    [Collection("display")]
    public class JobTests
    {
        internal static IxtaTixAPI Start()
        {
            APITests.Home();
            GC.KeepAlive(typeof(APIExample.ExampleDefinitions));
            const string template = "Blank Configuration.zaldarenConfig";
            // The template is read from the test output folder and stored under its file name,
            // replacing any earlier entry, so every test gets the same bytes.
            HardwareDefinitionBase.ConfigFiles[template] = new HardwareBaseline { DefinitionName = template, FileData = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, template)) };
            var api = new IxtaTixAPI();
            api.StartUpService(null);
            // SetHardware returns a set of conduit flags, and masking it with ProtoBufferConduit
            // checks only that flag. For example, ProtoBuffer|X masked gives ProtoBuffer and
            // passes, while X alone gives zero and fails.
            Assert.Equal(SupportedConduits.ProtoBufferConduit, api.SetHardware(SupportedPlatforms.MidCost, APIExample.ExampleDefinitions.Name.ToUpperInvariant()) & SupportedConduits.ProtoBufferConduit);
            api.SetConduit(SupportedConduits.ProtoBufferConduit);
            // This must be set after SetConduit, because it changes the conduit that call chose.
            api.GetConduit().OverrideAddress = "127.0.0.1";
            return api;
        }

        [Fact]
        public void KeyPressesAndAnInstallPackageReachTheDisplay()
        {
            var state = new StandIn.DisplayState();
            using var display = new StandIn.StandInDisplay(state, -1, 1999, -1).Start();
            var api = Start();
            try
            {
                Assert.Equal("Success", api.SendKeyPress(7, KeyPressTypes.Press));
                api.SendKeyPress(7, KeyPressTypes.Up);
                // Events are queued in arrival order, so this checks both their order and their
                // count: a Press is recorded as KeyPress, an Up as KeyRelease, and any extra event
                // fails the test.
                Assert.Equal(new[] { (7, EventMessageTypes.KeyPress), (7, EventMessageTypes.KeyRelease) }, state.Events.Select(e => (e.EventKey, e.MessageType)));

                // an empty install package: its header alone
                var package = NextGenPackageUtility.GetStructBytes(new InstallPackage { TypeID = NextGenPackageUtility.BinaryIdentifierInstallPackage, PackageStructureVersion = 2 });
                Assert.Equal("Success", api.Load(new MemoryStream(package)));
                // Single fails if the load stored no file, or more than one, under
                // ExtendedTemporary.
                Assert.Equal(package, state.Files.Single(f => f.Key.Location == FileLocation.ExtendedTemporary).Value);
                // a stream that is no install package is turned away
                Assert.Equal("Type not supported", api.Load(new MemoryStream(new byte[8])));
            }
            finally { api.ShutDownService(); }
        }

        /// <summary>
        /// A production prep against the stand-in display in its boot loader (FTP on :21, telnet on :23, as root),
        /// with the firmware channel's prep tools: a unit at loader and OS 1.0, a PTSW package of NOR 1.0 and OTP data.
        /// </summary>
        static (StandIn.StandInDisplay, IxtaTixAPI, PtswPackage) StartPrep()
        {
            APITests.Home();
            var prep = new MemoryStream();
            // Each of the four tools is a four-byte file that begins like an ELF executable, which
            // is enough to be packed and uploaded.
            TarUtilities.PackTarFile(prep, new[] { "reboot", "Bootloader", "DisplayText", "iplctl" }.ToDictionary(name => name, name => new byte[] { 0x7F, (byte)'E', (byte)'L', (byte)'F' }));
            FirmwareChannel.Offline("M2Resources/prep.tar.gz", prep.ToArray());
            var state = new StandIn.DisplayState();
            // The renamed device stands for the unit in its boot loader.
            state.DeviceInfo.DeviceName = "M2-Boot";
            var display = new StandIn.StandInDisplay(state, -1, 1999, -1, 21, 23).Start();
            var api = Start();
            // Prep needs a live conduit, so the test fails here if the display does not answer
            // within the given limit.
            Assert.True(api.EstablishTcpConduitConnection(10));
            // The package's NOR version, 1.0, matches the unit's loader and OS versions in
            // DeviceInfo. The two components are zero-filled streams, 64 bytes for the NOR image
            // and 256 for the OTP.
            var ptsw = new PtswPackage
            {
                PartNumber = 1234,
                SerialNumber = 5678,
                MacAddress = 0x001122334455,
                RevisionRecord = new RevisionRecord { NorImage = "1.0", OTPData = new RevisionRecord.OTPInfo { OtpHardwareFamily = nameof(HardwareFamilyType.eFamilyM2Default) } },
                Components =
                {
                    [PtswComponentType.NorImage] = new PtswComponent { InstallComponent = new PV2InstallComponent { ComponentType = ComponentType.NorImage, Version = "1.0" }, ComponentData = new MemoryStream(new byte[64]) },
                    [PtswComponentType.Otp] = new PtswComponent { InstallComponent = new PV2InstallComponent { ComponentType = ComponentType.NorOtp }, ComponentData = new MemoryStream(new byte[256]) },
                },
            };
            // The caller owns the display and must dispose it.
            return (display, api, ptsw);
        }

        static SecureString Unlock()
        {
            var unlock = new SecureString();
            // SecureString has no string constructor, so the unlock is appended one character at a
            // time.
            foreach (var c in "addMe")
                unlock.AppendChar(c);
            return unlock;
        }

        /// <summary>
        /// Load stores install packages under ExtendedTemporary, as the first test shows, so any
        /// key there means an install has arrived.
        /// </summary>
        static bool Installed(StandIn.DisplayState state) => state.Files.Keys.Any(k => k.Location == FileLocation.ExtendedTemporary);

        [Fact]
        public void PrepKeepsAProductionNorOfThePackagesVersion()
        {
            var (display, api, ptsw) = StartPrep();
            // The display is disposed when the test method ends, after the finally block below has
            // shut the API down.
            using var _ = display;
            var state = display.State;
            // a production NOR: the production test's QuickScreen is not in /proc/boot
            state.ShellAnswers["ls /proc/boot/QuickScreen"] = "ls: No such file or directory (/proc/boot/QuickScreen)\r\n";
            // the unit installs the test package it is sent and starts again: its boot count rises past the one awaited
            var ended = false;
            // Polls every 50 ms. Once a package is installed, it writes 2 as a four-byte integer,
            // in machine byte order, to bootCount.bin in the etfs folder.
            var boots = Task.Run(async () =>
            {
                while (!Installed(state) && !ended)
                    await Task.Delay(50);
                if (Installed(state))
                    File.WriteAllBytes(Path.Combine(state.FileSystemRoot, "fs", "etfs", "bootCount.bin"), BitConverter.GetBytes(2));
            });
            try
            {
                Assert.Equal("Success", api.PrepareForProduction2(ptsw, true, null, Unlock()));

                // No production image in tmp and no reboot counted show that the NOR was kept; the
                // Bootloader file in etfs shows the tools were stored over FTP.
                Assert.False(File.Exists(Path.Combine(state.FileSystemRoot, "tmp", "ipl-production.bin")));
                Assert.Equal(0, state.RebootCount);
                Assert.True(File.Exists(Path.Combine(state.FileSystemRoot, "fs", "etfs", "Bootloader")));
                Assert.True(Installed(state));
            }
            finally
            {
                // Ends the poller even when prep fails before any install, so that the Wait below
                // returns.
                ended = true;
                boots.Wait();
                api.ShutDownService();
            }
        }

        [Fact]
        public void PrepFailsWhenTheDisplayIsNotBackAfterTheInstall()
        {
            var (display, api, ptsw) = StartPrep();
            using var _ = display;
            // an empty install package: its header alone; the unit takes it but its boot count does not rise
            var package = NextGenPackageUtility.GetStructBytes(new InstallPackage { TypeID = NextGenPackageUtility.BinaryIdentifierInstallPackage, PackageStructureVersion = 2 });
            try
            {
                // No task raises the boot count here, so the check after the install fails even
                // though the package itself was delivered.
                var error = Assert.Throws<IxtaTixAPIException>(() => api.PrepareForProduction(ptsw, true, new MemoryStream(package), Unlock()));

                Assert.Equal("Failed to discover Display after reboot", error.Message);
                Assert.Equal(package, display.State.Files.Single(f => f.Key.Location == FileLocation.ExtendedTemporary).Value);
            }
            finally { api.ShutDownService(); }
        }

        [Fact]
        public void UnlockedJobsAreRefusedWithoutTheUnlock()
        {
            // The API is never started and no display runs: both calls are refused on the unlock
            // alone, one with no unlock given and one with a wrong unlock.
            var api = new IxtaTixAPI();
            var wrong = new SecureString();
            wrong.AppendChar('x');
            Assert.Equal("Invalid unlock password", Assert.Throws<IxtaTixAPIException>(() => api.AddPdfLicense()).Message);
            Assert.Equal("Invalid unlock password", Assert.Throws<IxtaTixAPIException>(() => api.LoadMaps(null, null, null, null, unlockKey: wrong)).Message);
        }
    }
}
