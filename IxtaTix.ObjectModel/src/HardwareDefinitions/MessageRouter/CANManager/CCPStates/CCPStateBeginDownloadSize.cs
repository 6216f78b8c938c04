using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    // download the size of the message being set at the resource (CCPDataResources.CCPDownLoadDataSize)
    class CCPStateBeginDownloadSize : CCPState
    {
        int downloadSize;

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateContinueDownload(downloadSize);
        }

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            //prepare a CCP Command Return Object
            CommandReceiveObject CROBject = new CommandReceiveObject();
            // Requests a 4-byte upload.
            PrepareCommand(CROBject, (byte)CCPActionTypes.CCPCommandUpload);
            
            //define the expected return type to be 4 bytes
            CROBject.CommandData[0] = 4;

            WorkItems.Add(PrepareCRO(CROBject));

            //we only need to send one work item for this state                        
            return WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            if (base.VerifyWorkItem(canProcessContext, message))
            {
                DataTransmissionObject d = CreateDTOFromCAN(message);
                // Advances the receive index by the 4 bytes appended to ReceiveMessages[0]. This
                // header stays at the front of the reply stream.
                canProcessContext.ReceiveIndex += 4;
                //copy the data into the struct...
                canProcessContext.ReceiveMessages[0].Write(d.DataPacket, 0, 4);
                // The size is read as a little-endian Int32 and sets how much the next state
                // downloads.
                this.downloadSize = BitConverter.ToInt32(d.DataPacket, 0);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
