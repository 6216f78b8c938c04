/*
 * Describes the database manager as a hardware application whose actions save, restore and reset
 * variables, strings and lists, and which exposes an NVMgr.done event to scripts. The constructor
 * pairs each action with a data key. GetActionList turns the PersistentVariableIDs and VariableIDs
 * keys into variable pick lists read from the current programming configuration, and turns the
 * List key into a list of list-manager types. Verify wraps the base verification so that the
 * result always carries an application data entity.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Collections.Generic;

using IxtaTix.Core.ProtoConduit;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class NVMgrApplication : HardwareApplication
    {
        public const string ApplicationNameString = "NVMgr";

        /// <summary>
        /// Data key that lists only variables that are saved; VariableIDs lists every variable.
        /// </summary>
        const string VARIABLE_TYPE = "PersistentVariableIDs";
        const string VARIABLEALL_TYPE = "VariableIDs";
        const string LIST_MANAGER_TYPE = "List";


        public NVMgrApplication()
            : base(ApplicationTypes.NVMgr, "Database Manager")
        {
            //NVMGR
            Actions.Add(new HardwareAction("Save", VARIABLE_TYPE, string.Empty) { ActionDataHelpText = "Write the specified variable to persistant storage." });
            Actions.Add(new HardwareAction("Restore", VARIABLE_TYPE, string.Empty) { ActionDataHelpText = "Restore the specified variable to the last saved value." });
            Actions.Add(new HardwareAction("Save All", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Write all variables to persistant storage." });
            Actions.Add(new HardwareAction("Restore All", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Restore all variables to the last saved value." });
            // Uses VariableIDs rather than PersistentVariableIDs, so variables marked DoNotSave
            // can also be chosen for a reset to default.
            Actions.Add(new HardwareAction("Restore Default", VARIABLEALL_TYPE, string.Empty) { ActionDataHelpText = "Restore the specified variable variables to the default value." });
            Actions.Add(new HardwareAction("Restore All Default", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Restore all variables to the default value." });
            Actions.Add(new HardwareAction("Save List", LIST_MANAGER_TYPE, string.Empty) { ActionDataHelpText = "Save the selected list to persistant storage"});
            Actions.Add(new HardwareAction("Save All Strings", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Write all string variables to persistant storage."});
            Actions.Add(new HardwareAction("Restore All Strings", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Restore all string variables to the last saved value." });
            Actions.Add(new HardwareAction("Restore All Default Strings", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Restore all string variables to the default value." });

            Events.Add("NVMgr.done", new HardwareEvent("NVMgr.done"));

            ProgrammingObjects.Add(VARIABLE_TYPE, new ScriptInfo { ScriptItemSignature = "<b>PersistentVariableIDs</b>", ScriptItemName = VARIABLE_TYPE, ScriptItemDescription = "<i>List of persistent variables available in this configuration</i>" });
        }

        /// <summary>
        /// Adds nothing to the configuration or to newList.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
        }

        /// <summary>
        /// Fills in an ApplicationDataEmpty when the base result has no data entity, so callers can
        /// read ApplicationDataEntity without a null check; an entity already set by the base is
        /// kept as it is.
        /// </summary>
        public override ApplicationInformation Verify(ConfigurationRoot configuration)
        {
            ApplicationInformation ai = base.Verify(configuration);

            if(null == ai.ApplicationDataEntity)
            {
                ai.ApplicationDataEntity = new ApplicationDataEmpty();
            }

            return ai;
        }

        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            // Both variable keys share one branch; the key only changes the filter inside the
            // loop.
            if (actionDataType == VARIABLE_TYPE || actionDataType == VARIABLEALL_TYPE)
            {
                var actionList = new ConfigListItemCollection();
                foreach (Variable variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                {
                    // A variable that is not saved (DoNotSave) is left out of the list unless the VariableIDs type was
                    // asked for.
                    if (variable.PersistanceEnum != VariablePersistance.DoNotSave ||
                        actionDataType == VARIABLEALL_TYPE)
                    {
                        actionList.Add(variable.Name, variable.NameIdentifier, variable.GuidAsString, variable.ObjectId);
                    }
                }
                return actionList;
            }

            else if (actionDataType == LIST_MANAGER_TYPE)
            {
                var actionList = new ConfigListItemCollection();
                // Enum.GetValues returns the members ordered by value, so the list follows
                // ListManagerType order. Each entry uses the member name as both display name and
                // identifier, and carries the enum value itself.
                foreach(ListManagerType list in Enum.GetValues(typeof(ListManagerType)))
                {
                    // NoList is left out, so it cannot be chosen for Save List.
                    if(list != ListManagerType.NoList)
                    {
                        actionList.Add(Enum.GetName(typeof(ListManagerType), list), 
                            Enum.GetName(typeof(ListManagerType), list), list);
                    }
                }
                return actionList;
            }

            // Keys that match no branch, EMPTY_TYPE among them, get the base class list.
            return base.GetActionList(actionDataType);
        }
    }
}
