/*
 * Holds the Open Document action's data: a file location and a reserved string that names the
 * file. The editor's drop-downs store a FileLocation value and a reserved string's GUID text. The
 * FileName setter also looks up that reserved string's name and caches it, and ToString pairs the
 * cached name with a readable location label.
 */
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Defines the data for an Open Document action.
    /// </summary>
    public class PdfOpenDocumentData : ApplicationDataBase
    {
        public static readonly EntityClass PdfOpenDocumentDataClass = new(PdfApplication.PdfOpenDocumentDataType);
        public static readonly EntityProperty FileLocationProperty = new(100, "FileLocation") { Label = "File Location" };
        /// <summary>
        /// FileName stores a reserved string's GuidAsString rather than the file name itself; the
        /// drop-down below supplies those values.
        /// </summary>
        public static readonly ReservedStringProperty FileNameProperty = new(101, "FileName") { Label = "File Name" };

        public FileLocation FileLocation { get => GetValue<FileLocation>(FileLocationProperty); set => SetValue(FileLocationProperty, value); }
        public string FileName { get => GetValue<string>(FileNameProperty); set
            {
                // for display purposes
                SetValue(FileNameProperty, value);
                // The name is cached only here, so ToString shows the name found when FileName was
                // last set through this property; a GUID with no match gives null, and ToString
                // then falls back to the base text.
                fileNameText = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == value)?.Name;
            }
        }

        /// <summary>
        /// Starts empty, so a new object's ToString uses the base text until FileName is set.
        /// </summary>
        private string fileNameText = string.Empty;

        //===========================================================================================================
        // Constructor
        //===========================================================================================================
        public PdfOpenDocumentData()
        {
            // A new object starts at the USB stick location.
            FileLocation = FileLocation.eUsbStick;
        }

        //===========================================================================================================
        // Overrides
        //===========================================================================================================

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info.PropertyName == FileLocationProperty.PropertyName)
            {
                // Labels come from GetFileLocationText, so the user sees "USB Stick" and the like
                // while the stored values stay FileLocation members.
                var result = new ConfigListItemCollection()
                        {
                            { GetFileLocationText(FileLocation.eUsbStick), FileLocation.eUsbStick },
                            { GetFileLocationText(FileLocation.eScriptFolder), FileLocation.eScriptFolder },
                            { GetFileLocationText(FileLocation.CustomerExtensions), FileLocation.CustomerExtensions }
                        };
                info.UpdateDropDownValues(result);
            }
            else if (info.PropertyName == FileNameProperty.PropertyName)
            {
                var reservedStrings = new ConfigListItemCollection();
                foreach (var obj in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    // Each reserved string is shown by name but stored as its GuidAsString, which
                    // is the value FileName then receives.
                    reservedStrings.Add(obj.Name, obj.GuidAsString);
                }
                info.UpdateDropDownValues(reservedStrings);
                info.Hyperlink = true;
            }
            // The base handler runs for every property, including the two customised here, and its
            // result is returned.
            return base.OnAddEditableProperty(info);
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(fileNameText))
            {
                // With eScriptFolder and a cached name of Manual this returns "(Script Folder,
                // Manual)".
                return $"({GetFileLocationText(FileLocation)}, {fileNameText})";
            }
            return base.ToString();
        }

        //===========================================================================================================
        // Helpers
        //===========================================================================================================

        private string GetFileLocationText(FileLocation location)
        {
            if (location == FileLocation.eUsbStick)
                return "USB Stick";
            if (location == FileLocation.eScriptFolder)
                return "Script Folder";
            if (location == FileLocation.CustomerExtensions)
                return "Customer Extensions";
            // A FileLocation outside these three gives an empty label, so ToString would show "(,
            // name)".
            return string.Empty;
        }
    }
}
