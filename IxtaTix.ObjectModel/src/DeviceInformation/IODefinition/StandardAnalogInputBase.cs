/*
 * Analog input port base holding a sample count, sample rate, operation mode, selected curve
 * reference and output unit type. The operation modes it offers are looked up in the hardware
 * definition of the current configuration.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class StandardAnalogInputBase : InputOutputPortBase
    {
        #region * Properties
        #region EntityClass
        /// <summary>
        /// The class is registered under the name StandardAnalogInputBase, whatever the field
        /// itself is called.
        /// </summary>
        public readonly static EntityClass AnalogResistiveInputOutputChannel1Class = new EntityClass(nameof(StandardAnalogInputBase));
        #endregion

        #region Properties
        public readonly static EntityProperty NumberOfSamplesProperty = new EntityProperty(200, nameof(NumberOfSamples));
        public readonly static EntityProperty SampleRateProperty = new EntityProperty(301, nameof(SampleRate));
        public readonly static EntityProperty OperationModeProperty = new EntityProperty(303, nameof(OperationMode));
        public readonly static EntityPointerProperty SelectedCurveProperty = new EntityPointerProperty(305, nameof(SelectedCurve));
        /// <summary>
        /// OutputUnitType is the only property here with explicit format flags: the config tool
        /// format and the large device format.
        /// </summary>
        public readonly static EntityProperty OutputUnitTypeProperty = new EntityProperty(306, nameof(OutputUnitType)) { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        /// <summary>
        /// Looks up the mode list under the key PortType.ClearMappingBit(). Returns null when no
        /// configuration is loaded or when the hardware definition has no entry for that key.
        /// Checking ContainsKey first avoids a KeyNotFoundException from the indexer.
        /// </summary>
        public ConfigListItemCollection ModeValues
        {
            get
            {
                if (ConfigurationService.CurrentConfiguration == null)
                    return null;
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.InputOutputDefinition.InputOutputModes.ContainsKey(PortType.ClearMappingBit()))
                    return ConfigurationService.CurrentConfiguration.HardwareDefinition.InputOutputDefinition.InputOutputModes[PortType.ClearMappingBit()];
                else return null;
            }
        }     
        public string SelectedCurve { get => GetValue<string>(SelectedCurveProperty); set => SetValue(SelectedCurveProperty, value); }
        public int NumberOfSamples { get => GetValue<int>(NumberOfSamplesProperty); set => SetValue(NumberOfSamplesProperty, value); }
        public AnalogInputVariableUnitType OutputUnitType { get => GetValue<AnalogInputVariableUnitType>(OutputUnitTypeProperty); set => SetValue(OutputUnitTypeProperty, value); }
        public int SampleRate { get => GetValue<int>(SampleRateProperty); set => SetValue(SampleRateProperty, value); }
        public int OperationMode { get => GetValue<int>(OperationModeProperty); set => SetValue(OperationModeProperty, value); }
        #endregion
        /// <summary>
        /// Defaults are an empty SelectedCurve, a sample rate of 200 and one sample. OperationMode
        /// and OutputUnitType are not set here.
        /// </summary>
        public StandardAnalogInputBase()
        {
            SelectedCurve = string.Empty;
            SampleRate = 200;
            NumberOfSamples = 1;
        }
        #endregion
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.StandardResistiveInputPanel, IxtaTix.WindowsClient");           
    }
}
