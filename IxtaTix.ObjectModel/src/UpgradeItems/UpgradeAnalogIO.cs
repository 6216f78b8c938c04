using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    /// <summary>
    /// Upgrade step that wraps each mapped analog input and output in an AnalogInputOutputMapping
    /// element whose selector variable picks among one definition per scaling curve. It runs
    /// against ProgrammingConfiguration as well as the XML, so the variable and action edits happen
    /// in memory alongside the document.
    /// </summary>
    public class UpgradeAnalogIO : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeAnalogIO"/> class.
        /// </summary>
        /// <remarks>
        /// v7.39.49.0
        /// </remarks>
        public UpgradeAnalogIO() : base(DeviceConfiguration.DeviceConfigurationPath, 2710091) { }

        /// <summary>
        /// Takes the existing analog input and output port definitions from the device configuration and rolls them into
        /// the new input/output port management concept.
        /// </summary>
        /// <param name="document">The device configuration document.</param>
        /// <param name="context">The upgrade execution context.</param>
        /// <remarks>
        /// v7.39.49.0
        /// </remarks>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            //Create the IO Definitions node...
            XElement ioDefinitions = new XElement("IODefinitions");
            // The new IODefinitions node sits under DeviceConfiguration and gathers every
            // definition produced by both passes below, so it must exist before either pass runs.
            document.Element("DeviceConfiguration").Add(ioDefinitions);

            //Upgrade the analog inputs...
            this.UpgradeAnalogInputs(document, ioDefinitions);
            
            //Upgrade the analog outputs...
            this.UpgradeAnalogOutputs(document, ioDefinitions);
        }

        /// <summary>
        /// Upgrades the analog inputs.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="ioDefinitions">The io definitions.</param>
        /// <remarks>
        /// v7.39.49.0
        /// </remarks>
        private void UpgradeAnalogInputs(XDocument document, XElement ioDefinitions)
        {
            // Get the input/output pot channel elements...
            XElement ioDefinition = document.Element("DeviceConfiguration")
                .Element("DevicePortInformation")
                .Element("InputOutputDefinition")
                .Element("InputOutputChannels");
            
            //Determine if there is more than one analog input defined as part of the list...
            Boolean hasMoreThanOneAnalogInput = ioDefinition.Descendants("StandardAnalogInputBase").Count() > 1;

            // Get the mapped analog inputs...
            List<XElement> analogList = ioDefinition.Descendants("StandardAnalogInputBase").Where(x => !String.IsNullOrEmpty(x.Element("MappedVariable").Value)).ToList();
            // Only inputs with a non-empty MappedVariable are converted. analogList is
            // materialized with ToList because mapping elements are added to ioDefinition while
            // the loop runs.
            foreach (XElement existingInput in analogList)
            {
                // Get the mapped variable...
                XElement selectorVariableElement = existingInput.Element("ScalingCurveSelectorVariable");
                // Null when the input has no ScalingCurveSelectorVariable element or no variable
                // matches its GUID; either case falls into the default, single-definition branch
                // below.
                Variable selectorVariable = selectorVariableElement == null ? null :
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(
                        x => x.GuidAsString == selectorVariableElement.Element("MappedVariable").Value);

                // Stuff the existing information into an easy to access variables...
                Int32 portId = Int32.Parse(existingInput.Element("PortId").Value);
                // portType must parse as an InputOutputPortType name, or Enum.Parse throws further
                // down.
                String portType = existingInput.Element("PortType").Value;
                String portName = existingInput.Element("PortName").Value;
                String mappedVariable = selectorVariableElement != null ? selectorVariableElement.Element("MappedVariable").Value : String.Empty;
                String ownsVariable = selectorVariableElement != null ? selectorVariableElement.Element("OwnsVariable").Value : String.Empty;

                //v8.14.11.0
                // Replace the text "Resistive Sender" with the text "Resistive Input".  The text has changed from sender to input, so
                // we need to move the data over to the new naming convention.
                if (portName.Contains(@"Resistive Sender"))
                {
                    // The renamed portName is used only for the mapping element. The copied
                    // definitions and curve names still read PortName from the original element,
                    // so they keep the old wording.
                    portName = portName.Replace(@"Resistive Sender", @"Resistive Input");
                }

                // Create the InputOutputMapping element...
                InputOutputPortType portTypeEnum = (InputOutputPortType)Enum.Parse(typeof(InputOutputPortType),portType);
                // The port name gets a one-based suffix only when there are several analog inputs
                // and the name doesn't already end with it. For example, "Resistive Input" on
                // PortId 1 becomes "Resistive Input2", while "Analog Input2" stays as it is.
                XElement analogMappingElement = new XElement("AnalogInputOutputMapping",
                    new XElement("Guid", Guid.NewGuid().ToString()),
                    new XElement("PortName", hasMoreThanOneAnalogInput && !portName.EndsWith((portId + 1).ToString()) ? portName + (portId + 1) : portName),
                    new XElement("PortId", portId),
                    new XElement("PortType", (portTypeEnum | InputOutputPortType.InputOutputMapping).ToString()),
                    new XElement("MappedVariable", mappedVariable),
                    new XElement("OwnsVariable", ownsVariable),
                    new XElement("DefaultDefinition", String.Empty),
                    new XElement("IODefinitions"));
                // The mapping is appended beside the original inputs, which are deleted only after
                // the loop ends.
                ioDefinition.Add(analogMappingElement);

                //Test whether there are curves that this input might use...
                Dictionary<String, Boolean> curves = new Dictionary<string, bool>();
                // With no selector variable, or no selected curves, the input keeps a single
                // definition and a new selector variable owned by the mapping element is created
                // for it.
                if (selectorVariable == null || String.IsNullOrEmpty(existingInput.Element("SelectedCurves").Value))
                {
                    //This input is mapped, but no additional curves mean that it uses the default configuration...
                    // Add the IO to the list of definitions...
                    ioDefinitions.Add(existingInput);

                    // Create the selector variable...
                    selectorVariable = new Variable()
                    {
                        Name = String.Format(@"IO.{0}.Selector", existingInput.Element("PortName").Value),
                        GroupName = @"Input Output Port Manager",
                        Owner = analogMappingElement.Element("Guid").Value,
                    };

                    // Update the analog mapping element to reference this new variable...
                    analogMappingElement.Element("MappedVariable").Value = selectorVariable.GuidAsString;
                    // This overwrites the MappedVariable and OwnsVariable copied from the old
                    // selector element, so in this branch the mapping always owns its new
                    // variable.
                    analogMappingElement.Element("OwnsVariable").Value = "True";

                    //Add this variable to the configuration...
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(selectorVariable);

                    //Add this definition to the list for mapping purposes...
                    curves.Add(existingInput.Element("PortName").Value, true);

                    // Add the non-scaling input output definition info element to the element that holds the definitions...
                    analogMappingElement.Element("IODefinitions").Add(existingInput);

                    // Set the default definition on the mapping element...
                    analogMappingElement.Element("DefaultDefinition").Value = existingInput.Element("Guid").Value;
                }
                else
                {
                    //Get the default curve...
                    String defaultCurve = existingInput.Element("DefaultCurve").Value;

                    //Get the curve information section...
                    XElement curveInformation = document.Element("DeviceConfiguration").Element("CurveInformation");

                    //There are curve associations that this input will be using...
                    // Parse the curves into a series of IO definitions that are easier to access...
                    String[] selectedCurves = existingInput.Element("SelectedCurves").Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    // Create a StandardAnalogInputBase element with the same information as the AnalogInput...
                    foreach (String curveGuid in selectedCurves)
                    {
                        //Check that this curve exists within the curve information section...
                        if (curveInformation.ToString().Contains(curveGuid))
                        {
                            //Get the name of the curve...
                            String curveName = existingInput.Element("PortName").Value + "." + curveInformation.Descendants("CurveDefinition")
                                .FirstOrDefault(x => x.Element("Guid").Value == curveGuid).Element("Name").Value;

                            // Create a new curve association element with the new information...
                            Guid curveInputGuid = Guid.NewGuid();
                            // Each curve gets its own definition with a new GUID. OwnsVariable is
                            // true only when there is a single curve; with two or more, all the
                            // copies share the one mapped variable.
                            XElement curveInputElement = new XElement("StandardAnalogInputBase",
                                new XElement("Guid", curveInputGuid.ToString()),
                                new XElement("PortName", curveName),
                                new XElement("MappedVariable", existingInput.Element("MappedVariable").Value),
                                new XElement("OwnsVariable", selectedCurves.Count() < 2),
                                new XElement("PortType", existingInput.Element("PortType").Value),
                                new XElement("NumberOfSamples", existingInput.Element("NumberOfSamples").Value),
                                new XElement("SampleRate", existingInput.Element("SampleRate").Value),
                                new XElement("OperationMode", existingInput.Element("OperationMode").Value),
                                new XElement("SelectedCurve", curveGuid));

                            //Add this curve to the definitions list for the device...
                            ioDefinitions.Add(curveInputElement);

                            //Check if this is the default curve..
                            if (curveGuid == defaultCurve)
                            {
                                // If no selected curve equals DefaultCurve, DefaultDefinition
                                // stays empty and no enumeration below sets InitialValue.
                                analogMappingElement.Element("DefaultDefinition").Value = curveInputGuid.ToString();
                            }

                            //Add this curve to the tracking dictionary...
                            curves.Add(curveName, curveGuid == defaultCurve);

                            // Associate this element with the IODefinitions element of the mapping...
                            analogMappingElement.Element("IODefinitions").Add(curveInputElement);
                        }
                    }

                    //Update the standard analog mapping to specify that it is no longer creating the selector variable...
                    if (selectedCurves.Count() > 1)
                    {
                        //Set the ownership of the variable to the indexed variable...
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == existingInput.Element("MappedVariable").Value).Owner = String.Empty;
                    }
                }

                //Update the enumerations on the variable to match...
                selectorVariable.Enumerations.Clear();

                //Add the enumerations to the variables...
                Int32 index = 0;
                // Enumeration values follow dictionary insertion order, from 0. For example, three
                // curves give values 0, 1 and 2, and InitialValue takes the value of the curve
                // flagged as default. Two curves with the same name would make the Add calls above
                // throw.
                foreach (KeyValuePair<String, Boolean> item in curves)
                {
                    //Create the enumeration and add it to the variable...
                    VariableEnumeration enumeration = new VariableEnumeration();
                    // The enumeration is added before its properties are set; it is the same
                    // object, so the values set next still land in the collection.
                    selectorVariable.Enumerations.Add(enumeration);

                    //Update the values of the enumeration...
                    enumeration.Value = index++;
                    enumeration.Name = item.Key;
                    enumeration.DisplayValue = new StringInstanceSet();
                    // Every configured language receives the same text, which is the curve name.
                    ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(enumeration.DisplayValue);
                    foreach (StringInstance text in enumeration.DisplayValue.StringInstances) { text.Value = item.Key; }

                    // Only the default entry sets InitialValue, so with no default the variable
                    // keeps whatever initial value it already had.
                    if(item.Value)
                    {
                        //Set the initial value of the variable...
                        selectorVariable.InitialValue = enumeration.Value;
                    }
                }

                //We need to update anything that references the existing curve with the new curve information...
                // Replace all existing events with the new...
                String oldGuid = existingInput.Element("Guid").Value;
                // Events and state actions that named the old definition by GUID are pointed at
                // the mapping element, because the old GUID now belongs only to a moved or deleted
                // definition.
                String newGuid = analogMappingElement.Element("Guid").Value;
                // Only an ActionData value that matches the old GUID exactly is replaced; GUIDs
                // embedded in longer strings are left untouched.
                foreach (ConfigurationEventBase configurationEvent in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    foreach (ConfigurationEventAction action in configurationEvent.EventActions)
                    {
                        if (action.ActionData == oldGuid) { action.ActionData = newGuid; }
                    }
                }

                // Replace all existing state machines with the new...
                foreach (StateMachine state in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
                {
                    foreach (State toState in state.States)
                    {
                        foreach (StateAction action in toState.StateActions)
                        {
                            if (action.ActionData == oldGuid) { action.ActionData = newGuid; }
                        }
                    }
                }
            }
            
            //Remove the original analog inputs...
            ioDefinition.Elements("StandardAnalogInputBase").Remove();
        }

        /// <summary>
        /// Upgrades the analog outputs.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="ioDefinitions">The io definitions.</param>
        /// <remarks>
        /// v7.39.49.0
        /// </remarks>
        private void UpgradeAnalogOutputs(XDocument document, XElement ioDefinitions)
        {
            // Get the input/output pot channel elements...
            XElement ioDefinition = document.Element("DeviceConfiguration")
                .Element("DevicePortInformation")
                .Element("InputOutputDefinition")
                .Element("InputOutputChannels");

            //Determine if there is more than one analog output defined as part of the list...
            Boolean hasMoreThanOneAnalogOutput = ioDefinition.Descendants("AnalogOutput").Count() > 1;

            // Get the mapped analog outputs...
            List<XElement> analogList = ioDefinition.Descendants("AnalogOutput").Where(x => !String.IsNullOrEmpty(x.Element("MappedVariable").Value)).ToList();
            // This pass follows the same steps as the input pass. The differences are that port
            // names are fixed as "Analog Output" plus a suffix, and the feedback element is copied
            // into each curve definition.
            foreach (XElement existingOutput in analogList)
            {
                // Get the mapped variable...
                XElement selectorVariableElement = existingOutput.Element("ScalingCurveSelectorVariable");
                // Null here sends the output into the single-definition branch, where a new
                // selector variable is created.
                Variable selectorVariable = selectorVariableElement == null ? null :
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(
                        x => x.GuidAsString == selectorVariableElement.Element("MappedVariable").Value);

                // Stuff the existing information into an easy to access variables...
                Int32 portId = Int32.Parse(existingOutput.Element("PortId").Value);
                String mappedVariable = selectorVariableElement != null ? selectorVariableElement.Element("MappedVariable").Value : String.Empty;
                String ownsVariable = selectorVariableElement != null ? selectorVariableElement.Element("OwnsVariable").Value : String.Empty;

                // Create the InputOutputMapping element...
                XElement analogMappingElement = new XElement("AnalogInputOutputMapping",
                    new XElement("Guid", Guid.NewGuid().ToString()),
                    new XElement("PortName", !hasMoreThanOneAnalogOutput ? "Analog Output" : "Analog Output " + (portId + 1)),
                    new XElement("PortId", portId),
                    new XElement("PortType", (InputOutputPortType.AnalogOut | InputOutputPortType.InputOutputMapping).ToString()),
                    new XElement("MappedVariable", mappedVariable),
                    new XElement("OwnsVariable", ownsVariable),
                    new XElement("DefaultDefinition", String.Empty),
                    new XElement("IODefinitions"));
                // The original AnalogOutput elements stay in place until the loop finishes, then
                // Elements("AnalogOutput") removes them. That call matches only direct children,
                // so the new curve copies placed elsewhere are not affected.
                ioDefinition.Add(analogMappingElement);

                //Test whether there are curves that this output might use...
                Dictionary<String, Boolean> curves = new Dictionary<string, bool>();
                // Same rule as for inputs: with no selector or no curves, the output keeps one
                // definition that the new mapping owns.
                if (selectorVariable == null || String.IsNullOrEmpty(existingOutput.Element("SelectedCurves").Value))
                {
                    //This output is mapped, but no additional curves mean that it uses the default configuration...
                    // Add the IO to the list of definitions...
                    ioDefinitions.Add(existingOutput);

                    // Create the selector variable...
                    selectorVariable = new Variable()
                    {
                        Name = String.Format(@"IO.{0}.Selector", existingOutput.Element("PortName").Value),
                        GroupName = @"Input Output Port Manager",
                        Owner = analogMappingElement.Element("Guid").Value,
                    };

                    // Update the analog mapping element to reference this new variable...
                    analogMappingElement.Element("MappedVariable").Value = selectorVariable.GuidAsString;
                    analogMappingElement.Element("OwnsVariable").Value = "True";

                    //Add this variable to the configuration...
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(selectorVariable);

                    //Add this definition to the list for mapping purposes...
                    curves.Add(existingOutput.Element("PortName").Value, true);

                    // Add the non-scaling input/output definition info element to the element that holds the definitions...
                    analogMappingElement.Element("IODefinitions").Add(existingOutput);

                    // Set the default definition on the mapping element...
                    analogMappingElement.Element("DefaultDefinition").Value = existingOutput.Element("Guid").Value;
                }
                else
                {
                    //Get the default curve...
                    String defaultCurve = existingOutput.Element("DefaultCurve").Value;

                    //Get the curve information section...
                    XElement curveInformation = document.Element("DeviceConfiguration").Element("CurveInformation");

                    //There are curve associations that this output will be using...
                    // Parse the curves into a series of InputOutput definitions that are easier to access...
                    String[] selectedCurves = existingOutput.Element("SelectedCurves").Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    // Get the existing feedback configuration...
                    XElement feedbackElement = existingOutput.Element("AnalogOutputFeedback");
                    // With several curves, the feedback variable is released from ownership before
                    // being copied into each curve, so no single copy claims it.
                    if(selectedCurves.Count()>1) 
                    {
                        //Remove the feedback variable...
                        feedbackElement.Element("OwnsVariable").Value = "False";
                        if (!String.IsNullOrEmpty(feedbackElement.Element("MappedVariable").Value)) {
                            // This assumes the mapped feedback GUID matches a variable;
                            // FirstOrDefault returning null would throw here.
                            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == feedbackElement.Element("MappedVariable").Value).Owner = String.Empty;
                        }

                    }

                    // Create an AnalogOutput element with the same information as the existing output...
                    foreach (String curveGuid in selectedCurves)
                    {
                        //Check that this curve exists within the curve information section...
                        if (!curveInformation.ToString().Contains(curveGuid)) { continue; }

                        //Get the name of the curve...
                        String curveName = existingOutput.Element("PortName").Value + "." + curveInformation.Descendants("CurveDefinition")
                            .FirstOrDefault(x => x.Element("Guid").Value == curveGuid).Element("Name").Value;

                        // Create a new curve association element with the new information...
                        Guid curveOutputGuid = Guid.NewGuid();

                        //Set the feedback GUID...
                        XElement curveFeedbackElement = new XElement(feedbackElement);
                        // Each copy gets a new feedback GUID so the per-curve definitions don't
                        // share an identifier.
                        curveFeedbackElement.Element("Guid").Value = Guid.NewGuid().ToString();

                        XElement curveOutputElement = new XElement("AnalogOutput",
                            new XElement("Guid", curveOutputGuid.ToString()),
                            new XElement("PortName", curveName),
                            new XElement("MappedVariable", existingOutput.Element("MappedVariable").Value),
                            new XElement("OwnsVariable", selectedCurves.Count() < 2),
                            new XElement("PortType", existingOutput.Element("PortType").Value),
                            new XElement("DefaultValue", existingOutput.Element("DefaultValue").Value),
                            new XElement(curveFeedbackElement),
                            new XElement("SelectedCurve", curveGuid));

                        //Add this curve to the definitions list for the device...
                        ioDefinitions.Add(curveOutputElement);

                        //Check if this is the default curve..
                        if (curveGuid == defaultCurve)
                        {
                            // Only a curve matching DefaultCurve becomes the mapping's default
                            // definition.
                            analogMappingElement.Element("DefaultDefinition").Value = curveOutputGuid.ToString();
                        }

                        //Add this curve to the tracking dictionary...
                        curves.Add(curveName, curveGuid == defaultCurve);

                        // Associate this element with the IODefinitions element of the mapping...
                        analogMappingElement.Element("IODefinitions").Add(curveOutputElement);
                    }

                    //Update the standard analog mapping to specify that it is no longer creating the selector variable...
                    if (selectedCurves.Count() > 1)
                    {
                        //Set the ownership of the variable to the indexed variable...
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == existingOutput.Element("MappedVariable").Value).Owner = String.Empty;
                    }

                }

                //Update the enumerations on the variable to match...
                selectorVariable.Enumerations.Clear();

                //Add the enumerations to the variables...
                Int32 index = 0;
                // Same enumeration build as for inputs: values 0..n-1 in curve order, with the
                // default curve setting InitialValue.
                foreach (KeyValuePair<String, Boolean> item in curves)
                {
                    //Create the enumeration and add it to the variable...
                    VariableEnumeration enumeration = new VariableEnumeration();
                    selectorVariable.Enumerations.Add(enumeration);

                    //Update the values of the enumeration...
                    enumeration.Value = index++;
                    enumeration.Name = item.Key;
                    enumeration.DisplayValue = new StringInstanceSet();
                    ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(enumeration.DisplayValue);
                    foreach (StringInstance text in enumeration.DisplayValue.StringInstances) { text.Value = item.Key; }

                    if (item.Value)
                    {
                        //Set the initial value of the variable...
                        selectorVariable.InitialValue = enumeration.Value;
                    }
                }

                //We need to update anything that references the existing curve with the new curve information...
                // Replace all existing events with the new...
                String oldGuid = existingOutput.Element("Guid").Value;
                // References to the old output GUID are moved to the mapping element's GUID.
                String newGuid = analogMappingElement.Element("Guid").Value;
                foreach (ConfigurationEventBase configurationEvent in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    foreach (ConfigurationEventAction action in configurationEvent.EventActions)
                    {
                        if (action.ActionData == oldGuid) { action.ActionData = newGuid; }
                    }
                }

                // Replace all existing state machines with the new...
                foreach (StateMachine state in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
                {
                    foreach (State toState in state.States)
                    {
                        foreach (StateAction action in toState.StateActions)
                        {
                            if (action.ActionData == oldGuid) { action.ActionData = newGuid; }
                        }
                    }
                }
            }

            //Remove the original analog outputs...
            ioDefinition.Elements("AnalogOutput").Remove();
        }
    }
}
