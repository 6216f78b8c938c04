/*
 * Queues two commands built once in the constructor: 0x02 with the address big-endian in data
 * bytes 2 to 5, then 0x10 with the size big-endian in bytes 0 to 3. Reusing one
 * CommandReceiveObject works because PrepareCRO copies its bytes into a new message first.
 * GetNextState waits three seconds and then starts CCPStateCodeUpdate at address 0 with RawData.
 */
using System.Threading;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
    {
    class CCPStateCodeUpdatePrepare : CCPState
        {
        public CCPStateCodeUpdatePrepare(uint address, uint size)
            {
            CommandReceiveObject cro = new CommandReceiveObject();
            PrepareCommand(cro, 0x02);

            cro.CommandData[0] = 0x00;
            cro.CommandData[1] = 0x00;
            cro.CommandData[2] = (byte)(address >> 24);
            cro.CommandData[3] = (byte)(address >> 16);
            cro.CommandData[4] = (byte)(address >> 8);
            cro.CommandData[5] = (byte)(address);
            WorkItems.Add(PrepareCRO(cro));

            PrepareCommand(cro, 0x10);

            // Example: size 0x00001234 gives data bytes 00 00 12 34 00 00.
            cro.CommandData[0] = (byte)(size >> 24);
            cro.CommandData[1] = (byte)(size >> 16);
            cro.CommandData[2] = (byte)(size >> 8);
            cro.CommandData[3] = (byte)(size);
            cro.CommandData[4] = 0x00;
            cro.CommandData[5] = 0x00;
            WorkItems.Add(PrepareCRO(cro));
            }

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
            {
            Thread.Sleep(3000);
            return new CCPStateCodeUpdate(0, canProcessContext.RawData);
            }

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
            {
            return WorkItems;
            }
        }
    }
