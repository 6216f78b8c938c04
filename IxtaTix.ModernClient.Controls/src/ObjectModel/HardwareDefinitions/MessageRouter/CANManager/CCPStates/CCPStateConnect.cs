/*
 * The opening state sends one command with code 0x01. Its data bytes stay zero, the last four from
 * array creation. It then moves to CCPStateGetSeed.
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

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
            {

            CommandReceiveObject cro = new CommandReceiveObject();
            PrepareCommand(cro, 0x01);
            cro.CommandData[0] = 0; //Should be 0, but the documentation says 1
            cro.CommandData[1] = 0;
            WorkItems.Add(PrepareCRO(cro));
            return WorkItems;
            }
        }
    }
