/*
 * Describes a TSC1 control application by registering a fixed set of message fields as variables,
 * each with a default value and a boolean flag. Fields whose values come from a short list of
 * codes also get readable labels. Each labelled variable is read back through the Variables
 * indexer right after it is added, so the key given to Add and the indexer string must match
 * exactly.
 */
namespace IxtaTix.ObjectModel.Applications
{
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.HardwareDefinitions;

    public class TSC1Application : HardwareApplication
    { 
        public TSC1Application() : base(ApplicationTypes.GenericApp, "TSC1 Control") 
        {
            ApplicationName = "TSC1App";
            Variables.Add("TSC1 Message ID", new HardwareVariable("TSC1 Message ID", 0x0C000003, true));
            Variables.Add("TSC1 Enable", new HardwareVariable("TSC1 Enable", 1, true));
            // Labels added through this local land on the stored variable's EnumerationValues.
            // With its default of 1, the variable starts at "Enable".
            var tsc1EnableD = Variables["TSC1 Enable"].EnumerationValues;
            tsc1EnableD.Add(0, "Disable");
            tsc1EnableD.Add(1, "Enable");

            // The default of 1 selects the "Speed control" label below; the SPN 696 variable that
            // follows gets no labels.
            Variables.Add("SPN 695 Engine Override Control Mode", new HardwareVariable("SPN 695 Engine Override Control Mode", 1, true));
            var spn695D = Variables["SPN 695 Engine Override Control Mode"].EnumerationValues;
            spn695D.Add(0, "Override disabled");
            spn695D.Add(1, "Speed control");
            spn695D.Add(2, "Torque control");
            spn695D.Add(3, "Speed/torque limit control");
            Variables.Add("SPN 696 Engine Requested Speed Control Conditions", new HardwareVariable("SPN 696 Engine Requested Speed Control Conditions", 3, true));

            // The default 0x03 matches "Low", the last of the four codes 0 to 3.
            Variables.Add("SPN 897 Override Control Mode Priority", new HardwareVariable("SPN 897 Override Control Mode Priority", 0x03, true));
            var spn897D = Variables["SPN 897 Override Control Mode Priority"].EnumerationValues;
            spn897D.Add(0, "Highest");
            spn897D.Add(1, "High");
            spn897D.Add(2, "Medium");
            spn897D.Add(3, "Low");
            Variables.Add("TSC1 Byte 1 Undefined bits", new HardwareVariable("TSC1 Byte 1 Undefined bits", 0x03, true));

            // The speed and torque fields pass false as their third argument, while every labelled
            // setting passes true.
            Variables.Add("SPN 898 Engine Requested Speed", new HardwareVariable("SPN 898 Engine Requested Speed", 0, false));
            Variables.Add("Raw Requested Speed", new HardwareVariable("Raw Requested Speed", 0, false));
            Variables.Add("Raw Requested Speed Multiplier", new HardwareVariable("Raw Requested Speed Multiplier", 8, true));

            Variables.Add("SPN 518 Engine Requested Torque", new HardwareVariable("SPN 518 Engine Requested Torque", 0xFF, false));

            // Codes run from 0 to 7, and the labelled period falls as the code rises: 1000mS at 0
            // down to 10mS at 7. The default 0x07 therefore starts at "10mS".
            Variables.Add("SPN 3349 TSC1 Transmission Rate", new HardwareVariable("SPN 3349 TSC1 Transmission Rate", 0x07, true));
            var spn3349D = Variables["SPN 3349 TSC1 Transmission Rate"].EnumerationValues;
            spn3349D.Add(0, "1000mS");
            spn3349D.Add(1, "750mS");
            spn3349D.Add(2, "500mS");
            spn3349D.Add(3, "250mS");
            spn3349D.Add(4, "100mS");
            spn3349D.Add(5, "50mS");
            spn3349D.Add(6, "20mS");
            spn3349D.Add(7, "10mS");

            // Only codes 0 to 4 and 0x1F are labelled, so codes 5 through 0x1E have no text. The
            // default 0x1F maps to "P32 Temporary Power Train Control".
            Variables.Add("SPN 3350 TSC1 Control Purpose", new HardwareVariable("SPN 3350 TSC1 Control Purpose", 0x1F, true));
            var spn3350D = Variables["SPN 3350 TSC1 Control Purpose"].EnumerationValues;
            spn3350D.Add(0, "P1 Accelerator Pedal/Operator Selection");
            spn3350D.Add(0x1, "P2 Cruise Control");
            spn3350D.Add(0x2, "P3 PTO Governor");
            spn3350D.Add(0x3, "P4 Road Speed Governor");
            spn3350D.Add(0x4, "P5 Engine Protection");
            spn3350D.Add(0x1F, "P32 Temporary Power Train Control");

            Variables.Add("SPN 4191 Engine Requested Torque Fractional", new HardwareVariable("SPN 4191 Engine Requested Torque Fractional", 0x0F, false));

            Variables.Add("TSC1 Byte 6 Undefined bits", new HardwareVariable("TSC1 Byte 6 Undefined bits", 0x0F, true));
            Variables.Add("TSC1 Byte 7 Undefined", new HardwareVariable("TSC1 Byte 7 Undefined", 0xFF, true));

            Variables.Add("SPN 4206 Message Counter", new HardwareVariable("SPN 4206 Message Counter", 0x0F, false));
            Variables.Add("SPN 4207 Message Checksum", new HardwareVariable("SPN 4207 Message Checksum", 0x0F, false));
        }
    }
}
