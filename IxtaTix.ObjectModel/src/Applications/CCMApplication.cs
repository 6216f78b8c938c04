/*
 * Describes the Central Control Module as a hardware application. The constructor fills the
 * inherited Actions, Variables, Events, ProgrammingFunctions, ProgrammingObjects and Lists
 * collections with what this module offers to configurations and scripts. The string constants
 * name action data types, and the same strings key the programming objects and pick the branch in
 * GetActionList. GetActionList turns the current configuration's reserved strings, timers, events,
 * variables, applications, actions, lists and enumerations into ConfigListItemCollection choices.
 * Four of those results sit in static CachedObject fields shared by all instances and are rebuilt
 * only when IsCacheValid returns false. OnGenerateConfiguration adds the generated script file to
 * the files written into the configuration tar.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.Structures;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.Applications
{
	/// <summary>
	/// Hardware application for ApplicationTypes.CCM. Its catalog of actions, events, functions and
	/// objects is fixed in the constructor, and only the two overrides below read the current
	/// configuration.
	/// </summary>
	public class CCMApplication : HardwareApplication
	{
		/// <summary>
		/// Action data type whose list is the configuration's reserved strings, each valued by its
		/// string ID. GetActionList compares its argument with these constants by string equality,
		/// so a data type differing in any character falls through to the base implementation.
		/// Because these are public const, assemblies that use them embed the value at compile time
		/// and must be rebuilt if it changes.
		/// </summary>
		public const string StringType = "StringIDs";
		/// <summary>
		/// Resolves to every timer of every configured event; Start Timer and Cancel Timer use it.
		/// </summary>
		public const string TimerIdType = "TimerIDs";
		/// <summary>
		/// Resolves to the configured events sorted by name; Fire Event uses it.
		/// </summary>
		public const string EventIdType = "EventIDs";
		/// <summary>
		/// Resolves to the configured variables sorted by name, and is also registered as a
		/// programming object.
		/// </summary>
		public const string VariableIdType = "VariableIDs";
		/// <summary>
		/// Resolves to every action of every application, displayed as Application-&gt;Action.
		/// </summary>
		public const string ActionIdType = "ActionIDs";
		/// <summary>
		/// Resolves to the configured applications; this list is not cached, so it is rebuilt on
		/// each request.
		/// </summary>
		public const string ApplicationIdType = "ApplicationIDs";
		/// <summary>
		/// Resolves to a single placeholder entry named Empty with value 0.
		/// </summary>
		public const string ActionDataType = "ActionData";
		/// <summary>
		/// Resolves to the configuration's list definitions, valued by their ListManagerType
		/// number; the four ListMove actions use it.
		/// </summary>
		public const string ListDataType = "ListDataType";
		/// <summary>
		/// Resolves to the enumeration entries of variables, valued by each enumeration's Value.
		/// </summary>
		public const string VariableEnumerationType = "VariableEnumerations";
		/// <summary>
		/// Gives the same entries as VariableEnumerationType but values each one by the string ID
		/// of its display text.
		/// </summary>
		public const string VariableEnumerationStringIdsType = "VariableEnumerationStringIDs";
		/// <summary>
		/// GetActionList has no branch for this type, so requests for it go to the base class; here
		/// it is registered only as a programming object.
		/// </summary>
		public const string TimePointType = "TimePoint";
		/// <summary>
		/// Resolves to the columns of custom lists, valued by column offset.
		/// </summary>
		public const string CustomListColumnType = "CustomListColumn";
		/// <summary>
		/// Has no GetActionList branch either; it is registered as a programming object flagged
		/// with HideFromScriptGeneration.
		/// </summary>
		public const string CustomListDataType = "CustomListData";

		/// <summary>
		/// Registers the module under ApplicationTypes.CCM with its display name, then fills the
		/// catalog in a fixed order. Nothing here reads the configuration, so every instance gets
		/// the same catalog. Each HardwareAction receives a name, the data type constant whose
		/// choices GetActionList supplies, and an empty third argument.
		/// </summary>
		public CCMApplication()
			: base(ApplicationTypes.CCM, "Central Control Module")
		{
			// Hardware Actions
			Actions.Add(new HardwareAction(
				"Fire Event", EventIdType, "")
			{
				ActionDataHelpText = "Fires the specified event."
			});
			// Start Timer and Cancel Timer share TimerIdType, so both offer the same timer list,
			// grouped by owning event.
			Actions.Add(new HardwareAction("Start Timer", TimerIdType, "")
			{
				ActionDataHelpText = "Starts the specified timer."
			});
			Actions.Add(new HardwareAction("Cancel Timer", TimerIdType, "")
			{
				ActionDataHelpText = "Stops the specified timer."
			});
			// Shutdown and ShutdownToLoader take EMPTY_TYPE, which is not one of the constants
			// declared in this class, so their choices come from wherever that value resolves.
			Actions.Add(new HardwareAction("Shutdown", EMPTY_TYPE, "")
			{
				ActionDataHelpText = "Shutdown the system."
			});
			// ExcludedHardware keeps this action off the hardware in AllLCPHardwareList. The four
			// list-navigation actions below carry the same exclusion.
			Actions.Add(new HardwareAction("ShutdownToLoader", EMPTY_TYPE, "")
			{
				ActionDataHelpText = "Reboot the system to the loader",
				ExcludedHardware = AllLCPHardwareList
			});
			// Takes a ListDataType argument, so the choices are the configuration's list
			// definitions, each valued by its ListManagerType cast to int.
			Actions.Add(new HardwareAction("ListMoveNext", ListDataType, "")
			{
				ActionDataHelpText = "Move default list iterator to next item.",
				ExcludedHardware = AllLCPHardwareList
			});
			// Same list argument and exclusion as ListMoveNext; only the direction of movement in
			// the help text differs.
			Actions.Add(new HardwareAction("ListMovePrevious", ListDataType, "")
			{
				ActionDataHelpText = "Move default list iterator to previous item",
				ExcludedHardware = AllLCPHardwareList
			});
			// ListMoveFirst and ListMoveLast complete the four navigation actions on the default
			// list iterator.
			Actions.Add(new HardwareAction("ListMoveFirst", ListDataType, "")
			{
				ActionDataHelpText = "Move default list iterator to first item.",
				ExcludedHardware = AllLCPHardwareList
			});
			Actions.Add(new HardwareAction("ListMoveLast", ListDataType, "")
			{
				ActionDataHelpText = "Move default list iterator to last item",
				ExcludedHardware = AllLCPHardwareList
			});
			// Unlike the exclusions above, IncludedHardware limits this action to the hardware in
			// M2HardwareList. Its argument is picked from the reserved strings that StringType
			// lists.
			Actions.Add(new HardwareAction("ShutdownToLoadFirmware", StringType, "")
			{
				ActionDataHelpText = "Reboot the system to the loader and Copies a file to be loaded",
				IncludedHardware = M2HardwareList
			});

			// Hardware Variables
			Variables.Add("WatchdogTimeout", new HardwareVariable("CCM.WatchdogTimeout", 60000d));

			// Hardware Events
			Events.Add("SubscribeToSDKEvent", new HardwareEvent("CCM.SubscribeToSDKEvent"));
			// As with WatchdogTimeout above, each event is keyed by a short name while the
			// HardwareEvent carries the CCM.-prefixed name. StartDebugger and EndDebugger follow
			// the same pattern as SubscribeToSDKEvent.
			Events.Add("StartDebugger", new HardwareEvent("CCM.StartDebugger"));
			Events.Add("EndDebugger", new HardwareEvent("CCM.EndDebugger"));

			// Hardware Functions
			ProgrammingFunctions.Add("sendEvent", new ScriptInfo
			{
				ScriptItemSignature = "<b>sendEvent</b>( uint eventID )",
				ScriptItemDescription = "<i>Fire a configuration event.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "sendEvent"
			});
			// Each function is keyed by its script name, and ScriptItemName repeats that key. The
			// signature and description are HTML fragments using bold and italic tags, and
			// ScriptItemReturnValue holds the return type as text.
			ProgrammingFunctions.Add("smRead", new ScriptInfo
			{
				ScriptItemSignature = "<b>smRead</b>( uint variableID, double variableValue )",
				ScriptItemDescription = "<i>Reads the value of the variable with the variableID into variableValue.  The return value returns true if the value is valid and false if the value is not.  A value will be invalid if it's been written with a timeout, and the value hasn't been updated for a longer period of time than the timeout.  J1939, CANopen, and Modbus variables are all written with a 5 second timeout.</i>",
				ScriptItemReturnValue = "bool",
				ScriptItemName = "smRead"
			});
			// The variableID argument of smRead and smWrite is named after the handles that the
			// VariableIDs programming object, registered further down, describes.
			ProgrammingFunctions.Add("smWrite", new ScriptInfo
			{
				ScriptItemSignature = "<b>smWrite</b>( uint variableID, double variableValue )",
				ScriptItemDescription = "<i>Writes the double value variableValue into the variable with the variableID.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "smWrite"
			});
			// Per its description, a versionToReturn of 0 asks for the latest version, and the
			// uint result is the version of the string returned.
			ProgrammingFunctions.Add("cultureGetString", new ScriptInfo
			{
				ScriptItemSignature = "<b>cultureGetString</b>( uint reservedStringID, ref string outputString, int versionToReturn )",
				ScriptItemDescription = "<i>Gets a string from the specified ReservedString.  Returns string version.   Pass 0 to always return latest version</i>",
				ScriptItemReturnValue = "uint",
				ScriptItemName = "cultureGetString"
			});
			// cultureSetString is the writing counterpart of cultureGetString, and its
			// allLanguages flag extends the update to every configured language.
			ProgrammingFunctions.Add("cultureSetString", new ScriptInfo
			{
				ScriptItemSignature = "<b>cultureSetString</b>( uint reservedStringID, ref string inputString, bool allLanguages )",
				ScriptItemDescription = "<i>Sets a string to the specified ReservedString.  Specify allLanguages to update the same string for all configured languages</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "cultureSetString"
			});
			// From copyFile through unmountUSB, and for Print and PrintNumber,
			// ScriptItemReturnValue is left unset, so only the signature and description text
			// describe any result.
			ProgrammingFunctions.Add("copyFile", new ScriptInfo
			{
				ScriptItemSignature = "<b>copyFile</b>( string &src, string &dst, int eventId )",
				ScriptItemDescription = "Copies from src to dst, sends an event when done.",
				ScriptItemName = "copyFile"
			});
			ProgrammingFunctions.Add("moveFile", new ScriptInfo
			{
				ScriptItemSignature = "<b>moveFile</b>( string &src, string &dst, int eventId )",
				ScriptItemDescription = "Moves from src to dst, sends an event when done.",
				ScriptItemName = "moveFile"
			});
			// The bracketed failEvent in the signature text marks an optional argument. The
			// description explains the one-event and two-event forms.
			ProgrammingFunctions.Add("copyFromUSB", new ScriptInfo
			{
				ScriptItemSignature = "<b>copyFromUSB</b>( string &in, int eventId [, int failEvent] )",
				ScriptItemDescription = "Copies from the USB stick to the directory and sends eventId when complete, or optionally, eventId if successful and failEvent if the copy failed.",
				ScriptItemName = "copyFromUSB"
			});

			// copyToUSB mirrors copyFromUSB in the opposite direction, with the same optional
			// failEvent.
			ProgrammingFunctions.Add("copyToUSB", new ScriptInfo
			{
				ScriptItemSignature = "<b>copyToUSB</b>( string &in, int eventId [, int failEvent] )",
				ScriptItemDescription = "Copies named file to the USB stick and sends eventId when complete, or optionally, eventId if successful and failEvent if the copy failed.",
				ScriptItemName = "copyToUSB"
			});
			// deleteFile reports completion through eventId, like the other asynchronous file
			// functions here.
			ProgrammingFunctions.Add("deleteFile", new ScriptInfo
			{
				ScriptItemSignature = "<b>deleteFile</b>( string &filename, int eventId )",
				ScriptItemDescription = "Will delete the named file from the script directory, sends eventId when completed.",
				ScriptItemName = "deleteFile"
			});
			// listFiles writes its directory listing into the named file instead of returning it,
			// then sends eventId.
			ProgrammingFunctions.Add("listFiles", new ScriptInfo
			{
				ScriptItemSignature = "<b>listFiles</b>( string &filename, int eventId )",
				ScriptItemDescription = "Creates a directory list and copies the list into the file named filename, send eventId when done.",
				ScriptItemName = "listFiles"
			});
			// listUSBFiles fills the string argument directly and takes no event.
			ProgrammingFunctions.Add("listUSBFiles", new ScriptInfo
			{
				ScriptItemSignature = "<b>listUSBFiles</b>( string &fileData )",
				ScriptItemDescription = "Returns a list of files and directories on root of the mounted USB Drive..",
				ScriptItemName = "listUSBFiles"
			});
			// mountUSB uses the same optional failEvent pattern as copyFromUSB and copyToUSB.
			ProgrammingFunctions.Add("mountUSB", new ScriptInfo
			{
				ScriptItemSignature = "<b>mountUSB</b>( int eventId [, int failEvent] )",
				ScriptItemDescription = "Mounts the USB stick.  EventId will be sent when the operation completes, or optionally, if the mount is successful and failEvent if the mount fails.",
				ScriptItemName = "mountUSB"
			});
			// statFile's description states a bool result, even though no ScriptItemReturnValue is
			// set.
			ProgrammingFunctions.Add("statFile", new ScriptInfo
			{
				ScriptItemSignature = "<b>statFile</b>( string &filename )",
				ScriptItemDescription = "Checks for the existence of the file, eventId is not used. Returns bool.",
				ScriptItemName = "statFile"
			});
			// unmountUSB takes a single completion event and no failure event.
			ProgrammingFunctions.Add("unmountUSB", new ScriptInfo
			{
				ScriptItemSignature = "<b>unmountUSB</b>( int doneEvent )",
				ScriptItemDescription = "Unmounts the USB stick and sends doneEvent when complete.",
				ScriptItemName = "unmountUSB"
			});
			// The description lists the accepted mode numbers 0 through 13 inline. The returned
			// int is described as the internal handle, which is the kind of ID deleteImage takes.
			ProgrammingFunctions.Add("importImage", new ScriptInfo
			{
				ScriptItemSignature = "<b>importImage</b>( string &filename, int boundingWidth, int boundingHeight, int mode )",
				ScriptItemDescription = "Converts the image to the native image format, resizing/scaling/orienting as specified, copies the file to the internal filesystem, and returns its internal handle.  Modes are: 0 = FitLeft, 1 = FitCenter, 2 = FitRight, 3 = Fill, 4 = Stretch, 5 = TopLeft, 6 = TopCenter, 7 = TopRight, 8 = CenterLeft, 9 = Center, 10 = CenterRight, 11 = BottomLeft, 12 = BottomCenter, 13 = BottomRight",
				ScriptItemReturnValue = "int",
				ScriptItemName = "importImage"
			});
			// deleteImage takes the internal image ID that importImage returns.
			ProgrammingFunctions.Add("deleteImage", new ScriptInfo
			{
				ScriptItemSignature = "<b>deleteImage</b>( int imageId )",
				ScriptItemDescription = "Deletes the image specified by the internal ID.",
				ScriptItemReturnValue = "void",
				ScriptItemName = "deleteImage"
			});
			// Print and PrintNumber share the same description text and both leave the return type
			// unset.
			ProgrammingFunctions.Add("Print", new ScriptInfo
			{
				ScriptItemSignature = "<b>Print</b>( string &debugMessage )",
				ScriptItemDescription = "Sends a message to the debug console.",
				ScriptItemName = "Print"
			});
			ProgrammingFunctions.Add("PrintNumber", new ScriptInfo
			{
				ScriptItemSignature = "<b>PrintNumber</b>( or int debugInt )",
				ScriptItemDescription = "Sends a message to the debug console.",
				ScriptItemName = "PrintNumber"
			});
			// SendAction's arguments are named after the application and action IDs that
			// ApplicationIdType and ActionIdType list.
			ProgrammingFunctions.Add("SendAction", new ScriptInfo
			{
				ScriptItemSignature = "<b>SendAction</b>(uint ApplicationID, uint ApplicationActionID, ActionDataID )",
				ScriptItemDescription = "<i>Passes an action  to the application</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "SendAction"
			});
			// SendActionObject differs from SendAction in passing an ActionStructure reference, or
			// an int, as the action data.
			ProgrammingFunctions.Add("SendActionObject", new ScriptInfo
			{
				ScriptItemSignature = "<b>SendActionObject</b>(uint ApplicationID, uint ApplicationActionId, &ActionStructure struct ( or int ) )",
				ScriptItemDescription = "<i>Passes an action object to the application</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "SendActionObject"
			});

			// List Manager Functions
			ProgrammingFunctions.Add("ListManagerGetItem", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerGetItem</b>( uint ListManagerType, uint index, &ListStructure struct)",
				ScriptItemDescription = "<i>Gets data from a ListManager List</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "ListManagerGetItem"
			});
			// Each List Manager function takes a ListManagerType number first. That matches the
			// value GetActionList gives ListDataType entries.
			ProgrammingFunctions.Add("ListManagerSetItem", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerSetItem</b>( uint ListManagerType, uint index, &ListStructure struct)",
				ScriptItemDescription = "<i>Sets data into a ListManager List position</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "ListManagerSetItem"
			});
			// Get and Set of position work on a list's single current index, which Next, Previous
			// and MoveTo below also act on.
			ProgrammingFunctions.Add("ListManagerSetPosition", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerSetPosition</b>( uint ListManagerType, uint index)",
				ScriptItemDescription = "<i>Sets the position in a list to a random location</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "ListManagerSetPosition"
			});
			// ListManagerGetPosition returns the current index as int.
			ProgrammingFunctions.Add("ListManagerGetPosition", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerGetPosition</b>( uint ListManagerType)",
				ScriptItemDescription = "<i>Gets the current position in the list</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerGetPosition"
			});
			// ListManagerGetCount returns the item count as int.
			ProgrammingFunctions.Add("ListManagerGetCount", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerGetCount</b>( uint ListManagerType)",
				ScriptItemDescription = "<i>Gets the count of items in the list</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerGetCount"
			});
			// The wrap flag decides whether stepping past the end goes back to the top.
			// ListManagerPrevious takes the same flag.
			ProgrammingFunctions.Add("ListManagerNext", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerNext</b>( uint ListManagerType, bool wrap)",
				ScriptItemDescription = "<i>Moves the position of the list to the next item.   If wrap then scrolls to top if you hit the last item.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "ListManagerNext"
			});
			ProgrammingFunctions.Add("ListManagerPrevious", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerPrevious</b>( uint ListManagerType, bool wrap)",
				ScriptItemDescription = "<i>Moves the position of the list to the previous item.   If wrap then scrolls to top if you hit the last item</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "ListManagerPrevious"
			});
			// ListManagerMoveTo relocates the current item to the given index instead of changing
			// the position.
			ProgrammingFunctions.Add("ListManagerMoveTo", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerMoveTo</b>( uint ListManagerType, uint index)",
				ScriptItemDescription = "<i>Moves the current item to the designated location of the list.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "ListManagerMoveTo"
			});
			// Per the descriptions, AddItems adds count items and returns how many were added,
			// while AddItem below adds one CustomListData record and returns -1 when the list is
			// full.
			ProgrammingFunctions.Add("ListManagerAddItems", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerAddItems</b>( int ListManagerType, int count)",
				ScriptItemDescription = "<i>Adds items to specified list, returns number of items added</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerAddItems"
			});
			ProgrammingFunctions.Add("ListManagerAddItem", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerAddItem</b>( uint ListManagerType, &CustomListData struct)",
				ScriptItemDescription = "<i>Adds Custom Data to a CustomList.  If list is full returns -1</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerAddItem"
			});
			// ListManagerRemoveItem removes by index and returns int.
			ProgrammingFunctions.Add("ListManagerRemoveItem", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerRemoveItem</b>( uint ListManagerType, uint index)",
				ScriptItemDescription = "<i>Removes item from a Custom List</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerRemoveItem"
			});
			// Export and Import form a pair over tab-delimited text files, each returning an int.
			ProgrammingFunctions.Add("ListManagerExport", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerExport</b>( uint ListManagerType, string& filename )",
				ScriptItemDescription = "<i>Exports a list as a tab-delimited text file</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerExport"
			});
			ProgrammingFunctions.Add("ListManagerImport", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerImport</b>( uint ListManagerType, string& filename )",
				ScriptItemDescription = "<i>Imports a list formatted as a tab-delimited text file</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerImport"
			});
			// The FindItemBy entries differ only in the type of dataToMatch. Each searches the
			// index range from first to last in the column named by its CustomListColumn argument,
			// and returns the index of the first match or a negative number on error.
			ProgrammingFunctions.Add("ListManagerFindItemByDouble", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerFindItemByDouble</b>( uint ListManagerType, uint first, uint last, &CustomListColumn struct, double& dataToMatch )",
				ScriptItemDescription = "<i>Search the first matching item by a double data type column. Return item index number for success or negative for error.</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerFindItemByDouble"
			});
			ProgrammingFunctions.Add("ListManagerFindItemByFloat", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerFindItemByFloat</b>( uint ListManagerType, uint first, uint last, &CustomListColumn struct, float& dataToMatch )",
				ScriptItemDescription = "<i>Search the first matching item by a float data type column. Return item index number for success or negative for error.</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerFindItemByFloat"
			});
			ProgrammingFunctions.Add("ListManagerFindItemByInt32", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerFindItemByInt32</b>( uint ListManagerType, uint first, uint last, &CustomListColumn struct, int32& dataToMatch )",
				ScriptItemDescription = "<i>Search the first matching item by an int32 data type column. Return item index number for success or negative for error.</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerFindItemByInt32"
			});
			ProgrammingFunctions.Add("ListManagerFindItemByInt16", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerFindItemByInt16</b>( uint ListManagerType, uint first, uint last, &CustomListColumn struct, int16& dataToMatch )",
				ScriptItemDescription = "<i>Search the first matching item by an int16 data type column. Return item index number for success or negative for error.</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerFindItemByInt16"
			});
			ProgrammingFunctions.Add("ListManagerFindItemByInt8", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerFindItemByInt8</b>( uint ListManagerType, uint first, uint last, &CustomListColumn struct, int8& dataToMatch )",
				ScriptItemDescription = "<i>Search the first matching item by an int8 data type column. Return item index number for success or negative for error.</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerFindItemByInt8"
			});
			// Bool and String are the only FindItemBy entries that set ScriptItemExample, whose
			// text comes from the project's resources.
			ProgrammingFunctions.Add("ListManagerFindItemByBool", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerFindItemByBool</b>( uint ListManagerType, uint first, uint last, &CustomListColumn struct, bool& dataToMatch )",
				ScriptItemDescription = "<i>Search the first matching item by a bool data type column. Return item index number for success or negative for error.</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerFindItemByBool",
				ScriptItemExample = Resources.ListManagerFindItem,
			});
			// The string search adds a columnSize argument and accepts * as a wildcard in the
			// matching pattern.
			ProgrammingFunctions.Add("ListManagerFindItemByString", new ScriptInfo
			{
				ScriptItemSignature = "<b>ListManagerFindItemByString</b>( uint ListManagerType, uint first, uint last, &CustomListColumn struct,uint columnSize, bool& dataToMatch )",
				ScriptItemDescription = "<i>Search the first matching item by a char array column.  Wildcard character \"*\" may be used in the text matching pattern.  Return item index number for success or negative for error.</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "ListManagerFindItemByString",
				ScriptItemExample = Resources.ListManagerFindItemByString,
			});

			// Reserved String Information
			ProgrammingFunctions.Add("CanInvalid", new ScriptInfo
			{
				ScriptItemSignature = "<b>CanInvalid</b>( uint variableID )",
				ScriptItemDescription = "<i>Returns if a variable can be marked as invalid.</i>",
				ScriptItemReturnValue = "bool",
				ScriptItemName = "CanInvalid"
			});
			// SetInvalid forces at once the invalid state that smRead otherwise reports after a
			// timeout. CanInvalid lets a script first check whether a variable supports it.
			ProgrammingFunctions.Add("SetInvalid", new ScriptInfo
			{
				ScriptItemSignature = "<b>SetInvalid</b>( uint variableID)",
				ScriptItemDescription = "<i>Set a variable to an invalid state immediately rather than waiting for the timeout to occur.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "SetInvalid"
			});

			// String Functions
			ProgrammingFunctions.Add("FindString", new ScriptInfo
			{
				ScriptItemSignature = "<b>FindString</b>( ref string outputString, ref string search, int startIndex )",
				ScriptItemDescription = "<i>Search a string for the specified search string. Returns index of first occurance after the start index.</i>",
				ScriptItemReturnValue = "uint",
				ScriptItemName = "FindString",
			});
            // StringToDouble and StringToInt both take the input by reference and return the
            // converted number.
            ProgrammingFunctions.Add("StringToDouble", new ScriptInfo
            {
				ScriptItemSignature = "<b>StringToDouble</b>(ref string inputString )",
				ScriptItemDescription = "<i>Convert the string to a double value.</i>",
                ScriptItemReturnValue = "double",
                ScriptItemName = "StringToDouble"
            });
			// StringToInt returns an int, while StringToDouble returns a double.
			ProgrammingFunctions.Add("StringToInt", new ScriptInfo
			{
				ScriptItemSignature = "<b>StringToInt</b>(ref string inputString )",
				ScriptItemDescription = "<i>Convert teh string to an integer value</i>",
				ScriptItemReturnValue = "int",
				ScriptItemName = "StringToInt"
			});
			// SubString writes its result into outputString instead of returning it.
			ProgrammingFunctions.Add( "SubString", new ScriptInfo
			{
				ScriptItemSignature = "<b>SubString</b>( ref string inputString, uint startPos, uint length, ref string outputString )",
				ScriptItemDescription = "<i>Retrieve a sub string beginning at the start index and continueing for the specified length</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "SubString"
			});

			// File Manager Functions
			ProgrammingFunctions.Add("LoadFileInfo", new ScriptInfo
			{
				ScriptItemSignature = "<b>LoadFileInfo</b>( enum fileLocation, string filterString, bool clearList)",
				ScriptItemDescription = "<i>Get a set of files at the specified location (1=USB, 2=SD, 3=ScriptFolder, 4=not used, 5=CustomerExtensions) and load into the FileInfo list.  Optionally clears the list prior to load.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "LoadFileInfo",
			});
			// The DeleteFileAt description lists locations 1 to 3, fewer than LoadFileInfo, whose
			// results go into the FileInfo list registered at the end of this constructor.
			ProgrammingFunctions.Add("DeleteFileAt", new ScriptInfo
			{
				ScriptItemSignature = "<b>DeleteFileAt</b>( enum fileLocation, string filename)",
				ScriptItemDescription = "<i>Delete a file or files at the specified location (1=USB, 2=SD, 3=ScriptFolder)</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "DeleteFileAt",
			});

			// EpochToDate Functions
			ProgrammingFunctions.Add("GetDateComponent", new ScriptInfo
			{
				ScriptItemSignature = "<b>GetDateComponent</b>( int epoch, string& format )",
				ScriptItemDescription = "Returns multiple types of date information. See strftime C++ documentation for input format. Ex: '%w' returns day of the week (0 = Sunday) or '%j' returns day of the year (001-366)",
				ScriptItemReturnValue = "int",
				ScriptItemName = "GetDateComponent",
			});

			// Image Properties Functions
			ProgrammingFunctions.Add("GetDominantColor", new ScriptInfo
			{
				ScriptItemSignature = "<b>GetDominantColor</b>(string& path)",
				ScriptItemDescription = "Returns the RGB value of the dominant color from the image stored in path.",
				ScriptItemReturnValue = "int",
				ScriptItemName = "GetDominantColor",
			});

			// Programming Objects
			ProgrammingObjects.Add(VariableIdType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + VariableIdType + "</b>",
				ScriptItemName = VariableIdType,
				ScriptItemDescription = "<i>List of Variable Handles (IDs) available in this configuration</i>"
			});
			// Programming objects are keyed by the same constants that drive GetActionList, so
			// each object's name matches an action data type. The signature is that name wrapped
			// in bold tags.
			ProgrammingObjects.Add(ListDataType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + ListDataType + "</b>",
				ScriptItemName = ListDataType,
				ScriptItemDescription = "<i>List of Valid Data Types in the List Manager</i>"
			});
			// EventIDs pairs with sendEvent and Fire Event, which both take an event ID.
			ProgrammingObjects.Add(EventIdType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + EventIdType + "</b>",
				ScriptItemName = EventIdType,
				ScriptItemDescription = "<i>List of Event Handles (IDs) available in this configuration</i>"
			});
			// ActionIDs entries are built per application in GetActionList, so the description
			// points to the Applications list to see which application receives each action.
			ProgrammingObjects.Add(ActionIdType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + ActionIdType + "</b>",
				ScriptItemName = ActionIdType,
				ScriptItemDescription = "<i>List of Actions (IDs) available in this configuration.   Check Applications list for which actions will be recieved by which applications.</i>"
			});
			// ApplicationIDs corresponds to the ApplicationIdType branch of GetActionList, which
			// is rebuilt on every call.
			ProgrammingObjects.Add(ApplicationIdType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + ApplicationIdType + "</b>",
				ScriptItemName = ApplicationIdType,
				ScriptItemDescription = "<i>List of Applications (IDs) available in this configuration</i>"
			});
			// ActionData corresponds to the single Empty entry that GetActionList returns for it.
			ProgrammingObjects.Add(ActionDataType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + ActionDataType + "</b>",
				ScriptItemName = ActionDataType,
				ScriptItemDescription = "<i>List of Generic Application Data values</i>"
			});
			// VariableEnumerations and VariableEnumerationStringIDs below list the same
			// enumerations, one valued by enumeration value and the other by string ID.
			ProgrammingObjects.Add(VariableEnumerationType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + VariableEnumerationType + "</b>",
				ScriptItemName = VariableEnumerationType,
				ScriptItemDescription = "<i>List of variable enumerations available in this configuration</i>"
			});
			// TimerIDs corresponds to the timer list that GetActionList gathers across all events.
			ProgrammingObjects.Add(TimerIdType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + TimerIdType + "</b>",
				ScriptItemName = TimerIdType,
				ScriptItemDescription = "<i>List of timers available in this configuration</i>"
			});
			// CustomListColumn is the struct type taken by the FindItemBy functions, and its
			// entries are valued by column offset.
			ProgrammingObjects.Add(CustomListColumnType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + CustomListColumnType + "</b>",
				ScriptItemName = CustomListColumnType,
				ScriptItemDescription = "<i>List of custom columns available in custom lists</i>"
			});
			// CustomListData is flagged with HideFromScriptGeneration, as TimePoint is below. No
			// other programming object here sets that flag.
			ProgrammingObjects.Add(CustomListDataType, new ScriptInfo
			{
				HideFromScriptGeneration = true,
				ScriptItemSignature = "<b>" + CustomListDataType + "</b>",
				ScriptItemName = CustomListDataType,
				ScriptItemDescription = "<i>Represents a Custom List Data Value</i>"
			});
			ProgrammingObjects.Add(VariableEnumerationStringIdsType, new ScriptInfo
			{
				ScriptItemSignature = "<b>" + VariableEnumerationStringIdsType + "</b>",
				ScriptItemName = VariableEnumerationStringIdsType,
				ScriptItemDescription = "<i>List of variable enumeration string IDs available in this configuration</i>"
			});
			// TimePoint sets HideFromAutocomplete to false explicitly while still being hidden
			// from script generation, and carries example text from resources.
			ProgrammingObjects.Add(TimePointType, new ScriptInfo
			{
				HideFromAutocomplete = false,
				HideFromScriptGeneration = true,
				ScriptItemSignature = "<b>" + TimePointType + "</b>",
				ScriptItemName = TimePointType,
				ScriptItemDescription = "<i>Holds Year, Month, Day, Hour, Minute, Second and TimeZone attributes. Can be populated by the EpochToDate Function</i>",
				ScriptItemExample = Resources.TimePointExampleText
			});

			//List Manager Documentation mappings
			Lists.Add("FileInfo", new HardwareList("FileInfo")
			{
				ListRowCount = 100,
				ListType = ListManagerType.CustomMax,
				IncludedHardware = M2HardwareList
			});
		}

		/// <summary>
		/// Called when [generate config].
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		/// <param name="serializer">The serializer.</param>
		/// <param name="tarPath">The TAR path.</param>
		/// <param name="newList">The FileDefinition objects to be added to the .tar file.</param>
		protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
		{
			// Arg.ValidateNotNull fails fast when newList is null, before any script generation
			// runs.
			Arg.ValidateNotNull("newList", newList);

			// The script for the whole configuration goes into a single entry, scripts.as, placed
			// under /BinaryData/ in the tar.
			FileDefinition fd = new FileDefinition
			{
				TarPath = "/BinaryData/",
				File = Script.GenerateScriptFile(configuration, true),
				FileName = "scripts.as"
			};
			// Appends rather than replaces, so entries already in newList remain.
			newList.Add(fd);

		}

		#region Cached Object Lists
		/// <summary>
		/// These four caches are static, so one built list is shared by all CCMApplication
		/// instances. Each starts wrapping null, and GetActionList replaces the whole CachedObject
		/// each time it rebuilds.
		/// </summary>
		private static CachedObject cachedEventList = new CachedObject(null);
		private static CachedObject cachedTimerList = new CachedObject(null);
		/// <summary>
		/// The string cache holds string IDs from the culture configuration, so its values depend
		/// on both the reserved strings and the culture strings.
		/// </summary>
		private static CachedObject cachedStringList = new CachedObject(null);
		private static CachedObject cachedVariableList = new CachedObject(null);
		#endregion Cached Object Lists	

		/// <summary>
		/// Gets the action list to be displayed in the UI.
		/// </summary>
		/// <param name="actionDataType">Type of the action data.</param>
		/// <returns>a ConfigListItem List</returns>
		public override ConfigListItemCollection GetActionList(string actionDataType)
		{
			// Each branch builds a fresh collection and returns it, so one call matches at most
			// one branch. Only the reserved string, timer, event and variable branches consult a
			// cache. The ListDataType, VariableEnumerationType, CustomListColumnType and
			// VariableEnumerationStringIdsType branches leave NeedsSort at its default.
			if (actionDataType == StringType)
			{
				// While the cache is valid, every caller gets back the same collection object that
				// was stored, not a copy built for that call.
				if (cachedStringList.IsCacheValid())
				{
					return cachedStringList.Target as ConfigListItemCollection;
				}

				ConfigListItemCollection configList = new ConfigListItemCollection();
				configList.NeedsSort = false;
				// GatherStrings runs before the loop so that each reserved string's StringInstance
				// can be mapped to a numeric string ID, which becomes the item value.
				StringsList strings = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();
				// Sorted by Name, with NeedsSort false, so the entries keep alphabetical order by
				// reserved string name.
				foreach (ReservedString rstring in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.OrderBy(x => x.Name))
				{
					// This Add overload takes name, identifier, GUID string and ID directly and
					// sets no Tag, unlike the other branches.
					configList.Add(rstring.Name, rstring.NameIdentifier, rstring.GuidAsString, strings.GetStringID(rstring.StringInstance));
				}
				// A new CachedObject replaces the old one rather than updating its target.
				cachedStringList = new CachedObject(configList);
				return configList;

			}
			else if (actionDataType == TimerIdType)
			{
				if (cachedTimerList.IsCacheValid())
				{
					return cachedTimerList.Target as ConfigListItemCollection;
				}

				ConfigListItemCollection configList = new ConfigListItemCollection();
				configList.NeedsSort = false;

				// Events are walked in configuration order, not sorted, so timers appear grouped
				// by their owning event. An event with no timers adds nothing.
				foreach (ConfigurationEventBase evt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
				{
					foreach (EventTimer timer in evt.Timers)
					{
						// The identifier comes from Script.CreateIdentifier on the timer name
						// rather than a stored NameIdentifier. The value is the timer's ObjectId,
						// and Tag holds the timer object.
						configList.Add(new ConfigListItem(timer.Name, Script.CreateIdentifier(timer.Name), timer.GuidAsString, timer.ObjectId) { Tag = timer });
					}
				}
				cachedTimerList = new CachedObject(configList);
				return configList;

			}
			else if (actionDataType == EventIdType)
			{
				if (cachedEventList.IsCacheValid())
				{
					return cachedEventList.Target as ConfigListItemCollection;
				}

				ConfigListItemCollection configList = new ConfigListItemCollection();
				configList.NeedsSort = false;
				// Events are sorted by name before listing, and NeedsSort false keeps that order.
				foreach (ConfigurationEventBase evt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.OrderBy(x => x.Name))
				{
					// The value is the event's ObjectId, and Tag holds the event object itself.
					configList.Add(new ConfigListItem(evt.Name, evt.NameIdentifier, evt.GuidAsString, evt.ObjectId) { Tag = evt });
				}
				cachedEventList = new CachedObject(configList);
				return configList;

			}
			else if (actionDataType == VariableIdType)
			{
				if (cachedVariableList.IsCacheValid())
				{
					return cachedVariableList.Target as ConfigListItemCollection;
				}

				ConfigListItemCollection configList = new ConfigListItemCollection();
				configList.NeedsSort = false;

				// Variables are sorted by name here, unlike the two enumeration branches, which
				// keep configuration order.
				foreach (Variable obj in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.OrderBy(x => x.Name))
				{
					configList.Add(new ConfigListItem(obj.Name, obj.NameIdentifier, obj.GuidAsString, obj.ObjectId) { Tag = obj });
				}
				cachedVariableList = new CachedObject(configList);
				return configList;

			}
			else if (actionDataType == ApplicationIdType)
			{
				// Applications are rebuilt on every call because this branch has no cache.
				ConfigListItemCollection configList = new ConfigListItemCollection();
				configList.NeedsSort = false;
				foreach (ApplicationInformation appInfo in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.OrderBy(x => x.Name))
				{
					// The identifier is derived with Script.CreateIdentifier from the application
					// name, and the value is its ObjectId.
					configList.Add(new ConfigListItem(appInfo.Name, Script.CreateIdentifier(appInfo.Name), appInfo.GuidAsString, appInfo.ObjectId) { Tag = appInfo });
				}
				return configList;

			}
			else if (actionDataType == ActionDataType)
			{
				ConfigListItemCollection configList = new ConfigListItemCollection();
				configList.NeedsSort = false;

				// The one item has an empty GUID string and value 0.
				configList.Add(new ConfigListItem("Empty", "Empty", string.Empty, 0));
				return configList;
			}
			else if (actionDataType == ListDataType)
			{
				// NeedsSort is left at the collection's default here.
				ConfigListItemCollection configList = new ConfigListItemCollection();

				foreach (ListDefinition ldef in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists)
				{
					// The list name serves as display text, identifier and GUID string alike, so
					// entries differ only by name and value. The value is the ListManagerType as
					// an int.
					configList.Add(new ConfigListItem(ldef.Name, ldef.Name, ldef.Name, (int)ldef.ListManagerType));
				}
				return configList;
			}
			else if (actionDataType == ActionIdType)
			{
				ConfigListItemCollection configList = new ConfigListItemCollection();
				configList.NeedsSort = false;
				// Applications are sorted by name, but each application's actions keep their
				// AppActions order.
				foreach (ApplicationInformation appInfo in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.OrderBy(x => x.Name))
				{
					foreach (ApplicationAction action in appInfo.AppActions)
					{
						// For an application Pump with an action Start, the display text is
						// Pump->Start and the identifier is Script.CreateIdentifier of Pump_Start.
						// The value is the action's ObjectId.
						configList.Add(new ConfigListItem(appInfo.Name + "->" + action.ActionName, Script.CreateIdentifier(appInfo.Name + "_" + action.ActionName),
							action.GuidAsString, action.ObjectId) { Tag = action });
					}
				}
				return configList;

			}
			else if (actionDataType == VariableEnumerationType)
			{
				ConfigListItemCollection configList = new ConfigListItemCollection();
				// Variables are taken in configuration order.
				foreach (Variable obj in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
				{
					// Variables with no enumerations, or with a null NameIdentifier, are skipped,
					// because the identifier below is built from NameIdentifier.
					if ((obj.Enumerations.Count > 0) && (obj.NameIdentifier != null))
					{
						foreach (VariableEnumeration venum in obj.Enumerations)
						{
							// For a variable named Mode with NameIdentifier Mode, and an
							// enumeration with Name Auto and Description Automatic, the entry
							// shows Mode.Automatic, has identifier Mode_Auto and takes the
							// enumeration's Value.
							configList.Add(new ConfigListItem(obj.Name + "." + venum.Description, obj.NameIdentifier + "_" + venum.Name, venum.GuidAsString, venum.Value) { Tag = venum });
						}
					}
				}
				return configList;
			}
			else if (actionDataType == CustomListColumnType)
			{
				ConfigListItemCollection configList = new ConfigListItemCollection();

				foreach (ListDefinition ldef in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists)
				{
					// Only list definitions whose ListManagerType is at or above CustomMin
					// contribute columns; lists with lower values are passed over.
					if (ldef.ListManagerType >= ListManagerType.CustomMin)
					{
						foreach (ListDefinitionColumn column in ldef.ColumnDefinitions)
						{
							// The identifier joins the list's NameIdentifier and
							// Script.CreateIdentifier of the column name with an underscore. The
							// value is the column offset, and Tag holds the owning list
							// definition, not the column.
							configList.Add(new ConfigListItem(ldef.Name + "." + column.Name, ldef.NameIdentifier + "_" + Script.CreateIdentifier(column.Name), column.GuidAsString, column.ColumnOffset) { Tag = ldef });
						}

					}
				}
				return configList;
			}
			else if (actionDataType == VariableEnumerationStringIdsType)
			{
				ConfigListItemCollection configList = new ConfigListItemCollection();
				// Strings are gathered once so that each enumeration's DisplayValue can be turned
				// into a string ID.
				StringsList strings = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();
				foreach (Variable obj in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
				{
					// Same filter as the VariableEnumerationType branch: variables without
					// enumerations or without a NameIdentifier add nothing.
					if ((obj.Enumerations.Count > 0) && (obj.NameIdentifier != null))
					{
						foreach (VariableEnumeration venum in obj.Enumerations)
						{
							// Display text and identifier match the VariableEnumerationType
							// entries. Only the value differs: it is the string ID of DisplayValue
							// instead of the enumeration value.
							configList.Add(new ConfigListItem(obj.Name + "." + venum.Description, obj.NameIdentifier + "_" + venum.Name, venum.GuidAsString, strings.GetStringID(venum.DisplayValue)) { Tag = venum });
						}
					}
				}
				return configList;
			}
			// Any type not matched above, such as TimePointType or CustomListDataType, goes to the
			// base class.
			return base.GetActionList(actionDataType);
		}

	}
}
