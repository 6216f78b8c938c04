using System;
using System.IO;
using System.Linq;
using System.Security;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.HardwareDefinitions;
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
            // Touching the type loads the example's assembly before SetHardware looks up its
            // definition by name.
            GC.KeepAlive(typeof(APIExample.ExampleDefinitions));
            const string template = "Blank Configuration.zaldarenConfig";
            // Registers the blank template from the copy beside the tests, so the API starts on
            // it.
            HardwareDefinitionBase.ConfigFiles[template] = new HardwareBaseline { DefinitionName = template, FileData = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, template)) };
            var api = new IxtaTixAPI();
            api.StartUpService(null);
            // SetHardware returns a set of conduit flags. The mask checks that the protobuf
            // conduit is among them.
            Assert.Equal(SupportedConduits.ProtoBufferConduit, api.SetHardware(SupportedPlatforms.MidCost, APIExample.ExampleDefinitions.Name.ToUpperInvariant()) & SupportedConduits.ProtoBufferConduit);
            api.SetConduit(SupportedConduits.ProtoBufferConduit);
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
                // Press and Up are recorded by the display as KeyPress then KeyRelease for key 7.
                Assert.Equal("Success", api.SendKeyPress(7, KeyPressTypes.Press));
                api.SendKeyPress(7, KeyPressTypes.Up);
                Assert.Equal(new[] { (7, EventMessageTypes.KeyPress), (7, EventMessageTypes.KeyRelease) }, state.Events.Select(e => (e.EventKey, e.MessageType)));

                // an empty install package: its header alone
                var package = NextGenPackageUtility.GetStructBytes(new InstallPackage { TypeID = NextGenPackageUtility.BinaryIdentifierInstallPackage, PackageStructureVersion = 2 });
                // A header with PackageStructureVersion 2 and no components is still accepted.
                Assert.Equal("Success", api.Load(new MemoryStream(package)));
                Assert.Equal(package, state.Files.Single(f => f.Key.Location == FileLocation.ExtendedTemporary).Value);
                // a stream that is no install package is turned away
                Assert.Equal("Type not supported", api.Load(new MemoryStream(new byte[8])));
            }
            finally { api.ShutDownService(); }
        }

        [Fact]
        public void UnlockedJobsAreRefusedWithoutTheUnlock()
        {
            // No StartUpService: the unlock check alone refuses these jobs.
            var api = new IxtaTixAPI();
            var wrong = new SecureString();
            wrong.AppendChar('x');
            // No unlock key at all, and a wrong one, both give the same message.
            Assert.Equal("Invalid unlock password", Assert.Throws<IxtaTixAPIException>(() => api.AddPdfLicense()).Message);
            Assert.Equal("Invalid unlock password", Assert.Throws<IxtaTixAPIException>(() => api.LoadMaps(null, null, null, null, unlockKey: wrong)).Message);
        }
    }
}
