/*
 * Frequency input port holding a sample count and a FrequencyType mode. Its editor panel type is
 * looked up by name at runtime.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class FrequencyInput : InputOutputPortBase
    {

        #region EntityClass
        public readonly static EntityClass FrequencyInputClass = new EntityClass(nameof(FrequencyInput));
        #endregion

        #region Properties
        public readonly static EntityProperty NumberOfSamplesProperty = new EntityProperty(200, nameof(NumberOfSamples));
        public int NumberOfSamples
        {
            get => GetValue<int>(NumberOfSamplesProperty);
            set => SetValue(NumberOfSamplesProperty, value);
        }

        public readonly static EntityProperty FrequencyInputTypeProperty = new EntityProperty(201, nameof(FrequencyInputType));
        public FrequencyType FrequencyInputType
        {
            get => GetValue<FrequencyType>(FrequencyInputTypeProperty);
            set => SetValue(FrequencyInputTypeProperty, value);
        }

        #endregion

        /// <summary>
        /// Type.GetType with an assembly-qualified name returns null when the client assembly or
        /// type cannot be found, so callers get null here rather than an exception.
        /// </summary>
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.FrequencyInputPanel, IxtaTix.WindowsClient");      
    }
}
