/*
 * Holds the Search action's data: a reserved string holding the text to find, a direction and a
 * wrap flag. OnAddEditableProperty gives the editor a Forward/Backward drop-down and a list of
 * reserved strings stored by GUID. ToString builds a one-line summary and looks the GUID up again
 * on every call.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Defines the data for a Search action.
    /// </summary>
    public class PdfSearchData : ApplicationDataBase
    {
        public static readonly EntityClass PdfSearchDataClass = new(PdfApplication.PdfSearchDataType);
        public static readonly ReservedStringProperty TextIdProperty = new(100, "TextId")
        {
            Label = "Search Text",
            HelpText = "A reserved string containing the text to find in the document"
        };
        public static readonly EntityProperty ForwardDirectionProperty = new(101, "ForwardDirection")
        {
            Label = "Direction",
            HelpText = "The direction of the search"
        };
        public static readonly EntityProperty WrapProperty = new(102, "Wrap")
        {
            HelpText = "If true, the search will wrap around to the beginning or end of the document and continue"
        };

        /// <summary>
        /// TextId stores a reserved string's GuidAsString; the text searched for is held by that
        /// reserved string, not by this field.
        /// </summary>
        public string TextId { get => GetValue<string>(TextIdProperty); set => SetValue(TextIdProperty, value); }
        public bool ForwardDirection { get => GetValue<bool>(ForwardDirectionProperty); set => SetValue(ForwardDirectionProperty, value); }
        public bool Wrap { get => GetValue<bool>(WrapProperty); set => SetValue(WrapProperty, value); }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Forward maps to true and Backward to false; Wrap gets no custom list and is left to
            // the base handler.
            if(info.PropertyName == ForwardDirectionProperty.PropertyName)
            {
                var result = new ConfigListItemCollection()
                    {
                        { "Forward", true },
                        { "Backward", false }
                    };
                info.UpdateDropDownValues(result);
            }
            else if (info.PropertyName == TextIdProperty.PropertyName)
            {
                var reservedStrings = new ConfigListItemCollection();
                foreach(var obj in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    reservedStrings.Add(obj.Name, obj.GuidAsString);
                }
                info.UpdateDropDownValues(reservedStrings);
                info.Hyperlink = true;
            }
            return base.OnAddEditableProperty(info);
        }

        public override string ToString()
        {
            // This is looked up on every call rather than cached as in PdfOpenDocumentData, so a
            // renamed reserved string shows its current name, and no match gives "(Unknown)".
            var reserved = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == TextId);
            string txt = reserved?.Name ?? "(Unknown)";
            // For a string named Total, searching backward with wrapping, this gives "(Total,
            // Backward, Wrap)".
            return $"({txt}, {(ForwardDirection ? "Forward" : "Backward")}, {(Wrap ? "Wrap" : "No Wrap")})";
        }

        /// <summary>
        /// No defaults are set here, so all three values start as whatever the base class yields
        /// for an unset property.
        /// </summary>
        public PdfSearchData()
        {
        }
    }
}
