/*
 * First state of a session: it sends one connect command, with normal mode and the ident type in
 * data bytes 0 and 1, and is followed by CCPStateGetSeed.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    class CCPStateConnect : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateGetSeed();
        }
        public CCPStateConnect()
            : base()
        {

        }
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            CommandReceiveObject connect_cro = new CommandReceiveObject();
            PrepareCommand(connect_cro, (byte)CCPActionTypes.CCPCommandConnect);
            //Connect to this device in NormalMode
            connect_cro.CommandData[0] = (byte)CCPConnectMode.CCPConnectNormal;
            //IDENT Service Request default
            connect_cro.CommandData[1] = (byte)CCPIdentTypes.IDENTODifference;
            // Appends to the inherited list, so each call to GetWorkItems adds one more connect
            // frame.
            WorkItems.Add(PrepareCRO(connect_cro));
            return WorkItems;
        }
    }
}
