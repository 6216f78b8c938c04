/*
 * Sends a typed block of data to a device, where a DataMessageEnumeration value decides how the
 * payload travels. The type is stored as four bytes in DataEnumeration and decoded on demand. For
 * CurrentClock the constructor also fills the inherited Data with a clock stamp.
 * GetProtoMessageHandler picks a reboot event or a file upload by type, and
 * ConvertToEntityMessageReceipt maps the handler that came back into a LoadDataMessageReceipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core.ProtoConduit;
using System.IO;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadDataMessage : LoadMessage
    {
        public static readonly EntityClass LoadDataMessageClass = new EntityClass("LoadDataMessage");

        /// <summary>
        /// Uses id 190, apart from the 200 and 201 that LoadMessage takes for its own properties.
        /// </summary>
        public static readonly EntityProperty DataEnumerationProperty = new EntityProperty(190, "DataEnumeration");
        
        public byte[] DataEnumeration
        {
            get { return GetValue<byte[]>(DataEnumerationProperty); }
            set { SetValue(DataEnumerationProperty, value); }
        }

        public DataMessageEnumeration DataMessageEnumeration
        {
            // Reads the first four bytes as an Int32 in platform byte order, the same order the
            // setter writes; it throws if DataEnumeration holds null or fewer than four bytes.
            get { return (DataMessageEnumeration)BitConverter.ToInt32(DataEnumeration, 0); }
            set { this.DataEnumeration = BitConverter.GetBytes((Int32)value); }
        }

        public LoadDataMessage()
        {
            this.Description = "Load Data";
            this.CANCCPAction = 1;
            this.CANCCPResource = 64;
            this.CANCCPQueueSize = 16;
        }

        /// <summary>
        /// Chains only to the implicit LoadMessage constructor, not to the parameterless one above,
        /// so Description and the CANCCP fields stay at their defaults for instances built this
        /// way.
        /// </summary>
        public LoadDataMessage(DataMessageEnumeration type)
        {
            this.DataMessageEnumeration = type;
            
            // Every other type leaves Data unset here, so callers must assign it before an Otp or
            // NorImage upload, because those handlers read Data.Length.
            if (type == DataMessageEnumeration.CurrentClock)
                this.GetCurrentClock();
        }

        /// <summary>
        /// Packs eight Int16 values, two bytes each in platform byte order, into a 16-byte payload:
        /// offset hours and minutes, then the year, month, day, hour, minute and second of the
        /// current UTC time.
        /// </summary>
        private void GetCurrentClock()
        {
            List<byte> data = new List<byte>();

            // The UTC zone's base offset is zero, so the first four bytes are always zero.
            TimeSpan offset = TimeZoneInfo.Utc.BaseUtcOffset;
            data.AddRange(BitConverter.GetBytes((Int16)offset.Hours));
            data.AddRange(BitConverter.GetBytes((Int16)offset.Minutes));

            DateTime now = DateTime.UtcNow;

            data.AddRange(BitConverter.GetBytes((Int16)now.Year));
            data.AddRange(BitConverter.GetBytes((Int16)now.Month));
            data.AddRange(BitConverter.GetBytes((Int16)now.Day));
            data.AddRange(BitConverter.GetBytes((Int16)now.Hour));
            data.AddRange(BitConverter.GetBytes((Int16)now.Minute));
            data.AddRange(BitConverter.GetBytes((Int16)now.Second));

            this.Data = data.ToArray();
        }

        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            // Reboot carries no payload, so it is sent as a bare event rather than a file.
            if (this.DataMessageEnumeration == DataMessageEnumeration.RebootDisplay)
            {
                SendEventMessageHandler handler = new SendEventMessageHandler();
                handler.SendMessage.MessageType = EventMessageTypes.MSG_ID_EVENT_REBOOT_VP;

                return handler;
            }
            else if (this.DataMessageEnumeration == DataMessageEnumeration.Otp)
            {
                SetFileMessageHandler handler = new SetFileMessageHandler();
                // Both timeouts are raised to int.MaxValue so that neither the upload nor the wait
                // for programming to finish is cut short by the handler's default limits.
                handler.ReceiptTimeout = int.MaxValue;
                handler.SendTimeout = int.MaxValue;

                // Throws NullReferenceException if Data was never set, since its length becomes
                // the declared file size.
                handler.SendMessage.FileSize = this.Data.Length;
                handler.SendMessage.Location = FileLocation.TempLocation;
                handler.SendMessage.Name = "OTPData.bin";
                handler.FileData = new MemoryStream(this.Data);
                handler.SendDescription = "Uploading OTP Data";
                handler.ReceiptDescription = "Waiting for OTP Program to Complete";

                return handler;
            }
            else if (this.DataMessageEnumeration == DataMessageEnumeration.NorImage)
            {
                SetFileMessageHandler handler = new SetFileMessageHandler();
                handler.ReceiptTimeout = int.MaxValue;
                handler.SendTimeout = int.MaxValue;

                handler.SendMessage.FileSize = this.Data.Length;
                handler.SendMessage.Location = FileLocation.TempLocation;
                handler.SendMessage.Name = "NORImage.bin";
                handler.FileData = new MemoryStream(this.Data);
                handler.SendDescription = "Uploading NOR Image";
                handler.ReceiptDescription = "Waiting for NOR Image to Program";

                return handler;
            }
            else if (this.DataMessageEnumeration == DataMessageEnumeration.CurrentClock)
            {
                // The 16-byte clock payload uses the handler's default timeouts and sets no
                // progress descriptions.
                SetFileMessageHandler handler = new SetFileMessageHandler();

                handler.SendMessage.FileSize = this.Data.Length;
                handler.SendMessage.Location = FileLocation.TempLocation;
                handler.SendMessage.Name = "CurrentTime.bin";
                handler.FileData = new MemoryStream(this.Data);

                return handler;
            }

            // Any other DataMessageEnumeration value has no transport here and fails at hand-off.
            throw new NotImplementedException();
        }

        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            LoadDataMessageReceipt receipt = new LoadDataMessageReceipt() { OriginalMessage = this };

            // Branches on the handler's type rather than on DataMessageEnumeration, so the receipt
            // matches whichever handler was used; a missing or mismatched receipt object counts as
            // failure.
            if (protoMessageReceipt is SetFileMessageHandler)
            {
                SetFileMessageReceipt protoReceipt = protoMessageReceipt.ReceiptMessageObject as SetFileMessageReceipt;
                if (protoReceipt == null || protoReceipt.Status == MessageStatus.Failure)
                {
                    receipt.Status = MessageReceiptStatus.Failure;
                }
                else
                {
                    receipt.Status = MessageReceiptStatus.Success;
                }
            }
            else if (protoMessageReceipt is SendEventMessageHandler)
            {
                SendEventMessageReceipt protoReceipt = protoMessageReceipt.ReceiptMessageObject as SendEventMessageReceipt;
                if (protoReceipt == null || protoReceipt.Status == MessageStatus.Failure)
                {
                    receipt.Status = MessageReceiptStatus.Failure;
                }
                else
                {
                    receipt.Status = MessageReceiptStatus.Success;
                }
            }

            // If the handler is neither type, Status is never assigned and keeps whatever default
            // the entity store returns.
            return receipt;
        }
    }
}
