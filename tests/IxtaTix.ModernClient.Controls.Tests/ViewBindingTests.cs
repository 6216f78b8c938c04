using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using IxtaTix.ModernClient.Controls.ViewModel.Main;

namespace IxtaTix.ModernClient.Controls.Tests
{
    /// <summary>
    /// The login panel and the firmware generation dialog reach their view models (their DataContext) through the
    /// bindings of their named controls; WPF cannot open the views here, so the XAML is read against the types.
    /// </summary>
    public class ViewBindingTests
    {
        static string Views([CallerFilePath] string self = null) =>
            Path.Combine(Path.GetDirectoryName(self), "../../IxtaTix.ModernClient.Controls/src/ModernClient/Controls/Views/Main");

        [Theory]
        [InlineData("loginpanel.xaml", typeof(StartupViewModel), "TextBoxUserName ButtonLogin ButtonCancel")]
        [InlineData("firmwaregenerationdialog.xaml", typeof(FirmwareGenerationViewModel),
            "modelNumber subnetMask ipAddress macByte1 macByte2 macByte3 macByte4 macByte5 macByte6 OnlineURL OnlineName SparkContainerName SparkContainerVersion UploadFirmware")]
        public void EachNamedControlIsBoundToAMemberOfTheViewModel(string xaml, Type viewModel, string controls)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var bindings = XDocument.Load(Path.Combine(Views(), xaml)).Descendants()
                .Where(e => e.Attribute(x + "Name") != null)
                .SelectMany(e => e.Attributes().Select(a => (Control: e.Attribute(x + "Name").Value, Match: Regex.Match(a.Value, @"^\{Binding (?:Path=)?([\w.]+)\}$"))))
                .Where(b => b.Match.Success)
                .ToDictionary(b => b.Control, b => b.Match.Groups[1].Value);

            foreach (var control in controls.Split(' '))
            {
                Assert.True(bindings.TryGetValue(control, out var path), $"{control} is bound to nothing");
                // Each step of the path is a public property of the type before it.
                var type = viewModel;
                foreach (var member in path.Split('.'))
                    type = (type.GetProperty(member) ?? throw new Xunit.Sdk.XunitException($"{control}: {type.Name} has no {member}")).PropertyType;
            }
        }

        [Fact]
        public void TheSixMacBoxesMakeTheProductionMacAddressWithTheSixthByteMostSignificant()
        {
            // The settings are saved under the temporary HOME the remote-diagnostics tests set up.
            RuntimeHelpers.RunClassConstructor(typeof(RemoteDiagnosticsTests).TypeHandle);
            var model = new FirmwareGenerationViewModel { OTPMacByte1 = "01", OTPMacByte2 = "02", OTPMacByte3 = "03", OTPMacByte4 = "0A", OTPMacByte5 = "0b", OTPMacByte6 = "F6" };
            Assert.Equal(0xF60B0A030201UL, model.OTPMacBytes);
        }
    }
}
