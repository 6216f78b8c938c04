/*
 * Tachometer output port holding a double multiplier, plus a panel type resolved by name for
 * editing it.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class TachometerOutput : InputOutputPortBase
    {

        #region EntityClass
        public readonly static EntityClass TachometerOutputClass = new EntityClass(nameof(TachometerOutput));
        #endregion

        #region Properties
        public readonly static EntityProperty MultiplierProperty = new EntityProperty(200, nameof(Multiplier));
        public double Multiplier { get => GetValue<double>(MultiplierProperty); set => SetValue(MultiplierProperty, value); }
        #endregion
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.TachometerOutputPanel, IxtaTix.WindowsClient");      
        /// <summary>
        /// Starts at 1, which leaves whatever it multiplies unchanged.
        /// </summary>
        public TachometerOutput()
        {
            Multiplier = 1;
        }
    }
}
