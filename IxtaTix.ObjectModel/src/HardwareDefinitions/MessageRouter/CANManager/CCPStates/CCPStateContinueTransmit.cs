/*
 * Sends what is left of the transmit buffer after CCPStateBeginTransmit as six-byte transfer
 * commands. A final short group becomes a compressed command with its byte count first, and the
 * state always closes with an empty compressed command. CCPStateBeginDownloadType follows.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal class CCPStateContinueTransmit : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateBeginDownloadType();
        }
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            byte[] data = canProcessContext.TransmitMessage.ToArray();

            // Starts from the TransmitIndex that the begin state left on the context; if the whole
            // message was already sent there, only the closing frame is built.
            while (canProcessContext.TransmitIndex < canProcessContext.TransmitMessage.Length)
            {
                CommandReceiveObject transfer_cro = new CommandReceiveObject();
                PrepareCommand(transfer_cro, (byte)CCPActionTypes.CCPCommandTransfer);
                Int32 TransferReadCount = 0;

                //Pack this command with 6 bytes if data is available, else send CCPSentDataIndications.DataIndicationEndOfData.
                for (int index = 0; index < 6; index++)
                {
                    byte responseDataIndication = (byte)CCPSentDataIndications.DataIndicationEndOfData;
                    if (canProcessContext.TransmitIndex < canProcessContext.TransmitMessage.Length)
                    {
                        TransferReadCount++;
                        responseDataIndication = data[canProcessContext.TransmitIndex];
                    }
                    transfer_cro.CommandData[index] = responseDataIndication;
                    canProcessContext.TransmitIndex++;
                }
                //The last command to send needs to be compressed if fewer than 6 bytes were available
                if (TransferReadCount < 6)
                {
                    transfer_cro.CommandCode = (byte)CCPActionTypes.CCPCommandCompressed;
                    transfer_cro.CommandData[5] = transfer_cro.CommandData[4];
                    transfer_cro.CommandData[4] = transfer_cro.CommandData[3];
                    transfer_cro.CommandData[3] = transfer_cro.CommandData[2];
                    transfer_cro.CommandData[2] = transfer_cro.CommandData[1];
                    transfer_cro.CommandData[1] = transfer_cro.CommandData[0];
                    transfer_cro.CommandData[0] = (byte)TransferReadCount;
                }
                WorkItems.Add(PrepareCRO(transfer_cro));
            }
            //Send an empty CCPCommandCompressed to trigger PIC Code to finish Transmit
            CommandReceiveObject prepare_to_transfer = new CommandReceiveObject();
            // PrepareCommand sets only the code and counter, so the data byte set before it is
            // kept.
            prepare_to_transfer.CommandData[0] = 0;
            PrepareCommand(prepare_to_transfer, (byte)CCPActionTypes.CCPCommandCompressed);
            WorkItems.Add(PrepareCRO(prepare_to_transfer));
            return WorkItems;
        }
    }
}
