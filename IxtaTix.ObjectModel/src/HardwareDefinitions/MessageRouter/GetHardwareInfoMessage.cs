/*
 * Asks the hardware to describe itself and maps the reply onto a ConfigurationInfo. The request
 * goes out through a GetDeviceInfoMessageHandler, and the device-info reply is copied field by
 * field into a new GetHardwareInfoMessageReceipt.
 */
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using System.Runtime.Serialization;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Requests the hardware information
    /// </summary>
    [DataContract]
    public class GetHardwareInfoMessage : Message
    {
        /// <summary>
        /// Initializes a new instance of the GetHardwareInfoMessage object
        /// </summary>
        public GetHardwareInfoMessage()
            : base("GetHardwareInfo")
        {
            Description = "Get Hardware Information";
            CANCCPAction = 1;
            CANCCPResource = 4;
            // The queue size here is 1, where GetDataMessage uses 16.
            CANCCPQueueSize = 1;
        }

        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            return new GetDeviceInfoMessageHandler();
        }

        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            // The ConfigurationInfo is created up front, so even a failed receipt carries a
            // non-null, empty info object.
            var receipt = new GetHardwareInfoMessageReceipt { ConfigurationInfo = new ConfigurationInfo(), OriginalMessage = this };
            var protoReceipt = protoMessageReceipt.ReceiptMessageObject as GetDeviceInfoMessageReceipt;

            // Only the reply's type is checked. Unlike the file messages, no status is examined,
            // so any GetDeviceInfoMessageReceipt counts as success.
            if (protoReceipt == null)
            {
                receipt.Status = MessageReceiptStatus.Failure;
            }
            else
            {
                // Only the listed fields are copied, and all other ConfigurationInfo members keep
                // their defaults.
                receipt.Status = MessageReceiptStatus.Success;
                receipt.ConfigurationInfo.DeviceName = protoReceipt.DeviceName;
                receipt.ConfigurationInfo.DeviceFamily = protoReceipt.DeviceFamily;
                receipt.ConfigurationInfo.LoaderVersion = protoReceipt.LoaderVersion;
                receipt.ConfigurationInfo.ConfigurationVersion = protoReceipt.ConfigurationVersion;
                receipt.ConfigurationInfo.AppVersion = protoReceipt.ApplicationVersion;
                receipt.ConfigurationInfo.OSVersion = protoReceipt.OSVersion;
                receipt.ConfigurationInfo.ScreenInfoData = protoReceipt.ScreenInfoData;
                receipt.ConfigurationInfo.SerialNumber = protoReceipt.SerialNumber;
                receipt.ConfigurationInfo.BootCount = protoReceipt.BootCount;
                receipt.ConfigurationInfo.PartNumber = protoReceipt.PartNumber;
                receipt.ConfigurationInfo.MacAddress = protoReceipt.MacAddress;
            }
            return receipt;
        }
        public static readonly EntityClass GetHardwareInfoMessageClass = new EntityClass("GetHardwareInfoMessage");

    }
}
