/*
 * Turns stored hardware definitions into objects: subclasses supply their lists through
 * GetDefinitions, and CreateDefinition wraps a JSON stream's contents in an M2HardwareDefinition.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.ObjectModel.HardwareDefinitions;

public abstract class HardwareDefinitionFactory
{
	public abstract List<HardwareDefinitionBase> GetDefinitions();

	public static HardwareDefinitionBase CreateDefinition(MemoryStream stream)
	{
		// ToArray copies the whole buffer whatever the stream's position, and ASCII decoding turns
		// each non-ASCII byte into '?' before the JSON is parsed.
		return new M2HardwareDefinition(JsonConvert.DeserializeObject<HardwareDefinition>(Encoding.ASCII.GetString(stream.ToArray())));
	}
}
