/*
 * Builds the variable set for a pump control application, all inside its constructor. Four
 * enumerated settings come first, each given integer codes mapped to labels. Numeric variables
 * follow, grouped by quantity in feet, GPM, kPa and RPM. The class declares no members besides the
 * constructor.
 */
using IxtaTix.ObjectModel.HardwareDefinitions;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Applications
{
    public class PumpControlApplication : HardwareApplication
    {
        /// <summary>
        /// Passes the generic application type and a display title to the base class. The
        /// registrations below then fill the inherited Variables collection.
        /// </summary>
        public PumpControlApplication() : base(ApplicationTypes.GenericApp, "Pump Control")
        {
            // ApplicationName differs from the "Pump Control" title passed to the base
            // constructor.
            ApplicationName = "PumpControlApp";
            // Each enumerated variable is added under a short key and then read back through that
            // same key, so the key strings in the Add call and the indexer must match exactly.
            Variables.Add("Pump Type", new HardwareVariable("Pump Control Type"));
            // Codes run 0 to 5 with no gaps. Code 5 is the "NONE" choice.
            Dictionary<int, string> pumpType = Variables["Pump Type"].EnumerationValues;
            pumpType.Add(0, "One Float");
            pumpType.Add(1, "Two Float");
            pumpType.Add(2, "Level");
            pumpType.Add(3, "Flow");
            pumpType.Add(4, "Pressure");
            pumpType.Add(5, "NONE");

            // Two codes: 0 for momentary switches, 1 for maintained switches.
            Variables.Add("Switch Type", new HardwareVariable("Float Switch Type"));
            Dictionary<int, string> floatType = Variables["Switch Type"].EnumerationValues;
            floatType.Add(0, "Momentary");
            floatType.Add(1, "Maintained");

            // Four directions, coded 0 to 3. The two "Maintain" codes pair with the "Maintain" and
            // "Maint DB" targets registered below.
            Variables.Add("Pump Direction", new HardwareVariable("Pump Direction"));
            Dictionary<int, string> pumpDirec = Variables["Pump Direction"].EnumerationValues;
            pumpDirec.Add(0, "Fill");
            pumpDirec.Add(1, "Empty");
            pumpDirec.Add(2, "Maintain IN");
            pumpDirec.Add(3, "Maintain OUT");

            // Two throttle modes, 0 and 1.
            Variables.Add("Pump Throttle", new HardwareVariable("Pump Throttle Type"));
            Dictionary<int, string> pumpThrottle = Variables["Pump Throttle"].EnumerationValues;
            pumpThrottle.Add(0, "Variable");
            pumpThrottle.Add(1, "Steady");

            // Keys are short tags, while the constructor's first argument is a longer descriptive
            // name, so "Curr Lvl" is stored under the name "Sump_Level". Each quantity block has a
            // current reading plus maintain, deadband, start and stop values.
            Variables.Add("Curr Lvl", new HardwareVariable("Sump_Level", 0, true, "ft"));
            Variables.Add("Lvl Maintain", new HardwareVariable("Sump Maintain Level", 0, true, "ft"));
            Variables.Add("Lvl Maint DB", new HardwareVariable("Level Maintain Deadband", 0, true, "ft"));
            Variables.Add("Lvl Start", new HardwareVariable("Sump Level Start", 0, true, "ft"));
            Variables.Add("Lvl Stop", new HardwareVariable("Sump Level Stop", 0, true, "ft"));

            // Flow block, in GPM. Its deadband key is added before its maintain key, the reverse
            // of the level block.
            Variables.Add("Curr Flow", new HardwareVariable("Flow Rate", 0, true, "GPM"));
            Variables.Add("Flow Maint DB", new HardwareVariable("Flow Maintain Deadband", 0, true, "GPM"));
            Variables.Add("Flow Maintain", new HardwareVariable("Flow Rate Maintain", 0, true, "GPM"));
            Variables.Add("Flow Start", new HardwareVariable("Flow Rate Start", 0, true, "GPM"));
            Variables.Add("Flow Stop", new HardwareVariable("Flow Rate Stop", 0, true, "GPM"));

            // Key spellings vary within this block, with "Press" for the maintain entries and
            // "Pres" for start and stop, so callers must use these exact strings.
            Variables.Add("Curr Pressure", new HardwareVariable("Line Pressure", 0, true, "kPa"));
            Variables.Add("Press Maint DB", new HardwareVariable("Pressure Maintain Deadband", 0, true, "kPa"));
            Variables.Add("Press Maintain", new HardwareVariable("Line Pressure Maintain Value", 0, true, "kPa"));
            Variables.Add("Pres Start", new HardwareVariable("Line Pressure Start", 0, true, "kPa"));
            Variables.Add("Pres Stop", new HardwareVariable("Line Pressure Stop", 0, true, "kPa"));

            // Speed block, in RPM, keyed "CurrSpeed" with no space.
            Variables.Add("CurrSpeed", new HardwareVariable("Current Pump Start Speed", 0, true, "RPM"));
            Variables.Add("Speed Maintain", new HardwareVariable("Speed Gauge Maintain", 0, true, "RPM"));
            Variables.Add("Speed Maint DB", new HardwareVariable("Speed Maintain Deadband", 0, true, "RPM"));
            Variables.Add("Speed Start", new HardwareVariable("Speed Gauge Start", 0, true, "RPM"));
            Variables.Add("Speed Stop", new HardwareVariable("Speed Gauge Stop", 0, true, "RPM"));

            Variables.Add("Start Speed", new HardwareVariable("Pump Start Speed", 0, true, "RPM"));
            Variables.Add("Stop Speed", new HardwareVariable("Pump Stop Speed", 0, true, "RPM"));

            // These two current readings pass false as the third argument, while every other
            // numeric variable here passes true.
            Variables.Add("Curr_Suc_Pres", new HardwareVariable("Current Suction Pressure", 0, false, "kPa"));
            Variables.Add("Curr_Dis_Pres", new HardwareVariable("Current Discharge Pressure", 0, false, "kPa"));
            Variables.Add("Low_Suc_SD", new HardwareVariable("Low Suction Shutdown", 0, true, "kPa"));
            Variables.Add("Low_Suc_WRN", new HardwareVariable("Low Suction Warning", 0, true, "kPa"));
            Variables.Add("Hi_Dis_SD", new HardwareVariable("High Discharge Shutdown", 0, true, "kPa"));
            Variables.Add("Hi_Dis_WRN", new HardwareVariable("High Discharge Warning", 0, true, "kPa"));

            // The time and count variables are created without a unit argument.
            Variables.Add("StaticMainTime", new HardwareVariable("Static Maintain Time", 0, true));
            Variables.Add("StaticMainCnt", new HardwareVariable("Static Maintain Count", 0, true));
            Variables.Add("StaticMainSpd", new HardwareVariable("Static Maintain Speed", 0, true, "RPM"));

            Variables.Add("MinFlowPresRPM", new HardwareVariable("MIN Flow Pressure RPM", 0, true, "RPM"));
            Variables.Add("MaxFlowPresRPM", new HardwareVariable("MAX Flow Pressure RPM", 0, true, "RPM"));
            // Passes 100 as the second argument, where every other numeric variable passes 0.
            Variables.Add("RPM_Step_Size", new HardwareVariable("RPM Step Size", 100, true));
        }
    }
}
