using System;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.Core;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// The data class for sending a notification
    /// </summary>
    public class SendNotificationData : ApplicationDataBase
    {
        /// <summary>
        /// The object model clas information 
        /// </summary>
        public static readonly EntityClass SendNotificationDataClass = new EntityClass("SendNotificationData");

        /// <summary>
        /// The notification name property.
        /// </summary>
        public static readonly ReservedStringProperty NameStringIdProperty = new ReservedStringProperty(100, "NameStringId")
        {
            Group = "Notification",
            DisplayOrdinal = 1,
            Label = "Name",
            HelpText = "Name of the notification to be sent. This field is required."
        };
        /// <summary>
        /// The notification data property.
        /// </summary>
        public static readonly ReservedStringProperty DataStringIdProperty = new ReservedStringProperty(101, "DataStringId")
        {
            Group = "Notification data",
            DisplayOrdinal = 1,
            Label = "Data",
            HelpText = "String variable that holds the data to be sent. If a variable is not selected or the string is empty then we will try to get the data from the file below."

        };
        /// <summary>
        /// The file location property.
        /// </summary>
        public static readonly EntityProperty FileLocationProperty = new EntityProperty(102, "FileLocation")
        {
            Group = "Notification data from file",
            DisplayOrdinal = 1,
            Label = "File Location",
            HelpText = "Location of the file that holds the data to be sent."
        };
        /// <summary>
        /// The file name property.
        /// </summary>
        public static readonly ReservedStringProperty FileNameStringIdProperty = new ReservedStringProperty(103, "FileNameStringId")
        {
            Group = "Notification data from file",
            DisplayOrdinal = 2,
            Label = "File Name",
            HelpText = "Name of the file that holds the data to be sent. This will be used only if a string variable was not selected or if the string was empty. If both the data string and file name are not selected or empty then the notification will be sent with just the name and no data."
        };

        #region Properties
        /// <summary>
        /// Gets or sets the string Id for the name of the notification to be sent.
        /// </summary>		
        public string NameStringId
        {
            // The notification name is stored as a reserved string's GUID text, not as the name
            // itself.
            get { return GetValue<string>(NameStringIdProperty); }
            set { SetValue(NameStringIdProperty, value); }
        }
        /// <summary>
        /// Gets or sets the string Id for the string var that will hold the data to be sent.
        /// </summary>		
        public string DataStringId
        {
            get { return GetValue<string>(DataStringIdProperty); }
            set { SetValue(DataStringIdProperty, value); }
        }
        /// <summary>
        /// Gets or sets how the data will be read.
        /// </summary>		
        public FileLocation FileLocation
        {
            get { return GetValue<FileLocation>(FileLocationProperty); }
            set { SetValue(FileLocationProperty, value); }
        }
        /// <summary>
        /// Gets or sets the string Id for the string var that will hold the file name path that will be sent.
        /// </summary>		
        public string FileNameStringId
        {
            get { return GetValue<string>(FileNameStringIdProperty); }
            set { SetValue(FileNameStringIdProperty, value); }
        }
        #endregion

        /// <summary>
        /// The default constructor
        /// </summary>        
        public SendNotificationData()
        {
            // A new step reads its file from the USB location until the user picks another one.
            FileLocation = FileLocation.eUsbStick;
        }

        /// <summary>
        /// called when an edit is added, used to update the state of the current instance
        /// after an edit is applied.
        /// </summary>
        /// <param name="info">
        /// A <see cref="PropertyEditInfo"/> instance that is to be applied
        /// to the activity instance.
        /// </param>
        /// <returns>
        /// A <see cref="bool"/> that is indicates true
        /// when the edit was made and false
        /// when it could not be made.
        /// </returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Name, Data and File Name all offer the same list of reserved strings; each entry
            // shows the string's name and stores its GUID text, which is why these properties end
            // in StringId.
            if (info.PropertyName == NameStringIdProperty.PropertyName)
            {
                ConfigListItemCollection types = new ConfigListItemCollection();

                // The list is built from the configuration current at edit time, so reserved
                // strings added later only show after the property is offered again.
                foreach (ReservedString rsIt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    types.Add(rsIt.Name, rsIt.GuidAsString);
                }

                info.UpdateDropDownValues(types);
                // Hyperlink is set for each reserved-string drop-down but not for File Location.
                info.Hyperlink = true;
            }
            else if (info.PropertyName == DataStringIdProperty.PropertyName)
            {
                ConfigListItemCollection types = new ConfigListItemCollection();

                foreach (ReservedString rsIt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    types.Add(rsIt.Name, rsIt.GuidAsString);
                }

                info.UpdateDropDownValues(types);
                info.Hyperlink = true;
            }
            else if (info.PropertyName == FileLocationProperty.PropertyName)
            {
                // The four locations are listed one by one, so a new FileLocation member does not
                // show up here until it is added to this list and to GetFileLocationText.
                ConfigListItemCollection types = new ConfigListItemCollection
                {
                    { GetFileLocationText(FileLocation.eUsbStick), FileLocation.eUsbStick},
                    { GetFileLocationText(FileLocation.eScriptFolder), FileLocation.eScriptFolder},
                    { GetFileLocationText(FileLocation.RawPath), FileLocation.RawPath},
                    { GetFileLocationText(FileLocation.CustomerExtensions), FileLocation.CustomerExtensions}
                };

                // File Location sets no Hyperlink, unlike the three string properties.
                info.UpdateDropDownValues(types);
            }
            else if (info.PropertyName == FileNameStringIdProperty.PropertyName)
            {
                ConfigListItemCollection types = new ConfigListItemCollection();

                foreach (ReservedString rsIt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    types.Add(rsIt.Name, rsIt.GuidAsString);
                }

                info.UpdateDropDownValues(types);
                info.Hyperlink = true;
            }

            // Every property, matched or not, still goes through the base handling, and its result
            // decides whether the edit is made.
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Gives the label shown in the File Location drop-down for each location.
        /// </summary>
        private string GetFileLocationText(FileLocation location)
        {
            switch (location)
            {
                case FileLocation.eUsbStick:
                    {
                        return "USB Stick";
                    }
                case FileLocation.eScriptFolder:
                    {
                        return "Script Folder";
                    }
                case FileLocation.RawPath:
                    {
                        return "Raw Path";
                    }
                case FileLocation.CustomerExtensions:
                    {
                        return "Customer Extensions";
                    }
            }

            // A location with no case above gets an empty label rather than an exception.
            return string.Empty;
        }
    }
}
