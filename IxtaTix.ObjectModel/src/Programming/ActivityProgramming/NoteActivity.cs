/*
 * Diagram shape with no outgoing flow. It is exempt from the missing-output warning and keeps the
 * base OnExecuteToNextNode, which returns null.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class NoteActivity : DiagramActivity
    {
        public static readonly EntityClass NoteActivityClass = new EntityClass("NoteActivity");

        public override string ComponentType => @"Note";

        public NoteActivity()
        {
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
        }
    }
}
