/*
 * Models one record as an EntityBase whose twenty-one values are kept in the base class's property
 * store, not in fields. Each public property reads through GetValue and writes through SetValue,
 * passing a static descriptor that holds a unique numeric ID, from 200 through 220, and a name.
 * Fourteen descriptors set DisplayOrdinal 1 to 14, which fixes a display order unlike the ID
 * order, and the other seven set HideInScripting instead. The four text-ID values use
 * ReservedStringProperty descriptors but are still typed as int, and the three byte-array values
 * declare fixed sizes.
 */
using IxtaTix.ObjectModel.Framework;


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class J1939DTC : EntityBase
    {
        /// <summary>
        /// A single shared EntityClass instance that tags objects as this record kind; being static
        /// readonly, it is created once for the type.
        /// </summary>
        public static readonly EntityClass J1939DTCClass = new EntityClass("J1939DTC");

        /// <summary>
        /// The getter asks GetValue for an int even though its descriptor is a
        /// ReservedStringProperty, so the stored value is handled as a numeric ID, not as text.
        /// </summary>
        public int NameTextID { get { return GetValue<int>(NameTextIDProperty); } set { this.SetValue(NameTextIDProperty, value, false); } }
        /// <summary>
        /// ID 200 starts a contiguous range in which every descriptor has its own number, so a new
        /// property should take the next free ID, 221, to keep them distinct.
        /// </summary>
        public static readonly ReservedStringProperty NameTextIDProperty = new ReservedStringProperty(200, "NameTextID") { HideInScripting = true };

        public int PlugID { get { return GetValue<int>(PlugIDProperty); } set { this.SetValue(PlugIDProperty, value, false); } }
        /// <summary>
        /// PlugID comes first in display (DisplayOrdinal 1), while SourceName, with ID 216, comes
        /// second at ordinal 2, so display position follows DisplayOrdinal and not the ID.
        /// </summary>
        public static readonly EntityProperty PlugIDProperty = new EntityProperty(201, "PlugID") { DisplayOrdinal = 1 };

        public int SourceAddress { get { return GetValue<int>(SourceAddressProperty); } set { this.SetValue(SourceAddressProperty, value, false); } }
        public static readonly EntityProperty SourceAddressProperty = new EntityProperty(202, "SourceAddress") { DisplayOrdinal = 3 };

        public int SPN { get { return GetValue<int>(SPNProperty); } set { this.SetValue(SPNProperty, value, false); } }
        public static readonly EntityProperty SPNProperty = new EntityProperty(203, "SPN") { DisplayOrdinal = 4 };

        public int FMI { get { return GetValue<int>(FMIProperty); } set { this.SetValue(FMIProperty, value, false); } }
        public static readonly EntityProperty FMIProperty = new EntityProperty(204, "FMI") { DisplayOrdinal = 5 };

        public int OccurrenceCount { get { return GetValue<int>(OccurrenceCountProperty); } set { this.SetValue(OccurrenceCountProperty, value, false); } }
        public static readonly EntityProperty OccurrenceCountProperty = new EntityProperty(205, "OccurrenceCount") { DisplayOrdinal = 8 };

        public int LampStatus { get { return GetValue<int>(LampStatusProperty); } set { this.SetValue(LampStatusProperty, value, false); } }
        public static readonly EntityProperty LampStatusProperty = new EntityProperty(206, "LampStatus") { DisplayOrdinal = 9 };

        public int RawLampStatus { get { return GetValue<int>(RawLampStatusProperty); } set { this.SetValue(RawLampStatusProperty, value, false); } }
        public static readonly EntityProperty RawLampStatusProperty = new EntityProperty(207, "RawLampStatus") { DisplayOrdinal = 10 };

        public int LampOverride { get { return GetValue<int>(LampOverrideProperty); } set { this.SetValue(LampOverrideProperty, value, false); } }
        /// <summary>
        /// LampOverride is the only plain EntityProperty hidden from scripting; the other hidden
        /// values are the four text IDs and the system timestamp pair.
        /// </summary>
        public static readonly EntityProperty LampOverrideProperty = new EntityProperty(208, "LampOverride") { HideInScripting = true };

        public int FaultTextID { get { return GetValue<int>(FaultTextIDProperty); } set { this.SetValue(FaultTextIDProperty, value, false); } }
        public static readonly ReservedStringProperty FaultTextIDProperty = new ReservedStringProperty(209, "FaultTextID") { HideInScripting = true };

        public int FMITextID { get { return GetValue<int>(FMITextIDProperty); } set { this.SetValue(FMITextIDProperty, value, false); } }
        public static readonly ReservedStringProperty FMITextIDProperty = new ReservedStringProperty(210, "FMITextID") { HideInScripting = true };

        public int ActionTextID { get { return GetValue<int>(ActionTextIDProperty); } set { this.SetValue(ActionTextIDProperty, value, false); } }
        public static readonly ReservedStringProperty ActionTextIDProperty = new ReservedStringProperty(211, "ActionTextID") { HideInScripting = true };

        public int Acknowledged { get { return GetValue<int>(AcknowledgedProperty); } set { this.SetValue(AcknowledgedProperty, value, false); } }
        /// <summary>
        /// Acknowledged is shown last, at ordinal 14, after Active at 11, although its ID is lower.
        /// </summary>
        public static readonly EntityProperty AcknowledgedProperty = new EntityProperty(212, "Acknowledged") { DisplayOrdinal = 14 };

        public int Active { get { return GetValue<int>(ActiveProperty); } set { this.SetValue(ActiveProperty, value, false); } }
        public static readonly EntityProperty ActiveProperty = new EntityProperty(213, "Active") { DisplayOrdinal = 11 };

        /// <summary>
        /// The time is split across this int and TimeStampNanosecond, which sit at adjacent
        /// ordinals 12 and 13 so they display side by side.
        /// </summary>
        public int TimeStampSecond { get { return GetValue<int>(TimeStampSecondProperty); } set { this.SetValue(TimeStampSecondProperty, value, false); } }
        public static readonly EntityProperty TimeStampSecondProperty = new EntityProperty(214, "TimeStampSecond") { DisplayOrdinal = 12 };

        public int TimeStampNanosecond { get { return GetValue<int>(TimeStampNanosecondProperty); } set { this.SetValue(TimeStampNanosecondProperty, value, false); } }
        public static readonly EntityProperty TimeStampNanosecondProperty = new EntityProperty(215, "TimeStampNanosecond") { DisplayOrdinal = 13 };

        public byte[] SourceName { get { return GetValue<byte[]>(SourceNameProperty); } set { this.SetValue(SourceNameProperty, value, false); } }
        /// <summary>
        /// FixedSizeProperty declares 64 here, against 1024 for the two description arrays, so each
        /// byte-array value carries its own declared size.
        /// </summary>
        public static readonly EntityProperty SourceNameProperty = new EntityProperty(216, "SourceName") { FixedSizeProperty = 64, DisplayOrdinal = 2 };

        public byte[] FaultDescription { get { return GetValue<byte[]>(FaultDescriptionProperty); } set { this.SetValue(FaultDescriptionProperty, value, false); } }
        public static readonly EntityProperty FaultDescriptionProperty = new EntityProperty(217, "FaultDescription") { FixedSizeProperty = 1024, DisplayOrdinal = 6 };

        public byte[] ActionDescription { get { return GetValue<byte[]>(ActionDescriptionProperty); } set { this.SetValue(ActionDescriptionProperty, value, false); } }
        public static readonly EntityProperty ActionDescriptionProperty = new EntityProperty(218, "ActionDescription") { FixedSizeProperty = 1024, DisplayOrdinal = 7 };

        public int SystemTimeStampSecond { get { return GetValue<int>(SystemTimeStampSecondProperty); } set { this.SetValue(SystemTimeStampSecondProperty, value, false); } }
        /// <summary>
        /// This pair has the same second/nanosecond split as TimeStampSecond and
        /// TimeStampNanosecond, but it is hidden from scripting and has no DisplayOrdinal.
        /// </summary>
        public static readonly EntityProperty SystemTimeStampSecondProperty = new EntityProperty(219, "SystemTimeStampSecond") { HideInScripting = true };

        public int SystemTimeStampNanosecond { get { return GetValue<int>(SystemTimeStampNanosecondProperty); } set { this.SetValue(SystemTimeStampNanosecondProperty, value, false); } }
        public static readonly EntityProperty SystemTimeStampNanosecondProperty = new EntityProperty(220, "SystemTimeStampNanosecond") { HideInScripting = true };
    }
}
