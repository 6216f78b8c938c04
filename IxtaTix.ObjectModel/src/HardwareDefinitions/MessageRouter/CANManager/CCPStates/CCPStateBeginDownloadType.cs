using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{    
    // download the value of the resource identifier, ie BTLD_PROGRAM, or APPL_PROGRAM
    // we are still not sure if this really is the data type or not, as it is a command, not a download.
    class CCPStateBeginDownloadType : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateBeginDownloadSize(); 
        }

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            // Resets the index because this state begins the reply stream. The 4 bytes below are
            // the first ones written to it.
            canProcessContext.ReceiveIndex = 0;                       
            //prepare a CCP Command Return Object  
            CommandReceiveObject CROBject = new CommandReceiveObject();
            PrepareCommand(CROBject, (byte)CCPActionTypes.CCPCommandUpload);
            CROBject.CommandData[0] = 4;

            WorkItems.Add(PrepareCRO(CROBject));

            return WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            if (base.VerifyWorkItem(canProcessContext, message))
            {
                DataTransmissionObject d = CreateDTOFromCAN(message);
                canProcessContext.ReceiveIndex += 4;
                //copy the data into the struct...
                canProcessContext.ReceiveMessages[0].Write(d.DataPacket, 0, 4);
                // The decoded type is not passed on. The next state is always the size state.
                UInt32 action = BitConverter.ToUInt32(d.DataPacket, 0);
                return true;
            }
            else
            {
                return false;
            }
        }


    }
}
