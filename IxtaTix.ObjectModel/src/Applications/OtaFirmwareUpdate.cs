/*
 * Declares the over-the-air firmware update application, whose whole content is registrations made
 * in its constructor: four actions that take no data, events, variables, reserved strings and a
 * release list. Each entry is keyed by a name with an OtaFirmwareUpdate prefix, while the hardware
 * name it points at has a ConnectedDisplay prefix. The configuration title is the exception and
 * points at a Version name. No member is overridden, so action lists, verification and
 * configuration output all come from HardwareApplication.
 */
using System;
using System.Linq;

using IxtaTix.Core.ProtoConduit;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.HardwareDefinitions;


namespace IxtaTix.ObjectModel.Applications
{
    public class OtaFirmwareUpdate : HardwareApplication
    {
        public OtaFirmwareUpdate()
            : base(ApplicationTypes.OtaFirmwareUpdate, "OTA Firmware Update")
        {
            // Set before any registration; neither of the other applications in these files sets
            // it.
            OnlyInAllInstallation = true;
            // All four actions use EMPTY_TYPE, and because there is no GetActionList override
            // here, any list they ask for comes from the base class.
            Actions.Add(new HardwareAction("Update", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Updates and shows the most recent release from the server." });
            Actions.Add(new HardwareAction("Download", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Downloads the latest selected release from the server." });
            Actions.Add(new HardwareAction("Cancel", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Cancels the current download." });
            Actions.Add(new HardwareAction("InstallRelease", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Installs the selected release." });

            // The events come in Started, Completed and Error triples for four operations: update
            // list, sync, log record creation and install.
            Events.Add("OtaFirmwareUpdate.UpdateListStarted", new HardwareEvent("ConnectedDisplay.UpdateListStarted"));
            Events.Add("OtaFirmwareUpdate.UpdateListCompleted", new HardwareEvent("ConnectedDisplay.UpdateListCompleted"));
            Events.Add("OtaFirmwareUpdate.UpdateListError", new HardwareEvent("ConnectedDisplay.UpdateListError"));
            Events.Add("OtaFirmwareUpdate.SyncStarted", new HardwareEvent("ConnectedDisplay.SyncStarted"));
            Events.Add("OtaFirmwareUpdate.SyncCompleted", new HardwareEvent("ConnectedDisplay.SyncCompleted"));
            Events.Add("OtaFirmwareUpdate.SyncError", new HardwareEvent("ConnectedDisplay.SyncError"));
            Events.Add("OtaFirmwareUpdate.CreateLogRecordStarted", new HardwareEvent("ConnectedDisplay.CreateLogRecordStarted"));
            Events.Add("OtaFirmwareUpdate.CreateLogRecordCompleted", new HardwareEvent("ConnectedDisplay.CreateLogRecordCompleted"));
            Events.Add("OtaFirmwareUpdate.CreateLogRecordError", new HardwareEvent("ConnectedDisplay.CreateLogRecordError"));
            Events.Add("OtaFirmwareUpdate.InstallStarted", new HardwareEvent("ConnectedDisplay.InstallStarted"));
            Events.Add("OtaFirmwareUpdate.InstallCompleted", new HardwareEvent("ConnectedDisplay.InstallCompleted"));
            Events.Add("OtaFirmwareUpdate.InstallError", new HardwareEvent("ConnectedDisplay.InstallError"));
            // Most variables here, starting with Debug, use the constructor that takes only a
            // name.
            Variables.Add("OtaFirmwareUpdate.Debug", new HardwareVariable("ConnectedDisplay.Debug")); 
            // Three other constructor forms appear: a name with false (SyncPercentComplete,
            // InstallPercentComplete), and a name with an integer (200 for HttpCode, 0 for
            // AvailableUpdates).
            Variables.Add("OtaFirmwareUpdate.SyncPercentComplete", new HardwareVariable("ConnectedDisplay.SyncPercentComplete", false));
            Variables.Add("OtaFirmwareUpdate.HttpCode", new HardwareVariable("ConnectedDisplay.HttpCode", 200)); 
            Variables.Add("OtaFirmwareUpdate.AvailableUpdates", new HardwareVariable("ConnectedDisplay.AvailableUpdates", 0)); 
            Variables.Add("OtaFirmwareUpdate.NumberOfSatellites", new HardwareVariable("ConnectedDisplay.NumberOfSatellites")); 
            Variables.Add("OtaFirmwareUpdate.Hdop", new HardwareVariable("ConnectedDisplay.Hdop")); 
            Variables.Add("OtaFirmwareUpdate.Vdop", new HardwareVariable("ConnectedDisplay.Vdop")); 
            Variables.Add("OtaFirmwareUpdate.Heading", new HardwareVariable("ConnectedDisplay.Heading")); 
            Variables.Add("OtaFirmwareUpdate.Speed", new HardwareVariable("ConnectedDisplay.Speed")); 
            Variables.Add("OtaFirmwareUpdate.Latitude", new HardwareVariable("ConnectedDisplay.Latitude")); 
            Variables.Add("OtaFirmwareUpdate.Longitude", new HardwareVariable("ConnectedDisplay.Longitude")); 
            Variables.Add("OtaFirmwareUpdate.SignalStrength", new HardwareVariable("ConnectedDisplay.SignalStrength")); 
            Variables.Add("OtaFirmwareUpdate.EpochTime", new HardwareVariable("ConnectedDisplay.EpochTime")); 
            Variables.Add("OtaFirmwareUpdate.HasKey", new HardwareVariable("ConnectedDisplay.HasKey")); 
            Variables.Add("OtaFirmwareUpdate.InstallPercentComplete", new HardwareVariable("ConnectedDisplay.InstallPercentComplete", false));
            Variables.Add("OtaFirmwareUpdate.DlTotal", new HardwareVariable("ConnectedDisplay.DlTotal")); 
            Variables.Add("OtaFirmwareUpdate.DlNow", new HardwareVariable("ConnectedDisplay.DlNow")); 
            Variables.Add("OtaFirmwareUpdate.DlRate", new HardwareVariable("ConnectedDisplay.DlRate")); 
            // ConfigurationTitle uses the single-argument form and a Version name; the other three
            // reserved strings pass 128 as a second argument.
            ReservedStrings.Add("OtaFirmwareUpdate.ConfigurationTitle", new HardwareReservedString("Version.ConfigTool.Title")); 
            ReservedStrings.Add("OtaFirmwareUpdate.HttpCodeDescription", new HardwareReservedString("ConnectedDisplay.HttpCodeDescription", 128)); 
            ReservedStrings.Add("OtaFirmwareUpdate.ServerUrl", new HardwareReservedString("ConnectedDisplay.ServerUrl", 128)); 
            ReservedStrings.Add("OtaFirmwareUpdate.DeviceId", new HardwareReservedString("ConnectedDisplay.DeviceId", 128)); 
            // ConnectedDisplay30 is a ListManagerType member other than NoList, so the Save List
            // picker in NVMgrApplication offers it. ListRowCount is set to 30 together with it.
            Lists.Add("CloudReleaseInfo", new HardwareList("CloudReleaseInfo") { ListRowCount = 30, ListType = Core.ProtoConduit.ListManagerType.ConnectedDisplay30}); 

        }
    }
}
