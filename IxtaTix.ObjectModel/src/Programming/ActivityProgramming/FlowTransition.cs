/*
 * Concrete control-flow transition with its own entity class; all data and behavior come from
 * ActivityTransitionBase.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class FlowTransition : ActivityTransitionBase
    {
        public static readonly EntityClass FlowTransitionClass = new EntityClass("FlowTransition");

        public FlowTransition()
        {
        }
    }
}
