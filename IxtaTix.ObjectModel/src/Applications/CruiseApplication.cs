/*
 * Defines the Cruise application: it registers the cruise-related actions, an update event and a
 * large set of variables, and writes an XML configuration file describing which user variables are
 * wired to the speed-control inputs and outputs. The private string pairs tie each variable key
 * used in the constructor to the XML element name written for it. During configuration generation,
 * the first programmed application whose name matches this one is found, each of its variables is
 * resolved to a real Variable, and a substring match on the variable's device name picks the
 * element to emit under a single Speed element. The finished document is UTF-8 encoded and
 * appended to the caller's file list. Action data for the SmartCraft command is supplied as a
 * one-item list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Applications
{

    /// <summary>
    /// Keeps no instance state; every field is a static string constant used by the constructor and
    /// by OnGenerateConfiguration.
    /// </summary>
    public class CruiseApplication : HardwareApplication
    {
		/// <summary>
		/// Creates a new list on each read; the panel type is looked up by assembly-qualified name,
		/// and Type.GetType returns null if that assembly cannot be loaded.
		/// </summary>
		public override List<Type> UserInterfaceTypes
		{
			get { return new List<Type>() { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.CruisePanel, IxtaTix.WindowsClient") }; }
		}
        /// <summary>
        /// Written verbatim as the "rate" attribute of the Speed element in the generated XML.
        /// </summary>
        private static String SPEED_CTRL_DATA_UPDATE_RATE = "250";

        #region SPEED_CTRL_ENABLE_ITEM

        /// <summary>
        /// Each region below holds a pair: the first string is the XML element name written to the
        /// configuration file, the second is the variable key registered in the constructor and
        /// searched for as a substring of each variable's device name.
        /// </summary>
        private static String SPEED_CTRL_ENABLE = "Enable";
        private static String SPEED_CTRL_ENABLE_NAME = "enable";

        #endregion

        #region SPEED_MODE_ITEM

        private static String SPEED_MODE = "Mode";
        /// <summary>
        /// "mode" also occurs inside the key "modeIn", which is why generation has to exclude that
        /// key explicitly when matching this one.
        /// </summary>
        private static String SPEED_MODE_NAME = "mode";

        #endregion

        #region SPEED_MPH_ITEM

        private static String SPEED_MPH = "MphIn";
        private static String SPEED_MPH_NAME = "speedMphIn";

        #endregion

        #region SPEED_RPM_ITEM

        private static String SPEED_RPM = "RpmIn";
        private static String SPEED_RPM_NAME = "speedRpmIn";

        #endregion

        #region SPEED_CTRL_CAN_OUT1_ITEM

        private static String SPEED_CTRL_CAN_OUT1 = "Out1";
        private static String SPEED_CTRL_CAN_OUT1_NAME = "speedOut1";

        #endregion

        #region SPEED_CTRL_CAN_OUT2_ITEM

        private static String SPEED_CTRL_CAN_OUT2 = "Out2";
        private static String SPEED_CTRL_CAN_OUT2_NAME = "speedOut2";

        #endregion

        #region INCOMING_SYNCHRONIZATION_INDICATOR_ITEM

        private static String INCOMING_SYNCHRONIZATION_INDICATOR = "Sync";
        private static String INCOMING_SYNCHRONIZATION_INDICATOR_NAME = "syncIndicator";

        #endregion

        #region INCOMING_CRUISE_INDICATOR_ITEM

        private static String INCOMING_CRUISE_INDICATOR = "Cruise";
        private static String INCOMING_CRUISE_INDICATOR_NAME = "cruiseIndicator";

        #endregion

        #region INCOMING_AUTHORITY_INDICATOR_ITEM

        private static String INCOMING_AUTHORITY_INDICATOR = "Auth";
        private static String INCOMING_AUTHORITY_INDICATOR_NAME = "authIndicator";

        #endregion

        #region CRUISE_THROTTLE_CURVE_ITEM

        private static String CRUISE_THROTTLE_CURVE = "ThrottleCurve";
        private static String CRUISE_THROTTLE_CURVE_NAME = "cruiseThrottleCurve";

        #endregion

        /// <summary>
        /// Most variables here are registered with AllLCPHardwareList as excluded hardware; the ten
        /// keyed by the paired constants, plus "canPort", carry no exclusion.
        /// </summary>
        public CruiseApplication()
            : base(ApplicationTypes.Cruise, "Cruise Profile Manager")
        {
            OnlyInAllInstallation = true;
            Actions.Add(new HardwareAction("Change Communication", EMPTY_TYPE, "") { ExcludedHardware = HardwareApplication.AllLCPHardwareList }); 
            // The action data type is built as the enum member name followed by " List", giving
            // "SmartCraft List", which GetActionList later recognises by substring.
            Actions.Add(new HardwareAction("Send SmartCraft Command", CruiseCommunicationType.SmartCraft.ToString() + " List", "") { ExcludedHardware = HardwareApplication.AllLCPHardwareList }); 
            // The event is keyed "updated" while its name is "Cruise.DataUpdated", so lookups by
            // key must use the short form.
            Events.Add("updated", new HardwareEvent("Cruise.DataUpdated") { ExcludedHardware = AllLCPHardwareList }); 
            // Keys in this first group come from the paired constants so that
            // OnGenerateConfiguration's substring matching finds them; changing one constant
            // changes both the key and what is matched.
            Variables.Add(SPEED_CTRL_ENABLE_NAME, new HardwareVariable("Cruise.Enable"));
            Variables.Add(SPEED_MODE_NAME, new HardwareVariable("Cruise.SpeedMode", 0, true));
            Variables.Add(SPEED_MPH_NAME, new HardwareVariable("Cruise.MphSpeed", 4, true, "mph"));
            Variables.Add(SPEED_RPM_NAME, new HardwareVariable("Cruise.RpmSpeed", 50, true, "RPM"));
            Variables.Add(SPEED_CTRL_CAN_OUT1_NAME, new HardwareVariable("Cruise.SpeedCanOut1"));
            Variables.Add(SPEED_CTRL_CAN_OUT2_NAME, new HardwareVariable("Cruise.SpeedCanOut2"));
            Variables.Add(INCOMING_SYNCHRONIZATION_INDICATOR_NAME, new HardwareVariable("Cruise.IncomingSyncIndication", true));
            Variables.Add(INCOMING_CRUISE_INDICATOR_NAME, new HardwareVariable("Cruise.IncomingCruiseIndication", true));
            Variables.Add(INCOMING_AUTHORITY_INDICATOR_NAME, new HardwareVariable("Cruise.IncomingAuthIndication", true));
            Variables.Add(CRUISE_THROTTLE_CURVE_NAME, new HardwareVariable("Cruise.ThrottleCurve", 3));
            // Keys from here on, such as "canPort" or "launchIn", contain none of the matched
            // substrings except "modeIn", which is excluded, so none of them appear in the
            // generated XML.
            Variables.Add("canPort", new HardwareVariable("Cruise.CanPort", 0, false));
            Variables.Add("modeIn", new HardwareVariable("Cruise.IncomingMode") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("sensitivityIn", new HardwareVariable("Cruise.IncomingCruiseSensitivity") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("sensitivityOut", new HardwareVariable("Cruise.OutgoingCruiseSensitivity") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("launchIn", new HardwareVariable("Cruise.IncomingLaunchData") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("customData1In", new HardwareVariable("Cruise.IncomingCustomLaunchData1") { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
            Variables.Add("customData2In", new HardwareVariable("Cruise.IncomingCustomLaunchData2") { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
            Variables.Add("customData3In", new HardwareVariable("Cruise.IncomingCustomLaunchData3") { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
            Variables.Add("launchOut", new HardwareVariable("Cruise.OutgoingLaunchData") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("customData1Out", new HardwareVariable("Cruise.OutgoingCustomLaunchData1") { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
            Variables.Add("customData2Out", new HardwareVariable("Cruise.OutgoingCustomLaunchData2") { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
            Variables.Add("customData3Out", new HardwareVariable("Cruise.OutgoingCustomLaunchData3") { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
            Variables.Add("rpmIn", new HardwareVariable("Cruise.IncomingRpmSetPoint", 0, false, "RPM") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("kphIn", new HardwareVariable("Cruise.IncomingKphSetPoint", 0, false, "kph") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("kphOut", new HardwareVariable("Cruise.OutgoingKphSetPoint", 0, false, "kph") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("helmOut", new HardwareVariable("Cruise.OutgoingHelmNumber") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("helmIn", new HardwareVariable("Cruise.IncomingHelmNumber") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("supportedOut", new HardwareVariable("Cruise.OutgoingSupportedMode") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("supportedIn", new HardwareVariable("Cruise.IncomingSupportedMode") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("engine1Status", new HardwareVariable("Cruise.Engine1Status") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("engine2Status", new HardwareVariable("Cruise.Engine2Status") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("engine3Status", new HardwareVariable("Cruise.Engine3Status") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("engine4Status", new HardwareVariable("Cruise.Engine4Status") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("sendCapability", new HardwareVariable("Cruise.SendCruiseControlCapability") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("denial", new HardwareVariable("Cruise.IncomingDenial", 0, false) { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
            Variables.Add("minRpm", new HardwareVariable("Cruise.IncomingMinRpm", 0, false, "RPM") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("maxRpm", new HardwareVariable("Cruise.IncomingMaxRpm", 0, false, "RPM") { ExcludedHardware = HardwareApplication.AllLCPHardwareList}); 
            Variables.Add("commType", new HardwareVariable("Cruise.CommunicationType", 0, false ) { ExcludedHardware = HardwareApplication.AllLCPHardwareList});
        }

        /// <summary>
        /// Only configuration and newList are checked; a null in either throws
        /// ArgumentNullException before any XML is built.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, String tarPath, List<FileDefinition> newList)
        {
            #region Parameter Checks
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            else if (newList == null)
            {
                throw new ArgumentNullException("newList");
            }
            #endregion

            #region Variables
            // The base helper creates the document with this application's name and CUSTOM_HEADER;
            // all elements below hang from its root.
            XmlDocument settings = GenerateConfigDocument(ApplicationName, CUSTOM_HEADER, configuration);
            XmlElement root = settings.DocumentElement;
            #endregion

            #region DataItem

            // Scans the programmed applications for the first one whose name equals this
            // application's name; if none matches, the file is still produced, just without a
            // Speed element.
            foreach (ApplicationInformation App in configuration.ProgrammingConfiguration.Applications)
            {
                if (App.ApplicationName == ApplicationName)
                {
                    // The Speed element and its rate attribute are added as soon as a matching
                    // application is found, even if it has no variables.
                    XmlElement speed = XmlUtilities.AddXmlElement(root, "Speed");
                    XmlUtilities.AddXmlAttribute(speed, "rate", SPEED_CTRL_DATA_UPDATE_RATE);

                    if (App.Variables.Count > 0)
                    {
                        foreach (ApplicationVariable variable in App.Variables)
                        {
                            // Resolves the user's mapped variable; a variable whose mapping finds
                            // nothing is skipped and produces no element.
                            Variable foundVariable = Variable.FindVariable(variable.MappedVariable);

                            if (foundVariable != null)
                            {
                                // The branches are checked in order and only the first match is
                                // used, with case-sensitive substring tests: a device name of
                                // "speedMphIn" matches neither "enable" nor "mode", then matches
                                // the MPH test and yields an MphIn element whose variable
                                // attribute is the resolved variable's name.
                                if (variable.VariableDeviceName.Contains(SPEED_CTRL_ENABLE_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, SPEED_CTRL_ENABLE);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(SPEED_MODE_NAME) && !variable.VariableDeviceName.Contains("modeIn"))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, SPEED_MODE);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(SPEED_MPH_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, SPEED_MPH);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(SPEED_RPM_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, SPEED_RPM);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(SPEED_CTRL_CAN_OUT1_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, SPEED_CTRL_CAN_OUT1);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(SPEED_CTRL_CAN_OUT2_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, SPEED_CTRL_CAN_OUT2);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(INCOMING_SYNCHRONIZATION_INDICATOR_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, INCOMING_SYNCHRONIZATION_INDICATOR);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(INCOMING_CRUISE_INDICATOR_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, INCOMING_CRUISE_INDICATOR);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(INCOMING_AUTHORITY_INDICATOR_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, INCOMING_AUTHORITY_INDICATOR);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                                else if (variable.VariableDeviceName.Contains(CRUISE_THROTTLE_CURVE_NAME))
                                {
                                    XmlElement output = XmlUtilities.AddXmlElement(speed, CRUISE_THROTTLE_CURVE);
                                    XmlUtilities.AddXmlAttribute(output, "variable", foundVariable.Name);
                                }
                            }
                        }
                    }
                    // Stops after the first application with this name, so a later duplicate with
                    // the same name is ignored.
                    break;
                }
            }

            #endregion

            // The whole document, taken from OuterXml, is converted to UTF-8 bytes and held in
            // memory for the file definition.
            byte[] file = new System.Text.UTF8Encoding().GetBytes(settings.OuterXml);

            // The file name is the application name in lower case plus "-config.xml", so a name of
            // "Cruise" gives "cruise-config.xml", placed at the caller's tarPath.
            FileDefinition fileDef = new FileDefinition()
            {
                File = file,
                TarPath = tarPath,
                FileName = ApplicationName.ToLower() + "-config.xml",
            };

            // Adds to the caller's list rather than replacing it, so files generated earlier by
            // other applications stay in place.
            newList.Add(fileDef);
        }

        /// <summary>
        /// Uses an exact type comparison, so only an entity whose runtime type is exactly
        /// ApplicationDataEmpty is swapped, for a new instance of that same type, before base
        /// initialisation runs.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new ApplicationDataEmpty();
            }
            base.Initialize(foundApp);
        }

        /// <summary>
        /// Returns a new collection on each call; a data type without the SmartCraft substring
        /// yields an empty collection.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            ConfigListItemCollection returnList = new ConfigListItemCollection();

            // For the action registered with "SmartCraft List", Contains("SmartCraft") is true, so
            // the result holds a single "SmartTowCruise" entry with value 1.
            if (actionDataType.Contains(CruiseCommunicationType.SmartCraft.ToString()))
            {
                returnList.Add("SmartTowCruise", "SmartTowCruise", 1);
            }

            return returnList;
        }

    }
}
