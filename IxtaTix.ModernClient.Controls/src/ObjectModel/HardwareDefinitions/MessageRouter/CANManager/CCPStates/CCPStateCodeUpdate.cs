/*
 * Builds the whole code download in its constructor. First comes one 0x02 command with
 * programAddress big-endian in data bytes 2 to 5. Then memory follows in six-byte 0x22 commands,
 * and a short last chunk is recoded as 0x18 with its length put first. A closing 0x18 command with
 * empty data ends the list. GetWorkItems returns this fixed list. Afterwards GetNextState writes a
 * serialized success receipt to ReceiveMessages[0] and moves to CCPStateDisconnect.
 */
using System;
using System.Collections.Generic;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
    {
    class CCPStateCodeUpdate : CCPState
        {
        public CCPStateCodeUpdate(uint programAddress, byte[] memory)
            {
            CommandReceiveObject cro = new CommandReceiveObject();
            PrepareCommand(cro, 0x02);

            cro.CommandData[0] = 0x00;
            cro.CommandData[1] = 0x00;
            // Example: programAddress 0x00012345 gives data bytes 00 00 00 01 23 45.
            cro.CommandData[2] = (byte)(programAddress >> 24);
            cro.CommandData[3] = (byte)(programAddress >> 16);
            cro.CommandData[4] = (byte)(programAddress >> 8);
            cro.CommandData[5] = (byte)(programAddress);
            WorkItems.Add(PrepareCRO(cro));

            uint i = 0;
            while (i < memory.Length)
                {
                cro = new CommandReceiveObject();
                byte actualLength = 0;
                PrepareCommand(cro, 0x22);

                for (int j = 0; j < 6; j++)
                    {
                    byte data = 0xff;
                    if (i < memory.Length)
                        {
                        data = memory[i];
                        actualLength++;
                        }

                    cro.CommandData[j] = data;
                    i++;
                    }

                // Example: 14 bytes of memory give chunks of 6, 6 and 2. The last one, [b12, b13,
                // ff, ff, ff, ff], becomes [2, b12, b13, ff, ff, ff] with code 0x18. The shift
                // drops only padding, since fewer than six bytes are real.
                if (actualLength < 6)
                    {
                    cro.CommandCode = 0x18;
                    cro.CommandData[5] = cro.CommandData[4];
                    cro.CommandData[4] = cro.CommandData[3];
                    cro.CommandData[3] = cro.CommandData[2];
                    cro.CommandData[2] = cro.CommandData[1];
                    cro.CommandData[1] = cro.CommandData[0];
                    cro.CommandData[0] = actualLength;
                    }

                if (actualLength > 0)
                    WorkItems.Add(PrepareCRO(cro));
                }

            // Always appended. When the memory length is a multiple of six, this is the only 0x18
            // command.
            cro = new CommandReceiveObject();
            PrepareCommand(cro, 0x18);
            WorkItems.Add(PrepareCRO(cro));
            }

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
            {
            // The receipt type depends on the action: bootloader loads get a
            // LoadBootloaderFileMessageReceipt, and all other actions get a
            // LoadDataMessageReceipt.
            if (canProcessContext.Action == CCPDataActions.CCPActionLoadBootLoader)
                {
                //Send the response message
                LoadBootloaderFileMessageReceipt messageReceipt = new LoadBootloaderFileMessageReceipt() { Status = MessageReceiptStatus.Success };
                using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, null).SerializeEntity(messageReceipt))
                    canProcessContext.ReceiveMessages[0].Write(stream.ToArray(), 0, (int)stream.Length);
                }
            else
                {
                LoadDataMessageReceipt messageReceipt = new LoadDataMessageReceipt() { Status = MessageReceiptStatus.Success };
                using (var stream = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, null).SerializeEntity(messageReceipt))
                    canProcessContext.ReceiveMessages[0].Write(stream.ToArray(), 0, (int)stream.Length);
                }

            return new CCPStateDisconnect();
            }

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
            {
            return WorkItems;
            }
        }
    }
