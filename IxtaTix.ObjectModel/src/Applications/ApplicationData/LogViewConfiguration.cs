/*
 * Holds a log view's three collections of entries (numeric, string and event) as entity properties
 * 101 to 103. The setters are private, so callers can change what each collection holds but cannot
 * replace the collection itself. The constructor creates each collection empty.
 * SerializationStarted runs the base step first and then adds one vibration event entry when the
 * event collection is empty, so a serialized configuration carries at least one event entry.
 */
using LanbeTro.Data.Proto;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class LogViewConfiguration : EntityBase
    {
        public readonly static EntityClass LogViewConfigurationClass = new EntityClass("LogViewConfiguration");

        public static readonly EntityProperty NumericInfoItemsProperty = new EntityProperty(101, "NumericInfoItems");
        public static readonly EntityProperty StringInfoItemsProperty = new EntityProperty(102, "StringInfoItems");
        public static readonly EntityProperty EventInfoItemsProperty = new EntityProperty(103, "EventInfoItems");

        public EntityCollection<LogViewNumericConfiguration> NumericInfoItems
        {
            get { return GetValue<EntityCollection<LogViewNumericConfiguration>>(NumericInfoItemsProperty); }
            private set { SetValue(NumericInfoItemsProperty, value); }
        }

        public EntityCollection<LogViewStringConfiguration> StringInfoItems
        {
            get { return GetValue<EntityCollection<LogViewStringConfiguration>>(StringInfoItemsProperty); }
            private set { SetValue(StringInfoItemsProperty, value); }
        }

        public EntityCollection<LogViewEventConfiguration> EventInfoItems
        {
            get { return GetValue<EntityCollection<LogViewEventConfiguration>>(EventInfoItemsProperty); }
            private set { SetValue(EventInfoItemsProperty, value); }
        }

        public LogViewConfiguration()
        {
            NumericInfoItems = new EntityCollection<LogViewNumericConfiguration>();
            StringInfoItems = new EntityCollection<LogViewStringConfiguration>();
            EventInfoItems = new EntityCollection<LogViewEventConfiguration>();
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // This check runs on every serialization, and the default is added to the live
            // collection, so it stays after serialization ends and is not added a second time.
            if (EventInfoItems.Count == 0)
            {
                var item = new LogViewEventConfiguration { EventType = EventType.EventTypeVibration };
                EventInfoItems.Add(item);
            }
        }
    }

}
