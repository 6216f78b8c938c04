/*
 * Sets the memory pointer to the given address and sends a download-programming command carrying
 * the image size. It then waits 3 seconds and starts CCPStateCodeUpdate with the context's raw
 * image. Both frames are built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal class CCPStateCodeUpdatePrepare : CCPState
    {
        public CCPStateCodeUpdatePrepare(UInt32 address, UInt32 size)
            : base()
        {
            CommandReceiveObject set_memory = new CommandReceiveObject();
            PrepareCommand(set_memory, (byte)CCPActionTypes.CCPCommandSetMemoryPointer);
            //Address Extension
            set_memory.CommandData[0] = 0;
            //Align to Word boundary 2 bytes
            set_memory.CommandData[1] = 0;
            //Address to Write To
            set_memory.CommandData[2] = (byte)(address >> 24);
            set_memory.CommandData[3] = (byte)(address >> 16);
            set_memory.CommandData[4] = (byte)(address >> 8);
            set_memory.CommandData[5] = (byte)(address);
            // set_memory can be reused because PrepareCRO already copied its bytes; the next
            // PrepareCommand gives the second frame a new code and counter 2.
            WorkItems.Add(PrepareCRO(set_memory));

            //Prepare DownloadProgramming command
            PrepareCommand(set_memory, (byte)CCPActionTypes.CCPCommandDownloadProgramming);
            //Write DWORDS*
            set_memory.CommandData[0] = (byte)(size >> 24);
            set_memory.CommandData[1] = (byte)(size >> 16);
            set_memory.CommandData[2] = (byte)(size >> 8);
            set_memory.CommandData[3] = (byte)(size);
            //No CRCType Section
            set_memory.CommandData[4] = 0;
            set_memory.CommandData[5] = 0;
            WorkItems.Add(PrepareCRO(set_memory));
        }
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            // Blocks the calling thread for 3000 ms before the code update state is built.
            Thread.Sleep(3000);
            // Address 0 is passed here, so the code update's pointer frame carries address 0 and
            // not RawAddress.
            return new CCPStateCodeUpdate(0, canProcessContext.RawData);
        }
        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            return WorkItems;
        }

    }
}
