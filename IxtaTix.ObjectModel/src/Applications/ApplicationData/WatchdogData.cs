/*
 * Application data for the watchdog: a collection of watchdog variables that the constructor
 * creates empty. Validation runs the base checks and then has each variable add its own findings
 * to the same collection, so one pass gathers errors for the data and for all of its variables.
 */
using System.Threading;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class WatchdogData : ApplicationDataBase
    {
        public readonly static EntityClass WatchdogDataClass = new EntityClass("WatchdogData");

        public static readonly EntityProperty VariablesProperty = new EntityProperty(100, "Variables");

        public EntityCollection<WatchdogVariable> Variables
        {
            get { return GetValue<EntityCollection<WatchdogVariable>>(VariablesProperty); }
            set { SetValue(VariablesProperty, value); }
        }

        public WatchdogData()
        {
            Variables = new EntityCollection<WatchdogVariable>();
        }
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            foreach (var variable in Variables)
            {
                // Each variable's errors are appended in collection order after the base errors.
                variable.Validate(validationItems);
            }

        }
    }
}
