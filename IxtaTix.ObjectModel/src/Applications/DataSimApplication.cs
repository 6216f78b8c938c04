/*
 * Sets up a data-simulation hardware application. The constructor passes a type tag and display
 * text to HardwareApplication, sets the name "data-sim" and adds three HardwareVariable entries.
 * The configuration-generation override has an empty body.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
    public class DataSimApplication : HardwareApplication
    {
        public DataSimApplication()
            : base(ApplicationTypes.DataSim, "Data Simulation")
        {
            this.ApplicationName = "data-sim";
            //New Data Sim Parameters with defaults
            this.Variables.Add("SettingSimData", new HardwareVariable("SettingSimData", 0, true));
            this.Variables.Add("SettingSimDm1", new HardwareVariable("SettingSimDm1", 0, true));
            this.Variables.Add("SettingSimDm2", new HardwareVariable("SettingSimDm2", 0, true));
        }

        protected override void OnGenerateConfiguration(
            ConfigurationRoot configuration,
            EntityDataSerializer serializer,
            string tarPath,
            System.Collections.Generic.List<FileDefinition> newList)
        {
            
        }
    }
}
