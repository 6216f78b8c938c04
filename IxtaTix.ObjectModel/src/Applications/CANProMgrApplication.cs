/*
 * Describes the CAN router hardware application. The constructor registers two resistor variables
 * and three baud-rate variables, each baud-rate variable sharing one table that maps codes 0 to 8
 * to rate labels. Verify renames legacy Plug-prefixed variables of the matching programming
 * application to CANPort names before the base check runs. Configuration generation only checks
 * its arguments and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class CANProMgrApplication: HardwareApplication
    {
        public const string RESISTOR = "resistor";
        public const string BAUDRATE = "baudrate";
        /// <summary>
        /// The text matches enumeration key 2 below, which is labelled 250 KBPS.
        /// </summary>
        private const string DEFAULT_BAUDRATE = "2";
        private const string NONE = "(NONE)";

        /// <summary>
        /// Constructor
        /// </summary>
        public CANProMgrApplication()
            : base(ApplicationTypes.CANProMgr, "CAN Router")
        {
            // Both resistor variables are keyed by a port index after the dot, so resistor.0 maps
            // to CANPort1 and resistor.1 maps to CANPort2.
            this.Variables.Add("resistor.0", new HardwareVariable("CANPort1.Resistor", 1));
            this.Variables.Add("resistor.1", new HardwareVariable("CANPort2.Resistor", 1));

            this.Variables.Add("baudrate.0", new HardwareVariable("CANPort1.BaudRate", 2));
            // Codes are not in rate order: 0 to 5 run from 100 KBPS up to 1 MBPS, and the slower
            // 10, 20 and 50 KBPS rates take codes 6 to 8.
            this.Variables["baudrate.0"].EnumerationValues.Add(0, "100 KBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(1, "125 KBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(2, "250 KBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(3, "500 KBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(4, "800 KBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(5, "1 MBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(6, "10 KBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(7, "20 KBPS");
            this.Variables["baudrate.0"].EnumerationValues.Add(8, "50 KBPS");

            this.Variables.Add("baudrate.1", new HardwareVariable("CANPort2.BaudRate", 2));
            // Port 2 copies port 1's code table entry by entry, as port 3 does below. The table
            // must be filled before these loops, and any change to it above reaches all three
            // ports.
            foreach (var pair in this.Variables["baudrate.0"].EnumerationValues)
            {
                this.Variables["baudrate.1"].EnumerationValues.Add(pair.Key, pair.Value);
            }

            this.Variables.Add("baudrate.2", new HardwareVariable("CANPort3.BaudRate", 2));
            foreach (var pair in this.Variables["baudrate.0"].EnumerationValues)
            {
                this.Variables["baudrate.2"].EnumerationValues.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Verify that the Application is valid.
        /// Setup the Variables
        /// </summary>
        public override ApplicationInformation  Verify(ConfigurationRoot configuration)
        {            
            // The lookup uses the global current configuration, not the configuration argument,
            // and takes the first application whose name contains CANProMgr. If none is found, the
            // rename is skipped.
            var app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications
                .Where(n => n.ApplicationName.Contains("CANProMgr"))
                .FirstOrDefault();

            if (app != null)
            {
                // Fix old Plug Name Variable
                foreach (var variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                {
                    // Only variables owned by that application are renamed. Replace swaps every
                    // occurrence of the prefix, so PlugA.Resistor becomes CANPort1.Resistor, the
                    // name registered in the constructor.
                    if (variable.Owner == app.GuidAsString && variable.Name.StartsWith("PlugA"))
                    {
                        variable.Name = variable.Name.Replace("PlugA", "CANPort1");
                    }
                    else if (variable.Owner == app.GuidAsString && variable.Name.StartsWith("PlugB"))
                    {
                        variable.Name = variable.Name.Replace("PlugB", "CANPort2");
                    }
                    else if (variable.Owner == app.GuidAsString && variable.Name.StartsWith("PlugD"))
                    {
                        variable.Name = variable.Name.Replace("PlugD", "CANPort3");
                    }
                }
            }

            // Call base
            return base.Verify(configuration);
        }

        /// <summary>
        /// Generate the configuration for the app.
        /// CAN requires no parameters to be written
        /// </summary>
        /// <param name="serializer">Serialized XML data from the protobuf save.</param>
        /// <param name="tarPath">Location of data on disk.</param>
        /// <param name="newList">The list of new files.</param>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {            
            // Validate
            if (configuration == null)
            {
                // Arguments are checked in the order configuration, newList, serializer. tarPath
                // is not checked, and after the checks nothing is generated.
                throw new ArgumentNullException("configuration");
            }
            if (newList == null)
            {
                throw new ArgumentNullException("newList");
            }
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
        }
    }
}
