/*
 * Final step of the CCP sequence: queues one command 0x07 frame with 0x01 in the first data byte.
 * On advancing it sets WorkComplete and returns null, so no further state follows.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal class CCPStateDisconnect : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            canProcessContext.WorkComplete = true;
            return null;
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            var cro = new CommandReceiveObject();
            this.PrepareCommand(cro, 0x07);
            cro.CommandData[0] = 0x01;
            this.WorkItems.Add(this.PrepareCRO(cro));
            return this.WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            return base.VerifyWorkItem(canProcessContext, message);
        }
    }
}
