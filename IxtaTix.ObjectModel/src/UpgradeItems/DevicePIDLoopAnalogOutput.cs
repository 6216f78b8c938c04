/*
 * Changes the PID throttle control channel in the device configuration XML into a PID analog
 * output, then points existing programming actions at that channel. It runs only when the current
 * device name equals the one literal checked. It finds the channel by its numbered port name,
 * rewrites its PortType and reads its Guid. It then finds the "PID Configuration Update" action of
 * the IO application in the live ConfigurationService model. Every state action and configuration
 * event action that names that action gets the channel Guid as its ActionData. So this one upgrade
 * changes both the XML document and the in-memory configuration.
 */
namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.DeviceInformation;
    using static IxtaTix.ObjectModel.DeviceInformation.IODefinition.PIDLoopAnalogOutput;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;

    /// <summary>
    ///     For version 2.7.1.527 the PID throttle control channel becomes a PID analog output
    /// </summary>
    public class DevicePIDLoopAnalogOutput : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the DevicePIDLoopAnalogOutput class
        /// </summary>
        public DevicePIDLoopAnalogOutput()
            : base(DeviceConfiguration.DeviceConfigurationPath, 2710527L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName == "PV450PG-Class1")
            {
                // The port name searched for is the numbered form that DevicePV450PGIO writes, so
                // the channel is found only in a file whose port names already carry those
                // numbers.
                var pidIOChannel = document.Element("DeviceConfiguration")
                                           .Element("DevicePortInformation")
                                           .Element("InputOutputDefinition")
                                           .Element("InputOutputChannels").Descendants(PIDLoopAnalogOutputClass.ClassName).Where(x => x.Element("PortName").Value == "14: PID-Throttle Control").FirstOrDefault();
                // The enum member name is stored as the PortType text.
                pidIOChannel.Element("PortType").Value = InputOutputPortType.PIDAnalogOut.ToString();
                // This Guid string is the value copied into ActionData below.
                var pidIOGuid = pidIOChannel.Element("Guid").Value;
                // State actions and event actions store an application action's Guid in
                // ActionName, so the loops below compare against GuidAsString rather than the
                // readable name.
                var sendPIDAction = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(x => x.ApplicationName == "IO").FirstOrDefault().AppActions.Where(x => x.ActionName == "PID Configuration Update").FirstOrDefault();
                foreach (var stateAction in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<StateAction>(false, false))
                {
                    if (stateAction.ActionName == sendPIDAction.GuidAsString)
                    {
                        stateAction.ActionData = pidIOGuid;
                    }
                }
                // Same rewrite as above, for configuration event actions, so both kinds of trigger
                // send the same channel Guid.
                foreach (var configEvent in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<ConfigurationEventAction>(false, false))
                {
                    if (configEvent.ActionName == sendPIDAction.GuidAsString)
                    {
                        configEvent.ActionData = pidIOGuid;
                    }
                }
            }
        }
    }
}
