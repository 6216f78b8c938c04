/*
 * Sends a touch event at a screen position to a device and turns the reply into a
 * TouchEventMessageReceipt. GetProtoMessageHandler packs TouchX and TouchY into one event key and
 * maps TouchType to a down, move or up event. ConvertToEntityMessageReceipt then reads that
 * handler's receipt object.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class TouchEventMessage : Message
    {
        public static readonly EntityClass TouchEventMessageClass = new EntityClass("TouchEventMessage");

        public static readonly EntityProperty TouchXProperty = new EntityProperty(200, "TouchX");
        
        public int TouchX
        {
            get { return GetValue<int>(TouchXProperty); }
            set { SetValue(TouchXProperty, value); }
        }

        public static readonly EntityProperty TouchYProperty = new EntityProperty(201, "TouchY");
        
        public int TouchY
        {
            get { return GetValue<int>(TouchYProperty); }
            set { SetValue(TouchYProperty, value); }
        }

        public static readonly EntityProperty TouchTypeProperty = new EntityProperty(202, "TouchType");
        
        public TouchActionType TouchType
        {
            get { return GetValue<TouchActionType>(TouchTypeProperty); }
            set { SetValue(TouchTypeProperty, value); }
        }

        public TouchEventMessage()
            : base("TouchEvent")
        {
            Description = "Send Touch";
        }

        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            SendEventMessageHandler handler = new SendEventMessageHandler();
            // X goes in the upper 16 bits and Y is added below: X 100 and Y 50 give 100 * 65536 +
            // 50 = 6553650. Each coordinate is cast to short first, so 70000 becomes 4464, and a
            // negative Y borrows from the X half.
            handler.SendMessage.EventKey = ((short)TouchX << 16) + (short)TouchY;
            // Start maps to TouchDown and Continue to TouchMove; any other TouchActionType value
            // is sent as TouchUp.
            handler.SendMessage.MessageType = (TouchType == TouchActionType.Start ? EventMessageTypes.TouchDown : TouchType == TouchActionType.Continue ? EventMessageTypes.TouchMove: EventMessageTypes.TouchUp);

            return handler;
        }

        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            TouchEventMessageReceipt receipt = new TouchEventMessageReceipt() { OriginalMessage = this };

            SendEventMessageReceipt protoReceipt = protoMessageReceipt.ReceiptMessageObject as SendEventMessageReceipt;
            // A missing receipt object, or one that is not a SendEventMessageReceipt, is treated
            // as failure.
            if (protoReceipt == null || protoReceipt.Status == MessageStatus.Failure)
            {
                receipt.Status = MessageReceiptStatus.Failure;
            }
            else
            {
                receipt.Status = MessageReceiptStatus.Success;
            }

            return receipt;
        }
    }
}
