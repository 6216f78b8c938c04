/*
 * Sends the key computed from the seed in one unlock command, built in the constructor. It then
 * moves to block-load or transmit preparation, the same choice CCPStateGetSeed makes for an
 * unprotected resource.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    class CCPStateUnlock : CCPState
    {

        public CCPStateUnlock(UInt32 unlockKey)
            : base()
        {
            CommandReceiveObject unlock_cro = new CommandReceiveObject();
            PrepareCommand(unlock_cro, (byte)CCPActionTypes.CCPCommandUnlock);
            // The key goes most significant byte first in data bytes 0 to 3; bytes 4 and 5 keep
            // whatever the new CRO holds.
            unlock_cro.CommandData[0] = (byte)(unlockKey >> 24);
            unlock_cro.CommandData[1] = (byte)(unlockKey >> 16);
            unlock_cro.CommandData[2] = (byte)(unlockKey >> 8);
            unlock_cro.CommandData[3] = (byte)(unlockKey);
            WorkItems.Add(PrepareCRO(unlock_cro));
        }
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            if (canProcessContext.UseBlockLoad)
            {
                return new CCPStateCodeUpdatePrepare(canProcessContext.RawAddress, canProcessContext.RawSize);
            }
            else
            {
                return new CCPStatePrepareTransmit();
            }
        }
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            return WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            return base.VerifyWorkItem(canProcessContext, message);
        }
    }
}
