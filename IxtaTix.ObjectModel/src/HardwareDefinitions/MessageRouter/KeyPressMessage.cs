/*
 * Represents one key press or release to send to a device and turns the device's reply into a
 * receipt. GetProtoMessageHandler builds a send-event handler from KeyCode and KeyPressType. After
 * the exchange, ConvertToEntityMessageReceipt reads that same handler's receipt object and returns
 * a KeyPressMessageReceipt that points back at this message.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class KeyPressMessage : Message
    {
        public static readonly EntityClass KeyPressMessageClass = new EntityClass("KeyPressMessage");

        public static readonly EntityProperty KeyCodeProperty = new EntityProperty(200, "KeyCode");
        
        public int KeyCode
        {
            get { return GetValue<int>(KeyCodeProperty); }
            set { SetValue(KeyCodeProperty, value); }
        }

        public static readonly EntityProperty KeyPressTypeProperty = new EntityProperty(201, "KeyPressType");
        
        public KeyPressTypes KeyPressType
        {
            get { return GetValue<KeyPressTypes>(KeyPressTypeProperty); }
            set 
            { 
                SetValue(KeyPressTypeProperty, value);
                // Each assignment appends the value's name, so setting Up after construction gives
                // "Send Key Up", and a second assignment adds another word instead of replacing
                // it.
                this.Description = this.Description + " " + value.ToString();
            }
        }

        public KeyPressMessage()
            : base("KeyPress")
        {
            Description = "Send Key";
        }

        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            SendEventMessageHandler handler = new SendEventMessageHandler();
            handler.SendMessage.EventKey = KeyCode;
            // Only Up maps to a release event; every other KeyPressTypes value is sent as a press.
            handler.SendMessage.MessageType = (KeyPressType == KeyPressTypes.Up ? EventMessageTypes.KeyRelease : EventMessageTypes.KeyPress);

            return handler;
        }

        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            KeyPressMessageReceipt receipt = new KeyPressMessageReceipt() { OriginalMessage = this };

            SendEventMessageReceipt protoReceipt = protoMessageReceipt.ReceiptMessageObject as SendEventMessageReceipt;
            // A missing receipt object, or one that is not a SendEventMessageReceipt, counts as
            // failure, the same as an explicit Failure status.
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
