/*
 * Defines the hardware application for high current power distribution modules. The constructor
 * registers hardware actions, a listen-only variable and script help entries, and tags each action
 * with a data-type string that GetActionList later matches to build the list of eligible outputs.
 * Those lists are read from the HighCurrentPdmData stored under this application's name in the
 * current configuration; Initialize creates that data when the application still holds empty data.
 * Verify adds the four feedback unit abbreviations defined on HighCurrentPdmOutput before base
 * verification, GetExportObjects appends the modules to the base export list, and
 * GetOvercurrentList builds the selectable shutdown levels.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    public class HighCurrentPdmApplication : HardwareApplication
    {
        public const string ApplicationDescriptionString = "High Current IX3212 (PDM) Manager";

        /// <summary>
        /// These strings are both the action data types attached in the constructor and the keys
        /// GetActionList compares against (all but OvercurrentOverrideType). Changing a value
        /// changes which list an action offers.
        /// </summary>
        public const string HighCurrentPdmOutputType = "HighCurrentPdmOutputIDs";
        public const string HighCurrentPdmHighSideOutputType = "HighCurrentPdmHighSideOutputIDs";
        public const string PositionOverrideOutputType = "PositionOverrideOutputIDs";
        public const string PositionHysteresisOutputType = "PositionHysteresisOutputIDs";
        public const string OvercurrentOverrideType = "OvercurrentOverrideType";

        /// <summary>
        /// The panel type is looked up by assembly-qualified name on each get rather than
        /// referenced. Type.GetType returns null when that assembly or type cannot be loaded, which
        /// leaves a single null entry in the list.
        /// </summary>
        public override List<Type> UserInterfaceTypes => new List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.HighCurrentPdmAppPanel, IxtaTix.WindowsClient") };

        public HighCurrentPdmApplication() : base(ApplicationTypes.HighCurrentPdmApp, ApplicationDescriptionString)
        {
            // Each action's second argument selects the list it is offered: plain outputs, high
            // side outputs, or the narrower H-bridge position lists. The braking and H-bridge mode
            // actions use the plain output list.
            Actions.Add(new HardwareAction("DisableOutput", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("EnableOutput", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("HighPriorityUpdate", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("SetPwmCommandMode", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("SetPositionCommandMode", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("PositionOverride", PositionOverrideOutputType));
            // Only this action carries an ActionDataType. Its OvercurrentOverrideType has no
            // branch in GetActionList, so its list comes from the base class.
            Actions.Add(new HardwareAction("OvercurrentOverride", OvercurrentOverrideType) { ActionDataType = typeof(PDMOverCurrentShutdownAction) });               
            Actions.Add(new HardwareAction("DisableHighSideOutput", HighCurrentPdmHighSideOutputType));
            Actions.Add(new HardwareAction("EnableHighSideOutput", HighCurrentPdmHighSideOutputType));
            Actions.Add(new HardwareAction("SetHBridgeMode", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("EnableBraking", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("DisableBraking", HighCurrentPdmOutputType));
            Actions.Add(new HardwareAction("PositionHysteresis", PositionHysteresisOutputType));

            // Stored under the key listenOnlyModeEnabled, with a name made from the application
            // type's string form plus ".ListenOnlyModeEnabled".
            this.Variables.Add("listenOnlyModeEnabled", new HardwareVariable(ApplicationTypes.HighCurrentPdmApp.ToString() + ".ListenOnlyModeEnabled"));
        
            // Script help entries: each key matches its ScriptItemName, and the signature and
            // description strings carry bold and italic markup for display. Eight functions are
            // described here, fewer than the thirteen actions above; braking, H-bridge mode,
            // overcurrent and hysteresis have no entry.
            this.ProgrammingFunctions.Add("hcpdmDisableOutput", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmDisableOutput</b>( uint hcpdmOutputID )",
                ScriptItemDescription = @"<i>Disables the specified High Current PDM output.</i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmDisableOutput"
            });

            this.ProgrammingFunctions.Add("hcpdmEnableOutput", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmEnableOutput</b>( uint hcpdmOutputID )",
                ScriptItemDescription = @"<i>Enables the specified High Current PDM output.</i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmEnableOutput"
            });

            this.ProgrammingFunctions.Add("hcpdmDisableHighSideOutput", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmDisableHighSideOutput</b>( uint hcpdmHighSideOutputID )",
                ScriptItemDescription = @"<i>Disables the specified High Current PDM High Side Output. </i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmDisableHighSideOutput"
            });

            this.ProgrammingFunctions.Add("hcpdmEnableHighSideOutput", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmEnableHighSideOutput</b>( uint hcpdmHighSideOutputID )",
                ScriptItemDescription = @"<i>Enables the specified High Current PDM High Side Output. </i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmEnableHighSideOutput"
            });

            this.ProgrammingFunctions.Add("hcpdmHighPriorityUpdate", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmHighPriorityUpdate</b>( uint hcpdmOutputID )",
                ScriptItemDescription = @"<i>Updates the specified High Current PDM output with high priority (no queueing).</i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmHighPriorityUpdate"
            });

            this.ProgrammingFunctions.Add("hcpdmSetPwmCommandMode", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmSetPwmCommandMode</b>( uint hcpdmOutputID )",
                ScriptItemDescription = @"<i>Sets the specified High Current PDM output to PWM command mode.</i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmSetPwmCommandMode"
            });

            this.ProgrammingFunctions.Add("hcpdmSetPositionCommandMode", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmSetPositionCommandMode</b>( uint hcpdmOutputID )",
                ScriptItemDescription = @"<i>Sets the specified High Current PDM output to position command mode (only applies for outputs using motor model).</i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmSetPositionCommandMode"
            });

            this.ProgrammingFunctions.Add("hcpdmPositionOverride", new ScriptInfo
            {
                ScriptItemSignature = @"<b>hcpdmPositionOverride</b>( uint hcpdmOutputID )",
                ScriptItemDescription = @"<i>Overrides the current position reading for the specified High Current PDM output (only applies for outputs using motor model).</i>",
                ScriptItemReturnValue = @"void",
                ScriptItemName = "hcpdmPositionOverride"
            });

            // Script objects are documented by name and description only, with no return value
            // set.
            this.ProgrammingObjects.Add("HCPdmOutputIDs", new ScriptInfo
            {
                ScriptItemSignature = @"<b>HCPdmOutputIDs</b>",
                ScriptItemName = "HCPdmOutputIDs",
                ScriptItemDescription = "<i>List of High Current PDM Output Handles (IDS) available in this configuration</i>"
            });

            this.ProgrammingObjects.Add("HCPdmHighSideOutputIDs", new ScriptInfo
            {
                ScriptItemSignature = @"<b>HCPdmHighSideOutputIDs</b>",            
                ScriptItemName = "HCPdmHighSideOutputIDs",
                ScriptItemDescription = "<i>List of High Current PDM High Side Output Handles (IDs) available in this configuration</i>"
            });

        }

        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            // Output lists come from the data stored on this application's entry in the current
            // configuration, found by name. The as cast gives null for any other data type, and
            // the base list is used instead.
            var data = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.HighCurrentPdmApp.ToString()).ApplicationDataEntity as HighCurrentPdmData;
            if (data == null) return base.GetActionList(actionDataType);

            // The plain and high side lists come from the public static builders below, which
            // other callers can also use.
            if (actionDataType == HighCurrentPdmOutputType) return GetOutputTypes(data);
            if (actionDataType == HighCurrentPdmHighSideOutputType) return GetHighSideOutputTypes(data);
            if (actionDataType == PositionOverrideOutputType)
            {
                // True HBridge mode with motor model.
                ConfigListItemCollection items = new ConfigListItemCollection();
                foreach (HighCurrentPowerDistributionModule module in data.HighCurrentPowerDistributionModules)
                {
                    // An output qualifies only if it is a HighCurrentPdmOutput with a mapped
                    // variable, is in HBridge mode, and has its position override variable mapped.
                    // An H-bridge output whose override variable is unmapped is left out.
                    foreach (InputOutputPortBase item in module.InputsOutputs.Where(x => x is HighCurrentPdmOutput 
                        && !string.IsNullOrEmpty(x.MappedVariable) 
                        && (x as HighCurrentPdmOutput).OutputMode == PdmOutputMode.HBridge
                        && !string.IsNullOrEmpty((x as HighCurrentPdmOutput).PositionOverrideVariable.MappedVariable)))
                    {
                        // Each entry pairs the display description with a script identifier
                        // derived from it, plus the port's GUID string and object id. Modules and
                        // ports keep their stored order.
                        items.Add(item.VariableDescription, Script.CreateIdentifier(item.VariableDescription), item.GuidAsString, item.ObjectId);
                    }
                }
                return items;
            }
            if (actionDataType == PositionHysteresisOutputType)
            {
                // True HBridge mode with motor model.
                ConfigListItemCollection items = new ConfigListItemCollection();
                foreach (HighCurrentPowerDistributionModule module in data.HighCurrentPowerDistributionModules)
                {
                    // Same filter as the position override list, except that the required mapping
                    // is the position hysteresis variable.
                    foreach (InputOutputPortBase item in module.InputsOutputs.Where(x => x is HighCurrentPdmOutput
                        && !string.IsNullOrEmpty(x.MappedVariable)
                        && (x as HighCurrentPdmOutput).OutputMode == PdmOutputMode.HBridge
                        && !string.IsNullOrEmpty((x as HighCurrentPdmOutput).PositionHysteresisVariable.MappedVariable)))
                    {
                        items.Add(item.VariableDescription, Script.CreateIdentifier(item.VariableDescription), item.GuidAsString, item.ObjectId);
                    }
                }
                return items;
            }

            // Reached for OvercurrentOverrideType and for any unrecognised data type.
            return base.GetActionList(actionDataType);
        }

        public static ConfigListItemCollection GetOutputTypes(HighCurrentPdmData data)
        {
            ConfigListItemCollection items = new ConfigListItemCollection();
            foreach (HighCurrentPowerDistributionModule module in data.HighCurrentPowerDistributionModules)
            {
                // Selection is by port type AnalogOut, not by class, so any analog output port
                // with a mapped variable is listed. Unmapped ports are skipped.
                foreach (InputOutputPortBase item in module.InputsOutputs.Where(x => x.PortType == InputOutputPortType.AnalogOut
                && !string.IsNullOrEmpty(x.MappedVariable)))
                {
                    items.Add(item.VariableDescription, Script.CreateIdentifier(item.VariableDescription), item.GuidAsString, item.ObjectId);
                }
            }
            return items;
        }

        public static ConfigListItemCollection GetHighSideOutputTypes(HighCurrentPdmData data)
        {
            ConfigListItemCollection items = new ConfigListItemCollection();
            foreach (HighCurrentPowerDistributionModule module in data.HighCurrentPowerDistributionModules)
            {
                // Same as GetOutputTypes but for HighSideOutput ports. A module without such ports
                // contributes nothing, and no modules gives an empty collection.
                foreach (InputOutputPortBase item in module.InputsOutputs.Where(x => x.PortType == InputOutputPortType.HighSideOutput && !string.IsNullOrEmpty(x.MappedVariable)))
                {
                    items.Add(item.VariableDescription, Script.CreateIdentifier(item.VariableDescription), item.GuidAsString, item.ObjectId);
                }
            }
            return items;
        }

        protected override void Initialize(ApplicationInformation foundApp)
        {
            // A missing application is ignored before base initialization runs.
            if (foundApp == null)
            {
                return;
            }
            base.Initialize(foundApp);
            // The exact type check means only ApplicationDataEmpty itself is replaced, not a
            // subclass. Data already of another type is kept as loaded.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                // Build Application Data
                foundApp.ApplicationDataEntity = new HighCurrentPdmData();
            }
        }

        /// <summary>
        /// Adds no generated files: newList and tarPath are left untouched for this application.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
        }
        
        public override void Validate(ValidationItemCollection validationItems)
        {
            // Base checks run first, then the stored data entity adds its own items to the same
            // collection. The entity is taken from the current configuration, not from a
            // parameter.
            base.Validate(validationItems);
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.HighCurrentPdmApp.ToString()).ApplicationDataEntity.Validate(validationItems);
        }

        public override List<EntityBase> GetExportObjects(ApplicationInformation applicationInformation)
        {
            // Returns null for a missing application. Otherwise the modules are appended after
            // whatever the base list holds, so that list is changed in place.
            if (applicationInformation == null) return null;
            HighCurrentPdmData data = applicationInformation.ApplicationDataEntity as HighCurrentPdmData;

            var items = base.GetExportObjects(applicationInformation);
            foreach (HighCurrentPowerDistributionModule item in data.HighCurrentPowerDistributionModules)
            {
                items.Add(item);
            }
            return items;

        }

        public override ApplicationInformation Verify(ConfigurationRoot configuration)
        {
            // The four feedback units are added before base verification so that it sees them.
            // Repeated calls add nothing once each abbreviation exists.
            AddUnitIfMissing(HighCurrentPdmOutput.CurrentFeedbackUnitAbbr, configuration);
            AddUnitIfMissing(HighCurrentPdmOutput.PositionFeedbackUnitAbbr, configuration);
            AddUnitIfMissing(HighCurrentPdmOutput.PowerFeedbackUnitAbbr, configuration);
            AddUnitIfMissing(HighCurrentPdmOutput.RateFeedbackUnitAbbr, configuration);
            return base.Verify(configuration);
        }

        void AddUnitIfMissing(string unitAbbr, ConfigurationRoot configuration)
        {
            // Matching is by exact, case-sensitive abbreviation, and a new unit gets only its
            // abbreviation set.
            if(configuration.CultureConfiguration.Units.FirstOrDefault(x=>x.UnitAbbr == unitAbbr) == null)
            {
                configuration.CultureConfiguration.Units.Add(new Unit { UnitAbbr = unitAbbr });
            }
        }

        public static ConfigListItemCollection GetOvercurrentList(HighCurrentPowerDistributionModule powerDistributionModule)
        {   
            _ = powerDistributionModule.ModuleType;
            // Upper bound of the loop, giving levels 1 through 15 after the zero entry.
            int a = 16;
            ConfigListItemCollection overcurrentItems = new ConfigListItemCollection();
            // The zero level is added separately. The loop starts at i = 2, so the list goes 0.0,
            // 5.0, 7.5 and never offers 2.5.
            overcurrentItems.Add(" " + string.Format("{0:F1}", (0.00)), PdmOvercurrentShutdownLevel.Amps00p0);
            for (int i = 2; i <= a; i++)
            {
                // The text is i * 2.5 with one decimal in the current culture, padded with a
                // leading space below 10 so labels line up, and the value is the level cast from i
                // - 1. For i = 3, 7.5 gives " 7.5" with level 2; for i = 16, 40.0 gives "40.0"
                // with level 15.
                overcurrentItems.Add((((i * 2.5) < 10) ? " " : string.Empty) + string.Format("{0:F1}", (i * 2.5)), (PdmOvercurrentShutdownLevel)(i - 1));
            }
            // Sixteen entries in all, from 0.0 to 40.0.
            return overcurrentItems;
        }
    }    
}
