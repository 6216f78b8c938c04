/*
 * Holds the descriptive text for one script item, plus an icon and key number, flags for hiding it
 * from autocomplete and script generation, and a string of excluded hardware.
 */
namespace IxtaTix.ObjectModel.HardwareDefinitions;

public class ScriptInfo
{
	public string ScriptItemName { get; set; }

	public string ScriptItemDescription { get; set; }

	public string ScriptItemSignature { get; set; }

	public string ScriptItemReturnValue { get; set; }

	public string ScriptItemExample { get; set; }

	public int IconIdentifier { get; set; }

	public int KeyValue { get; set; }

	public bool HideFromAutocomplete { get; set; }

	public bool HideFromScriptGeneration { get; set; }

	public string ExcludedHardware { get; set; }

	public ScriptInfo()
	{
		// A new instance reads back an empty string here instead of null until the property is
		// assigned.
		ExcludedHardware = "";
	}
}
