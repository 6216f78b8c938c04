/*
 * Defines the machine hours hardware application. The constructor registers its actions and
 * variables, and Verify ensures the application carries a MachineHoursData entity. Three actions
 * are excluded from the hardware in AllLCPHardwareList, while the fourth action and the set
 * variable are limited to that list, splitting the features between the two hardware groups.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    using IxtaTix.ObjectModel.Applications.ApplicationData;
    using System.Collections.Generic;

    /// <summary>
    /// Applications for machine hours
    /// </summary>
    public class MhrsApplication : HardwareApplication
    {
        public MhrsApplication() : base(ApplicationTypes.Mhrs, "Machine Hours")
        {
            /*************************************
             * **********ACTIONS************
             *************************************/

            Actions.Add(new HardwareAction("Increment", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Increment the machine hours value.",
                ExcludedHardware = AllLCPHardwareList,
            });
            Actions.Add(new("Store", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Write the machine hours to persistant storage.",
                ExcludedHardware = AllLCPHardwareList,
            });
            Actions.Add(new("Clear", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Reset the machine hours value.",
                ExcludedHardware = AllLCPHardwareList,
            });

            // UpdateMachineHours is the only action restricted to the LCP list, matching
            // set.machineHours, which is likewise limited to that list.
            Actions.Add(new("UpdateMachineHours", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Update Machine Hours from Set Variable",
                IncludedHardware = AllLCPHardwareList,
            });

            /*************************************
             * **********VARIABLES************
             *************************************/

            Variables.Add("machineHours", new("MHrs.machineHours", 0.0, true));
            Variables.Add("set.machineHours", new("MHrs.Set.MachineHours", 0.0, false)
            {
                IncludedHardware = AllLCPHardwareList
            });
        }
        /// <summary>
        /// After base verification, an item still holding ApplicationDataEmpty gets a fresh
        /// MachineHoursData; any other existing data entity is kept as is.
        /// </summary>
        public override ApplicationInformation Verify(ConfigurationRoot configuration)
        {
            var item = base.Verify(configuration);

            if (item.ApplicationDataEntity is ApplicationDataEmpty)
            {
                item.ApplicationDataEntity = new MachineHoursData();
            }

            return item;
        }

        /// <summary>
        /// The body is empty, so configuration generation adds nothing to newList for this
        /// application.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
            
        }
    }
}
