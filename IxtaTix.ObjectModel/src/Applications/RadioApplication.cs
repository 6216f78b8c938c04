/*
 * Defines a radio-control application for the hardware framework. The constructor fills the
 * inherited Actions, Variables, Events, ReservedStrings and ProgrammingObjects collections with
 * fixed entries: one "Send ... Command" action per radio model, plus shared variables, list events
 * and display strings. GetActionList takes an action's data-type string and returns the
 * key-command menu of the first radio model whose name it contains. GetActionValueList keeps the
 * actions of an application instance whose names contain that instance's radio model. That model
 * is read from RadioData, which Initialize creates when it finds an empty placeholder entity.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;
using System;
using System.Linq;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.Applications
{
	/// <summary>
	/// Every definition is built per instance in the constructor. The runtime logic only maps model
	/// names to command lists and filters actions by model.
	/// </summary>
	public class RadioApplication : HardwareApplication
	{
		/// <summary>
		/// Name under which the text-list scripting object is registered. The constructor uses it
		/// both as the ProgrammingObjects key and as ScriptItemName, so changing it here changes
		/// both together.
		/// </summary>
		public const string TextListType = "TextList";

		/// <summary>
		/// Finds the client panel by its assembly-qualified name at run time, so this assembly
		/// needs no compile-time reference to the Windows client assembly.
		/// </summary>
		public override List<Type> UserInterfaceTypes
		{
			get
			{
				// A new list is built on every read. Type.GetType returns null rather than
				// throwing when the type or its assembly cannot be found, so without the client
				// assembly this is a one-element list holding null.
				return new List<Type>
				{
					Type.GetType(
						"IxtaTix.WindowsClient.Applications.ApplicationPanels.RadioAppPanel, IxtaTix.WindowsClient")
				};
			}
		}

		/// <summary>
		/// Fills the inherited definition collections in a fixed order: actions, variables, events,
		/// reserved strings, then the scripting object. Within each collection every key written
		/// here is distinct, and new entries should keep it so.
		/// </summary>
		public RadioApplication()
			: base(ApplicationTypes.Radio, "Radio Manager")
		{
			// Turns on an inherited flag for every radio application instance; what the flag
			// restricts is decided outside this class.
			OnlyInAllInstallation = true;

			// The second argument formats the RadioType value followed by " List", giving "MBQuart
			// List" when the value formats as its member name. GetActionList later looks for
			// nameof(RadioType.X) inside such strings, so the formatted value must contain that
			// member name or the menu comes back empty. The "Send <model> Command" names are what
			// GetActionValueList matches against the instance's model.
			Actions.Add(new HardwareAction("Send MBQuart Command", $"{RadioType.MBQuart} List", ""));
			Actions.Add(new HardwareAction("Send ClarionCMD6 Command", $"{RadioType.ClarionCMD6} List", ""));
			Actions.Add(new HardwareAction("Send FusionAV600 Command", $"{RadioType.FusionAV600} List", ""));
			Actions.Add(new HardwareAction("Send FusionAV700 Command", $"{RadioType.FusionAV700} List", ""));
			Actions.Add(new HardwareAction("Send Jensen2212 Command", $"{RadioType.Jensen2212} List", ""));
			Actions.Add(new HardwareAction("Send SonyH910 Command", $"{RadioType.SonyH910} List", ""));
			// The key given to Add and the name given to HardwareVariable are separate strings.
			// They often differ, for example key "Radio.VolumeMaster" holds the variable named
			// "Radio.MasterVolume", so anything looking up by key must use the key's spelling, not
			// the name's.
			Variables.Add("Radio.Mode", new HardwareVariable("Radio.Mode"));
			Variables.Add("Radio.Mute", new HardwareVariable("Radio.Mute"));
			Variables.Add("Radio.FusionZone", new HardwareVariable("Radio.FusionZone"));
			Variables.Add("Radio.FPGAVersion", new HardwareVariable("Radio.FPGAVersion"));
			// Unlike its neighbours, this entry passes three more constructor arguments: 0.0,
			// false and "Hz". Its key "Radio.GotoFreq" is also shorter than its name
			// "Radio.GotoFrequency".
			Variables.Add("Radio.GotoFreq", new HardwareVariable("Radio.GotoFrequency", 0.0, false, "Hz"));
			Variables.Add("Radio.ActiveAudioProfile", new HardwareVariable("Radio.ActiveAudioProfile"));
			Variables.Add("Radio.ActiveFeatures", new HardwareVariable("Radio.ActiveFeatures"));
			Variables.Add("Radio.ZoneActive", new HardwareVariable("Radio.ZoneActive"));
			// Master settings put "Master" after the setting in the key and before it in the name,
			// e.g. "Radio.BassMaster" holds "Radio.MasterBass". "Eq" in keys becomes "Equalizer"
			// in names.
			Variables.Add("Radio.VolumeMaster", new HardwareVariable("Radio.MasterVolume"));
			Variables.Add("Radio.BassMaster", new HardwareVariable("Radio.MasterBass"));
			Variables.Add("Radio.TrebleMaster", new HardwareVariable("Radio.MasterTreble"));
			Variables.Add("Radio.BalanceMaster", new HardwareVariable("Radio.MasterBalance"));
			Variables.Add("Radio.FadeMaster", new HardwareVariable("Radio.MasterFade"));
			Variables.Add("Radio.LoudnessMaster", new HardwareVariable("Radio.MasterLoudness"));
			Variables.Add("Radio.EqMaster", new HardwareVariable("Radio.MasterEqualizer"));
			Variables.Add("Radio.SubLevelMaster", new HardwareVariable("Radio.MasterSubLevel"));
			Variables.Add("Radio.MiddleMaster", new HardwareVariable("Radio.MasterMiddle"));
			// Per-zone settings come in groups of exactly four, zones 1 to 4. The zone number ends
			// the key and sits inside the name, so key "Radio.Bass3" holds "Radio.Zone3Bass".
			Variables.Add("Radio.Volume1", new HardwareVariable("Radio.Zone1Volume"));
			Variables.Add("Radio.Volume2", new HardwareVariable("Radio.Zone2Volume"));
			Variables.Add("Radio.Volume3", new HardwareVariable("Radio.Zone3Volume"));
			Variables.Add("Radio.Volume4", new HardwareVariable("Radio.Zone4Volume"));
			Variables.Add("Radio.Bass1", new HardwareVariable("Radio.Zone1Bass"));
			Variables.Add("Radio.Bass2", new HardwareVariable("Radio.Zone2Bass"));
			Variables.Add("Radio.Bass3", new HardwareVariable("Radio.Zone3Bass"));
			Variables.Add("Radio.Bass4", new HardwareVariable("Radio.Zone4Bass"));
			Variables.Add("Radio.Treble1", new HardwareVariable("Radio.Zone1Treble"));
			Variables.Add("Radio.Treble2", new HardwareVariable("Radio.Zone2Treble"));
			Variables.Add("Radio.Treble3", new HardwareVariable("Radio.Zone3Treble"));
			Variables.Add("Radio.Treble4", new HardwareVariable("Radio.Zone4Treble"));
			Variables.Add("Radio.Balance1", new HardwareVariable("Radio.Zone1Balance"));
			Variables.Add("Radio.Balance2", new HardwareVariable("Radio.Zone2Balance"));
			Variables.Add("Radio.Balance3", new HardwareVariable("Radio.Zone3Balance"));
			Variables.Add("Radio.Balance4", new HardwareVariable("Radio.Zone4Balance"));
			Variables.Add("Radio.Fade1", new HardwareVariable("Radio.Zone1Fade"));
			Variables.Add("Radio.Fade2", new HardwareVariable("Radio.Zone2Fade"));
			Variables.Add("Radio.Fade3", new HardwareVariable("Radio.Zone3Fade"));
			Variables.Add("Radio.Fade4", new HardwareVariable("Radio.Zone4Fade"));
			Variables.Add("Radio.Loudness1", new HardwareVariable("Radio.Zone1Loudness"));
			Variables.Add("Radio.Loudness2", new HardwareVariable("Radio.Zone2Loudness"));
			Variables.Add("Radio.Loudness3", new HardwareVariable("Radio.Zone3Loudness"));
			Variables.Add("Radio.Loudness4", new HardwareVariable("Radio.Zone4Loudness"));
			Variables.Add("Radio.Eq1", new HardwareVariable("Radio.Zone1Equalizer"));
			Variables.Add("Radio.Eq2", new HardwareVariable("Radio.Zone2Equalizer"));
			Variables.Add("Radio.Eq3", new HardwareVariable("Radio.Zone3Equalizer"));
			Variables.Add("Radio.Eq4", new HardwareVariable("Radio.Zone4Equalizer"));
			Variables.Add("Radio.Middle1", new HardwareVariable("Radio.Zone1Middle"));
			Variables.Add("Radio.Middle2", new HardwareVariable("Radio.Zone2Middle"));
			Variables.Add("Radio.Middle3", new HardwareVariable("Radio.Zone3Middle"));
			Variables.Add("Radio.Middle4", new HardwareVariable("Radio.Zone4Middle"));
			// Low-pass filter and sub-level groups use identical text for key and name, unlike the
			// zone groups above. SetLowPassFilter is a single entry without a zone number between
			// them.
			Variables.Add("Radio.LowPassFilter1", new HardwareVariable("Radio.LowPassFilter1"));
			Variables.Add("Radio.LowPassFilter2", new HardwareVariable("Radio.LowPassFilter2"));
			Variables.Add("Radio.LowPassFilter3", new HardwareVariable("Radio.LowPassFilter3"));
			Variables.Add("Radio.LowPassFilter4", new HardwareVariable("Radio.LowPassFilter4"));
			Variables.Add("Radio.SetLowPassFilter", new HardwareVariable("Radio.SetLowPassFilter"));
			Variables.Add("Radio.SubLevel1", new HardwareVariable("Radio.SubLevel1"));
			Variables.Add("Radio.SubLevel2", new HardwareVariable("Radio.SubLevel2"));
			Variables.Add("Radio.SubLevel3", new HardwareVariable("Radio.SubLevel3"));
			Variables.Add("Radio.SubLevel4", new HardwareVariable("Radio.SubLevel4"));
			// Volume limit and capability groups return to the key/name split of the earlier zone
			// groups, with "Zone<n>" only in the name.
			Variables.Add("Radio.VolumeLimit1", new HardwareVariable("Radio.Zone1VolumeLimit"));
			Variables.Add("Radio.VolumeLimit2", new HardwareVariable("Radio.Zone2VolumeLimit"));
			Variables.Add("Radio.VolumeLimit3", new HardwareVariable("Radio.Zone3VolumeLimit"));
			Variables.Add("Radio.VolumeLimit4", new HardwareVariable("Radio.Zone4VolumeLimit"));
			Variables.Add("Radio.Capability1", new HardwareVariable("Radio.Zone1Capability"));
			Variables.Add("Radio.Capability2", new HardwareVariable("Radio.Zone2Capability"));
			Variables.Add("Radio.Capability3", new HardwareVariable("Radio.Zone3Capability"));
			Variables.Add("Radio.Capability4", new HardwareVariable("Radio.Zone4Capability"));
			// The global capability entry follows the same split as the zone entries: "Global"
			// trails in the key and leads in the name.
			Variables.Add("Radio.CapabilityGlobal", new HardwareVariable("Radio.GlobalCapability"));
			// Track entries use abbreviated keys ("TrackNum", "TrackLen", "TrackPos") for longer
			// names, so a key cannot be derived from the name by rule.
			Variables.Add("Radio.TrackNum", new HardwareVariable("Radio.CurrentTrackNumber"));
			Variables.Add("Radio.NumTracks", new HardwareVariable("Radio.TotalNumberTracks"));
			Variables.Add("Radio.TrackLen", new HardwareVariable("Radio.CurrentTrackLength"));
			Variables.Add("Radio.TrackPos", new HardwareVariable("Radio.CurrentTrackPos"));
			// Signal strength and tuner align result are the only entries here created with a
			// second argument of -1. What that argument sets is defined by HardwareVariable.
			Variables.Add("Radio.Signal", new HardwareVariable("Radio.SignalStrength", -1));
			Variables.Add("Radio.AlignResult", new HardwareVariable("Radio.TunerAlignResult", -1));
			// Go-to and list entries from here to GoToListIndex share the "Radio." key prefix.
			// Only GoToCh shortens its name "Radio.GoToChannel".
			Variables.Add("Radio.GoToCh", new HardwareVariable("Radio.GoToChannel"));
			Variables.Add("Radio.GoToPreset", new HardwareVariable("Radio.GoToPreset"));
			Variables.Add("Radio.Stereo", new HardwareVariable("Radio.Stereo"));
			Variables.Add("Radio.ListIndex", new HardwareVariable("Radio.ListIndex"));
			Variables.Add("Radio.Channel", new HardwareVariable("Radio.Channel"));
			Variables.Add("Radio.GoToListIndex", new HardwareVariable("Radio.GoToListIndex"));
			// Keys from here to CustomIndex drop the "Radio." prefix, and SerialNumber maps to a
			// name under "Id." instead of "Radio.". These keys must be used exactly as written.
			Variables.Add("SerialNumber", new HardwareVariable("Id.SerialNumber"));
			Variables.Add("PlayBackMode", new HardwareVariable("Radio.PlayBackMode"));
			Variables.Add("PresetScan", new HardwareVariable("Radio.PresetScanStatus"));
			Variables.Add("AdditionalInfo", new HardwareVariable("Radio.AdditionalInfo"));
			Variables.Add("CustomIndex", new HardwareVariable("Radio.CustomIndex"));
			// The zone mute entry uses the same text for key and name.
			Variables.Add("Radio.ZoneMute", new HardwareVariable("Radio.ZoneMute"));
			// These three keys carry a "Polk." prefix while their variables are named under
			// "Radio.", another case where key and name do not share a prefix.
			Variables.Add("Polk.ZoneVolSetting", new HardwareVariable("Radio.ZoneVolumeSetting"));
			Variables.Add("Polk.ZoneSubSetting", new HardwareVariable("Radio.ZoneSubwooferSetting"));
			Variables.Add("Polk.ZoneCtrlSetting", new HardwareVariable("Radio.ZoneControlSetting"));

			// Five list-related events, keyed by camel-case names without a prefix and named with
			// the "Radio." prefix, e.g. "listClosed" holds "Radio.ListClosed".
			Events.Add("listClosed", new HardwareEvent("Radio.ListClosed"));
			Events.Add("listUpdated", new HardwareEvent("Radio.ListUpdated"));
			Events.Add("listLocked", new HardwareEvent("Radio.ListLocked"));
			Events.Add("listNoResponse", new HardwareEvent("Radio.ListNoResponse"));
			Events.Add("listNoItem", new HardwareEvent("Radio.ListNoItem"));

			// Reserved strings follow the same key/name split: short camel-case keys and
			// "Radio."-prefixed names. The six display lines come first, then the preset, zone
			// names and prompt strings.
			ReservedStrings.Add("line1", new HardwareReservedString("Radio.Line1"));
			ReservedStrings.Add("line2", new HardwareReservedString("Radio.Line2"));
			ReservedStrings.Add("line3", new HardwareReservedString("Radio.Line3"));
			ReservedStrings.Add("line4", new HardwareReservedString("Radio.Line4"));
			ReservedStrings.Add("line5", new HardwareReservedString("Radio.Line5"));
			ReservedStrings.Add("line6", new HardwareReservedString("Radio.Line6"));
			ReservedStrings.Add("preset", new HardwareReservedString("Radio.Preset"));
			// Zone name keys put the number after "name", and the names put it after "ZoneName".
			// There are four, matching the four-zone variable groups.
			ReservedStrings.Add("name1", new HardwareReservedString("Radio.ZoneName1"));
			ReservedStrings.Add("name2", new HardwareReservedString("Radio.ZoneName2"));
			ReservedStrings.Add("name3", new HardwareReservedString("Radio.ZoneName3"));
			ReservedStrings.Add("name4", new HardwareReservedString("Radio.ZoneName4"));
			ReservedStrings.Add("setName", new HardwareReservedString("Radio.SetName"));
			// The key "setAudioProfile" is shorter than its name "Radio.SetAudioProfileName".
			ReservedStrings.Add("setAudioProfile", new HardwareReservedString("Radio.SetAudioProfileName"));
			ReservedStrings.Add("header", new HardwareReservedString("Radio.HeaderString"));
			ReservedStrings.Add("question", new HardwareReservedString("Radio.QuestionString"));
			ReservedStrings.Add("affirmativeAnswer", new HardwareReservedString("Radio.AffirmativeAnswerString"));
			ReservedStrings.Add("negativeAnswer", new HardwareReservedString("Radio.NegativeAnswerString"));
			// Eighteen preset display lines are written out one by one. The ListItem entries below
			// are generated in a loop instead.
			ReservedStrings.Add("presetLine1", new HardwareReservedString("Radio.PresetLine1"));
			ReservedStrings.Add("presetLine2", new HardwareReservedString("Radio.PresetLine2"));
			ReservedStrings.Add("presetLine3", new HardwareReservedString("Radio.PresetLine3"));
			ReservedStrings.Add("presetLine4", new HardwareReservedString("Radio.PresetLine4"));
			ReservedStrings.Add("presetLine5", new HardwareReservedString("Radio.PresetLine5"));
			ReservedStrings.Add("presetLine6", new HardwareReservedString("Radio.PresetLine6"));
			ReservedStrings.Add("presetLine7", new HardwareReservedString("Radio.PresetLine7"));
			ReservedStrings.Add("presetLine8", new HardwareReservedString("Radio.PresetLine8"));
			ReservedStrings.Add("presetLine9", new HardwareReservedString("Radio.PresetLine9"));
			ReservedStrings.Add("presetLine10", new HardwareReservedString("Radio.PresetLine10"));
			ReservedStrings.Add("presetLine11", new HardwareReservedString("Radio.PresetLine11"));
			ReservedStrings.Add("presetLine12", new HardwareReservedString("Radio.PresetLine12"));
			ReservedStrings.Add("presetLine13", new HardwareReservedString("Radio.PresetLine13"));
			ReservedStrings.Add("presetLine14", new HardwareReservedString("Radio.PresetLine14"));
			ReservedStrings.Add("presetLine15", new HardwareReservedString("Radio.PresetLine15"));
			ReservedStrings.Add("presetLine16", new HardwareReservedString("Radio.PresetLine16"));
			ReservedStrings.Add("presetLine17", new HardwareReservedString("Radio.PresetLine17"));
			ReservedStrings.Add("presetLine18", new HardwareReservedString("Radio.PresetLine18"));
			// The bound is inclusive, so i runs 0 through 9 and the loop adds ten entries,
			// ListItem0 to ListItem9.
			for (var i = 0; i <= 9; i++)
			{
				// Here key and name are the same string and carry no "Radio." prefix. Each entry
				// also passes 64 as a second constructor argument and is marked Optional, which
				// none of the reserved strings above are.
				ReservedStrings.Add("ListItem" + i,
					new HardwareReservedString("ListItem" + i, 64) { Optional = true });
			}

			// Registers the text-list scripting object under TextListType. Both visibility flags
			// are set explicitly. The signature and description carry inline HTML tags, and the
			// example text comes from the project's resource file rather than a literal.
			ProgrammingObjects.Add(TextListType, new ScriptInfo
			{
				HideFromAutocomplete = false,
				HideFromScriptGeneration = true,
				ScriptItemSignature = @"<b>TextList</b>",
				ScriptItemName = TextListType,
				ScriptItemDescription = "<i>Text from Text List.</i>",
				ScriptItemExample = Resources.TextListExampleText,
			});
		}

		/// <summary>
		/// Contributes nothing during configuration generation: the configuration, serializer, tar
		/// path and new file list are all left as received.
		/// </summary>
		protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer,
			string tarPath, List<FileDefinition> newList)
		{
		}

		/// <summary>
		/// Replaces a placeholder data entity with a new RadioData before the base initialization
		/// runs. This way base.Initialize, and later calls such as GetActionValueList, find radio
		/// data on the instance.
		/// </summary>
		protected override void Initialize(ApplicationInformation foundApp)
		{
			// Rejects a null foundApp before any member is read. A null ApplicationDataEntity is
			// not checked and would throw NullReferenceException at GetType on the next line.
			Arg.ValidateNotNull("foundApp", foundApp);
			// The comparison uses the exact runtime type. Only an entity whose type is exactly
			// ApplicationDataEmpty is replaced; a subclass of it, or any other data type such as
			// an existing RadioData, is kept.
			if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
				foundApp.ApplicationDataEntity = new RadioData();
			// The base call comes after the swap, so it receives the RadioData instance rather
			// than the empty placeholder.
			base.Initialize(foundApp);
		}

		/// <summary>
		/// Builds the command menu for one radio model. Each branch tests actionDataType with
		/// string.Contains, which is ordinal and case-sensitive, against one model's member name in
		/// a fixed order; the first match wins. For "FusionAV700 List" the first three tests fail
		/// and the fourth branch fills the collection. No model name here is a substring of
		/// another, so the order does not change results today. A string matching no model yields
		/// an empty collection, and a null actionDataType throws NullReferenceException at the
		/// first Contains.
		/// </summary>
		public override ConfigListItemCollection GetActionList(string actionDataType)
		{
			// A new collection is made on every call, so callers never share or mutate a previous
			// result.
			var scriptItemsCollection = new ConfigListItemCollection();

			// Each Add takes two strings and an int. The int is the model's own KeyCommand enum
			// member cast to int, so the number behind a label such as "Mute" comes from that
			// model's enum and need not match across models.
			if (actionDataType.Contains(nameof(RadioType.MBQuart)))
			{
				// MBQuart offers eight commands. It has PowerOn but, unlike every other model
				// listed here, no PowerOff entry.
				scriptItemsCollection.Add("VolumeUp", "VolumeUp", (int)MBQuartRadio.KeyCommand.VolumeUp);
				scriptItemsCollection.Add("VolumeDown", "VolumeDown", (int)MBQuartRadio.KeyCommand.VolumeDown);
				scriptItemsCollection.Add("PowerOn", "PowerOn", (int)MBQuartRadio.KeyCommand.PowerOn);
				scriptItemsCollection.Add("TuneUp", "TuneUp", (int)MBQuartRadio.KeyCommand.TuneUp);
				scriptItemsCollection.Add("TuneDown", "TuneDown", (int)MBQuartRadio.KeyCommand.TuneDown);
				scriptItemsCollection.Add("Mode", "Mode", (int)MBQuartRadio.KeyCommand.Mode);
				scriptItemsCollection.Add("Mute", "Mute", (int)MBQuartRadio.KeyCommand.Mute);
				scriptItemsCollection.Add("Band", "Band", (int)MBQuartRadio.KeyCommand.Band);
			}
			else if (actionDataType.Contains(nameof(RadioType.ClarionCMD6)))
			{
				// ClarionCMD6 repeats the MBQuart labels in the same order, inserts PowerOff after
				// PowerOn, and adds display, source, preset scan and arrow navigation keys.
				scriptItemsCollection.Add("VolumeUp", "VolumeUp", (int)ClarionCMD6.KeyCommand.VolumeUp);
				scriptItemsCollection.Add("VolumeDown", "VolumeDown", (int)ClarionCMD6.KeyCommand.VolumeDown);
				scriptItemsCollection.Add("PowerOn", "PowerOn", (int)ClarionCMD6.KeyCommand.PowerOn);
				scriptItemsCollection.Add("PowerOff", "PowerOff", (int)ClarionCMD6.KeyCommand.PowerOff);
				scriptItemsCollection.Add("TuneUp", "TuneUp", (int)ClarionCMD6.KeyCommand.TuneUp);
				scriptItemsCollection.Add("TuneDown", "TuneDown", (int)ClarionCMD6.KeyCommand.TuneDown);
				scriptItemsCollection.Add("Mode", "Mode", (int)ClarionCMD6.KeyCommand.Mode);
				scriptItemsCollection.Add("Mute", "Mute", (int)ClarionCMD6.KeyCommand.Mute);
				scriptItemsCollection.Add("Band", "Band", (int)ClarionCMD6.KeyCommand.Band);
				scriptItemsCollection.Add("Display", "Display", (int)ClarionCMD6.KeyCommand.Display);
				scriptItemsCollection.Add("PlayPause", "PlayPause", (int)ClarionCMD6.KeyCommand.PlayPause);
				scriptItemsCollection.Add("Source", "Source", (int)ClarionCMD6.KeyCommand.Source);
				scriptItemsCollection.Add("PresetScan", "PresetScan", (int)ClarionCMD6.KeyCommand.PresetScan);
				scriptItemsCollection.Add("Enter", "Enter", (int)ClarionCMD6.KeyCommand.Enter);
				scriptItemsCollection.Add("UpArrow", "UpArrow", (int)ClarionCMD6.KeyCommand.UpArrow);
				scriptItemsCollection.Add("DownArrow", "DownArrow", (int)ClarionCMD6.KeyCommand.DownArrow);
			}
			else if (actionDataType.Contains(nameof(RadioType.FusionAV600)))
			{
				// FusionAV600 has no volume or tune commands. Its list includes KeyInvalid as a
				// selectable entry and ends with PowerAllOn and PowerAllOff.
				scriptItemsCollection.Add("PowerOn", "PowerOn", (int)FusionAV600.KeyCommand.PowerOn);
				scriptItemsCollection.Add("PowerOff", "PowerOff", (int)FusionAV600.KeyCommand.PowerOff);
				scriptItemsCollection.Add("Mute", "Mute", (int)FusionAV600.KeyCommand.Mute);
				scriptItemsCollection.Add("PlayPause", "PlayPause", (int)FusionAV600.KeyCommand.PlayPause);
				scriptItemsCollection.Add("Source", "Source", (int)FusionAV600.KeyCommand.Source);
				scriptItemsCollection.Add("KeyInvalid", "KeyInvalid", (int)FusionAV600.KeyCommand.KeyInvalid);
				scriptItemsCollection.Add("ClickWheelForward", "ClickWheelForward", (int)FusionAV600.KeyCommand.ClickWheelForward);
				scriptItemsCollection.Add("ClickWheelBack", "ClickWheelBack", (int)FusionAV600.KeyCommand.ClickWheelBack);
				scriptItemsCollection.Add("Click", "Click", (int)FusionAV600.KeyCommand.Click);
				scriptItemsCollection.Add("Back", "Back", (int)FusionAV600.KeyCommand.Back);
				scriptItemsCollection.Add("ScanBack", "ScanBack", (int)FusionAV600.KeyCommand.ScanBack);
				scriptItemsCollection.Add("Forward", "Forward", (int)FusionAV600.KeyCommand.Forward);
				scriptItemsCollection.Add("ScanForward", "ScanForward", (int)FusionAV600.KeyCommand.ScanForward);
				scriptItemsCollection.Add("ScanStop", "ScanStop", (int)FusionAV600.KeyCommand.ScanStop);
				scriptItemsCollection.Add("Menu", "Menu", (int)FusionAV600.KeyCommand.Menu);
				scriptItemsCollection.Add("PowerAllOn", "PowerAllOn", (int)FusionAV600.KeyCommand.PowerAllOn);
				scriptItemsCollection.Add("PowerAllOff", "PowerAllOff", (int)FusionAV600.KeyCommand.PowerAllOff);
			}
			else if (actionDataType.Contains(nameof(RadioType.FusionAV700)))
			{
				// In the FusionAV700 list the second string differs from the first on several
				// entries: "SetSource" carries "Mode", "StepForward" carries "Forward",
				// "ScanBackward" carries "ScanBack" and "StepBackward" carries "Back". Those
				// second strings equal first strings used by other models, such as MBQuart's
				// "Mode" and FusionAV600's "Forward" and "Back".
				scriptItemsCollection.Add("SetSource", "Mode", (int)FusionAV700.KeyCommand.SetSource);
				scriptItemsCollection.Add("ScanForward", "ScanForward", (int)FusionAV700.KeyCommand.ScanForward);
				scriptItemsCollection.Add("StepForward", "Forward", (int)FusionAV700.KeyCommand.StepForward);
				scriptItemsCollection.Add("ScanBackward", "ScanBack", (int)FusionAV700.KeyCommand.ScanBackward);
				scriptItemsCollection.Add("StepBackward", "Back", (int)FusionAV700.KeyCommand.StepBackward);
				// The second string "GotoFreq" is the same text as the suffix of the
				// "Radio.GotoFreq" variable key registered in the constructor.
				scriptItemsCollection.Add("GotoFrequency", "GotoFreq", (int)FusionAV700.KeyCommand.GotoFrequency);
				scriptItemsCollection.Add("ScanStop", "ScanStop", (int)FusionAV700.KeyCommand.ScanStop);
				scriptItemsCollection.Add("SeekForward", "SeekForward", (int)FusionAV700.KeyCommand.SeekForward);
				scriptItemsCollection.Add("SeekBackward", "SeekBackward", (int)FusionAV700.KeyCommand.SeekBackward);
				scriptItemsCollection.Add("SeekStop", "SeekStop", (int)FusionAV700.KeyCommand.SeekStop);
				scriptItemsCollection.Add("Mute", "Mute", (int)FusionAV700.KeyCommand.Mute);
				scriptItemsCollection.Add("VolumeUp", "VolumeUp", (int)FusionAV700.KeyCommand.VolumeUp);
				scriptItemsCollection.Add("VolumeDown", "VolumeDown", (int)FusionAV700.KeyCommand.VolumeDown);
				scriptItemsCollection.Add("PlayPause", "PlayPause", (int)FusionAV700.KeyCommand.PlayPause);
				scriptItemsCollection.Add("BalanceLeft", "BalanceLeft", (int)FusionAV700.KeyCommand.BalanceLeft);
				scriptItemsCollection.Add("BalanceRight", "BalanceRight", (int)FusionAV700.KeyCommand.BalanceRight);
				scriptItemsCollection.Add("SetLowPassFilter", "SetLowPassFilter", (int)FusionAV700.KeyCommand.SetLowPassFilter);
				scriptItemsCollection.Add("SubLevelUp", "SubLevelUp", (int)FusionAV700.KeyCommand.SubLevelUp);
				scriptItemsCollection.Add("SubLevelDown", "SubLevelDown", (int)FusionAV700.KeyCommand.SubLevelDown);
				scriptItemsCollection.Add("BassUp", "BassUp", (int)FusionAV700.KeyCommand.BassUp);
				scriptItemsCollection.Add("BassDown", "BassDown", (int)FusionAV700.KeyCommand.BassDown);
				scriptItemsCollection.Add("MiddleUp", "MiddleUp", (int)FusionAV700.KeyCommand.MiddleUp);
				scriptItemsCollection.Add("MiddleDown", "MiddleDown", (int)FusionAV700.KeyCommand.MiddleDown);
				scriptItemsCollection.Add("TrebleUp", "TrebleUp", (int)FusionAV700.KeyCommand.TrebleUp);
				scriptItemsCollection.Add("TrebleDown", "TrebleDown", (int)FusionAV700.KeyCommand.TrebleDown);
				scriptItemsCollection.Add("VolumeLimitUp", "VolumeLimitUp", (int)FusionAV700.KeyCommand.VolumeLimitUp);
				scriptItemsCollection.Add("VolumeLimitDown", "VolumeLimitDown", (int)FusionAV700.KeyCommand.VolumeLimitDown);
				// PowerOn and PowerOff come late in this list, after the tone and volume-limit
				// commands, unlike the other models where they lead.
				scriptItemsCollection.Add("PowerOn", "PowerOn", (int)FusionAV700.KeyCommand.PowerOn);
				scriptItemsCollection.Add("PowerOff", "PowerOff", (int)FusionAV700.KeyCommand.PowerOff);
				scriptItemsCollection.Add("SetZoneName", "SetZoneName", (int)FusionAV700.KeyCommand.SetZoneName);
				scriptItemsCollection.Add("StartTunerAlign", "StarttunerAlign", (int)FusionAV700.KeyCommand.StartTunerAlign);
				scriptItemsCollection.Add("PlayStop", "PlayStop", (int)FusionAV700.KeyCommand.PlayStop);
				scriptItemsCollection.Add("Eject", "Eject", (int)FusionAV700.KeyCommand.Eject);
				scriptItemsCollection.Add("GotoChannel", "GotoChannel", (int)FusionAV700.KeyCommand.GotoChannel);
				scriptItemsCollection.Add("MarineSquelchUp", "MarineSquelchUp", (int)FusionAV700.KeyCommand.MarineSquelchUp);
				scriptItemsCollection.Add("MarineSquelchDown", "MarineSquelchDown", (int)FusionAV700.KeyCommand.MarineSquelchDown);
				scriptItemsCollection.Add("ToggleScanMode", "ToggleScanMode", (int)FusionAV700.KeyCommand.ToggleScanMode);
				scriptItemsCollection.Add("Preset", "Preset", (int)FusionAV700.KeyCommand.Preset);
				scriptItemsCollection.Add("GoToPreset", "GoToPreset", (int)FusionAV700.KeyCommand.GoToPreset);
				scriptItemsCollection.Add("ClearPreset", "ClearPreset", (int)FusionAV700.KeyCommand.ClearPreset);
				scriptItemsCollection.Add("ClearAllPresets", "ClearAllPresets", (int)FusionAV700.KeyCommand.ClearAllPresets);
				// List navigation commands. The constructor also registers Radio.ListIndex and
				// Radio.GoToListIndex variables and five list events for this kind of interaction.
				scriptItemsCollection.Add("ListBack", "ListBack", (int)FusionAV700.KeyCommand.ListBack);
				scriptItemsCollection.Add("ListPrev", "ListPrev", (int)FusionAV700.KeyCommand.ListPrev);
				scriptItemsCollection.Add("ListNext", "ListNext", (int)FusionAV700.KeyCommand.ListNext);
				scriptItemsCollection.Add("ListSelect", "ListSelect", (int)FusionAV700.KeyCommand.ListSelect);
				scriptItemsCollection.Add("ListPageUp", "ListPageUp", (int)FusionAV700.KeyCommand.ListPageUp);
				scriptItemsCollection.Add("ListPageDown", "ListPageDown", (int)FusionAV700.KeyCommand.ListPageDown);
				scriptItemsCollection.Add("ListClose", "ListClose", (int)FusionAV700.KeyCommand.ListClose);
				scriptItemsCollection.Add("ListExit", "ListExit", (int)FusionAV700.KeyCommand.ListExit);
				scriptItemsCollection.Add("ListGoToIndex", "ListGoToIndex", (int)FusionAV700.KeyCommand.ListGoToIndex);
			}
			else if (actionDataType.Contains(nameof(RadioType.Jensen2212)))
			{
				// Jensen2212 has the longest list. Its second strings reuse common labels for
				// several commands: "NextMode" carries "Mode", "BassIncrease" carries "BassUp",
				// "MiddleRangeIncrease" carries "MiddleUp" and "SubwooferIncrease" carries
				// "SubLevelUp". These match first strings in the FusionAV700 list.
				scriptItemsCollection.Add("PowerOn", "PowerOn", (int)Jensen2212.KeyCommand.PowerOn);
				scriptItemsCollection.Add("PowerOff", "PowerOff", (int)Jensen2212.KeyCommand.PowerOff);
				scriptItemsCollection.Add("TogglePower", "TogglePower", (int)Jensen2212.KeyCommand.TogglePower);
				scriptItemsCollection.Add("AccessoryOn", "AccessoryOn", (int)Jensen2212.KeyCommand.AccessoryOn);
				scriptItemsCollection.Add("AccessoryOff", "AccessoryOff", (int)Jensen2212.KeyCommand.AccessoryOff);
				scriptItemsCollection.Add("NightDimOn", "NightDimOn", (int)Jensen2212.KeyCommand.NightDimOn);
				scriptItemsCollection.Add("NightDimOff", "NightDimOff", (int)Jensen2212.KeyCommand.NightDimOff);
				scriptItemsCollection.Add("AuxIn", "AuxIn", (int)Jensen2212.KeyCommand.AuxIn);
				scriptItemsCollection.Add("AuxOut", "AudOut", (int)Jensen2212.KeyCommand.AuxOut);
				scriptItemsCollection.Add("PreviousMode", "PreviousMode", (int)Jensen2212.KeyCommand.PreviousMode);
				scriptItemsCollection.Add("NextMode", "Mode", (int)Jensen2212.KeyCommand.NextMode);
				scriptItemsCollection.Add("AmFmMode", "AmFmMode", (int)Jensen2212.KeyCommand.AmFmMode);
				scriptItemsCollection.Add("WeatherBandMode", "WeatherBandMode", (int)Jensen2212.KeyCommand.WeatherBandMode);
				scriptItemsCollection.Add("DvdMode", "DvdMode", (int)Jensen2212.KeyCommand.DvdMode);
				scriptItemsCollection.Add("CdAudioMode", "CdAudioMode", (int)Jensen2212.KeyCommand.CdAudioMode);
				scriptItemsCollection.Add("iPodMode", "iPodMode", (int)Jensen2212.KeyCommand.iPodMode);
				scriptItemsCollection.Add("SiriusMode", "SiriusMode", (int)Jensen2212.KeyCommand.SiriusMode);
				scriptItemsCollection.Add("AuxMode", "AuxMode", (int)Jensen2212.KeyCommand.AuxMode);
				scriptItemsCollection.Add("Mp3Mode", "Mp3Mode", (int)Jensen2212.KeyCommand.Mp3Mode);
				scriptItemsCollection.Add("CdDataMode", "CdDataMode", (int)Jensen2212.KeyCommand.CdDataMode);
				scriptItemsCollection.Add("BTMode", "BTMode", (int)Jensen2212.KeyCommand.BTMode);
				scriptItemsCollection.Add("FrontAuxMode", "FrontAuxMode", (int)Jensen2212.KeyCommand.FrontAuxMode);
				scriptItemsCollection.Add("RearAux1Mode", "RearAux1Mode", (int)Jensen2212.KeyCommand.RearAux1Mode);
				scriptItemsCollection.Add("RearAux2Mode", "RearAux2Mode", (int)Jensen2212.KeyCommand.RearAux2Mode);
				scriptItemsCollection.Add("Usb1Mode", "Usb1Mode", (int)Jensen2212.KeyCommand.Usb1Mode);
				scriptItemsCollection.Add("Usb2Mode", "Usb2Mode", (int)Jensen2212.KeyCommand.Usb2Mode);
				scriptItemsCollection.Add("ModeOff", "ModeOff", (int)Jensen2212.KeyCommand.ModeOff);
				// Volume has plain, rapid and hold variants as separate commands. The subwoofer
				// commands further down follow the same up-rapid, down-rapid and hold pattern.
				scriptItemsCollection.Add("VolumeUp", "VolumeUp", (int)Jensen2212.KeyCommand.VolumeUp);
				scriptItemsCollection.Add("VolumeDown", "VolumeDown", (int)Jensen2212.KeyCommand.VolumeDown);
				scriptItemsCollection.Add("VolumeUpRapid", "VolumeUpRapid", (int)Jensen2212.KeyCommand.VolumeUpRapid);
				scriptItemsCollection.Add("VolumeDownRapid", "VolumeDownRapid", (int)Jensen2212.KeyCommand.VolumeDownRapid);
				scriptItemsCollection.Add("VolumeHold", "VolumeHold", (int)Jensen2212.KeyCommand.VolumeHold);
				scriptItemsCollection.Add("Mute", "Mute", (int)Jensen2212.KeyCommand.Mute);
				scriptItemsCollection.Add("ToggleLoudness", "ToggleLoudness", (int)Jensen2212.KeyCommand.ToggleLoudness);
				scriptItemsCollection.Add("NextEqualizer", "NextEqualizer", (int)Jensen2212.KeyCommand.NextEqualizer);
				scriptItemsCollection.Add("PaOn", "PaOn", (int)Jensen2212.KeyCommand.PaOn);
				scriptItemsCollection.Add("PaOff", "PaOff", (int)Jensen2212.KeyCommand.PaOff);
				scriptItemsCollection.Add("PaToggle", "PaToggle", (int)Jensen2212.KeyCommand.PaToggle);
				scriptItemsCollection.Add("CdDoorOpen", "CdDoorOpen", (int)Jensen2212.KeyCommand.CdDoorOpen);
				scriptItemsCollection.Add("CdDoorClose", "CdDoorClose", (int)Jensen2212.KeyCommand.CdDoorClose);
				// Here the second string differs from the first only in the case of "BT"; "Bt"
				// elsewhere is left as written.
				scriptItemsCollection.Add("BtAnswerRejectACallToggle", "BTAnswerRejectACallToggle", (int)Jensen2212.KeyCommand.BtAnswerRejectACallToggle);
				scriptItemsCollection.Add("BtAnswerACall", "BtAnswerACall", (int)Jensen2212.KeyCommand.BtAnswerACall);
				scriptItemsCollection.Add("BtRejectACall", "BtRejectACall", (int)Jensen2212.KeyCommand.BtRejectACall);
				scriptItemsCollection.Add("BassIncrease", "BassUp", (int)Jensen2212.KeyCommand.BassIncrease);
				scriptItemsCollection.Add("BassDecrease", "BassDown", (int)Jensen2212.KeyCommand.BassDecrease);
				scriptItemsCollection.Add("TrebleIncrease", "TrebleUp", (int)Jensen2212.KeyCommand.TrebleIncrease);
				scriptItemsCollection.Add("TrebleDecrease", "TrebleDown", (int)Jensen2212.KeyCommand.TrebleDecrease);
				scriptItemsCollection.Add("BalanceRight", "BalanceRight", (int)Jensen2212.KeyCommand.BalanceRight);
				scriptItemsCollection.Add("BalanceLeft", "BalanceLeft", (int)Jensen2212.KeyCommand.BalanceLeft);
				scriptItemsCollection.Add("FadeFront", "FadeFront", (int)Jensen2212.KeyCommand.FadeFront);
				scriptItemsCollection.Add("FadeRear", "FadeRear", (int)Jensen2212.KeyCommand.FadeRear);
				scriptItemsCollection.Add("MiddleRangeIncrease", "MiddleUp", (int)Jensen2212.KeyCommand.MiddleRangeIncrease);
				scriptItemsCollection.Add("MiddleRangeDecrease", "MiddleDown", (int)Jensen2212.KeyCommand.MiddleRangeDecrease);
				scriptItemsCollection.Add("SubwooferIncrease", "SubLevelUp", (int)Jensen2212.KeyCommand.SubwooferIncrease);
				scriptItemsCollection.Add("SubwooferDecrease", "SubLevelDown", (int)Jensen2212.KeyCommand.SubwooferDecrease);
				scriptItemsCollection.Add("CdDoorToggle", "CdDoorToggle", (int)Jensen2212.KeyCommand.CdDoorToggle);
				scriptItemsCollection.Add("PreviousBand", "PreviousBand", (int)Jensen2212.KeyCommand.PreviousBand);
				scriptItemsCollection.Add("NextBand", "NextBand", (int)Jensen2212.KeyCommand.NextBand);
				// Step commands carry "Forward" and "Back" as second strings, the same pairing
				// used for FusionAV700 and SonyH910.
				scriptItemsCollection.Add("StepForward", "Forward", (int)Jensen2212.KeyCommand.StepForward);
				scriptItemsCollection.Add("StepBackward", "Back", (int)Jensen2212.KeyCommand.StepBackward);
				scriptItemsCollection.Add("TuneUpRapid", "TuneUpRapid", (int)Jensen2212.KeyCommand.TuneUpRapid);
				scriptItemsCollection.Add("TuneDownRapid", "TuneDownRapid", (int)Jensen2212.KeyCommand.TuneDownRapid);
				scriptItemsCollection.Add("SeekForward", "SeekForward", (int)Jensen2212.KeyCommand.SeekForward);
				scriptItemsCollection.Add("SeekBackward", "SeekBackward", (int)Jensen2212.KeyCommand.SeekBackward);
				scriptItemsCollection.Add("SeekStop", "SeekStop", (int)Jensen2212.KeyCommand.SeekStop);
				scriptItemsCollection.Add("PresetPrevious", "PresetPrevious", (int)Jensen2212.KeyCommand.PresetPrevious);
				scriptItemsCollection.Add("PresetNext", "PresetNext", (int)Jensen2212.KeyCommand.PresetNext);
				scriptItemsCollection.Add("PresetScan", "PresetScan", (int)Jensen2212.KeyCommand.PresetScan);
				scriptItemsCollection.Add("PresetAutoStore", "PresetAutoStore", (int)Jensen2212.KeyCommand.PresetAutoStore);
				scriptItemsCollection.Add("CatUp", "CatUp", (int)Jensen2212.KeyCommand.CatUp);
				scriptItemsCollection.Add("CatDown", "CatDown", (int)Jensen2212.KeyCommand.CatDown);
				scriptItemsCollection.Add("LockoutTuning", "LockoutTuning", (int)Jensen2212.KeyCommand.LockoutTuning);
				scriptItemsCollection.Add("ToggleDisplay", "ToggleDisplay", (int)Jensen2212.KeyCommand.ToggleDisplay);
				scriptItemsCollection.Add("Favorite", "Favorite", (int)Jensen2212.KeyCommand.Favorite);
				scriptItemsCollection.Add("PreviousPty", "PreviousPty", (int)Jensen2212.KeyCommand.PreviousPty);
				scriptItemsCollection.Add("NextPty", "NextPty", (int)Jensen2212.KeyCommand.NextPty);
				scriptItemsCollection.Add("FavoriteSong", "FavoriteSong", (int)Jensen2212.KeyCommand.FavoriteSong);
				scriptItemsCollection.Add("FavoriteArtist", "FavoriteArtist", (int)Jensen2212.KeyCommand.FavoriteArtist);
				scriptItemsCollection.Add("DirectTune", "DirectTune", (int)Jensen2212.KeyCommand.DirectTune);
				scriptItemsCollection.Add("TapInfo", "TapInfo", (int)Jensen2212.KeyCommand.TapInfo);
				scriptItemsCollection.Add("PlayNormal", "PlayNormal", (int)Jensen2212.KeyCommand.PlayNormal);
				scriptItemsCollection.Add("PlayRepeat", "PlayRepeat", (int)Jensen2212.KeyCommand.PlayRepeat);
				scriptItemsCollection.Add("PlayRandom", "PlayRandom", (int)Jensen2212.KeyCommand.PlayRandom);
				scriptItemsCollection.Add("Intro", "Intro", (int)Jensen2212.KeyCommand.Intro);
				scriptItemsCollection.Add("EnterAudioMenu", "EnterAudioMenu", (int)Jensen2212.KeyCommand.EnterAudioMenu);
				scriptItemsCollection.Add("EnterSystemMenu", "EnterSystemMenu", (int)Jensen2212.KeyCommand.EnterSystemMenu);
				scriptItemsCollection.Add("ListSelect", "ListSelect", (int)Jensen2212.KeyCommand.ListSelect);
				scriptItemsCollection.Add("EnterCatMenu", "EnterCatMenu", (int)Jensen2212.KeyCommand.EnterCatMenu);
				scriptItemsCollection.Add("ListBack", "ListBack", (int)Jensen2212.KeyCommand.ListBack);
				scriptItemsCollection.Add("ListEnter", "ListEnter", (int)Jensen2212.KeyCommand.ListEnter);
				scriptItemsCollection.Add("ListPrev", "ListPrev", (int)Jensen2212.KeyCommand.ListPrev);
				scriptItemsCollection.Add("ListNext", "ListNext", (int)Jensen2212.KeyCommand.ListNext);
				scriptItemsCollection.Add("ListExit", "ListExit", (int)Jensen2212.KeyCommand.ListExit);
				scriptItemsCollection.Add("BtConnectDisconnectToggle", "BtConnectDisconnectToggle", (int)Jensen2212.KeyCommand.BtConnectDisconnectToggle);
				scriptItemsCollection.Add("BtConnect", "BtConnect", (int)Jensen2212.KeyCommand.BtConnect);
				scriptItemsCollection.Add("BtDisconnect", "BtDisconnect", (int)Jensen2212.KeyCommand.BtDisconnect);
				scriptItemsCollection.Add("BtPairToggle", "BtPairToggle", (int)Jensen2212.KeyCommand.BtPairToggle);
				// Naming commands pair with the reserved strings registered in the constructor,
				// such as "setName" and "setAudioProfile", which hold the text a rename would use.
				scriptItemsCollection.Add("SetUsbName", "SetUsbName", (int)Jensen2212.KeyCommand.SetUsbName);
				scriptItemsCollection.Add("SetAuxName", "SetAuxName", (int)Jensen2212.KeyCommand.SetAuxName);
				scriptItemsCollection.Add("SetZoneName", "SetZoneName", (int)Jensen2212.KeyCommand.SetZoneName);
				scriptItemsCollection.Add("SetLineOutName", "SetLineOutName", (int)Jensen2212.KeyCommand.SetLineOutName);
				scriptItemsCollection.Add("SetMacroName", "SetMacroName", (int)Jensen2212.KeyCommand.SetMacroName);
				scriptItemsCollection.Add("SetAudioProfileName", "SetAudioProfileName", (int)Jensen2212.KeyCommand.SetAudioProfileName);
				scriptItemsCollection.Add("SetZoneControlFields", "SetZoneControlFields", (int)Jensen2212.KeyCommand.SetZoneControlFields);
				scriptItemsCollection.Add("ZoneOn", "ZoneOn", (int)Jensen2212.KeyCommand.ZoneOn);
				scriptItemsCollection.Add("ZoneOff", "ZoneOff", (int)Jensen2212.KeyCommand.ZoneOff);
				scriptItemsCollection.Add("SubwooferUpRapid", "SubwooferUpRapid", (int)Jensen2212.KeyCommand.SubwooferUpRapid);
				scriptItemsCollection.Add("SubwooferDownRapid", "SubwooferDownRapid", (int)Jensen2212.KeyCommand.SubwooferDownRapid);
				scriptItemsCollection.Add("SubwooferHold", "SubwooferHold", (int)Jensen2212.KeyCommand.SubwooferHold);
				scriptItemsCollection.Add("SubwooferOn", "SubwooferOn", (int)Jensen2212.KeyCommand.SubwooferOn);
				scriptItemsCollection.Add("SubwooferOff", "SubwooferOff", (int)Jensen2212.KeyCommand.SubwooferOff);
				// Profile and macro commands come in activate/store pairs, and CustomCode closes
				// the list.
				scriptItemsCollection.Add("ActivateProfile", "ActivateProfile", (int)Jensen2212.KeyCommand.ActivateProfile);
				scriptItemsCollection.Add("StoreProfile", "StoreProfile", (int)Jensen2212.KeyCommand.StoreProfile);
				scriptItemsCollection.Add("ActivateMacro", "ActivateMacro", (int)Jensen2212.KeyCommand.ActivateMacro);
				scriptItemsCollection.Add("StoreMacro", "StoreMacro", (int)Jensen2212.KeyCommand.StoreMacro);
				scriptItemsCollection.Add("CustomCode", "CustomCode", (int)Jensen2212.KeyCommand.CustomCode);
			}
			else if (actionDataType.Contains(nameof(RadioType.SonyH910)))
			{
				// SonyH910 shifts labels: "Source" carries "Mode" and its own "Mode" carries
				// "Band". So the second string "Mode" belongs to the Source enum member, not to
				// the entry whose first string is "Mode".
				scriptItemsCollection.Add("Source", "Mode", (int)SonyH910.KeyCommand.Source);
				scriptItemsCollection.Add("PowerOff", "PowerOff", (int)SonyH910.KeyCommand.PowerOff);
				scriptItemsCollection.Add("Mode", "Band", (int)SonyH910.KeyCommand.Mode);
				scriptItemsCollection.Add("VolumeUp", "VolumeUp", (int)SonyH910.KeyCommand.VolumeUp);
				scriptItemsCollection.Add("VolumeDown", "VolumeDown", (int)SonyH910.KeyCommand.VolumeDown);
				scriptItemsCollection.Add("Mute", "Mute", (int)SonyH910.KeyCommand.Mute);
				scriptItemsCollection.Add("StepForward", "Forward", (int)SonyH910.KeyCommand.StepForward);
				scriptItemsCollection.Add("StepBackward", "Back", (int)SonyH910.KeyCommand.StepBackward);
				// Album next and previous carry the list navigation labels "ListNext" and
				// "ListPrev" as second strings.
				scriptItemsCollection.Add("AlbmNext", "ListNext", (int)SonyH910.KeyCommand.AlbmNext);
				scriptItemsCollection.Add("AlbmPrev", "ListPrev", (int)SonyH910.KeyCommand.AlbmPrev);
				scriptItemsCollection.Add("NextEqualizer", "NextEqualizer", (int)SonyH910.KeyCommand.NextEqualizer);
			}
			// Returns whatever the matching branch added, or an empty collection when no model
			// name was found in actionDataType.
			return scriptItemsCollection;
		}

		/// <summary>
		/// Returns this instance's actions whose names contain the configured radio model, sorted
		/// by name. For example, if RadioType formats as "Jensen2212", "Send Jensen2212 Command" is
		/// kept and the other models' actions are dropped. Any action whose name merely contains
		/// the model text also matches.
		/// </summary>
		public override List<ApplicationAction> GetActionValueList(ApplicationInformation appInfo)
		{
			// Rejects a null appInfo. AppActions and ApplicationDataEntity are not checked here.
			Arg.ValidateNotNull(nameof(appInfo), appInfo);
			// The `as` cast yields null when the entity is not RadioData, for instance a
			// placeholder Initialize never replaced. The filter then throws NullReferenceException
			// when ToList runs it, but only if AppActions has at least one element; an empty
			// AppActions returns an empty list.
			var radioData = appInfo.ApplicationDataEntity as RadioData;
			// Where uses ordinal Contains, and OrderBy on strings uses the default comparer, which
			// is culture-sensitive. ToList returns a new list, so later changes to AppActions do
			// not change the result, though the action objects themselves are shared.
			return
				appInfo.AppActions.Where(n => n.ActionName.Contains(radioData.RadioType.ToString()))
					.OrderBy(n => n.ActionName)
					.ToList();
		}
	}
}
