/*
 * Four upgrade steps for stored XML configuration, each tied by its base constructor to a file
 * path and a number passed to UpgradeMethod, and each doing its work in UpgradeData. Three rewrite
 * the given XDocument in place: they number Variable cross references, turn binary CAN selector
 * text into a number with a bit mask, and turn memory byte offsets into bit offsets under new
 * element names. The fourth reads Modbus register timeouts from the document but writes the result
 * into the variables of ConfigurationService.CurrentConfiguration, leaving the document unchanged.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class VariableGuidUpgrade26 : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableGuidUpgrade26"/> class.
        /// </summary>
        public VariableGuidUpgrade26() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2610243)
        {

        }

        /// <summary>
        /// Upgrades the data.
        /// </summary>
        /// <param name="document">The document.</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);
            // Starting at -1 gives the first Variable the number 0. Numbers follow document order,
            // so the third Variable gets "2", replacing any value already there.
            var curVarUniqueNumber = -1;
            foreach (XElement descendant in document.Descendants("Variable"))
            {
                curVarUniqueNumber++;
                XElement xelement = descendant.Element("CrossReference");
                // A Variable without a CrossReference gets a new one, so every Variable ends up
                // with exactly one numbered child.
                if (xelement == null)
                {
                    xelement = new XElement("CrossReference");
                    descendant.Add(xelement);
                }

                xelement.Value = curVarUniqueNumber.ToString();
            }
        }
    }

    public class UpgradeFreeFormMessages : UpgradeMethod
    {
        public UpgradeFreeFormMessages() : base(DeviceConfiguration.DeviceConfigurationPath, 2710001)
        {

        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (XElement descendant in document.Descendants("FreeFormCanSelector"))
            {
                XElement xelement = descendant.Element("SelectorDefinition");
                int selectorLength = xelement.Value.Length;
                if (selectorLength > 0)
                {
                    // The text is parsed as base 2, so "00000101" becomes "5". Characters other
                    // than 0 and 1 make Convert throw.
                    xelement.Value = Convert.ToUInt32(xelement.Value, 2).ToString();
                    UInt32 dataMask = 0;
                    // The mask has one set bit per binary digit, so 16 digits give 65535. Any
                    // length other than 8, 16, 24 or 32 leaves the mask at 0.
                    switch (selectorLength)
                    {
                        case 8:
                            dataMask = 0b11111111;
                            break;
                        case 16:
                            dataMask = 0b1111111111111111;
                            break;
                        case 24:
                            dataMask = 0b111111111111111111111111;
                            break;
                        case 32:
                            dataMask = 0b11111111111111111111111111111111;
                            break;
                    }
                    descendant.Add(new XElement("SelectorDefinitionLWordMask", dataMask.ToString()));
                }
                else
                {
                    // An empty selector becomes "0" and gets no mask element.
                    xelement.Value = "0";
                }
                // The rename happens in both branches, so no SelectorDefinition remains after the
                // loop.
                xelement.Name = "SelectorDefinitionLWord";
            }
        }
    }

    public class UpgradeMemoryMessages : UpgradeMethod
    {
        public UpgradeMemoryMessages() : base(DeviceConfiguration.DeviceConfigurationPath, 2710238)
        {

        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (XElement descendant in document.Descendants("DMMemoryMappingItem"))
            {
                XElement xelement = descendant.Element("StartByte");
                if (xelement.Value.Length > 0)
                {
                    // A byte offset becomes the first bit of that byte, so byte 3 becomes bit 24.
                    // Empty values stay empty but are still renamed.
                    xelement.Value = (int.Parse(xelement.Value) * 8).ToString();
                }
                xelement.Name = "StartBit";
                xelement = descendant.Element("EndByte");
                if (xelement.Value.Length > 0)
                {
                    // The end byte becomes the last bit of that byte, so byte 3 becomes bit 31.
                    xelement.Value = (int.Parse(xelement.Value) * 8 + 7).ToString();
                }
                xelement.Name = "EndBit";
            }
        }
    }

    public class DeviceModbusVariableTimeout : UpgradeMethod
    {
        public DeviceModbusVariableTimeout() : base(DeviceConfiguration.DeviceConfigurationPath, 2710098)
        {

        }

        /// <summary>
        /// Upgrades the data.
        /// </summary>
        /// <param name="document">The document.</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Mappings are grouped by variable GUID. Each timeout is divided by 1000 and rounded
            // to the nearest whole number, with halves rounded up, so 1499 gives 1, 1500 gives 2
            // and 400 gives 0. Each group keeps its smallest result.
            var list = document
                .Descendants("ModbusRegisterMapping")
                .GroupBy(m => {
                    return new Guid(m.Element("MappedVariable").Value);
                }, m => {
                    var ms = Convert.ToInt32(m.Element("VariableTimeout").Value);
                    return (ms + 500) / 1000;
                })
                .Select(g => new { MappedVariable = g.Key ,VariableTimeout = g.ToList().Min()  });
            // The query is lazy, so the grouping and parsing run here. A GUID with no matching
            // variable is skipped.
            foreach (var v in list)
            {
                var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Guid == v.MappedVariable);
                if (variable != null)
                {
                    // A result of 0 clears AllowInvalid and leaves TimeOut unchanged. Otherwise
                    // AllowInvalid is set and the result becomes the timeout.
                    variable.AllowInvalid = v.VariableTimeout != 0;
                    if (v.VariableTimeout != 0)
                    {
                        variable.TimeOut = v.VariableTimeout;
                    }
                }
            }
        }
    }

}
