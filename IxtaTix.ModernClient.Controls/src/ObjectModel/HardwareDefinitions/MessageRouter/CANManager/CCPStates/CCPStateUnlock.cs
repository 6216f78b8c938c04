/*
 * Sends the key computed from the seed as command 0x13. It then continues to block loading or to
 * CCPStatePrepareTransmit, the same choice CCPStateGetSeed makes when no unlock is needed.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal class CCPStateUnlock : CCPState
    {
        /// <summary>
        /// The frame is built once here, so GetWorkItems only returns the list already queued.
        /// </summary>
        public CCPStateUnlock(uint unlockKey)
        {
            var cro = new CommandReceiveObject();
            this.PrepareCommand(cro, 0x13);
            cro.CommandData[0] = 0x00;
            cro.CommandData[1] = 0x00;
            // The key goes into bytes 0 to 3 most significant first, mirroring how the seed was
            // read, so 0x12345678 gives 12 34 56 78.
            cro.CommandData[0] = (byte)(unlockKey >> 24);
            cro.CommandData[1] = (byte)(unlockKey >> 16);
            cro.CommandData[2] = (byte)(unlockKey >> 8);
            cro.CommandData[3] = (byte)(unlockKey >> 0);
            this.WorkItems.Add(this.PrepareCRO(cro));
        }

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            if (canProcessContext.UseBlockLoad)
            {
                return new CCPStateCodeUpdatePrepare(canProcessContext.RawAddress, canProcessContext.RawSize);
            }

            return new CCPStatePrepareTransmit();
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            return this.WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            return base.VerifyWorkItem(canProcessContext, message);
        }
    }
}
