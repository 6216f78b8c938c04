/*
 * Carries the execution state of a sequential activity run: a stack of active activities and a
 * history of snapshots that PushState saves and PopState restores.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
   public class SequentialActivityContext : Dictionary<string, object>
    {
        public SequentialActivity RootActivity { get; set; }
      
        Stack<Activity> activityStack = new Stack<Activity>();
        public Stack<Activity> CurrentActivity { get { return activityStack; } }
        
        Stack<Stack<Activity>> history = new Stack<Stack<Activity>>();

     
     public bool IsFinalStep
        {
            get
            {
                if (CurrentActivity.Count == 1)
                {
                    var destination = CurrentActivity.Peek().DefaultOutput.Destination;
                    
                    if (RootActivity.Children.FindByKey(destination) as Activity is StopActivity)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void PushState()
        {
            // The stack is copied twice because each Stack constructor reverses the order: with A
            // on top of B, a single copy would put B on top.
            Stack<Activity> stackCopy = new Stack<Activity>(new Stack<Activity>(activityStack));
            history.Push(stackCopy);
        }

        public void PopState()
        {
            // Replaces the stack object itself; Stack.Pop throws when no state was pushed.
            activityStack = history.Pop();
        }
    }
}
