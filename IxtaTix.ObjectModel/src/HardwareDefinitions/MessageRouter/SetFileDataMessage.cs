/*
 * Uploads a byte array to the hardware's temporary location under the name in FilePath, and
 * reports only success or failure. The handler streams Data from memory and sets progress
 * descriptions. The set-file reply becomes a SetFileDataMessageReceipt that carries nothing but
 * its status.
 */
using System;
using System.IO;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using LanbeTro.Core.Utilities;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Sends a file to the hardware
    /// </summary>
    public class SetFileDataMessage : Message
    {
        #region Properties
        public static readonly EntityClass SetFileDataMessageClass = new EntityClass("SetFileDataMessage");
        public static readonly EntityProperty FilePathProperty = new EntityProperty(190, "FilePath");
        public static readonly EntityProperty DataProperty = new EntityProperty(194, "Data");
        public static readonly EntityProperty ActionProperty = new EntityProperty(195, "Action");

        /// <summary>
        /// Gets or sets the File path of the file in the hardware to be written.
        /// </summary>
        public string FilePath
        {
            get => GetValue<string>(FilePathProperty);
            set => SetValue(FilePathProperty, value);

        }
        public byte[] Data
        {
            get => GetValue<byte[]>(DataProperty);
            set => SetValue(DataProperty, value);

        }

        public int Action
        {
            get => GetValue<int>(ActionProperty);
            set => SetValue(ActionProperty, value);

        }
        #endregion Properties

        #region Constructors

        public SetFileDataMessage()
            : base("SetFileDataMessage")
        {
        }

        #endregion Constructors


        #region Methods
        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            // Data must be set before this call, because both the stream and FileSize are built
            // from it. Taking FileSize from the same array keeps the declared size equal to the
            // bytes sent.
            var fileMessage = new SetFileMessageHandler { FileData = new MemoryStream(Data), SendMessage = { FileSize = Data.Length, Name = FilePath, Location = FileLocation.TempLocation } };

            // Only the file-name part of FilePath is shown. For example, "logs/run1.txt" displays
            // as "Uploading File run1.txt".
            fileMessage.SendDescription = "Uploading File " + Path.GetFileName(fileMessage.SendMessage.Name);
            fileMessage.ReceiptDescription = "Waiting for File Response";

            return fileMessage;
        }
        
        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            var receipt = new SetFileDataMessageReceipt { OriginalMessage = this };
            var setFileMessageReceipt = protoMessageReceipt.ReceiptMessageObject as SetFileMessageReceipt;

            // A reply that is missing, of another type or marked Failure counts as failure.
            if ((setFileMessageReceipt == null) || (setFileMessageReceipt.Status == MessageStatus.Failure))
            {
                receipt.Status = MessageReceiptStatus.Failure;
            }
            else
            {
                receipt.Status = MessageReceiptStatus.Success;
            }
            return receipt;
        }
        
        #endregion Methods
    }

    /// <summary>
    /// Receipt for Set File Data message
    /// </summary>
    public class SetFileDataMessageReceipt : MessageReceipt
    {
        /// <summary>
        /// The receipt carries no data beyond its inherited status.
        /// </summary>
        public static readonly EntityClass SetFileDataMessageReceiptClass = new EntityClass("SetFileDataMessageReceipt");
    }
}
