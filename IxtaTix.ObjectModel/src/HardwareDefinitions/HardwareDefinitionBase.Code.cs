using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using Proto = IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Members for hardware definitions written in code (the LowCost/PowerPro family and the
    /// IxtaTix.HardwareDefinitions assembly) rather than read from a HardwareDefinition model:
    /// they start from an empty model, override DefinitionName and the other identity members,
    /// and set their keys, ports, screen, applications and channels themselves.
    /// </summary>
    public abstract partial class HardwareDefinitionBase
    {
        private readonly bool isDefinedInCode;

        /// <summary>
        /// The device configuration file of the current configuration, for definitions that build one
        /// (the VRU string editor's Generate).
        /// </summary>
        public virtual byte[] CreateConfigurationFile(bool buildFullInstall)
        {
            throw new NotSupportedException($"{DefinitionName} builds no single configuration file.");
        }

        /// <summary>
        /// The hardware family of each registered definition, by definition name and by family name
        /// (the name or family a connected device reports).
        /// </summary>
        public virtual Dictionary<string, string> GetSupportedHardwareList()
        {
            var list = new Dictionary<string, string>();
            foreach (HardwareDefinitionBase definition in Definitions.Values)
            {
                list.TryAdd(definition.DefinitionName, definition.DeviceFamily.ToString());
                list.TryAdd(definition.DeviceFamily.ToString(), definition.DeviceFamily.ToString());
            }
            return list;
        }

        /// <summary>
        /// Starts a definition written in code from an empty hardware model.
        /// </summary>
        protected HardwareDefinitionBase()
            : this(new Proto.HardwareDefinition()
            {
                OTP = new Proto.OtpSettings(),
                CommunicationCapabilities = new Proto.CommunicationCapabilities(),
                SystemCapabilities = new Proto.SystemCapabilities(),
                MediaCapabilities = new Proto.MediaCapabilities(),
                ScreenCapabilities = new Proto.ScreenCapabilities(),
            })
        {
            isDefinedInCode = true;
        }

        /// <summary>
        /// Sizes and feature switches of a definition written in code.
        /// </summary>
        public CapacitiesLimitsAndFeatures CapacitiesLimitsAndFeatures { get; } = new CapacitiesLimitsAndFeatures();

        /// <summary>
        /// Marks models configured through the simplified designer.
        /// </summary>
        public bool SimplifiedUI { get; set; }

        /// <summary>
        /// Modes a configurable channel of each port type can take, by caption (the channels read
        /// them from InputOutputDefinition, keyed by port type without the mapping bit).
        /// </summary>
        protected Dictionary<InputOutputPortType, ConfigListItemCollection> InputOutputModes => InputOutputDefinition.InputOutputModes;

        /// <summary>
        /// Runs from PrepareDefinition once InputOutputDefinition exists; a definition written in
        /// code adds its channels here.
        /// </summary>
        protected virtual void OnBuildInputOutputDefinition()
        {
        }
    }
}
