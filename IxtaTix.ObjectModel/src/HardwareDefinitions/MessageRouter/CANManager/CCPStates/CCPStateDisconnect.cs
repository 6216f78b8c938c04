/*
 * Last state: it sends one disconnect command with data byte 0 set to 1. GetNextState then marks
 * the work complete and returns null, so no state follows.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    class CCPStateDisconnect : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            canProcessContext.WorkComplete = true;
            return null;
        }
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            CommandReceiveObject disconnect_cro = new CommandReceiveObject();
            PrepareCommand(disconnect_cro, (byte)CCPActionTypes.CCPCommandDisconnect);
            disconnect_cro.CommandData[0] = 1;

            WorkItems.Add(PrepareCRO(disconnect_cro));
            return WorkItems;
        }
        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            return base.VerifyWorkItem(canProcessContext, message);
        }
    }
}
