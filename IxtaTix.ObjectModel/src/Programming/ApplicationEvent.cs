/*
 * Holds an application event mapping identified by EventDeviceName, and before serialization
 * stores that event's position within the parent ApplicationInformation's hardware event
 * collection as EventEnumerationValue.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Programming;

public class ApplicationEvent : EventMappingEntityBase
{
    public static readonly EntityClass ApplicationEventClass = new EntityClass("ApplicationEvent") { LegacyName = "Application Event" };
    public static readonly EntityProperty EventDeviceNameProperty = new EntityProperty(104, "EventDeviceName");
    public static readonly EntityProperty EventEnumerationValueProperty = new EntityProperty(105, "EventEnumerationValue", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public int Ordinal
    {
        get
        {
            // Matches each hardware event's Key against EventDeviceName; the first match gives its
            // zero-based position, and with no match the result is the last index, or -1 when
            // there are no events.
            var index = -1;
            foreach (var item in ((ApplicationInformation)Parent).HardwareApplication.Events)
            {
                index++;
                if (item.Key == EventDeviceName)
                {
                    return index;
                }
            }
            return index;
        }
    }

    public string EventDeviceName
    {
        get { return GetValue<string>(EventDeviceNameProperty); }
        set { SetValue(EventDeviceNameProperty, value); }
    }

    public int EventEnumerationValue
    {
        get { return GetValue<int>(EventEnumerationValueProperty); }
        set { SetValue(EventEnumerationValueProperty, value); }
    }

    public override void SerializationStarted(EntityDataSerializer serializer)
    {
        // Set before the base serializer runs so that formats carrying this property get the
        // current position.
        EventEnumerationValue = Ordinal;
        base.SerializationStarted(serializer);
    }
}
