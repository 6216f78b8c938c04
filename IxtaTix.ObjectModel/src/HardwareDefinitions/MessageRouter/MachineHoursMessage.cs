/*
 * Message carrying a float machine hours value under property id 200, with its own method name,
 * description and CANCCP settings.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Overrides neither GetProtoMessageHandler nor ConvertToEntityMessageReceipt, so both throw
    /// NotImplementedException from the Message base.
    /// </summary>
    public class MachineHoursMessage : Message
    {
        public static readonly EntityClass MachineHoursMessageClass = new EntityClass("MachineHoursMessage");

        public static readonly EntityProperty MachineHoursProperty = new EntityProperty(200, "MachineHours");
        
        public float MachineHours
        {
            get { return GetValue<float>(MachineHoursProperty); }
            set { SetValue(MachineHoursProperty, value); }
        }

        public MachineHoursMessage()
            : base("MachineHours")
        {
            Description = "Machine Hours";
            this.CANCCPAction = 1;
            this.CANCCPResource = 4;
            // Queue size is 1 here, compared with 16 for the load messages.
            this.CANCCPQueueSize = 1;
        }
    }
}
