/*
 * Describes one hardware application, its bindings and its data. The constructor registers events,
 * version and status variables, reserved strings and actions, many of them limited to
 * M2HardwareList. Initialize replaces an empty application data entity with CMAppData before base
 * initialization runs. GetActionList builds the choice list of reserved strings for actions whose
 * data type is StringType, and defers every other type to the base class. UserInterfaceTypes
 * resolves the panel type by name at runtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class HttpConnApplication : HardwareApplication
    {
        /// <summary>
        /// The mapping items in CMAppVarItems also use this text as their default group name, so
        /// changing it changes their grouping too.
        /// </summary>
        public static readonly string AppDescription = "Web Conduit Manager";
        /// <summary>
        /// This is the action data type of Remote.ShutDownToLoadFirmware, and it selects the custom
        /// branch in GetActionList.
        /// </summary>
        public const string StringType = "StringIDs";

        /// <summary>
        /// Type.GetType returns null when this assembly-qualified name cannot be resolved, and a
        /// new list is built on every read.
        /// </summary>
        public override List<Type> UserInterfaceTypes => new List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.HttpConnAppPanel, IxtaTix.WindowsClient") };

        public HttpConnApplication() : base(ApplicationTypes.HttpConn, AppDescription)
        {
            ApplicationName = "httpConn";
            Events.Add("StartDebugger", new HardwareEvent("CCM.StartDebugger"));
            Events.Add("EndDebugger", new HardwareEvent("CCM.EndDebugger"));
            Events.Add("RemoteUpdateSuccess", new HardwareEvent("CMApp.RemoteUpdateSuccess"));
            // IncludedHardware is set through the indexer after Add, so the key here must match
            // the key just added.
            Events["RemoteUpdateSuccess"].IncludedHardware = M2HardwareList;
            Events.Add("RemoteUpdateFail", new HardwareEvent("CMApp.RemoteUpdateFail"));
            Events["RemoteUpdateFail"].IncludedHardware = M2HardwareList;
            Events.Add("RemoteUpdateCancelled", new HardwareEvent("CMApp.RemoteUpdateCancelled"));
            Events["RemoteUpdateCancelled"].IncludedHardware = M2HardwareList;
            
            // Each version is exposed as four numbered variables. The local app, os and loader
            // versions carry no hardware restriction.
            Variables.Add("app.1", new HardwareVariable("Version.App.1"));
            Variables.Add("app.2", new HardwareVariable("Version.App.2"));
            Variables.Add("app.3", new HardwareVariable("Version.App.3"));
            Variables.Add("app.4", new HardwareVariable("Version.App.4"));
            Variables.Add("os.1", new HardwareVariable("Version.Os.1"));
            Variables.Add("os.2", new HardwareVariable("Version.Os.2"));
            Variables.Add("os.3", new HardwareVariable("Version.Os.3"));
            Variables.Add("os.4", new HardwareVariable("Version.Os.4"));
            Variables.Add("loader.1", new HardwareVariable("Version.Loader.1"));
            Variables.Add("loader.2", new HardwareVariable("Version.Loader.2"));
            Variables.Add("loader.3", new HardwareVariable("Version.Loader.3"));
            Variables.Add("loader.4", new HardwareVariable("Version.Loader.4"));
            Variables.Add("port1.Addr", new HardwareVariable("CANPort1.Address", 242));
            
            // The remote version set also includes config, and every entry is limited to
            // M2HardwareList.
            Variables.Add("remote.app.1", new HardwareVariable("Remote.Version.App.1"));
            Variables["remote.app.1"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.app.2", new HardwareVariable("Remote.Version.App.2"));
            Variables["remote.app.2"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.app.3", new HardwareVariable("Remote.Version.App.3"));
            Variables["remote.app.3"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.app.4", new HardwareVariable("Remote.Version.App.4"));
            Variables["remote.app.4"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.os.1", new HardwareVariable("Remote.Version.Os.1"));
            Variables["remote.os.1"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.os.2", new HardwareVariable("Remote.Version.Os.2"));
            Variables["remote.os.2"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.os.3", new HardwareVariable("Remote.Version.Os.3"));
            Variables["remote.os.3"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.os.4", new HardwareVariable("Remote.Version.Os.4"));
            Variables["remote.os.4"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.loader.1", new HardwareVariable("Remote.Version.Loader.1"));
            Variables["remote.loader.1"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.loader.2", new HardwareVariable("Remote.Version.Loader.2"));
            Variables["remote.loader.2"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.loader.3", new HardwareVariable("Remote.Version.Loader.3"));
            Variables["remote.loader.3"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.loader.4", new HardwareVariable("Remote.Version.Loader.4"));
            Variables["remote.loader.4"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.config.1", new HardwareVariable("Remote.Version.Config.1"));
            Variables["remote.config.1"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.config.2", new HardwareVariable("Remote.Version.Config.2"));
            Variables["remote.config.2"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.config.3", new HardwareVariable("Remote.Version.Config.3"));
            Variables["remote.config.3"].IncludedHardware = M2HardwareList;
            Variables.Add("remote.config.4", new HardwareVariable("Remote.Version.Config.4"));
            Variables["remote.config.4"].IncludedHardware = M2HardwareList;
            Variables.Add("RemoteFirmareUpdatePercentComplete", new HardwareVariable("CMApp.RemoteFirmareUpdatePercentComplete"));
            Variables["RemoteFirmareUpdatePercentComplete"].IncludedHardware = M2HardwareList;
            Variables.Add("RemoteConnected", new HardwareVariable("CMApp.RemoteConnected", 0));
            Variables["RemoteConnected"].IncludedHardware = M2HardwareList;

            // All four reserved strings are limited to M2HardwareList, the same hardware as the
            // remote variables.
            ReservedStrings.Add("RemoteTargetIPAddress", new HardwareReservedString("CMApp.RemoteTargetIpAddress"));
            ReservedStrings["RemoteTargetIPAddress"].IncludedHardware = M2HardwareList;
            ReservedStrings.Add("RemoteDebugError", new HardwareReservedString("CMApp.RemoteDebugError", 128));
            ReservedStrings["RemoteDebugError"].IncludedHardware = M2HardwareList;
            ReservedStrings.Add("ConfigTool.Title", new HardwareReservedString("Version.ConfigTool.Title"));
            ReservedStrings["ConfigTool.Title"].IncludedHardware = M2HardwareList;
            ReservedStrings.Add("ConfigTool.FileName", new HardwareReservedString("Version.ConfigTool.FileName"));
            ReservedStrings["ConfigTool.FileName"].IncludedHardware = M2HardwareList;

            // This is the only action with StringType, so its data is chosen from the list that
            // GetActionList builds. The other actions use EMPTY_TYPE.
            Actions.Add(new HardwareAction("Remote.ShutDownToLoadFirmware", StringType, "")
            {
                IncludedHardware = M2HardwareList,
                ActionDataHelpText = "Reprogram a remote display"
            });
            Actions.Add(new HardwareAction("Remote.GetDeviceInfo", EMPTY_TYPE, "")
            {
                IncludedHardware = M2HardwareList,
                ActionDataHelpText = "Get Remote Device Info"
            });
            Actions.Add(new HardwareAction("Remote.CancelFirmwareLoad", EMPTY_TYPE, "")
            {
                IncludedHardware = M2HardwareList,
                ActionDataHelpText = "Cancel Firmware Load on remote display"
            });
            Actions.Add(new HardwareAction("Remote.UpdateVariables", EMPTY_TYPE, "")
            {
                IncludedHardware = M2HardwareList,
                ActionDataHelpText = "Update exposed variables on remote display"
            });
        }

        /// <summary>
        /// Installs CMAppData so that the remote mappings have somewhere to live, and validates
        /// foundApp first.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            Arg.ValidateNotNull(nameof(foundApp), foundApp);

            // The exact type comparison leaves an existing CMAppData, or any other entity type,
            // untouched, so saved mappings survive.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new CMAppData();
            }

            // This runs after the swap, so base initialization sees the CMAppData entity.
            base.Initialize(foundApp);
        }
        
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == StringType)
            {
                // Sorting is disabled because the loop below already adds items ordered by Name.
                var cl = new ConfigListItemCollection { NeedsSort = false };
                // The culture strings are gathered once, so each reserved string is looked up
                // against the same set.
                var sl = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();

                foreach (var rs in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.OrderBy(x => x.Name))
                {
                    // Each entry carries the name, the name identifier, the GUID string and the
                    // string ID of the reserved string's string instance.
                    cl.Add(rs.Name, rs.NameIdentifier, rs.GuidAsString, sl.GetStringID(rs.StringInstance));
                }

                return cl;
            }

            return base.GetActionList(actionDataType);
        }
    }
}
