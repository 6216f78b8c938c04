/*
 * Uploads the script generated from the current configuration so the hardware can compile it, and
 * returns the result text. The script bytes are produced when the message is constructed. A
 * SetFileMessageHandler sends them as CompileScript.txt into the script folder, and the set-file
 * reply becomes a CompileScriptMessageReceipt carrying its Results.
 */
using System.IO;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using LanbeTro.Core.Utilities;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Sends the generated script to the hardware for compiling
    /// </summary>
    public class CompileScriptMessage : Message
    {
        public static readonly EntityClass CompileScriptMessageClass = new EntityClass("CompileScriptMessage");
        public static readonly EntityProperty ScriptTextProperty = new EntityProperty(201, "ScriptText");

        /// <summary>
        /// Gets or sets the Script text that is compiled
        /// </summary>
        public byte[] ScriptText
        {
            get => GetValue<byte[]>(ScriptTextProperty);
            set => SetValue(ScriptTextProperty, value);

        }

        public CompileScriptMessage()
            : base("CompileScript")
        {
            // The script is generated once, here. Later changes to the configuration are not sent
            // unless ScriptText is reassigned.
            ScriptText = Script.GenerateScriptFile(ConfigurationService.CurrentConfiguration, true);
            Description = "Compiling Script";
            CanCancel = true;
            MessageType = MessageType.Both;
        }

        public override IProtobufferMessageHandler GetProtoMessageHandler()
        {
            ConfigurationService.DisplayStatus(25, "Preparing Script");
            // Both timeouts are int.MaxValue, so neither the upload nor the wait for the compile
            // reply times out. FileSize comes from the same array the stream wraps, so the two
            // always agree.
            return new SetFileMessageHandler{ ReceiptTimeout = int.MaxValue, SendTimeout = int.MaxValue, FileData = new MemoryStream(ScriptText), SendMessage = {Location = FileLocation.eScriptFolder, FileSize = this.ScriptText.Length, Name = "CompileScript.txt"}};
        }

        public override MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            var receipt = new CompileScriptMessageReceipt { OriginalMessage = this };
            var setFileMessageReceipt = protoMessageReceipt.ReceiptMessageObject as SetFileMessageReceipt;

            // A null covers a reply of any other type as well as a missing one. On failure Results
            // is left unset, so callers should check Status first.
            if ((setFileMessageReceipt == null) || (setFileMessageReceipt.Status == MessageStatus.Failure))
            {
                receipt.Status = MessageReceiptStatus.Failure;
            }
            else
            {
                receipt.Status = MessageReceiptStatus.Success;
                receipt.Results = setFileMessageReceipt.Results;
            }
            return receipt;
        }
    }

    public class CompileScriptMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass CompileScriptMessageReceiptClass = new EntityClass("CompileScriptMessageReceipt");
        public static readonly EntityProperty ResultsProperty = new EntityProperty(201, "Results");

        /// <summary>
        /// Gets or sets the results of the receipt
        /// </summary>
        public string Results
        {
            get => GetValue<string>(ResultsProperty);
            set => SetValue(ResultsProperty, value);

        }

        public CompileScriptMessageReceipt()
        {
        }
    }
}
