/*
 * Defines the watchdog as a generic hardware application named "Watchdog" and described as
 * "Watchdog Manager". It has SuspendWatchdog and PetWatchdog actions whose data type is the unique
 * ID marker. GetActionList answers that marker with the IDs 0 to 59 and passes every other type to
 * the base. Initialize runs base initialization first and only then replaces an empty data
 * placeholder with WatchdogData. Validate finds the configured application by its fixed name and
 * validates its data.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    public class WatchdogApplication : HardwareApplication
    {
        public static readonly string ApplicationNameString = "Watchdog";
        public static readonly string ApplicationDescriptionString = "Watchdog Manager";

        /// <summary>
        /// This marker ties both actions to the ID list in GetActionList, where it is compared by
        /// string value.
        /// </summary>
        private static readonly string UniqueIdData = "Unique ID";

        #region Constructors

        public WatchdogApplication() : base(ApplicationTypes.GenericApp, ApplicationDescriptionString)
        {
            ApplicationName = ApplicationNameString;
            Actions.Add(new HardwareAction("SuspendWatchdog", UniqueIdData, ""));
            Actions.Add(new HardwareAction("PetWatchdog", UniqueIdData, ""));
        }

        #endregion

        #region Public Properties

        public override System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            get { return new System.Collections.Generic.List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.WatchdogAppPanel, IxtaTix.WindowsClient") }; }
        }

        #endregion

        #region Public Methods
        protected override void Initialize(ApplicationInformation foundApp)
        {
            base.Initialize(foundApp);

            // The base has already run by this point, even when foundApp is null.
            if (foundApp == null) return;
            
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new WatchdogData();
            }
        }

        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == UniqueIdData)
            {
                var list = new ConfigListItemCollection();

                foreach (int i in Enumerable.Range(0, 60))
                {
                    // Each ID is added as its two-digit form, its plain form and its int value.
                    // For example, 7 gives "07", "7" and 7.
                    list.Add(i.ToString("D2"), i.ToString(), i);
                }

                return list;
            }

            return base.GetActionList(actionDataType);
        }
        public override void Validate(ValidationItemCollection validationItems)
        {
            base.Validate(validationItems);

            ApplicationInformation app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationNameString);
            // The cast throws InvalidCastException when the found application's data is not
            // WatchdogData, for example when it is still the empty placeholder.
            if (app != null)
            {
                ((WatchdogData)app.ApplicationDataEntity).Validate(validationItems);
            }
        }

        #endregion
    }
}
