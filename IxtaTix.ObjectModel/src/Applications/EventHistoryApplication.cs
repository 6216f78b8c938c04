/*
 * Defines an event-history application by filling, in its constructor, the actions, one reserved
 * string and the named variables that the HardwareApplication base class holds. Some variables get
 * maps from integer codes to labels, so a raw value such as 1 shows as PM or MON. The other
 * variables are left without labels.
 */
using System.Collections.Generic;

using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
    public class EventHistoryApplication : HardwareApplication
    {
        public EventHistoryApplication() : base(ApplicationTypes.GenericApp, "EventHistory")
        {
            ApplicationName = "EventHistory";
            // Actions.
            Actions.Add(new HardwareAction("HistoryEnter", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("HistoryNext", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("HistoryPrev", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("HistoryClear", EMPTY_TYPE, ""));

            // Reserved string handlers.
            ReservedStrings.Add("History.String", new HardwareReservedString("History.String", 100));

            // Variables.
            Variables.Add("History.AMPM", new HardwareVariable("History.AMPM"));
            // EnumerationValues is a Dictionary, which is a reference type, so adding to this
            // local fills the variable's own map. Dictionary.Add throws on a repeated key, so each
            // code may appear only once.
            Dictionary<int, string> ampmEnumerations = Variables["History.AMPM"].EnumerationValues;
            ampmEnumerations.Add(0, "AM");
            ampmEnumerations.Add(1, "PM");

            Variables.Add("History.Day", new HardwareVariable("History.Day"));

            Variables.Add("History.DayOfWeek", new HardwareVariable("History.DayOfWeek"));
            // Codes run from SUN at 0 to SAT at 6, so a value of 3 maps to WED.
            Dictionary<int, string> dowEnumerations = Variables["History.DayOfWeek"].EnumerationValues;
            dowEnumerations.Add(0, "SUN");
            dowEnumerations.Add(1, "MON");
            dowEnumerations.Add(2, "TUE");
            dowEnumerations.Add(3, "WED");
            dowEnumerations.Add(4, "THU");
            dowEnumerations.Add(5, "FRI");
            dowEnumerations.Add(6, "SAT");

            // No labels are added for these time and count variables, so their values are shown as
            // they are.
            Variables.Add("History.Hour", new HardwareVariable("History.Hour"));
            Variables.Add("History.Index", new HardwareVariable("History.Index"));
            Variables.Add("History.Minute", new HardwareVariable("History.Minute"));
            Variables.Add("History.Month", new HardwareVariable("History.Month"));
            Variables.Add("History.Second", new HardwareVariable("History.Second"));
            Variables.Add("History.Total", new HardwareVariable("History.Total"));
            Variables.Add("History.Year", new HardwareVariable("History.Year"));

            // Filter is the only labelled variable whose codes choose which events to include
            // rather than name part of a time.
            Variables.Add("History.Filter", new HardwareVariable("History.Filter"));
            Dictionary<int, string> filterEnumerations = Variables["History.Filter"].EnumerationValues;
            filterEnumerations.Add(0, "All events");
            filterEnumerations.Add(1, "Shutdowns only");

            Variables.Add("History.SPN", new HardwareVariable("History.SPN"));
            Variables.Add("History.FMI", new HardwareVariable("History.FMI"));
        }
    }
}
