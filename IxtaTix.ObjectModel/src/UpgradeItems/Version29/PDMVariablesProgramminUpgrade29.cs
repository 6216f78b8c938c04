/*
 * Moves the motor model gain and stalled resistance of each H-bridge PDM output into standalone
 * Variable elements in the programming configuration. It takes the first ApplicationDataEntity
 * whose type attribute is PdmData, then, for each qualifying PdmOutput, appends a new Variable
 * under the root's Variables element with the old setting as its InitialValue. The old element is
 * emptied, renamed with a Variable suffix, and given its own Guid plus a MappedVariable that holds
 * the new variable's Guid. The two settings are handled independently, so an output lacking one of
 * them still converts the other.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Converts motor model settings which are stored in PDM configuration to new variable settings for the application
    /// </summary>
    public class PDMVariablesProgramminUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public PDMVariablesProgramminUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910169)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            //  check to see if we have PDM data
            XElement pdmData = document.Descendants("ApplicationDataEntity").FirstOrDefault(x => x.Attribute("type") != null && x.Attribute("type").Value == "PdmData");
            // Without a PDM data entity the document is left unchanged.
            if (pdmData == null)
                return;

            string pdmVariableName = string.Empty;
            // OutputMode and MappedVariable are read without null checks, so every PdmOutput is
            // expected to carry both children.
            foreach (XElement pdmOutput in pdmData.Descendants("PdmOutput").Where(x => x.Element("OutputMode").Value == "HBridge" && x.Element("MappedVariable").Value != string.Empty))
            {
                XElement motorGain = pdmOutput.Element("MotorModelGain");
                if (motorGain != null)
                {
                    // get the new variable name
                    pdmVariableName = pdmOutput.Element("PortName").Value + ".MotorModelGain";
                    XElement newGainVariable = new XElement("Variable");
                    newGainVariable.Add(new XElement("Name") { Value = pdmVariableName });
                    // Name keeps the dot and NameIdentifier gets underscores, e.g. port OUT1
                    // yields "OUT1.MotorModelGain" and "OUT1_MotorModelGain".
                    pdmVariableName = pdmVariableName.Replace('.', '_');
                    newGainVariable.Add(new XElement("NameIdentifier") { Value = pdmVariableName });
                    newGainVariable.Add(new XElement("Guid") { Value = Guid.NewGuid().ToString() });
                    // The old value has to be copied here, before motorGain is cleared below, or
                    // the setting would be lost.
                    newGainVariable.Add(new XElement("InitialValue") { Value = motorGain.Value });
                    newGainVariable.Add(new XElement("GroupName") { Value = "IX3212 (PDM) Manager" });
                    // New variables are appended to the root's Variables element, which must
                    // already exist.
                    document.Root.Element("Variables").Add(newGainVariable);

                    // reset motorGain
                    motorGain.Value = string.Empty;
                    // The text was cleared just before, so the renamed element holds only the
                    // child elements added next.
                    motorGain.Name = "MotorModelGainVariable";
                    motorGain.Add(new XElement("Guid") { Value = Guid.NewGuid().ToString() });
                    // The first Guid identifies this element itself, while MappedVariable points
                    // at the Guid of the variable created above.
                    motorGain.Add(new XElement("MappedVariable", newGainVariable.Element("Guid").Value));
                    motorGain.Add(new XElement("OwnsVariable", "True"));
                }

                XElement stalledResistance = pdmOutput.Element("MotorModelStalledResistance");
                if (stalledResistance != null)
                {
                    // get the new variable name
                    pdmVariableName = pdmOutput.Element("PortName").Value + ".MotorModelStalledResistance";
                    XElement newResistanceVariable = new XElement("Variable");
                    newResistanceVariable.Add(new XElement("Name") { Value = pdmVariableName });
                    // The stalled resistance follows the same steps, giving for example
                    // "OUT1.MotorModelStalledResistance" and "OUT1_MotorModelStalledResistance".
                    pdmVariableName = pdmVariableName.Replace('.', '_');
                    newResistanceVariable.Add(new XElement("NameIdentifier") { Value = pdmVariableName });
                    newResistanceVariable.Add(new XElement("Guid") { Value = Guid.NewGuid().ToString() });
                    // Copied before stalledResistance is cleared below, for the same reason as the
                    // gain.
                    newResistanceVariable.Add(new XElement("InitialValue") { Value = stalledResistance.Value });
                    newResistanceVariable.Add(new XElement("GroupName") { Value = "IX3212 (PDM) Manager" });
                    document.Root.Element("Variables").Add(newResistanceVariable);

                    // reset stalledResistance
                    stalledResistance.Value = string.Empty;
                    stalledResistance.Name = "MotorModelStalledResistanceVariable";
                    stalledResistance.Add(new XElement("Guid") { Value = Guid.NewGuid().ToString() });
                    stalledResistance.Add(new XElement("MappedVariable", newResistanceVariable.Element("Guid").Value));
                    stalledResistance.Add(new XElement("OwnsVariable", "True"));
                }
            }
        }
    }
}
