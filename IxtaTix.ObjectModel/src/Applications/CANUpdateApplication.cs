/*
 * Declares the CAN update manager application and the data its Begin Update action carries. The
 * constructor registers two actions, two variables, five events and two reserved strings, and
 * marks the app as used only in the all installation. CANUpdateActionData stores a shared object
 * name and two reserved-string references as entity properties. Its editor hook fills drop-downs
 * from the current configuration: shared-object extensions that have file data, and every reserved
 * string. ToString looks the named shared object up again among the same extensions.
 */
using System.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// CAN Update app
    /// </summary>
    public class CANUpdateApplication : HardwareApplication
    {
        /// <summary>
        /// The shared object type.
        /// </summary>
        public const string SharedObjectType = "SharedObject";

        /// <summary>
        /// Constructor
        /// </summary>
        public CANUpdateApplication()
            : base(ApplicationTypes.CANUpdate, "CAN Update Manager")
        {
            // Only this app uses in the all installation
            this.OnlyInAllInstallation = true;

            // Only Begin Update names an action data type, so only it carries a
            // CANUpdateActionData. Abort Update has help text but no data.
            this.Actions.Add(new HardwareAction("Begin Update", EMPTY_TYPE, string.Empty) { ActionDataType = typeof(CANUpdateActionData), ActionDataHelpText = "Begin CAN update process." });
            this.Actions.Add(new HardwareAction("Abort Update", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Abort running CAN update process." });

            this.Variables.Add("percentComplete", new HardwareVariable("CANUpdate.PercentComplete"));
            this.Variables.Add("errorCode", new HardwareVariable("CANUpdate.ErrorCode"));

            this.Events.Add("updateSuccess", new HardwareEvent("CANUpdate.UpdateSuccess"));
            this.Events.Add("updateError", new HardwareEvent("CANUpdate.UpdateError"));
            this.Events.Add("updateUpToDate", new HardwareEvent("CANUpdate.UpdateUpToDate"));
            // The key updateAbort maps to CANUpdate.UserAbort, so lookups must use the key, not
            // the hardware name.
            this.Events.Add("updateAbort", new HardwareEvent("CANUpdate.UserAbort"));
            this.Events.Add("messageReceived", new HardwareEvent("CANUpdate.MessageReceived"));

            this.ReservedStrings.Add("errorMessage", new HardwareReservedString("CANUpdate.ErrorMessage"));
            this.ReservedStrings.Add("currentVersion", new HardwareReservedString("CANUpdate.CurrentVersion"));
        }
    }

    /// <summary>
    /// The CANUpdateActionData class
    /// </summary>
    public class CANUpdateActionData : ApplicationDataBase
    {
        /// <summary>
        /// The Entity Class
        /// </summary>
        public static readonly EntityClass CANUpdateActionDataClass = new EntityClass("CANUpdateActionData");

        /// <summary>
        /// Entity property for the Shared Object
        /// </summary>
        public static readonly EntityProperty SharedObjectProperty = new EntityProperty(100, "SharedObject") { Group = "Update", DisplayOrdinal = 1, Label = "Shared Object", HelpText = "The shared object that will handle the update." };

        /// <summary>
        /// Entity property for the UpdateFile
        /// </summary>
        public static readonly ReservedStringProperty UpdateFileProperty = new ReservedStringProperty(101, "UpdateFile") { Group = "Update", DisplayOrdinal = 2, Label = "Update File", HelpText = "The name of the update file." };

        /// <summary>
        /// Entity property for the Arguments
        /// </summary>
        public static readonly ReservedStringProperty ArgumentsProperty = new ReservedStringProperty(102, "Arguments") { Group = "Update", DisplayOrdinal = 3, HelpText = "Any arguments the shared object will need to perform the update." };

        /// <summary>
        /// The Shared Object
        /// </summary>
        public string SharedObject
        {
            // The value is a shared object's name. ToString matches it by name, and the editor
            // offers it from the drop-down built in OnAddEditableProperty.
            get
            {
                return this.GetValue<string>(SharedObjectProperty);
            }

            set
            {
                this.SetValue(SharedObjectProperty, value, false);
            }
        }

        /// <summary>
        /// The Update File
        /// </summary>
        public string UpdateFile
        {
            get
            {
                return this.GetValue<string>(UpdateFileProperty);
            }

            set
            {
                this.SetValue(UpdateFileProperty, value, false);
            }
        }

        /// <summary>
        /// The Arguments
        /// </summary>
        public string Arguments
        {
            get
            {
                return this.GetValue<string>(ArgumentsProperty);
            }

            set
            {
                this.SetValue(ArgumentsProperty, value, false);
            }
        }

        /// <summary>
        /// Add to the editable properties.
        /// </summary>
        /// <param name="info">The PropertyEditInfo.</param>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Properties are matched by PropertyName. Any property other than these three goes
            // straight to the base method unchanged.
            if (info.PropertyName == SharedObjectProperty.PropertyName)
            {
                info.Hyperlink = true;
                ConfigListItemCollection listItems = new ConfigListItemCollection();
                // Only SharedObject-type customer extensions with non-empty file data are listed.
                // Each item is added by name alone, unlike the reserved-string list below, which
                // also passes a GUID string.
                foreach (var resource in ConfigurationService.CurrentConfiguration.CultureConfiguration.CustomerExtensions.Where(x => x.ResourceType == CustomerExtensionType.SharedObject && x.FileData.Length > 0))
                {
                    listItems.Add(resource.Name);
                }

                info.UpdateDropDownValues(listItems);
            }
            else if (info.PropertyName == UpdateFileProperty.PropertyName ||
                info.PropertyName == ArgumentsProperty.PropertyName)
            {
                // UpdateFile and Arguments share one list of every reserved string in the current
                // configuration, each added with its name and GuidAsString.
                info.Hyperlink = true;
                ConfigListItemCollection listItems = new ConfigListItemCollection();
                foreach (var resource in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    listItems.Add(resource.Name, resource.GuidAsString);
                }

                info.UpdateDropDownValues(listItems);
            }

            // The base call runs for every property, after any drop-down has been filled.
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Display the data.
        /// </summary>
        /// <returns>The string representation</returns>
        public override string ToString()
        {
            // Applies the same filter as the drop-down and adds a name match. A shared object
            // whose file data is empty, or whose name no longer matches, therefore shows as not
            // found.
            CustomerExtension shareObj = ConfigurationService.CurrentConfiguration.CultureConfiguration.CustomerExtensions.Where(x => x.ResourceType == CustomerExtensionType.SharedObject && x.FileData.Length > 0 && x.Name == this.SharedObject).FirstOrDefault();

            // For example, SharedObject Loader with a matching extension yields (Loader); with no
            // match the text is (Data Not Found).
            return shareObj != null ? string.Format("({0})", shareObj.Name) : "(Data Not Found)";
        }
    }    
}
