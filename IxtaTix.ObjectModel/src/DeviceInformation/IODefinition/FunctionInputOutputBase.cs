/*
 * Base for function-style ports such as RelayOutput and FunctionDigitalInput. It holds three
 * variable mappings, for the function, active and action indicators, and creates each one in the
 * constructor. It names the relay panel as the editor.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class FunctionInputOutputBase : InputOutputPortBase
    {
        #region EntityClass
        #endregion

        #region Properties

        /// <summary>
        /// The three indicator mappings use ids 305 to 307 and are serialized in the config tool
        /// format and in both device formats.
        /// </summary>
        public readonly static VariableMappingProperty FunctionIndicatorProperty = new VariableMappingProperty(305, nameof(FunctionIndicator)) { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat };
        public VariableMappingEntityBaseSingle FunctionIndicator { get => GetValue<VariableMappingEntityBaseSingle>(FunctionIndicatorProperty); set => SetValue(FunctionIndicatorProperty, value); }

        public readonly static VariableMappingProperty ActiveIndicatorProperty = new VariableMappingProperty(306, nameof(ActiveIndicator)) { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat };
        public VariableMappingEntityBaseSingle ActiveIndicator { get => GetValue<VariableMappingEntityBaseSingle>(ActiveIndicatorProperty); set => SetValue(ActiveIndicatorProperty, value); }

        public readonly static VariableMappingProperty ActionIndicatorProperty = new VariableMappingProperty(307, nameof(ActionIndicator)) { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat };
        public VariableMappingEntityBaseSingle ActionIndicator { get => GetValue<VariableMappingEntityBaseSingle>(ActionIndicatorProperty); set => SetValue(ActionIndicatorProperty, value); }

        #endregion
        /// <summary>
        /// Subclasses that don't override this, FunctionDigitalInput included, are also edited in
        /// the relay panel. The result is null if the client type cannot be resolved.
        /// </summary>
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.RelayPanel, IxtaTix.WindowsClient");
        /// <summary>
        /// New mapping objects are assigned so that all three indicator getters return non-null
        /// right after construction.
        /// </summary>
        public FunctionInputOutputBase()
        {
            FunctionIndicator = new VariableMappingEntityBaseSingle();
            ActiveIndicator = new VariableMappingEntityBaseSingle();
            ActionIndicator = new VariableMappingEntityBaseSingle();
        }

    }
}
