/*
 * Downloads the screen capture image from the hardware's script folder and returns its bytes on a
 * GetScreenShotMessageReceipt. The receipt's GetBitmap property may re-encode those bytes.
 */
using LanbeTro.Core.Utilities;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Requests a screen shot from the hardware
    /// </summary>
    public class GetScreenShotMessage : Message
    {
        public static readonly EntityClass GetScreenShotMessageClass = new EntityClass("GetScreenShotMessage");

        
        /// <summary>
        /// Initializes a new instance of the GetScreenShotMessage object
        /// </summary>
        public GetScreenShotMessage()
            : base("GetScreenShot")
        {
            CanCancel = true;
            Description = "Getting Screen Shot";
            MessageType = MessageType.Download;
        }


        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            // The connect, send and receipt waits are each limited to 5000 ms, so an unresponsive
            // device makes the request fail within seconds.
            return new GetFileMessageHandler { SendMessage = { Location = FileLocation.eScriptFolder, Name = @"ScreenCapture.png" }, ConnectionTimeout = 5000, ReceiptTimeout = 5000, SendTimeout = 5000 };
         }

        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            var receipt = new GetScreenShotMessageReceipt { OriginalMessage = this };
            var getFileMessageReceipt = protoMessageReceipt.ReceiptMessageObject as GetFileMessageReceipt;

            // A reply that is missing, of another type or marked Failure gives a failed receipt,
            // and Image stays unset.
            if ((getFileMessageReceipt == null) || (getFileMessageReceipt.Status == MessageStatus.Failure))
            {
                receipt.Status = MessageReceiptStatus.Failure;
            }
            else
            {
                receipt.Status = MessageReceiptStatus.Success;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The returned stream is read from its current position to the end.
                    protoMessageReceipt.FileData.CopyTo(memoryStream);
                    receipt.Image = memoryStream.ToArray();
                }
            }
            return receipt;
        }
    }
}
