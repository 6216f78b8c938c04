using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    /// <summary>
    /// This state prepares the slave code to receive a download message.  All communication prior to this stage 
    /// is to authenticate the user with a seed/key.
    /// </summary>
    internal class CCPStatePrepareTransmit : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateBeginTransmit();
        }
        /// <summary>
        /// This command prepares the microprocessor for a download with the WORD Type as specified by the context 
        /// parameter and the length of the entire byte stream.
        /// </summary>
        /// <param name="canProcessContext"></param>
        /// <returns></returns>
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            CommandReceiveObject prepareDownload = new CommandReceiveObject();
            PrepareCommand(prepareDownload, (byte)CCPActionTypes.CCPCommandPrepareTransfer);
            //Let the instruction type use the first 2 bytes
            //Pack the Transfer Data Length into the remaining 4 bytes 
            prepareDownload.CommandData[0] = (Byte)(((Int32)canProcessContext.Action) & 0x00FF);
            prepareDownload.CommandData[1] = (Byte)((((Int32)canProcessContext.Action) >> 8) & 0x00FF);
            prepareDownload.CommandData[2] = (Byte)((canProcessContext.TransmitMessage.Length) & 0x00FF);
            prepareDownload.CommandData[3] = (Byte)(((canProcessContext.TransmitMessage.Length) >> 8) & 0x00FF);
            prepareDownload.CommandData[4] = (Byte)(((canProcessContext.TransmitMessage.Length) >> 16) & 0x00FF);
            prepareDownload.CommandData[5] = (Byte)(((canProcessContext.TransmitMessage.Length) >> 24) & 0x00FF);
            WorkItems.Add(PrepareCRO(prepareDownload));
            return WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            return base.VerifyWorkItem(canProcessContext, message);
        }
    }
}
