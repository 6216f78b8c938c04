/*
 * Fetches a named file from the hardware's temporary location and returns its bytes.
 * GetProtoMessageHandler builds a get-file request from FilePath. ConvertToEntityMessageReceipt
 * turns the reply into a GetFileDataMessageReceipt whose Data holds the file contents on success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using LanbeTro.Core.Utilities;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Requests a file from the hardware
    /// </summary>
    public class GetFileDataMessage : Message
    {
        #region Properties
        public static readonly EntityClass GetFileDataMessageClass = new EntityClass("GetFileDataMessage");
        public static readonly EntityProperty FilePathProperty = new EntityProperty(190, "FilePath");

        /// <summary>
        /// Gets or sets the File path of the file in the hardware to be retrieved.
        /// </summary>
        public string FilePath
        {
            get => GetValue<string>(FilePathProperty);
            set => SetValue(FilePathProperty, value);

        }
        #endregion Properties

        #region Constructors

        public GetFileDataMessage()
            : base("GetFileDataMessage")
        {
        }

        #endregion Constructors


        #region Methods
        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            // Location is fixed to TempLocation, so only the file name varies between requests.
            return new GetFileMessageHandler { SendMessage = { Name = this.FilePath, Location = FileLocation.TempLocation } };
        }
        
        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            var receipt = new GetFileDataMessageReceipt {OriginalMessage = this};
            var getFileMessageReceipt = protoMessageReceipt.ReceiptMessageObject as GetFileMessageReceipt;

            // A reply that is missing, of another type or marked Failure gives a failed receipt,
            // and Data stays unset.
            if ((getFileMessageReceipt == null) || (getFileMessageReceipt.Status == MessageStatus.Failure))
            {
                receipt.Status = MessageReceiptStatus.Failure;
            }
            else
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The handler's FileData is copied from its current position to the end into a
                    // new array. FileData is not disposed here.
                    protoMessageReceipt.FileData.CopyTo(memoryStream);
                    receipt.Data = memoryStream.ToArray();
                }
                receipt.Status = MessageReceiptStatus.Success;
            }
            return receipt;
        }
        
        #endregion Methods
    }

    /// <summary>
    /// The file bytes are stored under property id 193.
    /// </summary>
    public class GetFileDataMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass GetFileDataMessageReceiptClass = new EntityClass("GetFileDataMessageReceipt");
        public static readonly EntityProperty DataProperty = new EntityProperty(193, "Data");

        /// <summary>
        /// Gets or sets the file data retrieved from the hardware.
        /// </summary>
        public byte[] Data
        {
            get => GetValue<byte[]>(DataProperty);
            set => SetValue(DataProperty, value);

        }
    }
}
