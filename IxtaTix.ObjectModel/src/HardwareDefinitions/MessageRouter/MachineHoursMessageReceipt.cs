/*
 * Receipt that carries a machine hours value back as a float; its property id 200 is registered
 * separately from the one MachineHoursMessage declares.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class MachineHoursMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass MachineHoursMessageReceiptClass = new EntityClass("MachineHoursMessageReceipt");
        
        public static readonly EntityProperty MachineHoursProperty = new EntityProperty(200, "MachineHours");

        public float MachineHours
        {
            get { return GetValue<float>(MachineHoursProperty); }
            set { SetValue(MachineHoursProperty, value); }
        }
    }
}
