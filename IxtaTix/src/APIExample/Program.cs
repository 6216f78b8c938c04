// Example of the IxtaTix.API library: starts the API on the blank configuration, selects a display
// definition and its TCP (protobuf) conduit, and prints the information of the display at an
// address, e.g. the stand-in display of stubs/Display on 127.0.0.1.
// Usage: IxtaTix.APIExample [ADDRESS, default 127.0.0.1]
using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.API;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.APIExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            var info = ReadDeviceInformation(address);
            Console.WriteLine($"{info.DeviceName} (family {info.DeviceFamily}), serial {info.SerialNumber}, application {info.AppVersion}, loader {info.LoaderVersion}");
            return 0;
        }

        public static IxtaTix.ObjectModel.Framework.ConfigurationInfo ReadDeviceInformation(string address)
        {
            // StartUpService opens this template, which the host supplies.
            const string template = "Blank Configuration.zaldarenConfig";
            HardwareDefinitionBase.ConfigFiles[template] = new HardwareBaseline
            {
                DefinitionName = template,
                FileData = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, template))
            };

            var api = new IxtaTixAPI();
            api.StartUpService(null);
            try
            {
                api.SetHardware(SupportedPlatforms.MidCost, ExampleDefinitions.Name);
                api.SetConduit(SupportedConduits.ProtoBufferConduit);
                api.GetConduit().OverrideAddress = address;
                return IxtaTixAPICore.GetHardwareInformation().ConfigurationInfo;
            }
            finally
            {
                api.ShutDownService();
            }
        }
    }

    /// <summary>
    /// Registers the display definition of ExampleDisplay.json (the JSON form the object model reads
    /// definitions from, HardwareDefinitionFactory.CreateDefinition).
    /// </summary>
    public class ExampleDefinitions : HardwareDefinitionFactory
    {
        public const string Name = "ExampleDisplay";

        public override List<HardwareDefinitionBase> GetDefinitions()
        {
            string folder = Path.GetDirectoryName(typeof(ExampleDefinitions).Assembly.Location);
            using var stream = new MemoryStream(File.ReadAllBytes(Path.Combine(folder, Name + ".json")));
            return new List<HardwareDefinitionBase> { CreateDefinition(stream) };
        }
    }
}
