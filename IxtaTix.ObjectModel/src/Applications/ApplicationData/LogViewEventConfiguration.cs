using LanbeTro.Data.Proto;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Event log entry. Its event type selects the event it shows, and its description is written
    /// only in the ConfigToolFormat (XML) and large device formats.
    /// </summary>
    public class LogViewEventConfiguration : EntityBase
    {
        public readonly static EntityClass LogViewEventInfoClass = new EntityClass("LogViewEventConfiguration");
        public static readonly EntityProperty ResourceDescriptionProperty =
          new EntityProperty(100, "ResourceDescription", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly EntityProperty EventTypeProperty = new EntityProperty(101, "EventType");

        public string ResourceDescription
        {
            get { return GetValue<string>(ResourceDescriptionProperty); }
            set { SetValue(ResourceDescriptionProperty, value); }
        }

        public EventType EventType
        {
            get { return GetValue<EventType>(EventTypeProperty); }
            set { SetValue(EventTypeProperty, value); }
        }
    }

}
