/*
 * Announces an upcoming transfer with command 0x21, then hands off to CCPStateBeginTransmit.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal class CCPStatePrepareTransmit : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateBeginTransmit();
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            var cro = new CommandReceiveObject();
            this.PrepareCommand(cro, 0x21);
            // Bytes 0 and 1 hold the low 16 bits of Action, and bytes 2 to 5 hold the buffer
            // length, each least significant first; a 300-byte buffer gives 2C 01 00 00. Bits of
            // Action above 16 are not sent.
            cro.CommandData[0] = (byte)(((int)canProcessContext.Action >> 0) & 0xFF);
            cro.CommandData[1] = (byte)(((int)canProcessContext.Action >> 8) & 0xFF);
            cro.CommandData[2] = (byte)(((canProcessContext.TransmitMessage.Length >> 0) & 0xFF));
            cro.CommandData[3] = (byte)(((canProcessContext.TransmitMessage.Length >> 8) & 0xFF));
            cro.CommandData[4] = (byte)(((canProcessContext.TransmitMessage.Length >> 16) & 0xFF));
            cro.CommandData[5] = (byte)(((canProcessContext.TransmitMessage.Length >> 24) & 0xFF));
            this.WorkItems.Add(this.PrepareCRO(cro));
            return this.WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            return base.VerifyWorkItem(canProcessContext, message);
        }
    }
}
