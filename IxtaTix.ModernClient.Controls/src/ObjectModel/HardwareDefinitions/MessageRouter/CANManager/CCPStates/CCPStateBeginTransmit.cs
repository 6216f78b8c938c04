/*
 * Sends the first part of TransmitMessage as commands with code 0x23, six bytes each, and moves
 * TransmitIndex forward. After that state is done it pauses 250 ms and hands over to
 * CCPStateContinueTransmit.
 */
using System.Threading;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
    {
    class CCPStateBeginTransmit : CCPState
        {

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
            {
            Thread.Sleep(250);

            return new CCPStateContinueTransmit();
            }

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
            {
            //We assume the file is split into 8 byte messages currently
            var bytes = canProcessContext.TransmitMessage.ToArray();
            // At most 48 bytes, i.e. eight commands, are sent here. A shorter stream is rounded
            // down to a multiple of six. Example: length 20 gives end 18, so three commands cover
            // bytes 0 to 17.
            long end = 48;
            if (canProcessContext.TransmitMessage.Length < 48)
                end = canProcessContext.TransmitMessage.Length - (canProcessContext.TransmitMessage.Length % 6);

            // The loop starts from the current TransmitIndex, so an index already at or past end
            // adds no command.
            while (canProcessContext.TransmitIndex < end)
                {

                CommandReceiveObject cro = new CommandReceiveObject();
                PrepareCommand(cro, 0x23);

                int count = 0;
                for (int i = 0; i < 6; i++)
                    {

                    // Positions past the array are padded with 0xff.
                    byte byteToSend = 0xff;

                    if (canProcessContext.TransmitIndex < bytes.Length)
                        {
                        count++;
                        byteToSend = bytes[canProcessContext.TransmitIndex];
                        }

                    cro.CommandData[i] = byteToSend;

                    // The index moves on for every one of the six slots, padding included.
                    canProcessContext.TransmitIndex++;
                    }
                WorkItems.Add(PrepareCRO(cro));
                }

            return WorkItems;
            }
        }
    }
