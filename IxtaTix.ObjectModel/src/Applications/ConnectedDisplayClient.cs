/*
 * Declares the Connected Display application: a set of named actions, events, variables, reserved
 * strings and one row list that the configuration model exposes for this hardware application,
 * plus the desktop panel type that edits it. All registration happens in the constructor, so every
 * instance starts with the same fixed catalogue. Action-list lookup is passed through to the base
 * class unchanged. Verification runs the base checks first and then swaps a placeholder empty data
 * entity for a ConnectedDisplayData object, so later code can rely on finding the typed data.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.Applications
{

    /// <summary>
    /// Registers its catalogue only through the base collections (Actions, Events, Variables,
    /// ReservedStrings, Lists) and keeps no state of its own.
    /// </summary>
    public class ConnectedDisplayClient : HardwareApplication
    {
        /// <summary>
        /// A new list is built on every read, so callers may modify it without affecting later
        /// reads.
        /// </summary>
        public override List<Type> UserInterfaceTypes
        {
            // The panel is resolved by assembly-qualified name at run time, so this assembly needs
            // no compile-time reference to the client assembly; if that assembly cannot be loaded,
            // Type.GetType returns null and the list holds a single null entry.
            get { return new List<Type>() { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.ConnectedDisplayPanel, IxtaTix.WindowsClient") }; }
        }

        public ConnectedDisplayClient()
            : base(ApplicationTypes.ConnectedDisplay, "Connected Display Application")
        {
            OnlyInAllInstallation = true;

            // Every action here uses EMPTY_TYPE as its data type with an empty third argument, so
            // the actions differ only by name and help text, and none of them offers a data list
            // through GetActionList.
            Actions.Add(new HardwareAction("UpdateList", EMPTY_TYPE, "") { ActionDataHelpText = "Updates the list of available releases from the server." });
            Actions.Add(new HardwareAction("Sync", EMPTY_TYPE, "") { ActionDataHelpText = "Syncs subscribed releases (downloads missing files, updates stale files, cleans up superfluous files.)" });
            Actions.Add(new HardwareAction("Cancel", EMPTY_TYPE, "") { ActionDataHelpText = "Cancels sync." });
            Actions.Add(new HardwareAction("InstallRelease", EMPTY_TYPE, "") { ActionDataHelpText = "Installs the selected release." });
            Actions.Add(new HardwareAction("CreateLogRecord", EMPTY_TYPE, "") { ActionDataHelpText = "Creates a log record containing the configured numeric and string values, along with the current DTCs." });
            Actions.Add(new HardwareAction("LoadReleaseNotes", EMPTY_TYPE, "") { ActionDataHelpText = "Loads the release notes for the currently selected item in the releases list." });
            Actions.Add(new HardwareAction("ToggleSubscription", EMPTY_TYPE, "") { ActionDataHelpText = "If not subscribed to the selected release in the CloudReleaseInfo list, subscribes. If subscribed, then unsubscribes instead." });
            Actions.Add(new HardwareAction("DeleteRelease", EMPTY_TYPE, "") { ActionDataHelpText = "Deletes the contents of the selected release from the local file system. This will not remove files that are shared with other subscribed releases." });

            // Events come in Started, Completed and Error triples for six operations, and each
            // dictionary key is the same string as the event's own name.
            Events.Add("ConnectedDisplay.UpdateListStarted", new HardwareEvent("ConnectedDisplay.UpdateListStarted"));
            Events.Add("ConnectedDisplay.UpdateListCompleted", new HardwareEvent("ConnectedDisplay.UpdateListCompleted"));
            Events.Add("ConnectedDisplay.UpdateListError", new HardwareEvent("ConnectedDisplay.UpdateListError"));
            Events.Add("ConnectedDisplay.SyncStarted", new HardwareEvent("ConnectedDisplay.SyncStarted"));
            Events.Add("ConnectedDisplay.SyncCompleted", new HardwareEvent("ConnectedDisplay.SyncCompleted"));
            Events.Add("ConnectedDisplay.SyncError", new HardwareEvent("ConnectedDisplay.SyncError"));
            Events.Add("ConnectedDisplay.CreateLogRecordStarted", new HardwareEvent("ConnectedDisplay.CreateLogRecordStarted"));
            Events.Add("ConnectedDisplay.CreateLogRecordCompleted", new HardwareEvent("ConnectedDisplay.CreateLogRecordCompleted"));
            Events.Add("ConnectedDisplay.CreateLogRecordError", new HardwareEvent("ConnectedDisplay.CreateLogRecordError"));
            Events.Add("ConnectedDisplay.InstallStarted", new HardwareEvent("ConnectedDisplay.InstallStarted"));
            Events.Add("ConnectedDisplay.InstallCompleted", new HardwareEvent("ConnectedDisplay.InstallCompleted"));
            Events.Add("ConnectedDisplay.InstallError", new HardwareEvent("ConnectedDisplay.InstallError"));
            Events.Add("ConnectedDisplay.LoadReleaseNotesStarted", new HardwareEvent("ConnectedDisplay.LoadReleaseNotesStarted"));
            Events.Add("ConnectedDisplay.LoadReleaseNotesCompleted", new HardwareEvent("ConnectedDisplay.LoadReleaseNotesCompleted"));
            Events.Add("ConnectedDisplay.LoadReleaseNotesError", new HardwareEvent("ConnectedDisplay.LoadReleaseNotesError"));
            Events.Add("ConnectedDisplay.SubscribeStarted", new HardwareEvent("ConnectedDisplay.SubscribeStarted"));
            Events.Add("ConnectedDisplay.SubscribeCompleted", new HardwareEvent("ConnectedDisplay.SubscribeCompleted"));
            Events.Add("ConnectedDisplay.SubscribeError", new HardwareEvent("ConnectedDisplay.SubscribeError"));

            // Each variable is keyed by the same string it is constructed with, so a lookup by key
            // and by variable name use one identical string.
            Variables.Add("ConnectedDisplay.Debug", new HardwareVariable("ConnectedDisplay.Debug"));
            Variables.Add("ConnectedDisplay.SyncPercentComplete", new HardwareVariable("ConnectedDisplay.SyncPercentComplete", false));
            Variables.Add("ConnectedDisplay.HttpCode", new HardwareVariable("ConnectedDisplay.HttpCode", 200));
            Variables.Add("ConnectedDisplay.AvailableUpdates", new HardwareVariable("ConnectedDisplay.AvailableUpdates", 0));
            Variables.Add("ConnectedDisplay.NumberOfSatellites", new HardwareVariable("ConnectedDisplay.NumberOfSatellites"));
            Variables.Add("ConnectedDisplay.Hdop", new HardwareVariable("ConnectedDisplay.Hdop"));
            Variables.Add("ConnectedDisplay.Vdop", new HardwareVariable("ConnectedDisplay.Vdop"));
            Variables.Add("ConnectedDisplay.Heading", new HardwareVariable("ConnectedDisplay.Heading"));
            Variables.Add("ConnectedDisplay.Speed", new HardwareVariable("ConnectedDisplay.Speed"));
            Variables.Add("ConnectedDisplay.Latitude", new HardwareVariable("ConnectedDisplay.Latitude"));
            Variables.Add("ConnectedDisplay.Longitude", new HardwareVariable("ConnectedDisplay.Longitude"));
            Variables.Add("ConnectedDisplay.SignalStrength", new HardwareVariable("ConnectedDisplay.SignalStrength"));
            Variables.Add("ConnectedDisplay.EpochTime", new HardwareVariable("ConnectedDisplay.EpochTime"));
            Variables.Add("ConnectedDisplay.HasKey", new HardwareVariable("ConnectedDisplay.HasKey"));
            Variables.Add("ConnectedDisplay.InstallPercentComplete", new HardwareVariable("ConnectedDisplay.InstallPercentComplete", false));
            Variables.Add("ConnectedDisplay.DlTotal", new HardwareVariable("ConnectedDisplay.DlTotal"));
            Variables.Add("ConnectedDisplay.DlNow", new HardwareVariable("ConnectedDisplay.DlNow"));
            Variables.Add("ConnectedDisplay.DlRate", new HardwareVariable("ConnectedDisplay.DlRate"));

            // Unlike every other entry, the dictionary key and the wrapped reserved-string name
            // differ here, and no numeric argument is given.
            ReservedStrings.Add("ConnectedDisplay.ConfigurationTitle", new HardwareReservedString("Version.ConfigTool.Title"));
            // The numeric argument is 128 for most strings, 256 for FirmwarePath and 512 for
            // ReleaseNotes.
            ReservedStrings.Add("ConnectedDisplay.HttpCodeDescription", new HardwareReservedString("ConnectedDisplay.HttpCodeDescription", 128));
            ReservedStrings.Add("ConnectedDisplay.ServerUrl", new HardwareReservedString("ConnectedDisplay.ServerUrl", 128));
            ReservedStrings.Add("ConnectedDisplay.DeviceId", new HardwareReservedString("ConnectedDisplay.DeviceId", 128));
            ReservedStrings.Add("ConnectedDisplay.FirmwarePath", new HardwareReservedString("ConnectedDisplay.FirmwarePath", 256));
            ReservedStrings.Add("ConnectedDisplay.ReleaseNotes", new HardwareReservedString("ConnectedDisplay.ReleaseNotes", 512));
            ReservedStrings.Add("ConnectedDisplay.BaseSyncDir", new HardwareReservedString("ConnectedDisplay.BaseSyncDir", 128));
            ReservedStrings.Add("ConnectedDisplay.ChannelFilter", new HardwareReservedString("ConnectedDisplay.ChannelFilter", 128));
            ReservedStrings.Add("ConnectedDisplay.ReleaseFilter", new HardwareReservedString("ConnectedDisplay.ReleaseFilter", 128));

            // The help texts of InstallRelease, LoadReleaseNotes, ToggleSubscription and
            // DeleteRelease all refer to the selected item in this list, which is declared with 30
            // rows of the Row manager type.
            Lists.Add("CloudReleaseInfo", new HardwareList("CloudReleaseInfo")
            {
                ListRowCount = 30,
                ListType = ListManagerType.Row
            });
        }

        /// <summary>
        /// Adds no entries of its own and returns exactly what the base class produces for the
        /// given data type.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            return base.GetActionList(actionDataType);
        }

        /// <summary>
        /// Relies on the base Verify to build the result first; only the data entity of that result
        /// is adjusted here.
        /// </summary>
        public override ApplicationInformation Verify(ConfigurationRoot configuration)
        {
            ApplicationInformation returnInformation = base.Verify(configuration);

            // The `is` test also matches subclasses of ApplicationDataEmpty, so any empty-style
            // entity is replaced, not only the exact type.
            if (returnInformation.ApplicationDataEntity is ApplicationDataEmpty)
            {
                // Supplies a fresh application-specific data object so callers after verification
                // can read it without a type check for the placeholder.
                returnInformation.ApplicationDataEntity = new ConnectedDisplayData();
            }

            return returnInformation;
        }
    }
}
