/*
 * Sends the first part of the transmit buffer as transfer commands of six bytes each. It stops at
 * 48 bytes, or at the largest multiple of six the buffer holds, and then hands over to
 * CCPStateContinueTransmit, which sends the rest.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    /// <summary>
    /// Begins the transmit of a byte array.  Returns the BeginTransmit Continue
    /// </summary>
    class CCPStateBeginTransmit : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            // Blocks the calling thread for 250 ms before the next state is created.
            Thread.Sleep(250);
            return new CCPStateContinueTransmit();
        }
        public CCPStateBeginTransmit()
            : base()
        {

        }
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            byte[] data = canProcessContext.TransmitMessage.ToArray();
            // A 20-byte message gives 20 - 20 % 6 = 18, which is three full transfers; a 100-byte
            // message is capped at 48, which is eight transfers.
            long HeaderLength = 48;
            if (canProcessContext.TransmitMessage.Length < 48)
                HeaderLength = canProcessContext.TransmitMessage.Length - (canProcessContext.TransmitMessage.Length % 6);

            // TransmitIndex lives on the shared context, so the continue state resumes exactly
            // where this loop stops.
            while (canProcessContext.TransmitIndex < HeaderLength)
            {
                CommandReceiveObject transfer_cro = new CommandReceiveObject();
                PrepareCommand(transfer_cro, (byte)CCPActionTypes.CCPCommandTransfer);
                Int32 TransferReadCount = 0;

                //Pack this command with 6 bytes.
                for (int index = 0; index < 6; index++)
                {
                    //If we don't have enough data, pad the command buffer with the data flagged by 
                    //@ref CCPSentDataIndications.DataIndicationEndOfData.
                    byte responseDataIndication = (byte)CCPSentDataIndications.DataIndicationEndOfData;
                    if (canProcessContext.TransmitIndex < canProcessContext.TransmitMessage.Length)
                    {
                        TransferReadCount++;
                        responseDataIndication = data[canProcessContext.TransmitIndex];
                    }
                    transfer_cro.CommandData[index] = responseDataIndication;
                    // The index advances for every slot, including padding.
                    canProcessContext.TransmitIndex++;
                }
                WorkItems.Add(PrepareCRO(transfer_cro));
            }
            return WorkItems;
        }
    }
}
