/*
 * Describes a six-input digital-input application as a table of named HardwareVariable entries,
 * each carrying an integer-to-label lookup, and builds all of it in the constructor. Inputs 1 to 6
 * each get an Action, a Function and an Idle State variable in their own region. Two later regions
 * then add a Trans State and an Active State variable per input, for 30 variables and 372 labels
 * in all. Every entry is added to Variables under a short key and then reached again through that
 * same key to fill its EnumerationValues, so each Add has to run before the lines that index it.
 */
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications;

/// <summary>
/// Adds no fields or methods of its own. Everything it contributes lives in the Variables
/// collection it inherits from HardwareApplication, filled once when an instance is constructed.
/// </summary>
public class DigitalInputApplication : HardwareApplication
{
    /// <summary>
    /// The base constructor receives ApplicationTypes.DigitalIn and the text "DigitalInput" and
    /// runs before any Add call below. The regions run in sequence, so all six Action, Function and
    /// Idle State groups are added before any Trans State or Active State key.
    /// </summary>
    public DigitalInputApplication() : base(ApplicationTypes.DigitalIn, "DigitalInput")
    {
        #region Digital input 1
        // Keys follow the pattern Digi, then the input number from 1 to 6, then an underscore and
        // a suffix. Each key is paired with display text naming the same input number, for example
        // Digi1_A with "Digital IN 1 Action". The 8 passed here is the key of the NO ACTION entry
        // added last in this list.
        Variables.Add("Digi1_A", new HardwareVariable("Digital IN 1 Action", 8));
        // Action labels use keys 0 to 8 with no gaps. Input 1 uses shorter wording than inputs 2
        // to 6 for the same keys, so a stored 4 reads "Startup Bypass > Shutdown" here but
        // "Shutdown After Startup Bypass" on input 2.
        Variables["Digi1_A"].EnumerationValues.Add(0, "Warning");
        Variables["Digi1_A"].EnumerationValues.Add(1, "Startup Bypass > Warning");
        Variables["Digi1_A"].EnumerationValues.Add(2, "Startup > Delay > Warning");
        // Keys 3 to 5 repeat the pattern of keys 0 to 2 with Shutdown in place of Warning. Key k
        // and key k+3 share the same timing text; for example 2 and 5 both pass through Startup >
        // Delay.
        Variables["Digi1_A"].EnumerationValues.Add(3, "Shutdown");
        Variables["Digi1_A"].EnumerationValues.Add(4, "Startup Bypass > Shutdown");
        Variables["Digi1_A"].EnumerationValues.Add(5, "Startup > Delay > Shutdown");
        Variables["Digi1_A"].EnumerationValues.Add(6, "Advisement");
        Variables["Digi1_A"].EnumerationValues.Add(7, "Relay");
        // NO ACTION sits at the highest key, 8, which is also the number given to HardwareVariable
        // for every one of the six Action variables.
        Variables["Digi1_A"].EnumerationValues.Add(8, "NO ACTION");

        // Function variables carry 43 labels, keys 0 to 42. Input 1 is created with 1, the key of
        // REMOTE CALL TO RUN. Input 2 is created with 15, and inputs 3 to 6 pass no number, so the
        // six Function variables do not share one starting number.
        Variables.Add("Digi1_F", new HardwareVariable("Digital IN 1 Function", 1));
        // Key 0 is DISABLED on every Function list. The same 43 key/label pairs are repeated for
        // each of the six inputs, so a change to one list has to be copied to the other five to
        // keep them identical.
        Variables["Digi1_F"].EnumerationValues.Add(0, "DISABLED");
        Variables["Digi1_F"].EnumerationValues.Add(1, "REMOTE CALL TO RUN");
        Variables["Digi1_F"].EnumerationValues.Add(2, "REMOTE ALARM ACK.");
        Variables["Digi1_F"].EnumerationValues.Add(3, "ENGINE OVERSPEED");
        Variables["Digi1_F"].EnumerationValues.Add(4, "CRANK TERMINATION");
        Variables["Digi1_F"].EnumerationValues.Add(5, "LOW FUEL LEVEL");
        Variables["Digi1_F"].EnumerationValues.Add(6, "FUEL LEAK");
        Variables["Digi1_F"].EnumerationValues.Add(7, "FUEL FILTER RESTRICTION");
        Variables["Digi1_F"].EnumerationValues.Add(8, "AIR DAMPER CLOSED");
        Variables["Digi1_F"].EnumerationValues.Add(9, "AIR FILTER RESTRICTION");
        Variables["Digi1_F"].EnumerationValues.Add(10, "LOW LUBE OIL LEVEL");
        Variables["Digi1_F"].EnumerationValues.Add(11, "BATTERY CHARGER FAIL");
        Variables["Digi1_F"].EnumerationValues.Add(12, "LOW COOLANT LEVEL");
        Variables["Digi1_F"].EnumerationValues.Add(13, "EMERGENCY STOP");
        Variables["Digi1_F"].EnumerationValues.Add(14, "OIL FILTER RESTRICTION");
        // USER1 to USER6 take the consecutive keys 15 to 20; for example USER4 is 15 + 3 = 18.
        Variables["Digi1_F"].EnumerationValues.Add(15, "USER1");
        Variables["Digi1_F"].EnumerationValues.Add(16, "USER2");
        Variables["Digi1_F"].EnumerationValues.Add(17, "USER3");
        Variables["Digi1_F"].EnumerationValues.Add(18, "USER4");
        Variables["Digi1_F"].EnumerationValues.Add(19, "USER5");
        Variables["Digi1_F"].EnumerationValues.Add(20, "USER6");
        Variables["Digi1_F"].EnumerationValues.Add(21, "REMOTE MANUAL/AUTO");
        Variables["Digi1_F"].EnumerationValues.Add(22, "IDLE ENGINE");
        Variables["Digi1_F"].EnumerationValues.Add(23, "REMOTE UP KEY");
        Variables["Digi1_F"].EnumerationValues.Add(24, "REMOTE DOWN KEY");
        Variables["Digi1_F"].EnumerationValues.Add(25, "REMOTE LEFT KEY");
        Variables["Digi1_F"].EnumerationValues.Add(26, "REMOTE RIGHT KEY");
        Variables["Digi1_F"].EnumerationValues.Add(27, "RUN TO DESTRUCT OVERRIDE");
        Variables["Digi1_F"].EnumerationValues.Add(28, "MODBUS MODE CHANGE OK");
        Variables["Digi1_F"].EnumerationValues.Add(29, "AUTO START FLOAT SWITCH");
        Variables["Digi1_F"].EnumerationValues.Add(30, "AUTO STOP FLOAT SWITCH");
        Variables["Digi1_F"].EnumerationValues.Add(31, "THROTTLE DEC");
        Variables["Digi1_F"].EnumerationValues.Add(32, "THROTTLE INC");
        Variables["Digi1_F"].EnumerationValues.Add(33, "REMOTE RUN ENABLE");
        Variables["Digi1_F"].EnumerationValues.Add(34, "DISABLE KEYBOARD");
        Variables["Digi1_F"].EnumerationValues.Add(35, "HIGH FLOAT SWITCH");
        Variables["Digi1_F"].EnumerationValues.Add(36, "LOW FLOAT SWITCH");
        Variables["Digi1_F"].EnumerationValues.Add(37, "SINGLE FLOAT");
        Variables["Digi1_F"].EnumerationValues.Add(38, "SINGLE OVERRIDE FLOAT");
        Variables["Digi1_F"].EnumerationValues.Add(39, "HIGH OVERRIDE FLOAT");
        Variables["Digi1_F"].EnumerationValues.Add(40, "LOW OVERRIDE FLOAT");
        Variables["Digi1_F"].EnumerationValues.Add(41, "MANUAL START");
        // MANUAL STOP closes the list at 42, so the highest Function key is 42 and the label count
        // is 42 + 1 = 43.
        Variables["Digi1_F"].EnumerationValues.Add(42, "MANUAL STOP");

        // Idle State has three labels. The 2 passed here is the key of Open. Only inputs 1 and 2
        // pass a number for their Idle State variable.
        Variables.Add("Digi1_IS", new HardwareVariable("Digital IN 1 Idle State", 2));
        // Entries are added in the order 1, 2, 0 rather than ascending. Low is bound to key 0 by
        // its own Add call even though it comes last.
        Variables["Digi1_IS"].EnumerationValues.Add(1, "High");
        Variables["Digi1_IS"].EnumerationValues.Add(2, "Open");
        Variables["Digi1_IS"].EnumerationValues.Add(0, "Low");
        #endregion

        #region Digital input 2
        // Input 2 starts the longer Action wording that inputs 3 to 6 reuse word for word, again
        // with keys 0 to 8 and 8 passed to the constructor.
        Variables.Add("Digi2_A", new HardwareVariable("Digital IN 2 Action", 8));
        // Here key 0 reads "Warning Immediate" where input 1 has plain "Warning"; both describe
        // the same key, so stored values carry over between inputs unchanged.
        Variables["Digi2_A"].EnumerationValues.Add(0, "Warning Immediate");
        Variables["Digi2_A"].EnumerationValues.Add(1, "Warning After Startup Bypass");
        Variables["Digi2_A"].EnumerationValues.Add(2, "Warning After Delay After Startup");
        Variables["Digi2_A"].EnumerationValues.Add(3, "Shutdown Immediate");
        Variables["Digi2_A"].EnumerationValues.Add(4, "Shutdown After Startup Bypass");
        Variables["Digi2_A"].EnumerationValues.Add(5, "Shutdown After Delay After Startup");
        Variables["Digi2_A"].EnumerationValues.Add(6, "Warning Advisement");
        Variables["Digi2_A"].EnumerationValues.Add(7, "Control Relay");
        // Key 8 again ends the list, so this Action table has the same nine entries as input 1,
        // differing only in text.
        Variables["Digi2_A"].EnumerationValues.Add(8, "NO ACTION");

        // Created with 15, the key this list gives to USER1, unlike input 1, which is created with
        // 1.
        Variables.Add("Digi2_F", new HardwareVariable("Digital IN 2 Function", 15));
        Variables["Digi2_F"].EnumerationValues.Add(0, "DISABLED");
        Variables["Digi2_F"].EnumerationValues.Add(1, "REMOTE CALL TO RUN");
        Variables["Digi2_F"].EnumerationValues.Add(2, "REMOTE ALARM ACK.");
        Variables["Digi2_F"].EnumerationValues.Add(3, "ENGINE OVERSPEED");
        Variables["Digi2_F"].EnumerationValues.Add(4, "CRANK TERMINATION");
        Variables["Digi2_F"].EnumerationValues.Add(5, "LOW FUEL LEVEL");
        Variables["Digi2_F"].EnumerationValues.Add(6, "FUEL LEAK");
        Variables["Digi2_F"].EnumerationValues.Add(7, "FUEL FILTER RESTRICTION");
        Variables["Digi2_F"].EnumerationValues.Add(8, "AIR DAMPER CLOSED");
        Variables["Digi2_F"].EnumerationValues.Add(9, "AIR FILTER RESTRICTION");
        Variables["Digi2_F"].EnumerationValues.Add(10, "LOW LUBE OIL LEVEL");
        Variables["Digi2_F"].EnumerationValues.Add(11, "BATTERY CHARGER FAIL");
        Variables["Digi2_F"].EnumerationValues.Add(12, "LOW COOLANT LEVEL");
        Variables["Digi2_F"].EnumerationValues.Add(13, "EMERGENCY STOP");
        Variables["Digi2_F"].EnumerationValues.Add(14, "OIL FILTER RESTRICTION");
        Variables["Digi2_F"].EnumerationValues.Add(15, "USER1");
        Variables["Digi2_F"].EnumerationValues.Add(16, "USER2");
        Variables["Digi2_F"].EnumerationValues.Add(17, "USER3");
        Variables["Digi2_F"].EnumerationValues.Add(18, "USER4");
        Variables["Digi2_F"].EnumerationValues.Add(19, "USER5");
        Variables["Digi2_F"].EnumerationValues.Add(20, "USER6");
        Variables["Digi2_F"].EnumerationValues.Add(21, "REMOTE MANUAL/AUTO");
        Variables["Digi2_F"].EnumerationValues.Add(22, "IDLE ENGINE");
        Variables["Digi2_F"].EnumerationValues.Add(23, "REMOTE UP KEY");
        Variables["Digi2_F"].EnumerationValues.Add(24, "REMOTE DOWN KEY");
        Variables["Digi2_F"].EnumerationValues.Add(25, "REMOTE LEFT KEY");
        Variables["Digi2_F"].EnumerationValues.Add(26, "REMOTE RIGHT KEY");
        Variables["Digi2_F"].EnumerationValues.Add(27, "RUN TO DESTRUCT OVERRIDE");
        Variables["Digi2_F"].EnumerationValues.Add(28, "MODBUS MODE CHANGE OK");
        Variables["Digi2_F"].EnumerationValues.Add(29, "AUTO START FLOAT SWITCH");
        Variables["Digi2_F"].EnumerationValues.Add(30, "AUTO STOP FLOAT SWITCH");
        Variables["Digi2_F"].EnumerationValues.Add(31, "THROTTLE DEC");
        Variables["Digi2_F"].EnumerationValues.Add(32, "THROTTLE INC");
        Variables["Digi2_F"].EnumerationValues.Add(33, "REMOTE RUN ENABLE");
        Variables["Digi2_F"].EnumerationValues.Add(34, "DISABLE KEYBOARD");
        Variables["Digi2_F"].EnumerationValues.Add(35, "HIGH FLOAT SWITCH");
        Variables["Digi2_F"].EnumerationValues.Add(36, "LOW FLOAT SWITCH");
        Variables["Digi2_F"].EnumerationValues.Add(37, "SINGLE FLOAT");
        Variables["Digi2_F"].EnumerationValues.Add(38, "SINGLE OVERRIDE FLOAT");
        Variables["Digi2_F"].EnumerationValues.Add(39, "HIGH OVERRIDE FLOAT");
        Variables["Digi2_F"].EnumerationValues.Add(40, "LOW OVERRIDE FLOAT");
        Variables["Digi2_F"].EnumerationValues.Add(41, "MANUAL START");
        // The list ends at 42, as for input 1, giving the same 43 entries.
        Variables["Digi2_F"].EnumerationValues.Add(42, "MANUAL STOP");

        // Same three Idle State labels and the same 2 (Open) as input 1.
        Variables.Add("Digi2_IS", new HardwareVariable("Digital IN 2 Idle State", 2));
        Variables["Digi2_IS"].EnumerationValues.Add(1, "High");
        Variables["Digi2_IS"].EnumerationValues.Add(2, "Open");
        Variables["Digi2_IS"].EnumerationValues.Add(0, "Low");
        #endregion

        #region Digital input 3
        // From input 3 onward, the Action variables still pass 8, but the Function and Idle State
        // variables below use the one-argument constructor.
        Variables.Add("Digi3_A", new HardwareVariable("Digital IN 3 Action", 8));
        Variables["Digi3_A"].EnumerationValues.Add(0, "Warning Immediate");
        Variables["Digi3_A"].EnumerationValues.Add(1, "Warning After Startup Bypass");
        Variables["Digi3_A"].EnumerationValues.Add(2, "Warning After Delay After Startup");
        Variables["Digi3_A"].EnumerationValues.Add(3, "Shutdown Immediate");
        Variables["Digi3_A"].EnumerationValues.Add(4, "Shutdown After Startup Bypass");
        Variables["Digi3_A"].EnumerationValues.Add(5, "Shutdown After Delay After Startup");
        Variables["Digi3_A"].EnumerationValues.Add(6, "Warning Advisement");
        Variables["Digi3_A"].EnumerationValues.Add(7, "Control Relay");
        Variables["Digi3_A"].EnumerationValues.Add(8, "NO ACTION");

        // No number is passed, so this variable takes whatever the one-argument HardwareVariable
        // constructor assigns. The 43 labels that follow match those of inputs 1 and 2.
        Variables.Add("Digi3_F", new HardwareVariable("Digital IN 3 Function"));
        Variables["Digi3_F"].EnumerationValues.Add(0, "DISABLED");
        Variables["Digi3_F"].EnumerationValues.Add(1, "REMOTE CALL TO RUN");
        Variables["Digi3_F"].EnumerationValues.Add(2, "REMOTE ALARM ACK.");
        Variables["Digi3_F"].EnumerationValues.Add(3, "ENGINE OVERSPEED");
        Variables["Digi3_F"].EnumerationValues.Add(4, "CRANK TERMINATION");
        Variables["Digi3_F"].EnumerationValues.Add(5, "LOW FUEL LEVEL");
        Variables["Digi3_F"].EnumerationValues.Add(6, "FUEL LEAK");
        Variables["Digi3_F"].EnumerationValues.Add(7, "FUEL FILTER RESTRICTION");
        Variables["Digi3_F"].EnumerationValues.Add(8, "AIR DAMPER CLOSED");
        Variables["Digi3_F"].EnumerationValues.Add(9, "AIR FILTER RESTRICTION");
        Variables["Digi3_F"].EnumerationValues.Add(10, "LOW LUBE OIL LEVEL");
        Variables["Digi3_F"].EnumerationValues.Add(11, "BATTERY CHARGER FAIL");
        Variables["Digi3_F"].EnumerationValues.Add(12, "LOW COOLANT LEVEL");
        Variables["Digi3_F"].EnumerationValues.Add(13, "EMERGENCY STOP");
        Variables["Digi3_F"].EnumerationValues.Add(14, "OIL FILTER RESTRICTION");
        Variables["Digi3_F"].EnumerationValues.Add(15, "USER1");
        Variables["Digi3_F"].EnumerationValues.Add(16, "USER2");
        Variables["Digi3_F"].EnumerationValues.Add(17, "USER3");
        Variables["Digi3_F"].EnumerationValues.Add(18, "USER4");
        Variables["Digi3_F"].EnumerationValues.Add(19, "USER5");
        Variables["Digi3_F"].EnumerationValues.Add(20, "USER6");
        Variables["Digi3_F"].EnumerationValues.Add(21, "REMOTE MANUAL/AUTO");
        Variables["Digi3_F"].EnumerationValues.Add(22, "IDLE ENGINE");
        Variables["Digi3_F"].EnumerationValues.Add(23, "REMOTE UP KEY");
        Variables["Digi3_F"].EnumerationValues.Add(24, "REMOTE DOWN KEY");
        Variables["Digi3_F"].EnumerationValues.Add(25, "REMOTE LEFT KEY");
        Variables["Digi3_F"].EnumerationValues.Add(26, "REMOTE RIGHT KEY");
        Variables["Digi3_F"].EnumerationValues.Add(27, "RUN TO DESTRUCT OVERRIDE");
        Variables["Digi3_F"].EnumerationValues.Add(28, "MODBUS MODE CHANGE OK");
        Variables["Digi3_F"].EnumerationValues.Add(29, "AUTO START FLOAT SWITCH");
        Variables["Digi3_F"].EnumerationValues.Add(30, "AUTO STOP FLOAT SWITCH");
        Variables["Digi3_F"].EnumerationValues.Add(31, "THROTTLE DEC");
        Variables["Digi3_F"].EnumerationValues.Add(32, "THROTTLE INC");
        Variables["Digi3_F"].EnumerationValues.Add(33, "REMOTE RUN ENABLE");
        Variables["Digi3_F"].EnumerationValues.Add(34, "DISABLE KEYBOARD");
        Variables["Digi3_F"].EnumerationValues.Add(35, "HIGH FLOAT SWITCH");
        Variables["Digi3_F"].EnumerationValues.Add(36, "LOW FLOAT SWITCH");
        Variables["Digi3_F"].EnumerationValues.Add(37, "SINGLE FLOAT");
        Variables["Digi3_F"].EnumerationValues.Add(38, "SINGLE OVERRIDE FLOAT");
        Variables["Digi3_F"].EnumerationValues.Add(39, "HIGH OVERRIDE FLOAT");
        Variables["Digi3_F"].EnumerationValues.Add(40, "LOW OVERRIDE FLOAT");
        Variables["Digi3_F"].EnumerationValues.Add(41, "MANUAL START");
        Variables["Digi3_F"].EnumerationValues.Add(42, "MANUAL STOP");

        // Also created from display text alone, as are the Idle State variables of inputs 4 to 6;
        // its three labels keep the 1, 2, 0 adding order.
        Variables.Add("Digi3_IS", new HardwareVariable("Digital IN 3 Idle State"));
        Variables["Digi3_IS"].EnumerationValues.Add(1, "High");
        Variables["Digi3_IS"].EnumerationValues.Add(2, "Open");
        Variables["Digi3_IS"].EnumerationValues.Add(0, "Low");
        #endregion

		#region Digital input 4

        // Input 4 repeats input 3's pattern exactly: Action with 8, Function and Idle State
        // without a number.
        Variables.Add("Digi4_A", new HardwareVariable("Digital IN 4 Action", 8));
        Variables["Digi4_A"].EnumerationValues.Add(0, "Warning Immediate");
        Variables["Digi4_A"].EnumerationValues.Add(1, "Warning After Startup Bypass");
        Variables["Digi4_A"].EnumerationValues.Add(2, "Warning After Delay After Startup");
        Variables["Digi4_A"].EnumerationValues.Add(3, "Shutdown Immediate");
        Variables["Digi4_A"].EnumerationValues.Add(4, "Shutdown After Startup Bypass");
        Variables["Digi4_A"].EnumerationValues.Add(5, "Shutdown After Delay After Startup");
        Variables["Digi4_A"].EnumerationValues.Add(6, "Warning Advisement");
        Variables["Digi4_A"].EnumerationValues.Add(7, "Control Relay");
        Variables["Digi4_A"].EnumerationValues.Add(8, "NO ACTION");

        // Same 43 Function labels on keys 0 to 42 as the other inputs.
        Variables.Add("Digi4_F", new HardwareVariable("Digital IN 4 Function"));
        Variables["Digi4_F"].EnumerationValues.Add(0, "DISABLED");
        Variables["Digi4_F"].EnumerationValues.Add(1, "REMOTE CALL TO RUN");
        Variables["Digi4_F"].EnumerationValues.Add(2, "REMOTE ALARM ACK.");
        Variables["Digi4_F"].EnumerationValues.Add(3, "ENGINE OVERSPEED");
        Variables["Digi4_F"].EnumerationValues.Add(4, "CRANK TERMINATION");
        Variables["Digi4_F"].EnumerationValues.Add(5, "LOW FUEL LEVEL");
        Variables["Digi4_F"].EnumerationValues.Add(6, "FUEL LEAK");
        Variables["Digi4_F"].EnumerationValues.Add(7, "FUEL FILTER RESTRICTION");
        Variables["Digi4_F"].EnumerationValues.Add(8, "AIR DAMPER CLOSED");
        Variables["Digi4_F"].EnumerationValues.Add(9, "AIR FILTER RESTRICTION");
        Variables["Digi4_F"].EnumerationValues.Add(10, "LOW LUBE OIL LEVEL");
        Variables["Digi4_F"].EnumerationValues.Add(11, "BATTERY CHARGER FAIL");
        Variables["Digi4_F"].EnumerationValues.Add(12, "LOW COOLANT LEVEL");
        Variables["Digi4_F"].EnumerationValues.Add(13, "EMERGENCY STOP");
        Variables["Digi4_F"].EnumerationValues.Add(14, "OIL FILTER RESTRICTION");
        Variables["Digi4_F"].EnumerationValues.Add(15, "USER1");
        Variables["Digi4_F"].EnumerationValues.Add(16, "USER2");
        Variables["Digi4_F"].EnumerationValues.Add(17, "USER3");
        Variables["Digi4_F"].EnumerationValues.Add(18, "USER4");
        Variables["Digi4_F"].EnumerationValues.Add(19, "USER5");
        Variables["Digi4_F"].EnumerationValues.Add(20, "USER6");
        Variables["Digi4_F"].EnumerationValues.Add(21, "REMOTE MANUAL/AUTO");
        Variables["Digi4_F"].EnumerationValues.Add(22, "IDLE ENGINE");
        Variables["Digi4_F"].EnumerationValues.Add(23, "REMOTE UP KEY");
        Variables["Digi4_F"].EnumerationValues.Add(24, "REMOTE DOWN KEY");
        Variables["Digi4_F"].EnumerationValues.Add(25, "REMOTE LEFT KEY");
        Variables["Digi4_F"].EnumerationValues.Add(26, "REMOTE RIGHT KEY");
        Variables["Digi4_F"].EnumerationValues.Add(27, "RUN TO DESTRUCT OVERRIDE");
        Variables["Digi4_F"].EnumerationValues.Add(28, "MODBUS MODE CHANGE OK");
        Variables["Digi4_F"].EnumerationValues.Add(29, "AUTO START FLOAT SWITCH");
        Variables["Digi4_F"].EnumerationValues.Add(30, "AUTO STOP FLOAT SWITCH");
        Variables["Digi4_F"].EnumerationValues.Add(31, "THROTTLE DEC");
        Variables["Digi4_F"].EnumerationValues.Add(32, "THROTTLE INC");
        Variables["Digi4_F"].EnumerationValues.Add(33, "REMOTE RUN ENABLE");
        Variables["Digi4_F"].EnumerationValues.Add(34, "DISABLE KEYBOARD");
        Variables["Digi4_F"].EnumerationValues.Add(35, "HIGH FLOAT SWITCH");
        Variables["Digi4_F"].EnumerationValues.Add(36, "LOW FLOAT SWITCH");
        Variables["Digi4_F"].EnumerationValues.Add(37, "SINGLE FLOAT");
        Variables["Digi4_F"].EnumerationValues.Add(38, "SINGLE OVERRIDE FLOAT");
        Variables["Digi4_F"].EnumerationValues.Add(39, "HIGH OVERRIDE FLOAT");
        Variables["Digi4_F"].EnumerationValues.Add(40, "LOW OVERRIDE FLOAT");
        Variables["Digi4_F"].EnumerationValues.Add(41, "MANUAL START");
        Variables["Digi4_F"].EnumerationValues.Add(42, "MANUAL STOP");

        Variables.Add("Digi4_IS", new HardwareVariable("Digital IN 4 Idle State"));
        Variables["Digi4_IS"].EnumerationValues.Add(1, "High");
        Variables["Digi4_IS"].EnumerationValues.Add(2, "Open");
        Variables["Digi4_IS"].EnumerationValues.Add(0, "Low");
		#endregion

		#region Digital input 5

        // Input 5 matches input 4 key for key; only the digit in the keys and the display text
        // changes.
        Variables.Add("Digi5_A", new HardwareVariable("Digital IN 5 Action", 8));
        Variables["Digi5_A"].EnumerationValues.Add(0, "Warning Immediate");
        Variables["Digi5_A"].EnumerationValues.Add(1, "Warning After Startup Bypass");
        Variables["Digi5_A"].EnumerationValues.Add(2, "Warning After Delay After Startup");
        Variables["Digi5_A"].EnumerationValues.Add(3, "Shutdown Immediate");
        Variables["Digi5_A"].EnumerationValues.Add(4, "Shutdown After Startup Bypass");
        Variables["Digi5_A"].EnumerationValues.Add(5, "Shutdown After Delay After Startup");
        Variables["Digi5_A"].EnumerationValues.Add(6, "Warning Advisement");
        Variables["Digi5_A"].EnumerationValues.Add(7, "Control Relay");
        Variables["Digi5_A"].EnumerationValues.Add(8, "NO ACTION");

        // Created without a number, like the Function variables of inputs 3, 4 and 6.
        Variables.Add("Digi5_F", new HardwareVariable("Digital IN 5 Function"));
        Variables["Digi5_F"].EnumerationValues.Add(0, "DISABLED");
        Variables["Digi5_F"].EnumerationValues.Add(1, "REMOTE CALL TO RUN");
        Variables["Digi5_F"].EnumerationValues.Add(2, "REMOTE ALARM ACK.");
        Variables["Digi5_F"].EnumerationValues.Add(3, "ENGINE OVERSPEED");
        Variables["Digi5_F"].EnumerationValues.Add(4, "CRANK TERMINATION");
        Variables["Digi5_F"].EnumerationValues.Add(5, "LOW FUEL LEVEL");
        Variables["Digi5_F"].EnumerationValues.Add(6, "FUEL LEAK");
        Variables["Digi5_F"].EnumerationValues.Add(7, "FUEL FILTER RESTRICTION");
        Variables["Digi5_F"].EnumerationValues.Add(8, "AIR DAMPER CLOSED");
        Variables["Digi5_F"].EnumerationValues.Add(9, "AIR FILTER RESTRICTION");
        Variables["Digi5_F"].EnumerationValues.Add(10, "LOW LUBE OIL LEVEL");
        Variables["Digi5_F"].EnumerationValues.Add(11, "BATTERY CHARGER FAIL");
        Variables["Digi5_F"].EnumerationValues.Add(12, "LOW COOLANT LEVEL");
        Variables["Digi5_F"].EnumerationValues.Add(13, "EMERGENCY STOP");
        Variables["Digi5_F"].EnumerationValues.Add(14, "OIL FILTER RESTRICTION");
        Variables["Digi5_F"].EnumerationValues.Add(15, "USER1");
        Variables["Digi5_F"].EnumerationValues.Add(16, "USER2");
        Variables["Digi5_F"].EnumerationValues.Add(17, "USER3");
        Variables["Digi5_F"].EnumerationValues.Add(18, "USER4");
        Variables["Digi5_F"].EnumerationValues.Add(19, "USER5");
        Variables["Digi5_F"].EnumerationValues.Add(20, "USER6");
        Variables["Digi5_F"].EnumerationValues.Add(21, "REMOTE MANUAL/AUTO");
        Variables["Digi5_F"].EnumerationValues.Add(22, "IDLE ENGINE");
        Variables["Digi5_F"].EnumerationValues.Add(23, "REMOTE UP KEY");
        Variables["Digi5_F"].EnumerationValues.Add(24, "REMOTE DOWN KEY");
        Variables["Digi5_F"].EnumerationValues.Add(25, "REMOTE LEFT KEY");
        Variables["Digi5_F"].EnumerationValues.Add(26, "REMOTE RIGHT KEY");
        Variables["Digi5_F"].EnumerationValues.Add(27, "RUN TO DESTRUCT OVERRIDE");
        Variables["Digi5_F"].EnumerationValues.Add(28, "MODBUS MODE CHANGE OK");
        Variables["Digi5_F"].EnumerationValues.Add(29, "AUTO START FLOAT SWITCH");
        Variables["Digi5_F"].EnumerationValues.Add(30, "AUTO STOP FLOAT SWITCH");
        Variables["Digi5_F"].EnumerationValues.Add(31, "THROTTLE DEC");
        Variables["Digi5_F"].EnumerationValues.Add(32, "THROTTLE INC");
        Variables["Digi5_F"].EnumerationValues.Add(33, "REMOTE RUN ENABLE");
        Variables["Digi5_F"].EnumerationValues.Add(34, "DISABLE KEYBOARD");
        Variables["Digi5_F"].EnumerationValues.Add(35, "HIGH FLOAT SWITCH");
        Variables["Digi5_F"].EnumerationValues.Add(36, "LOW FLOAT SWITCH");
        Variables["Digi5_F"].EnumerationValues.Add(37, "SINGLE FLOAT");
        Variables["Digi5_F"].EnumerationValues.Add(38, "SINGLE OVERRIDE FLOAT");
        Variables["Digi5_F"].EnumerationValues.Add(39, "HIGH OVERRIDE FLOAT");
        Variables["Digi5_F"].EnumerationValues.Add(40, "LOW OVERRIDE FLOAT");
        Variables["Digi5_F"].EnumerationValues.Add(41, "MANUAL START");
        Variables["Digi5_F"].EnumerationValues.Add(42, "MANUAL STOP");

        Variables.Add("Digi5_IS", new HardwareVariable("Digital IN 5 Idle State"));
        Variables["Digi5_IS"].EnumerationValues.Add(1, "High");
        Variables["Digi5_IS"].EnumerationValues.Add(2, "Open");
        Variables["Digi5_IS"].EnumerationValues.Add(0, "Low");
		#endregion

		#region Digital input 6

        // Input 6 is the last Action, Function and Idle State group; no region adds a seventh
        // input, so no Digi7 key is placed in Variables.
        Variables.Add("Digi6_A", new HardwareVariable("Digital IN 6 Action", 8));
        Variables["Digi6_A"].EnumerationValues.Add(0, "Warning Immediate");
        Variables["Digi6_A"].EnumerationValues.Add(1, "Warning After Startup Bypass");
        Variables["Digi6_A"].EnumerationValues.Add(2, "Warning After Delay After Startup");
        Variables["Digi6_A"].EnumerationValues.Add(3, "Shutdown Immediate");
        Variables["Digi6_A"].EnumerationValues.Add(4, "Shutdown After Startup Bypass");
        Variables["Digi6_A"].EnumerationValues.Add(5, "Shutdown After Delay After Startup");
        Variables["Digi6_A"].EnumerationValues.Add(6, "Warning Advisement");
        Variables["Digi6_A"].EnumerationValues.Add(7, "Control Relay");
        Variables["Digi6_A"].EnumerationValues.Add(8, "NO ACTION");

        // Last of the six Function tables; it ends at key 42 like the rest.
        Variables.Add("Digi6_F", new HardwareVariable("Digital IN 6 Function"));
        Variables["Digi6_F"].EnumerationValues.Add(0, "DISABLED");
        Variables["Digi6_F"].EnumerationValues.Add(1, "REMOTE CALL TO RUN");
        Variables["Digi6_F"].EnumerationValues.Add(2, "REMOTE ALARM ACK.");
        Variables["Digi6_F"].EnumerationValues.Add(3, "ENGINE OVERSPEED");
        Variables["Digi6_F"].EnumerationValues.Add(4, "CRANK TERMINATION");
        Variables["Digi6_F"].EnumerationValues.Add(5, "LOW FUEL LEVEL");
        Variables["Digi6_F"].EnumerationValues.Add(6, "FUEL LEAK");
        Variables["Digi6_F"].EnumerationValues.Add(7, "FUEL FILTER RESTRICTION");
        Variables["Digi6_F"].EnumerationValues.Add(8, "AIR DAMPER CLOSED");
        Variables["Digi6_F"].EnumerationValues.Add(9, "AIR FILTER RESTRICTION");
        Variables["Digi6_F"].EnumerationValues.Add(10, "LOW LUBE OIL LEVEL");
        Variables["Digi6_F"].EnumerationValues.Add(11, "BATTERY CHARGER FAIL");
        Variables["Digi6_F"].EnumerationValues.Add(12, "LOW COOLANT LEVEL");
        Variables["Digi6_F"].EnumerationValues.Add(13, "EMERGENCY STOP");
        Variables["Digi6_F"].EnumerationValues.Add(14, "OIL FILTER RESTRICTION");
        Variables["Digi6_F"].EnumerationValues.Add(15, "USER1");
        Variables["Digi6_F"].EnumerationValues.Add(16, "USER2");
        Variables["Digi6_F"].EnumerationValues.Add(17, "USER3");
        Variables["Digi6_F"].EnumerationValues.Add(18, "USER4");
        Variables["Digi6_F"].EnumerationValues.Add(19, "USER5");
        Variables["Digi6_F"].EnumerationValues.Add(20, "USER6");
        Variables["Digi6_F"].EnumerationValues.Add(21, "REMOTE MANUAL/AUTO");
        Variables["Digi6_F"].EnumerationValues.Add(22, "IDLE ENGINE");
        Variables["Digi6_F"].EnumerationValues.Add(23, "REMOTE UP KEY");
        Variables["Digi6_F"].EnumerationValues.Add(24, "REMOTE DOWN KEY");
        Variables["Digi6_F"].EnumerationValues.Add(25, "REMOTE LEFT KEY");
        Variables["Digi6_F"].EnumerationValues.Add(26, "REMOTE RIGHT KEY");
        Variables["Digi6_F"].EnumerationValues.Add(27, "RUN TO DESTRUCT OVERRIDE");
        Variables["Digi6_F"].EnumerationValues.Add(28, "MODBUS MODE CHANGE OK");
        Variables["Digi6_F"].EnumerationValues.Add(29, "AUTO START FLOAT SWITCH");
        Variables["Digi6_F"].EnumerationValues.Add(30, "AUTO STOP FLOAT SWITCH");
        Variables["Digi6_F"].EnumerationValues.Add(31, "THROTTLE DEC");
        Variables["Digi6_F"].EnumerationValues.Add(32, "THROTTLE INC");
        Variables["Digi6_F"].EnumerationValues.Add(33, "REMOTE RUN ENABLE");
        Variables["Digi6_F"].EnumerationValues.Add(34, "DISABLE KEYBOARD");
        Variables["Digi6_F"].EnumerationValues.Add(35, "HIGH FLOAT SWITCH");
        Variables["Digi6_F"].EnumerationValues.Add(36, "LOW FLOAT SWITCH");
        Variables["Digi6_F"].EnumerationValues.Add(37, "SINGLE FLOAT");
        Variables["Digi6_F"].EnumerationValues.Add(38, "SINGLE OVERRIDE FLOAT");
        Variables["Digi6_F"].EnumerationValues.Add(39, "HIGH OVERRIDE FLOAT");
        Variables["Digi6_F"].EnumerationValues.Add(40, "LOW OVERRIDE FLOAT");
        Variables["Digi6_F"].EnumerationValues.Add(41, "MANUAL START");
        Variables["Digi6_F"].EnumerationValues.Add(42, "MANUAL STOP");

        // Closes the per-input regions. The 18 variables added so far, three per input, are
        // followed by 12 more in the two regions below.
        Variables.Add("Digi6_IS", new HardwareVariable("Digital IN 6 Idle State"));
        Variables["Digi6_IS"].EnumerationValues.Add(1, "High");
        Variables["Digi6_IS"].EnumerationValues.Add(2, "Open");
        Variables["Digi6_IS"].EnumerationValues.Add(0, "Low");
		#endregion

        #region Transition State

        // Trans State variables are grouped in one region for all six inputs rather than inside
        // each input's region. Each is created with 1, which is the key of Idle in the four-label
        // list that follows.
        Variables.Add("Digi1_TS", new HardwareVariable("Digital IN 1 Trans State", 1));
        // Key 0 is Active here, whereas in the Idle State and Active State lists key 0 is Low, so
        // the same number means different things depending on which variable holds it.
        Variables["Digi1_TS"].EnumerationValues.Add(0, "Active");
        Variables["Digi1_TS"].EnumerationValues.Add(1, "Idle");
        Variables["Digi1_TS"].EnumerationValues.Add(2, "Error");
        // Not Used takes the highest key, 3, so Trans State values run 0 to 3, one wider than the
        // 0 to 2 of the Idle State and Active State lists.
        Variables["Digi1_TS"].EnumerationValues.Add(3, "Not Used");

        // Inputs 2 to 6 repeat the same four labels and the same constructor number, 1.
        Variables.Add("Digi2_TS", new HardwareVariable("Digital IN 2 Trans State", 1));
        Variables["Digi2_TS"].EnumerationValues.Add(0, "Active");
        Variables["Digi2_TS"].EnumerationValues.Add(1, "Idle");
        Variables["Digi2_TS"].EnumerationValues.Add(2, "Error");
        Variables["Digi2_TS"].EnumerationValues.Add(3, "Not Used");

        Variables.Add("Digi3_TS", new HardwareVariable("Digital IN 3 Trans State", 1));
        Variables["Digi3_TS"].EnumerationValues.Add(0, "Active");
        Variables["Digi3_TS"].EnumerationValues.Add(1, "Idle");
        Variables["Digi3_TS"].EnumerationValues.Add(2, "Error");
        Variables["Digi3_TS"].EnumerationValues.Add(3, "Not Used");

        // Same layout as the other Trans State entries; only the digit in the key and text
        // differs.
        Variables.Add("Digi4_TS", new HardwareVariable("Digital IN 4 Trans State", 1));
        Variables["Digi4_TS"].EnumerationValues.Add(0, "Active");
        Variables["Digi4_TS"].EnumerationValues.Add(1, "Idle");
        Variables["Digi4_TS"].EnumerationValues.Add(2, "Error");
        Variables["Digi4_TS"].EnumerationValues.Add(3, "Not Used");

        Variables.Add("Digi5_TS", new HardwareVariable("Digital IN 5 Trans State", 1));
        Variables["Digi5_TS"].EnumerationValues.Add(0, "Active");
        Variables["Digi5_TS"].EnumerationValues.Add(1, "Idle");
        Variables["Digi5_TS"].EnumerationValues.Add(2, "Error");
        Variables["Digi5_TS"].EnumerationValues.Add(3, "Not Used");

        Variables.Add("Digi6_TS", new HardwareVariable("Digital IN 6 Trans State", 1));
        Variables["Digi6_TS"].EnumerationValues.Add(0, "Active");
        Variables["Digi6_TS"].EnumerationValues.Add(1, "Idle");
        Variables["Digi6_TS"].EnumerationValues.Add(2, "Error");
        Variables["Digi6_TS"].EnumerationValues.Add(3, "Not Used");
		#endregion

		#region Active State

        // Active State reuses the Low, High and Open labels and the 1, 2, 0 adding order of Idle
        // State. Input 1 is created without a number here even though its Idle State got 2.
        Variables.Add("Digi1_AS", new HardwareVariable("Digital IN 1 Active State"));
        Variables["Digi1_AS"].EnumerationValues.Add(1, "High");
        Variables["Digi1_AS"].EnumerationValues.Add(2, "Open");
        Variables["Digi1_AS"].EnumerationValues.Add(0, "Low");

        // Input 2 is the only Active State variable created with a number, 1, which is the key of
        // the label added on the next line.
        Variables.Add("Digi2_AS", new HardwareVariable("Digital IN 2 Active State", 1));
        Variables["Digi2_AS"].EnumerationValues.Add(1, "HIgh");
        Variables["Digi2_AS"].EnumerationValues.Add(2, "Open");
        Variables["Digi2_AS"].EnumerationValues.Add(0, "Low");

        // Inputs 3 to 6 use the one-argument constructor here, matching their Idle State
        // variables.
        Variables.Add("Digi3_AS", new HardwareVariable("Digital IN 3 Active State"));
        Variables["Digi3_AS"].EnumerationValues.Add(1, "High");
        Variables["Digi3_AS"].EnumerationValues.Add(2, "Open");
        Variables["Digi3_AS"].EnumerationValues.Add(0, "Low");

        Variables.Add("Digi4_AS", new HardwareVariable("Digital IN 4 Active State"));
        Variables["Digi4_AS"].EnumerationValues.Add(1, "High");
        Variables["Digi4_AS"].EnumerationValues.Add(2, "Open");
        Variables["Digi4_AS"].EnumerationValues.Add(0, "Low");

        Variables.Add("Digi5_AS", new HardwareVariable("Digital IN 5 Active State"));
        Variables["Digi5_AS"].EnumerationValues.Add(1, "High");
        Variables["Digi5_AS"].EnumerationValues.Add(2, "Open");
        Variables["Digi5_AS"].EnumerationValues.Add(0, "Low");

        // Final entry. After its three labels are added, Variables holds 30 keys, five per input,
        // each with its label table filled.
        Variables.Add("Digi6_AS", new HardwareVariable("Digital IN 6 Active State"));
        Variables["Digi6_AS"].EnumerationValues.Add(1, "High");
        Variables["Digi6_AS"].EnumerationValues.Add(2, "Open");
        Variables["Digi6_AS"].EnumerationValues.Add(0, "Low");
		#endregion
	}
}
