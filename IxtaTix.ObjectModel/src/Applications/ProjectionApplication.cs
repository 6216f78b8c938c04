/*
 * Declares the projection hardware application. Its constructor registers the actions, events,
 * variables and reserved strings that programming can use. GetActionList supplies the drop-down
 * choices for an action's data by matching the action's data-type tag. Because the tags are the
 * static string fields, the same string labels an action when it is added and later selects its
 * list. Tags with no case in GetActionList fall through to the base class.
 */
using System;
using System.Linq;
using System.Security;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.Applications
{
    internal class ProjectionApplication : HardwareApplication
    {
        /// <summary>
        /// Tags built with nameof follow the type names, so renaming ProjectionSoftkey or the other
        /// types changes the tag and its match in GetActionList together.
        /// </summary>
        public static readonly string ProjectionSoftkeyType = nameof(ProjectionSoftkey);
        public static readonly string ProjectionAudioRequestType = nameof(ProjectionAudioRequest);
        public static readonly string ProjectionCustomDataKeyDataType = nameof(ProjectionCustomDataKeyData);
        /// <summary>
        /// These three tags are plain strings not tied to a type. StringType is shared by StartApp
        /// and SetAccessoryName, so both actions get the same reserved-string list.
        /// </summary>
        public static readonly string StringType = "StringIDs";
        public static readonly string DeleteSourceType = "DeleteSource";
        public static readonly string ProjectionVehicleDataType = "ProjectionVehicleData";

        /// <summary>
        /// The base class gets the generic application type and a display title, while
        /// ApplicationName holds the shorter name.
        /// </summary>
        public ProjectionApplication()
            : base(ApplicationTypes.GenericApp, "Projection Application")
        {
            ApplicationName = "Projection";
            OnlyInAllInstallation = true;

            // Press and release share the softkey tag, so both draw the same choices from
            // GetActionList.
            Actions.Add(new HardwareAction("SoftkeyPress", ProjectionSoftkeyType, string.Empty));
            Actions.Add(new HardwareAction("SoftkeyRelease", ProjectionSoftkeyType, string.Empty));
            // ActionDataType ties this action to the editable data class, which builds its own
            // Type and Code drop-downs.
            Actions.Add(new HardwareAction("CustomDataKey", ProjectionCustomDataKeyDataType, string.Empty)
            {
                ActionDataHelpText = "Send Custom Data Key.",
                ActionDataType = typeof(ProjectionCustomDataKeyData)
            });
            // EMPTY_TYPE comes from the base class and has no case in GetActionList, so the base
            // list answers for it.
            Actions.Add(new HardwareAction("MakeActive", EMPTY_TYPE, string.Empty)
            {
                ActionDataHelpText = "Sends a request to the connected device to make the projection service active."
            });
            Actions.Add(new HardwareAction("StartApp", StringType, string.Empty)
            {
                ActionDataHelpText = "Sends a request to the connected device to start the app specified by the App ID in the reserved string."
            });
            // This tag selects the two-item False/True list built in GetActionList.
            Actions.Add(new HardwareAction("ExportLogs", DeleteSourceType, string.Empty)
            {
                ActionDataHelpText = "Exports all Projection Application log files to a USB stick (they will be removed from the original location)."
            });
            // The tag is a plain string while the data type is ProjectionVehicleDataItem.
            // GetActionList has no case for this tag, so the base class answers for it.
            Actions.Add(new HardwareAction("SendVehicleData", ProjectionVehicleDataType, string.Empty)
            {
                ActionDataHelpText = "Sends the specified vehicle data value to the connected phone",
                ActionDataType = typeof(ProjectionVehicleDataItem)
            });
            Actions.Add(new HardwareAction("SetAccessoryName", StringType, string.Empty)
            {
                ActionDataHelpText = "Updates the accessory's name."
            });

            // Each event is keyed by the same name it is constructed with.
            Events.Add("Projection.PhoneCallRequested", new HardwareEvent("Projection.PhoneCallRequested"));
            Events.Add("Projection.BluetoothProfilesRequested", new HardwareEvent("Projection.BluetoothProfilesRequested"));
            Events.Add("Projection.LogExportSuccess", new HardwareEvent("Projection.LogExportSuccess"));
            Events.Add("Projection.LogExportFailure", new HardwareEvent("Projection.LogExportFailure"));
            Events.Add("Projection.VehicleDataKeysUpdated", new HardwareEvent("Projection.VehicleDataKeysUpdated"));
            Events.Add("Projection.StartSessionFailure", new HardwareEvent("Projection.StartSessionFailure"));
            Events.Add("Projection.SetAccessoryNameSuccess", new HardwareEvent("Projection.SetAccessoryNameSuccess"));
            Events.Add("Projection.SetAccessoryNameFailure", new HardwareEvent("Projection.SetAccessoryNameFailure"));

            {
                // The inner braces scope variable, so the Projection.State block below can reuse
                // the name.
                var variable = new HardwareVariable("Projection.Technology");
                Variables.Add("Projection.Technology", variable);
                // Entries are filled from ProjectionTechnology itself, so a new enum member
                // appears here with its integer value and ToString name without any edit to this
                // file.
                foreach (ProjectionTechnology value in Enum.GetValues(typeof(ProjectionTechnology)))
                    variable.EnumerationValues.Add((int)value, value.ToString());
            }
            // From here on, a key and its hardware name can differ: Projection.TouchX1, for
            // example, is keyed under the projection name but built on Touch.Current.X.
            Variables.Add("Projection.TouchScreenObjectId", new HardwareVariable("Touch.ScreenObject.ID"));
            Variables.Add("Projection.TouchCount", new HardwareVariable("Touch.Current.Count"));
            Variables.Add("Projection.TouchX1", new HardwareVariable("Touch.Current.X"));
            Variables.Add("Projection.TouchY1", new HardwareVariable("Touch.Current.Y"));
            Variables.Add("Projection.TouchX2", new HardwareVariable("Touch.Current.X2"));
            Variables.Add("Projection.TouchY2", new HardwareVariable("Touch.Current.Y2"));
            Variables.Add("Projection.TouchId", new HardwareVariable("Touch.Current.TouchID"));
            Variables.Add("Projection.MapsSpeed", new HardwareVariable("Maps.MapsSpeed"));
            Variables.Add("Projection.DayNight", new HardwareVariable("Day/Night"));
            Variables.Add("Projection.HfpConnected", new HardwareVariable("Projection.HfpConnected"));
            Variables.Add("Projection.A2dpConnected", new HardwareVariable("Projection.A2dpConnected"));
            {
                // Unlike Technology, the state names are a fixed table from 0 (Disconnected) to 4
                // (Inactive), so a new state needs its own line here.
                var variable = new HardwareVariable("Projection.State");
                Variables.Add("Projection.State", variable);
                variable.EnumerationValues.Add(0, "Disconnected");
                variable.EnumerationValues.Add(1, "Disconnecting");
                variable.EnumerationValues.Add(2, "Connecting");
                variable.EnumerationValues.Add(3, "Connected");
                variable.EnumerationValues.Add(4, "Inactive");
            }
            Variables.Add("Projection.FileLoggingEnabled", new HardwareVariable("Projection.FileLoggingEnabled"));
            Variables.Add("Projection.TouchEnabled", new HardwareVariable("Projection.TouchEnabled"));
            Variables.Add("Projection.SessionFrameCount", new HardwareVariable("Projection.SessionFrameCount"));

            // The first four reserved strings get a default text as a second argument; the rest
            // are created with the name alone.
            ReservedStrings.Add("Projection.ManufacturerName", new HardwareReservedString("Projection.ManufacturerName", "Dortabex Controls"));
            ReservedStrings.Add("Projection.ManufacturerUri", new HardwareReservedString("Projection.ManufacturerUri", "https://www.dortabexcontrols.com"));
            ReservedStrings.Add("Projection.IosAppBundleId", new HardwareReservedString("Projection.IosAppBundleId", "com.example.apple-samplecode.EADemo"));
            ReservedStrings.Add("Projection.IosAppProtocol", new HardwareReservedString("Projection.IosAppProtocol", "com.example.apple-samplecode.data"));
            ReservedStrings.Add("Projection.PhoneCallNumber", new HardwareReservedString("Projection.PhoneCallNumber"));
            ReservedStrings.Add("Projection.PhoneCallDisplay", new HardwareReservedString("Projection.PhoneCallDisplay"));
            ReservedStrings.Add("Projection.MacAddress", new HardwareReservedString("Projection.MacAddress"));
            ReservedStrings.Add("Projection.BluetoothFriendlyName", new HardwareReservedString("Projection.BluetoothFriendlyName"));
            // Here the key is Projection.ModelName, but the reserved string is built on
            // Bluetooth.Model.Name.
            ReservedStrings.Add("Projection.ModelName", new HardwareReservedString("Bluetooth.Model.Name"));
            ReservedStrings.Add("Projection.ReportedVersion", new HardwareReservedString("Projection.ReportedVersion"));
            ReservedStrings.Add("Projection.LogExportResult", new HardwareReservedString("Projection.LogExportResult"));
        }

        /// <summary>
        /// Compares actionDataType with the tag fields in order and returns on the first match; any
        /// other tag goes to base.GetActionList.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == ProjectionSoftkeyType)
                return ProjectionSoftkey.Home.GetConfigListItems();
            if (actionDataType == ProjectionAudioRequestType)
                return default(ProjectionAudioRequest).GetConfigListItems();
            // The string list is rebuilt from the current configuration on every call, so it
            // includes reserved strings added after this object was built.
            if (actionDataType == StringType)
            {
                var list = new ConfigListItemCollection();
                // stringsList supplies each reserved string's string ID, which is stored as the
                // fourth value of each item.
                var stringsList = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();
                // Sorting by Name gives the drop-down an alphabetical order, for example
                // Projection.MacAddress before Projection.ModelName.
                foreach (ReservedString rs in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.OrderBy(x => x.Name))
                {
                    list.Add(rs.Name, rs.NameIdentifier, rs.GuidAsString, stringsList.GetStringID(rs.StringInstance));
                }
                return list;
            }
            // Each item carries a label, a string and an integer that agree: False/0/0 and
            // True/1/1.
            if (actionDataType == DeleteSourceType)
                return new ConfigListItemCollection
            {
                {"False","0",0},
                {"True","1",1}
            };
            return base.GetActionList(actionDataType);
        }
    }
}
