using IxtaTix.ObjectModel.DeviceInformation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    /// <remarks>
    /// v7.40.24.0
    /// </remarks>
    public class UpgradeIOMapping : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeIOMapping"/> class.
        /// </summary>
        /// <remarks>
        /// v7.39.54.0
        /// </remarks>
        public UpgradeIOMapping() : base(DeviceConfiguration.DeviceConfigurationPath, 2710115) { }

        /// <summary>
        /// Takes the existing definition mapping list for the input output port channel GUIDs and stores
        /// the name rather than the actual GUIDs.
        /// </summary>
        /// <param name="document">The device configuration document.</param>
        /// <param name="context">The upgrade execution context.</param>
        /// <remarks>
        /// v7.39.54.0
        /// </remarks>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            //Get all of the InputOutput mapping elements...
            foreach(XElement mapping in document.Descendants("AnalogInputOutputMapping"))
            {
                //Get all of the IO definitions...
                foreach(XElement ioDefinition in mapping.Element("IODefinitions").Elements())
                {
                    //Update the type to remove the standard wording from the element...
                    ioDefinition.Name = @"InputOutputDefinitionInfo";

                    //Add the mapped definition and the mapped definition name as new elements...
                    // Add the mapped definition...
                    ioDefinition.Add(new XElement("MappedDefinition", ioDefinition.Element("Guid").Value));

                    // Add the mapped definition name...
                    ioDefinition.Add(new XElement("MappedDefinitionName", ioDefinition.Element("PortName").Value));

                    //Update the GUID of the element with a new GUID...
                    ioDefinition.Element("Guid").Value = Guid.NewGuid().ToString();
                }
            }            
        }
    }
}
