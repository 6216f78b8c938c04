/*
 * Tests how applications behave inside configurations opened with Configs.Open for CXM110 or
 * LoaderVG. They cover reattaching a removed application with its actions and variables, the
 * persistent variables the NVMgr Save action offers and the script file built from them, and
 * building a device package after mapped items are deleted. Validation and round-trip rules of
 * several application data types are also checked: data loggers, map scales, DAB service IDs,
 * tuner devices, access-point DHCP ranges and custom DSP archives. Each test opens its own
 * configuration, or only calls Configs.Start, changes the model and checks the outcome.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Apps.Tests
{
    public class ApplicationTests
    {
        [Fact]
        public void VerifyAttachesAnApplicationWithItsActionsAndVariables()
        {
            var root = Configs.Open("CXM110");
            var programming = root.ProgrammingConfiguration;
            var dm = root.HardwareDefinition.Applications.OfType<LCPDMApplication>().First();
            // Removes the DM application record and its Dm1.SPN variable, so Verify has to add
            // both back.
            programming.Applications.Remove(programming.Applications.Single(a => a.ApplicationName == dm.ApplicationName));
            programming.Variables.Remove(programming.Variables.Single(v => v.Name == "Dm1.SPN"));

            // Verify returns the ApplicationInformation it attached to the programming
            // configuration.
            var attached = dm.Verify(root);

            Assert.Contains(attached, programming.Applications);
            // The attached record points back to the very hardware application Verify was called
            // on.
            Assert.Same(dm, attached.HardwareApplication);
            Assert.Contains(attached.AppActions, a => a.ActionName == "DM1AcknowledgeAll");
            Assert.Contains(programming.Variables, v => v.Name == "Dm1.SPN");
        }

        [Fact]
        public void TheSaveActionOffersThePersistentVariablesAndTheScriptFileNamesThem()
        {
            var root = Configs.Open("CXM110");
            var programming = root.ProgrammingConfiguration;
            // Rpm survives a power cycle and Temp is never saved; only the first is a persistent
            // variable.
            var rpm = new Variable { Name = "Rpm", PersistanceEnum = VariablePersistance.SurvivesPowerCycle };
            programming.Variables.Add(rpm);
            programming.Variables.Add(new Variable { Name = "Temp", PersistanceEnum = VariablePersistance.DoNotSave });
            var save = programming.Applications.Single(a => a.ApplicationName == "NVMgr").AppActions.Single(a => a.ActionName == "Save");

            // The Save action's choices are built from the current variables, so both variables
            // are added before this call.
            var choices = save.CreateActionDataList().Select(c => c.DisplayValue).ToList();

            Assert.Contains("Rpm", choices);
            Assert.DoesNotContain("Temp", choices);

            // The script saves Rpm and carries a trailing // comment.
            programming.Scripts.Add(new Script { Name = "Main", ScriptText = "void OnKey()\r\n{\r\n  nvSave(PersistentVariableIDs.Rpm); // keep it\r\n}" });
            // The generated file comes back as bytes and is read as UTF-8 text.
            var file = Encoding.UTF8.GetString(Script.GenerateScriptFile(root, false));

            // Each script's section in the file starts with the start tag followed by the script's
            // name.
            Assert.Contains(Script.ScriptStartTag + "Main", file);
            Assert.Contains("nvSave(PersistentVariableIDs.Rpm);", file);
            // The comment is stripped while the call before it is kept.
            Assert.DoesNotContain("keep it", file);
            // The NVMgr object the script uses is declared with the variable as a member.
            Assert.Matches(@"class _PersistentVariableIDs\r\n\{  uint Rpm;", file);
        }

        [Theory]
        [InlineData("Startup", false)]
        [InlineData("Mhrs", true)]
        public void AnApplicationEventOrVariableWhoseItemWasDeletedIsWrittenUnmappedToTheDevicePackage(string application, bool variable)
        {
            var root = Configs.Open("LoaderVG");
            IxtaTix.Tests.DefaultFontGroup.AddTo(root.CultureConfiguration);
            var app = root.ProgrammingConfiguration.Applications.Single(a => a.ApplicationName == application);
            // Deleting the mapped object leaves the application's variable or event pointing at an
            // item that no longer exists.
            if (variable)
                app.Variables.Single().MappedVariableObject.Delete();
            else
                app.Events.Single().MappedEventObject.Delete();

            var package = root.HardwareDefinition.CreateInstallPackage(IxtaTix.Core.NextGenPackage.IxtaTixPackageTypes.Configuration);

            // Building the package with the dangling mapping still produces a file.
            Assert.True(File.Exists(package));
        }

        [Fact]
        public void StoryboardIsOfferedOnlyInAnAllInstallationWithoutTheFeature()
        {
            Configs.Start();
            // No Spark account has signed in, so the SupportsStoryboard feature is not granted.
            Assert.True(new StoryboardApplication().OnlyInAllInstallation);
        }

        [Fact]
        public void MoreDataLoggersThanTheHardwareAllowsFailValidation()
        {
            var root = Configs.Open("LoaderVG");
            int limit = root.HardwareDefinition.SystemCapabilities.DataLoggerInstanceLimit;
            var loggers = new Applications.ApplicationData.LoggerData();
            // Runs from 0 to limit inclusive, so there is one logger more than allowed; with a
            // limit of 4 that is 5 loggers.
            for (int i = 0; i <= limit; i++)
                loggers.Instances.Add(new Applications.ApplicationData.LoggerInstance { LoggerName = "L" + i, FileName = "log" + i });
            var errors = new Framework.ValidationItemCollection();
            loggers.Validate(errors);
            Assert.Contains(errors, e => e.Message == $"Only {limit} data loggers are supported on this hardware.");
            // Removing one leaves exactly limit loggers, which passes.
            loggers.Instances.RemoveAt(0);
            errors = new Framework.ValidationItemCollection();
            loggers.Validate(errors);
            Assert.DoesNotContain(errors, e => e.Message.Contains("data loggers are supported"));
        }

        [Fact]
        public void ReadingTheMapScalesKeepsTheProgramsDefaultScale()
        {
            var root = Configs.Open("LoaderVG");
            root.CultureConfiguration.FontGroups.Add(new GaugeInformation.FontGroup { Name = "Default Font Group", IsDefault = true });
            var programming = root.ProgrammingConfiguration;
            // MapData reads its minimum, maximum and default scale from these three variables'
            // initial values.
            programming.Variables.Add(new Variable { Name = "Maps.Scale", InitialValue = 8 });
            programming.Variables.Add(new Variable { Name = "Maps.MinimumZoomScale", InitialValue = 1 });
            programming.Variables.Add(new Variable { Name = "Maps.MaximumZoomScale", InitialValue = 64 });
            var maps = new Applications.Maps.MapData();

            Assert.Equal(1, maps.MinScale);
            Assert.Equal(64, maps.MaxScale);
            Assert.Equal(8, maps.DefaultScale);
            Assert.Equal(8, programming.Variables.Single(v => v.Name == "Maps.Scale").InitialValue);
            // Setting DefaultScale writes back to the Maps.Scale variable's initial value.
            maps.DefaultScale = 16;
            Assert.Equal(16, programming.Variables.Single(v => v.Name == "Maps.Scale").InitialValue);
        }

        [Fact]
        public void ADabServiceIdAboveTheSignedRangeIsKept()
        {
            Configs.Open("LoaderVG");
            var station = new MediaAppTunerFrequency();
            // the editor converts the typed text to the property's type, within its declared range
            var serviceId = station.GetEditableProperties().Single(p => p.PropertyName == "ServiceID");
            // 4294967295 is the largest 32-bit unsigned value, so 3000000000, above the signed
            // 32-bit maximum of 2147483647, is in range.
            Assert.Equal(4294967295m, serviceId.MaxValue);
            ((Framework.IEntity)station).SetValue(MediaAppTunerFrequency.ServiceIDProperty, System.Convert.ChangeType("3000000000", serviceId.PropertyType), false);

            // The station is written and read back in ConfigToolFormat to check the value survives
            // a round trip.
            using var written = new Framework.EntityDataSerializer(Framework.SerializerFormats.ConfigToolFormat).SerializeEntity(station);
            written.Position = 0;
            var read = new Framework.EntityDataSerializer(Framework.SerializerFormats.ConfigToolFormat).DeserializeEntity<MediaAppTunerFrequency>(written);

            Assert.Equal(3000000000L, (long)read.ServiceID);
        }

        [Fact]
        public void ATunerDeviceTheHardwareLacksIsResetWhenTheMediaApplicationIsVerified()
        {
            var root = Configs.Open("LoaderVG");
            var capabilities = ((HardwareDefinitions.DisplayHardwareDefinitionBase)root.HardwareDefinition).MediaCapabilities;
            // The hardware's tuner list lacks CaribouTuner, which the media data below is given
            // anyway.
            Assert.DoesNotContain(Applications.ApplicationData.MediaApp.TunerAudioDevice.CaribouTuner, capabilities.AudioTunerDevices);
            var data = new Applications.ApplicationData.MediaApp.MediaAppData { TunerAudioDevice = Applications.ApplicationData.MediaApp.TunerAudioDevice.CaribouTuner };
            root.ProgrammingConfiguration.Applications.Add(new ApplicationInformation { ApplicationName = MediaApplication.AppName, ApplicationDataEntity = data });

            // Verify resets the unsupported tuner device to None.
            new MediaApplication().Verify(root);

            Assert.Equal(Applications.ApplicationData.MediaApp.TunerAudioDevice.None, data.TunerAudioDevice);
        }

        [Fact]
        public void AnAccessPointsDhcpRangeIsCheckedInAddressOrder()
        {
            Configs.Open("CXM110");
            var network = new Applications.ApplicationData.NetworkSetupData { NetworkName = "Shop", NetworkSetupType = Applications.ApplicationData.NetworkSetupType.AccessPoint, GatewayDHCPEnabled = true };
            network.GatewayDHCPIPAddressRangeLow = "192.168.1.200";
            network.GatewayDHCPIPAddressRangeHigh = "192.168.2.10";
            var errors = new Framework.ValidationItemCollection();
            network.Validate(errors);
            Assert.DoesNotContain(errors, e => e.Message.Contains("the DHCP range is not correct"));

            // Swapped, the low end comes after the high end, which fails.
            network.GatewayDHCPIPAddressRangeLow = "192.168.2.10";
            network.GatewayDHCPIPAddressRangeHigh = "192.168.1.200";
            errors = new Framework.ValidationItemCollection();
            network.Validate(errors);
            Assert.Contains(errors, e => e.Message.Contains("the DHCP range is not correct"));
        }

        [Fact]
        public void ACustomDspArchiveWithItsFourHeadersIsAccepted()
        {
            Configs.Start();
            var dsp = new Applications.ApplicationData.MediaApp.MediaAppCustomDsp();
            // Builds a zip with empty entries of the given names; leaveOpen keeps the stream
            // usable after the archive is disposed and writes its directory.
            byte[] Archive(params string[] entries)
            {
                using var stream = new MemoryStream();
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    foreach (var entry in entries)
                        zip.CreateEntry(entry);
                return stream.ToArray();
            }

            // the program's four headers, in a folder (a folder entry has an empty Name)
            dsp.ValidateFile(Archive("amp/", "amp/amp.h", "amp/amp_o.h", "amp/amp_c.h", "amp/amp_appr.h"), "amp");
            // An archive with the headers at its root and amp_addr.h in place of amp_appr.h is
            // refused with an ArgumentException.
            Assert.Throws<System.ArgumentException>(() => dsp.ValidateFile(Archive("amp.h", "amp_o.h", "amp_c.h", "amp_addr.h"), "amp"));
        }
    }
}
