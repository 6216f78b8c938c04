/*
 * Builds at construction the whole list of frames that writes a memory image. The list starts with
 * a set-memory-pointer command for the program address, then has program-transfer commands of six
 * image bytes each, a compressed command for a final partial group, and an empty compressed
 * command that closes the update. GetWorkItems only returns that list. GetNextState then writes a
 * success receipt into the first receive stream and hands over to CCPStateDisconnect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal class CCPStateCodeUpdate : CCPState
    {
        public CCPStateCodeUpdate(UInt32 programAddress,byte[] memory)
            : base()
        {
            CommandReceiveObject set_memory = new CommandReceiveObject();
            PrepareCommand(set_memory, (byte)CCPActionTypes.CCPCommandSetMemoryPointer);
            //Address Extension
            set_memory.CommandData[0] = 0;
            //Align to Word boundary 2 bytes
            set_memory.CommandData[1] = 0;
            //Address to Write To
            set_memory.CommandData[2] = (byte)(programAddress >> 24);
            // The address goes out most significant byte first, in data bytes 2 to 5.
            set_memory.CommandData[3] = (byte)(programAddress >> 16);
            set_memory.CommandData[4] = (byte)(programAddress >> 8);
            set_memory.CommandData[5] = (byte)(programAddress);
            WorkItems.Add(PrepareCRO(set_memory));


            UInt32 i = 0;
            // i moves by six per group, counting padding slots, so it can end past memory.Length;
            // an empty image skips the loop and sends only the pointer and closing frames.
            while (i < memory.Length)
            {
                set_memory = new CommandReceiveObject();
                Byte bytesWritten = 0x00;
                //Begins with a File Transfer 6 Byte Update
                PrepareCommand(set_memory, (byte)CCPActionTypes.CCPCommandProgramTransfer);
                for (int j = 0; j < 6; j++)
                {
                    //If we have no more data to send , pad the command buffer with the data flagged by 
                    //@ref CCPSentDataIndications.DataIndicationEndOfData.
                    byte responseDataIndication = (byte)CCPSentDataIndications.DataIndicationEndOfData;
                    if (i < memory.Length)
                    {
                        responseDataIndication = memory[i];
                        bytesWritten++;
                    }
                    set_memory.CommandData[j] = responseDataIndication;
                    i++;
                }
                // With a 14-byte image, groups 0-5 and 6-11 are full transfers. The third group
                // holds bytes 12 and 13 plus four pads, so it becomes a compressed command with
                // data [2, m12, m13, pad, pad, pad]: the count comes first and the last pad is
                // dropped.
                if (bytesWritten < 6)
                {
                    // Only the command code is replaced; the counter set by PrepareCommand is
                    // kept.
                    set_memory.CommandCode = (byte)CCPActionTypes.CCPCommandProgramCompressed;
                    set_memory.CommandData[5] = set_memory.CommandData[4];
                    set_memory.CommandData[4] = set_memory.CommandData[3];
                    set_memory.CommandData[3] = set_memory.CommandData[2];
                    set_memory.CommandData[2] = set_memory.CommandData[1];
                    set_memory.CommandData[1] = set_memory.CommandData[0];
                    set_memory.CommandData[0] = bytesWritten;
                }
                if (bytesWritten > 0)
                {
                    WorkItems.Add(PrepareCRO(set_memory));
                }
            }
            //Send an empty CCPCommandProgramCompressed to trigger PIC Code to finish CodeUpdate
            set_memory = new CommandReceiveObject();
            // Sent even when the image length is a multiple of six, so the update always ends with
            // this frame.
            PrepareCommand(set_memory, (byte)CCPActionTypes.CCPCommandProgramCompressed);
            WorkItems.Add(PrepareCRO(set_memory));
        }

        /// <summary>
        /// Reports success into the first receive stream as a receipt serialized in the large
        /// device format. The receipt type follows the context action, and the next state always
        /// disconnects.
        /// </summary>
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            MessageReceipt response;

            // A bootloader load reports a bootloader-file receipt; every other action reports a
            // data receipt.
            if(canProcessContext.Action == CCPDataActions.CCPActionLoadBootLoader)
            { 
                response = new LoadBootloaderFileMessageReceipt()
                    {
                        Status = MessageReceiptStatus.Success
                    };
            }
            else
            {
                response = new LoadDataMessageReceipt()
                    {
                        Status=MessageReceiptStatus.Success
                    };
            }
            using (MemoryStream data = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat).SerializeEntity(response))
            {
                // The receipt bytes are copied out before the using block disposes the stream.
                canProcessContext.ReceiveMessages[0].Write(data.ToArray(), 0, (int)data.Length);
            }
            return new CCPStateDisconnect();
        }
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            return WorkItems;
        }
    }
}
