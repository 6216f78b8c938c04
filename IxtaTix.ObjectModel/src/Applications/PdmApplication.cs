/*
 * Defines the hardware application for power distribution modules. Its constructor registers the
 * hardware actions, a listen-only variable, and the script functions and objects offered for
 * programming. At run time, GetActionList and Validate look up this application's data entity by
 * name in the current configuration. Initialize replaces an empty data entity with a new PdmData,
 * so the later PdmData casts can succeed. Verify adds the feedback units before base verification,
 * GetExportObjects appends each module to the exported objects, and GetOvercurrentList builds the
 * overcurrent level choices for one module.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;

using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Applications.ApplicationData;

namespace IxtaTix.ObjectModel.Applications
{
	public class PdmApplication : HardwareApplication
	{
		#region Public Constants

		public const string ApplicationDescriptionString = "IX3212 (PDM) Manager";
		/// <summary>
		/// These strings also serve as action data-type keys. GetActionList compares against the
		/// literal values rather than these constants, so renaming one means changing both places.
		/// </summary>
		public const string PdmOutputType = "PdmOutputIDs";
		public const string PositionOverrideOutputType = "PositionOverrideOutputIDs";
		public const string PositionHysteresisOutputType = "PositionHysteresisOutputIDs";
		public const string OvercurrentOverrideType = "OvercurrentOverrideType";
		#endregion
		#region Public Properties

		public override List<Type> UserInterfaceTypes
		{
			get
			{
				// The panel type is resolved by its assembly-qualified name, so it comes from the
				// client assembly at run time. Type.GetType returns null when that assembly or
				// type cannot be found.
				return new List<Type>{Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.PdmAppPanel, IxtaTix.WindowsClient")};
			}
		}

		#endregion

		#region Constructors 

		public PdmApplication()
			: base( ApplicationTypes.PdmApp, ApplicationDescriptionString ) 
		{
			#region Actions and variables

			// The second argument of each action is the data-type key that GetActionList later
			// uses to decide which outputs are offered for that action.
			Actions.Add(new HardwareAction("DisableOutput", PdmOutputType, ""));
			Actions.Add(new HardwareAction("EnableOutput", PdmOutputType, ""));
			Actions.Add(new HardwareAction("HighPriorityUpdate", PdmOutputType, ""));
			Actions.Add(new HardwareAction("SetPwmCommandMode", PdmOutputType, ""));
			Actions.Add(new HardwareAction("SetPositionCommandMode", PdmOutputType, ""));
			Actions.Add(new HardwareAction("PositionOverride", PositionOverrideOutputType, ""));
			// This action also carries its own data type. Its key has no branch in GetActionList,
			// so it falls through to the base list.
			Actions.Add(new HardwareAction("OvercurrentOverride", OvercurrentOverrideType, "") { ActionDataType = typeof(PDMOverCurrentShutdownAction)});
			Actions.Add(new HardwareAction("SetHighSideMode", PdmOutputType, ""));
			Actions.Add(new HardwareAction("SetHBridgeMode", PdmOutputType, ""));
			Actions.Add(new HardwareAction("EnableBraking", PdmOutputType, ""));
			Actions.Add(new HardwareAction("DisableBraking", PdmOutputType, ""));
			Actions.Add(new HardwareAction("PositionHysteresis", PositionHysteresisOutputType, ""));
			// The variable name is the application type followed by ".ListenOnlyModeEnabled".
			Variables.Add("listenOnlyModeEnabled", new HardwareVariable(ApplicationTypes.PdmApp + ".ListenOnlyModeEnabled"));
			#endregion
			#region Programming functions

			// Signatures and descriptions carry HTML bold and italic tags, and ScriptItemName
			// repeats the dictionary key.
			ProgrammingFunctions.Add("pdmDisableOutput", new ScriptInfo
			{
				ScriptItemSignature = "<b>pdmDisableOutput</b>( uint pdmOutputID )",
				ScriptItemDescription = "<i>Disables the specified PDM output.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "pdmDisableOutput",
			});
			ProgrammingFunctions.Add("pdmEnableOutput", new ScriptInfo
			{
				ScriptItemSignature = "<b>pdmEnableOutput</b>( uint pdmOutputID )",
				ScriptItemDescription = "<i>Enables the specified PDM output.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "pdmEnableOutput",
			});
			ProgrammingFunctions.Add("pdmHighPriorityUpdate", new ScriptInfo
			{
				ScriptItemSignature = "<b>pdmHighPriorityUpdate</b>( uint pdmOutputID )",
				ScriptItemDescription = "<i>Updates the specified PDM output with high priority (no queueing).</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "pdmHighPriorityUpdate",
			});

			ProgrammingFunctions.Add("pdmSetPwmCommandMode", new ScriptInfo
			{
				ScriptItemSignature = "<b>pdmSetPwmCommandMode</b>( uint pdmOutputID )",
				ScriptItemDescription = "<i>Sets the specified PDM output to PWM command mode.</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "pdmSetPwmCommandMode",
			});
			ProgrammingFunctions.Add("pdmSetPositionCommandMode", new ScriptInfo
			{
				ScriptItemSignature = "<b>pdmSetPositionCommandMode</b>( uint pdmOutputID )",
				ScriptItemDescription = "<i>Sets the specified PDM output to position command mode (only applies for outputs using motor model).</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "pdmSetPositionCommandMode",
			});
			ProgrammingFunctions.Add("pdmPositionOverride", new ScriptInfo
			{
				ScriptItemSignature = "<b>pdmPositionOverride</b>( uint pdmOutputID )",
				ScriptItemDescription = "<i>Overrides the current position reading for the specified PDM output (only applies for outputs using motor model).</i>",
				ScriptItemReturnValue = "void",
				ScriptItemName = "pdmPositionOverride",
			});
			#endregion
			#region Programming objects
			// The key and ScriptItemName use the same string as the PdmOutputType action data
			// type.
			ProgrammingObjects.Add("PdmOutputIDs", new ScriptInfo
			{
				ScriptItemSignature = "<b>PdmOutputIDs</b>",
				ScriptItemName = PdmOutputType,
				ScriptItemDescription = "<i>List of PDM Output Handles (IDS) available in this configuration</i>",
			});
			#endregion
		}
		#endregion

		public override ConfigListItemCollection GetActionList(string actionDataType)
		{
			// Looks up the application by name and casts its data entity. A missing application,
			// missing data, or data of another type all give null here.
			var pdmApp = (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.PdmApp.ToString())?.ApplicationDataEntity) as PdmData;

			if (pdmApp == null)
			{
				// Without PdmData, the base behaviour applies to every key.
				return base.GetActionList(actionDataType);
			}

			if (actionDataType == "PdmOutputIDs")
			{
				return GetOutputTypes(pdmApp);
			}
			else if (actionDataType == "PositionOverrideOutputIDs")
			{
				var returnValue = new ConfigListItemCollection();
				foreach (var pdm in pdmApp.PowerDistributionModules)
				{
					// An output qualifies only if it is a PdmOutput, has a mapped variable, is in
					// HBridge mode, and also has its position-override variable mapped. Each match
					// adds its description, a script identifier built from that description, its
					// GUID string and its object id.
					foreach (var pdmOutput in pdm.InputsOutputs.Where(x => x is PdmOutput && (!string.IsNullOrEmpty(x.MappedVariable)) && ((x as PdmOutput).OutputMode == PdmOutputMode.HBridge) && (!string.IsNullOrEmpty((x as PdmOutput).PositionOverrideVariable.MappedVariable))))
					{
						returnValue.Add(pdmOutput.VariableDescription, IxtaTix.ObjectModel.Programming.Script.CreateIdentifier(pdmOutput.VariableDescription), pdmOutput.GuidAsString, pdmOutput.ObjectId);
					}
				}
				return returnValue;
			}
			if (actionDataType == "PositionHysteresisOutputIDs")
			{
				var returnValue = new ConfigListItemCollection();
				foreach (var pdm in pdmApp.PowerDistributionModules)
				{
					// Uses the same filter as the position-override branch, except that the
					// position-hysteresis variable must be mapped instead.
					foreach (var pdmOutput in pdm.InputsOutputs.Where(x => x is PdmOutput && (!string.IsNullOrEmpty(x.MappedVariable)) && ((x as PdmOutput).OutputMode == PdmOutputMode.HBridge) && (!string.IsNullOrEmpty((x as PdmOutput).PositionHysteresisVariable.MappedVariable))))
					{
						returnValue.Add(pdmOutput.VariableDescription, IxtaTix.ObjectModel.Programming.Script.CreateIdentifier(pdmOutput.VariableDescription), pdmOutput.GuidAsString, pdmOutput.ObjectId);
					}
				}
				return returnValue;
			}
			return base.GetActionList(actionDataType);
		}
		/// <summary>
		/// Lists every analog-out port with a mapped variable across all modules, in module order
		/// and then port order, whatever the port's output mode.
		/// </summary>
		public static ConfigListItemCollection GetOutputTypes(PdmData data)
		{
			var returnValue = new ConfigListItemCollection();
			foreach (var pdm in data.PowerDistributionModules)
			{
				foreach (var p in pdm.InputsOutputs.Where(x => x.PortType == InputOutputPortType.AnalogOut && !string.IsNullOrEmpty(x.MappedVariable)))
				{
					returnValue.Add(p.VariableDescription, IxtaTix.ObjectModel.Programming.Script.CreateIdentifier(p.VariableDescription), p.GuidAsString, p.ObjectId);
				}
			}
			return returnValue;
		}

		protected override void Initialize(ApplicationInformation foundApp)
		{
			// A null application returns before base initialization runs.
			if (foundApp == null)
			{
				return;
			}
			base.Initialize(foundApp);

			// The comparison is on the exact type, so only an ApplicationDataEmpty instance itself
			// is replaced by a fresh PdmData, and existing data of any other type is kept.
			if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
			{
				foundApp.ApplicationDataEntity = new PdmData();
			}
		}

		/// <summary>
		/// Adds no files of its own to the generated configuration.
		/// </summary>
		protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, System.Collections.Generic.List<FileDefinition> newList)
		{

		}

		public override void Validate(ValidationItemCollection validationItems)
		{
			// Base validation runs first, then the stored application data validates itself, with
			// null passed as the second argument.
			base.Validate(validationItems);
			var pdmApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.PdmApp.ToString())?.ApplicationDataEntity;
			pdmApp.Validate(validationItems, null);
		}

		public override List<IxtaTix.ObjectModel.Framework.EntityBase> GetExportObjects(ApplicationInformation applicationInformation)
		{
			if (applicationInformation == null)
			{
				return null;
			}
			var pdmData = applicationInformation.ApplicationDataEntity as PdmData;

			// Modules are appended after whatever the base returns, one entry per
			// PowerDistributionModule.
			var returnValue = base.GetExportObjects(applicationInformation);

			foreach(var pdm in pdmData.PowerDistributionModules)
			{
				returnValue.Add(pdm);
			}
			return returnValue;
		}

		public override ApplicationInformation Verify(ConfigurationRoot configuration)
		{
			// Makes sure the four feedback unit abbreviations exist in the culture configuration
			// before base verification runs.
			AddUnitIfMissing(PdmOutput.CurrentFeedbackUnitAbbr, configuration);
			AddUnitIfMissing(PdmOutput.PositionFeedbackUnitAbbr, configuration);
			AddUnitIfMissing(PdmOutput.PowerFeedbackUnitAbbr, configuration);
			AddUnitIfMissing(PdmOutput.RateFeedbackUnitAbbr, configuration);

			return base.Verify(configuration);
		}

		private void AddUnitIfMissing(string unitAbbr, ConfigurationRoot configuration)
		{
			// Matching is by exact abbreviation string, so repeated calls add no duplicate unit. A
			// newly added unit has only its abbreviation set.
			var currentUnit = configuration.CultureConfiguration.Units.FirstOrDefault(x => x.UnitAbbr == unitAbbr);
			if (currentUnit == null)
			{
				configuration.CultureConfiguration.Units.Add(new IxtaTix.ObjectModel.Framework.Unit { UnitAbbr = unitAbbr });
			}
		}
		public static ConfigListItemCollection GetOvercurrentList(PowerDistributionModule powerDistributionModule)
		{
			// PDM24V modules get 6 steps and all other types get 10. Because the loop bound is
			// inclusive, this yields 7 or 11 levels.
			var steps = powerDistributionModule.ModuleType == PdmType.PDM24V ? 6 : 10;
			var overCurrentList = new ConfigListItemCollection();
			for (var i = 0; i <= steps; i++)
			{
				// The label is i × 2.5 with one decimal, padded with a leading space below 10 so
				// labels line up: i=3 gives " 7.5" and i=4 gives "10.0". The value is i cast to
				// PdmOvercurrentShutdownLevel, so each step maps to the enum value with the same
				// number.
				overCurrentList.Add((((i * 2.5) < 10) ? " " : string.Empty) + $"{i * 2.5:F1}", (PdmOvercurrentShutdownLevel)i);
			}

			return overCurrentList;
		}
	}
}
