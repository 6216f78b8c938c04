using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Data.Proto;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// String log entry with a description that is shown. The description is written only in the
    /// ConfigToolFormat (XML) and large device formats.
    /// </summary>
    public class LogViewStringConfiguration : ReservedStringMappingEntityBase
    {
        public readonly static EntityClass LogViewStringInfoClass = new EntityClass("LogViewStringConfiguration");

        public static readonly EntityProperty ResourceDescriptionProperty =
          new EntityProperty(200, "ResourceDescription", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public string ResourceDescription
        {
            get { return GetValue<string>(ResourceDescriptionProperty); }
            set { SetValue(ResourceDescriptionProperty, value); }
        }

        public LogViewStringConfiguration()
        {
            // Placeholder description for a newly added entry, which the user is expected to
            // rename.
            ResourceDescription = "New Resource";
        }
    }

}
