/*
 * Terminal step of a diagram walk; it needs no default output to pass validation and returns
 * itself from execution.
 */
#region Using directives

using IxtaTix.ObjectModel.Framework;

#endregion

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class StopActivity : DiagramActivity
    {
        #region Public static entity classes

        public static readonly EntityClass StopActivityClass = new EntityClass("StopActivity");

        #endregion

        #region Public static entity properties

        #endregion

        #region Protected static entity properties

        #endregion

        #region Public static operations

        #endregion

        #region Protected static operations

        #endregion

        #region Public properties

        public override string ComponentType => @"Stop";
        #endregion

        #region Public constructors and finalizers

        public StopActivity()
        {
        }

        #endregion        

        #region Public operations
        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            // Returning this instead of calling onward ends the recursion, and this StopActivity
            // becomes the value that each earlier start or decision step passes back.
            return this;
        }
        #endregion

        #region Private methods and operators
        #endregion
    }
}
