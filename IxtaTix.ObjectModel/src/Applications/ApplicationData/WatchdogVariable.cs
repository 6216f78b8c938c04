/*
 * One watchdog entry that ties a device name and a timeout to a mapped variable. The generated
 * group name for its variable is the watchdog application's description string, and the generated
 * variable name is the device name, so renaming the device changes the generated name. Validation
 * runs the base checks and then adds one high-level error for each failed rule: an empty device
 * name, a negative timeout, or no mapped variable.
 */
using System.Threading;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class WatchdogVariable : VariableMappingEntityBase
    {
        public static readonly EntityClass WatchdogVariableClass = new EntityClass("WatchdogVariable");

        public static readonly EntityProperty DeviceNameProperty = new EntityProperty(100, "DeviceName");
        public static readonly EntityProperty TimeoutProperty = new EntityProperty(104, "Timeout");

        public string DeviceName
        {
            get { return GetValue<string>(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        public int Timeout
        {
            get { return GetValue<int>(TimeoutProperty); }
            set { SetValue(TimeoutProperty, value); }
        }

        public WatchdogVariable()
        {
            DefaultInitiallyInvalid = false;
        }
        protected override string GenerateGroupName()
        {
            return WatchdogApplication.ApplicationDescriptionString;
        }

        protected override string GenerateVariableName()
        {
            return DeviceName;
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            Arg.ValidateNotNull("validationItems", validationItems);

            base.OnValidate(validationItems);

            // A null or empty device name also makes GenerateVariableName return that same empty
            // value.
            if (string.IsNullOrEmpty(DeviceName))
            {
                validationItems.Add(new ValidationError("Watchdog variable device name is empty.", "Validation Error", ErrorLevel.High, this));
            }

            // Zero passes this check, and so does any positive value.
            if (Timeout < 0 || Timeout > int.MaxValue)
            {
                validationItems.Add(new ValidationError(string.Format("Watchdog variable timeout is outside the valid range: {0}.", DeviceName), "Validation Error", ErrorLevel.High, this));
            }

            // This message and the timeout message quote the device name, which is blank when the
            // first error has also fired.
            if (string.IsNullOrEmpty(MappedVariable))
            {
                validationItems.Add(new ValidationError(string.Format("Watchdog variable is not mapped to a database variable: {0}.", DeviceName), "Validation Error", ErrorLevel.High, this));
            }
        }
    }
}
