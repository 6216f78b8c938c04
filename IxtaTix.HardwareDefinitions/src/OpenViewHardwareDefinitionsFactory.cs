using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using IxtaTix.ObjectModel.HardwareDefinitions;
using HardwareDefinitionModel = IxtaTix.Core.HardwareDefinitionProto.HardwareDefinition;

namespace IxtaTix.HardwareDefinitions
{
    /// <summary>
    /// Registers the OpenView displays with HardwareDefinitionBase.LoadDefinitions: one OpenViewHardwareDefinition
    /// for each definition model in OpenViewDefinitions.json (embedded in this assembly), whose firmware and
    /// version file come from the OpenView firmware channel.
    /// </summary>
    public class OpenViewHardwareDefinitionsFactory : HardwareDefinitionFactory
    {
        public override List<HardwareDefinitionBase> GetDefinitions()
        {
            using var reader = new StreamReader(typeof(OpenViewHardwareDefinitionsFactory).Assembly.GetManifestResourceStream("IxtaTix.HardwareDefinitions.OpenViewDefinitions.json"));
            return JsonConvert.DeserializeObject<List<HardwareDefinitionModel>>(reader.ReadToEnd())
                .Select(model => (HardwareDefinitionBase)new OpenViewHardwareDefinition(model)).ToList();
        }
    }
}
