/*
 * Keeps the list of variables chosen for the shutdown logger and warns during validation when more
 * than 20 are selected. The list is created empty by the constructor and is replaced or edited
 * through the Variables property.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Threading;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class ShutdownLoggerData : ApplicationDataBase
    {
        public static readonly EntityClass ShutdownLoggerDataClass = new EntityClass(nameof(ShutdownLoggerData));
        public static readonly EntityProperty VariablesProperty = new EntityProperty(100, nameof(Variables));
        
        public EntityCollection<LoggerVariable> Variables
        {
            get => GetValue<EntityCollection<LoggerVariable>>(VariablesProperty);
            set => SetValue(VariablesProperty, value);
        }
        
        public ShutdownLoggerData()
        {
            Variables = new EntityCollection<LoggerVariable>();
        }
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems, null);
            // The limit check is exclusive, so exactly 20 passes; 21 or more adds a warning, not a
            // blocking error, that reports the count.
            if (Variables.Count > 20)
            {
                validationItems.Add(new ValidationError($"{Variables.Count.ToString()} variables selected for Shutdown Logger.  The limit is 20.", 
                    "Shutdown Logger", ErrorLevel.Warning, this));
            }
        }
    }
}
