/*
 * First step of a diagram walk. It is placed at (15, 5) when created and, on execution, hands
 * control to the activity its default output leads to.
 */
#region Using directives

using IxtaTix.ObjectModel.Framework;
using System.Drawing;

#endregion

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class StartActivity : DiagramActivity
    {
        #region Public static entity classes

        public static readonly EntityClass StartActivityClass = new EntityClass("StartActivity");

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

        public override string ComponentType => @"Start";
        #endregion

        #region Public constructors and finalizers

        public StartActivity()
        {
            Location = new PointF( 15, 5 );
        }

        #endregion        

        #region Public operations
        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            // Resolves DefaultOutput's destination among the parent's children and returns
            // whatever that activity's walk returns. The chain ends only when some activity
            // returns without calling onward.
            return GetOutputActivity(DefaultOutput.Destination, context).ExecuteToNextNode(context);
        }
        #endregion

        #region Private methods and operators
        #endregion
    }
}
