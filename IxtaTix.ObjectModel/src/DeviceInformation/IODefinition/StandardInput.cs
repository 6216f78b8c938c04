/*
 * Standard input port with a sample rate, plus a panel type resolved by name for editing it.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class StandardInput : InputOutputPortBase
    {

        #region EntityClass
        public readonly static EntityClass StandardInputClass = new EntityClass(nameof(StandardInput));
        #endregion

        #region Properties
        public readonly static EntityProperty SampleRateProperty = new EntityProperty(301, nameof(SampleRate));
        public int SampleRate { get => GetValue<int>(SampleRateProperty); set => SetValue(SampleRateProperty, value); }
        #endregion
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.StandardInputPanel, IxtaTix.WindowsClient");     
        /// <summary>
        /// SampleRate uses id 301, the same id as in StandardAnalogInputBase, but defaults to 100
        /// here instead of that class's 200.
        /// </summary>
        public StandardInput()
        {
            SampleRate = 100;
        }
    }
}
