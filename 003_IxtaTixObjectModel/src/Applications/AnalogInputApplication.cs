using System.Collections.Generic;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications;

/// <summary>
/// Declares the configurable analog input settings: which analog channel feeds each measured
/// quantity, and per-channel unit, range, curve, measurement type and open-circuit check. Keys
/// added here must stay unique, because adding a key twice to Variables throws.
/// </summary>
public class AnalogInputApplication : HardwareApplication
{
	/// <summary>
	/// Constructor
	/// </summary>
	public AnalogInputApplication() : base(ApplicationTypes.GenericApp, "Analog Input")
	{
		ApplicationName = "AnalogInput";
		// Each source selector maps index 0 to 7 onto Analog 1 to Analog 8, so a stored value of n
		// selects channel n+1. Index 8 means no source, and the last argument gives the unit shown
		// for the selected reading.
		Variables.Add("Source Lvl", new HardwareVariable("Source Sump Value", 0, true, "ft"));
		// Fetches the dictionary back by the key just added so that the choices below attach to
		// this variable. The key here must match the Add above, or the lookup throws
		// KeyNotFoundException.
		Dictionary<int, string> enumerationValues = Variables["Source Lvl"].EnumerationValues;
		enumerationValues.Add(0, "Analog 1");
		enumerationValues.Add(1, "Analog 2");
		enumerationValues.Add(2, "Analog 3");
		enumerationValues.Add(3, "Analog 4");
		enumerationValues.Add(4, "Analog 5");
		enumerationValues.Add(5, "Analog 6");
		enumerationValues.Add(6, "Analog 7");
		enumerationValues.Add(7, "Analog 8");
		enumerationValues.Add(8, "NONE");
		// Uses the same index layout as Source Lvl: eight analog channels and then NONE at 8. A
		// stored value keeps its meaning only while this order stays unchanged.
		Variables.Add("Source Flow", new HardwareVariable("Source Flow Rate", 0, true, "L/hr"));
		Dictionary<int, string> enumerationValues2 = Variables["Source Flow"].EnumerationValues;
		enumerationValues2.Add(0, "Analog 1");
		enumerationValues2.Add(1, "Analog 2");
		enumerationValues2.Add(2, "Analog 3");
		enumerationValues2.Add(3, "Analog 4");
		enumerationValues2.Add(4, "Analog 5");
		enumerationValues2.Add(5, "Analog 6");
		enumerationValues2.Add(6, "Analog 7");
		enumerationValues2.Add(7, "Analog 8");
		enumerationValues2.Add(8, "NONE");
		Variables.Add("Source Press", new HardwareVariable("Source Pressure", 0, true, "kPa"));
		Dictionary<int, string> enumerationValues3 = Variables["Source Press"].EnumerationValues;
		enumerationValues3.Add(0, "Analog 1");
		enumerationValues3.Add(1, "Analog 2");
		enumerationValues3.Add(2, "Analog 3");
		enumerationValues3.Add(3, "Analog 4");
		enumerationValues3.Add(4, "Analog 5");
		enumerationValues3.Add(5, "Analog 6");
		enumerationValues3.Add(6, "Analog 7");
		enumerationValues3.Add(7, "Analog 8");
		enumerationValues3.Add(8, "NONE");
		Variables.Add("Source Speed", new HardwareVariable("Source Speed Value", 0, true, "RPM"));
		Dictionary<int, string> enumerationValues4 = Variables["Source Speed"].EnumerationValues;
		enumerationValues4.Add(0, "Analog 1");
		enumerationValues4.Add(1, "Analog 2");
		enumerationValues4.Add(2, "Analog 3");
		enumerationValues4.Add(3, "Analog 4");
		enumerationValues4.Add(4, "Analog 5");
		enumerationValues4.Add(5, "Analog 6");
		enumerationValues4.Add(6, "Analog 7");
		enumerationValues4.Add(7, "Analog 8");
		enumerationValues4.Add(8, "NONE");
		Variables.Add("SourceDisPress", new HardwareVariable("Source Current Discharge Pressure", 0, true, "kPa"));
		Dictionary<int, string> enumerationValues5 = Variables["SourceDisPress"].EnumerationValues;
		enumerationValues5.Add(0, "Analog 1");
		enumerationValues5.Add(1, "Analog 2");
		enumerationValues5.Add(2, "Analog 3");
		enumerationValues5.Add(3, "Analog 4");
		enumerationValues5.Add(4, "Analog 5");
		enumerationValues5.Add(5, "Analog 6");
		enumerationValues5.Add(6, "Analog 7");
		enumerationValues5.Add(7, "Analog 8");
		enumerationValues5.Add(8, "NONE");
		Variables.Add("SourceSucPress", new HardwareVariable("Source Current Suction Pressure", 0, true, "kPa"));
		Dictionary<int, string> enumerationValues6 = Variables["SourceSucPress"].EnumerationValues;
		enumerationValues6.Add(0, "Analog 1");
		enumerationValues6.Add(1, "Analog 2");
		enumerationValues6.Add(2, "Analog 3");
		enumerationValues6.Add(3, "Analog 4");
		enumerationValues6.Add(4, "Analog 5");
		enumerationValues6.Add(5, "Analog 6");
		enumerationValues6.Add(6, "Analog 7");
		enumerationValues6.Add(7, "Analog 8");
		enumerationValues6.Add(8, "NONE");
		// Oil temperature, oil pressure, engine temperature and fuel level can also come from
		// J1939 at index 8. NONE therefore moves to 9 for these four, so the value meaning no
		// source differs from the first six selectors.
		Variables.Add("OilTempSRC", new HardwareVariable("Source Current Oil Temperature", 0, true, "C"));
		Dictionary<int, string> enumerationValues7 = Variables["OilTempSRC"].EnumerationValues;
		enumerationValues7.Add(0, "Analog 1");
		enumerationValues7.Add(1, "Analog 2");
		enumerationValues7.Add(2, "Analog 3");
		enumerationValues7.Add(3, "Analog 4");
		enumerationValues7.Add(4, "Analog 5");
		enumerationValues7.Add(5, "Analog 6");
		enumerationValues7.Add(6, "Analog 7");
		enumerationValues7.Add(7, "Analog 8");
		// Index 8 here is J1939 rather than NONE. Code that tests for no source has to compare
		// against 9 for this group.
		enumerationValues7.Add(8, "J1939");
		enumerationValues7.Add(9, "NONE");
		Variables.Add("OilPrsSRC", new HardwareVariable("Source Current Oil Pressure", 0, true, "kPa"));
		Dictionary<int, string> enumerationValues8 = Variables["OilPrsSRC"].EnumerationValues;
		enumerationValues8.Add(0, "Analog 1");
		enumerationValues8.Add(1, "Analog 2");
		enumerationValues8.Add(2, "Analog 3");
		enumerationValues8.Add(3, "Analog 4");
		enumerationValues8.Add(4, "Analog 5");
		enumerationValues8.Add(5, "Analog 6");
		enumerationValues8.Add(6, "Analog 7");
		enumerationValues8.Add(7, "Analog 8");
		enumerationValues8.Add(8, "J1939");
		enumerationValues8.Add(9, "NONE");
		Variables.Add("EngTempSRC", new HardwareVariable("Source Current Engine Temperature", 0, true, "C"));
		Dictionary<int, string> enumerationValues9 = Variables["EngTempSRC"].EnumerationValues;
		enumerationValues9.Add(0, "Analog 1");
		enumerationValues9.Add(1, "Analog 2");
		enumerationValues9.Add(2, "Analog 3");
		enumerationValues9.Add(3, "Analog 4");
		enumerationValues9.Add(4, "Analog 5");
		enumerationValues9.Add(5, "Analog 6");
		enumerationValues9.Add(6, "Analog 7");
		enumerationValues9.Add(7, "Analog 8");
		enumerationValues9.Add(8, "J1939");
		enumerationValues9.Add(9, "NONE");
		// Fuel level is the last selector offering J1939, with the same 0 to 9 layout as the three
		// engine sources above.
		Variables.Add("FLS", new HardwareVariable("Fuel Level Source", 0, true, "%"));
		Dictionary<int, string> enumerationValues10 = Variables["FLS"].EnumerationValues;
		enumerationValues10.Add(0, "Analog 1");
		enumerationValues10.Add(1, "Analog 2");
		enumerationValues10.Add(2, "Analog 3");
		enumerationValues10.Add(3, "Analog 4");
		enumerationValues10.Add(4, "Analog 5");
		enumerationValues10.Add(5, "Analog 6");
		enumerationValues10.Add(6, "Analog 7");
		enumerationValues10.Add(7, "Analog 8");
		enumerationValues10.Add(8, "J1939");
		enumerationValues10.Add(9, "NONE");
		// Sets the engineering unit per analog input, indexed 0 to 8 from PSI through RPM. The
		// eight AxFunc lists are identical, so any change to the order has to be made in all
		// eight.
		Variables.Add("A1Func", new HardwareVariable("AI1 Function"));
		Dictionary<int, string> enumerationValues11 = Variables["A1Func"].EnumerationValues;
		enumerationValues11.Add(0, "PSI");
		enumerationValues11.Add(1, "kPa");
		enumerationValues11.Add(2, "Bar");
		enumerationValues11.Add(3, "F");
		enumerationValues11.Add(4, "C");
		enumerationValues11.Add(5, "PERCENT");
		enumerationValues11.Add(6, "FT");
		enumerationValues11.Add(7, "GPM");
		enumerationValues11.Add(8, "RPM");
		Variables.Add("A2Func", new HardwareVariable("AI2 Function"));
		Dictionary<int, string> enumerationValues12 = Variables["A2Func"].EnumerationValues;
		enumerationValues12.Add(0, "PSI");
		enumerationValues12.Add(1, "kPa");
		enumerationValues12.Add(2, "Bar");
		enumerationValues12.Add(3, "F");
		enumerationValues12.Add(4, "C");
		enumerationValues12.Add(5, "PERCENT");
		enumerationValues12.Add(6, "FT");
		enumerationValues12.Add(7, "GPM");
		enumerationValues12.Add(8, "RPM");
		Variables.Add("A3Func", new HardwareVariable("AI3 Function"));
		Dictionary<int, string> enumerationValues13 = Variables["A3Func"].EnumerationValues;
		enumerationValues13.Add(0, "PSI");
		enumerationValues13.Add(1, "kPa");
		enumerationValues13.Add(2, "Bar");
		enumerationValues13.Add(3, "F");
		enumerationValues13.Add(4, "C");
		enumerationValues13.Add(5, "PERCENT");
		enumerationValues13.Add(6, "FT");
		enumerationValues13.Add(7, "GPM");
		enumerationValues13.Add(8, "RPM");
		Variables.Add("A4Func", new HardwareVariable("AI4 Function"));
		Dictionary<int, string> enumerationValues14 = Variables["A4Func"].EnumerationValues;
		enumerationValues14.Add(0, "PSI");
		enumerationValues14.Add(1, "kPa");
		enumerationValues14.Add(2, "Bar");
		enumerationValues14.Add(3, "F");
		enumerationValues14.Add(4, "C");
		enumerationValues14.Add(5, "PERCENT");
		enumerationValues14.Add(6, "FT");
		enumerationValues14.Add(7, "GPM");
		enumerationValues14.Add(8, "RPM");
		Variables.Add("A5Func", new HardwareVariable("AI5 Function"));
		Dictionary<int, string> enumerationValues15 = Variables["A5Func"].EnumerationValues;
		enumerationValues15.Add(0, "PSI");
		enumerationValues15.Add(1, "kPa");
		enumerationValues15.Add(2, "Bar");
		enumerationValues15.Add(3, "F");
		enumerationValues15.Add(4, "C");
		enumerationValues15.Add(5, "PERCENT");
		enumerationValues15.Add(6, "FT");
		enumerationValues15.Add(7, "GPM");
		enumerationValues15.Add(8, "RPM");
		Variables.Add("A6Func", new HardwareVariable("AI6 Function"));
		Dictionary<int, string> enumerationValues16 = Variables["A6Func"].EnumerationValues;
		enumerationValues16.Add(0, "PSI");
		enumerationValues16.Add(1, "kPa");
		enumerationValues16.Add(2, "Bar");
		enumerationValues16.Add(3, "F");
		enumerationValues16.Add(4, "C");
		enumerationValues16.Add(5, "PERCENT");
		enumerationValues16.Add(6, "FT");
		enumerationValues16.Add(7, "GPM");
		enumerationValues16.Add(8, "RPM");
		Variables.Add("A7Func", new HardwareVariable("AI7 Function"));
		Dictionary<int, string> enumerationValues17 = Variables["A7Func"].EnumerationValues;
		enumerationValues17.Add(0, "PSI");
		enumerationValues17.Add(1, "kPa");
		enumerationValues17.Add(2, "Bar");
		enumerationValues17.Add(3, "F");
		enumerationValues17.Add(4, "C");
		enumerationValues17.Add(5, "PERCENT");
		enumerationValues17.Add(6, "FT");
		enumerationValues17.Add(7, "GPM");
		enumerationValues17.Add(8, "RPM");
		Variables.Add("A8Func", new HardwareVariable("AI8 Function"));
		Dictionary<int, string> enumerationValues18 = Variables["A8Func"].EnumerationValues;
		enumerationValues18.Add(0, "PSI");
		enumerationValues18.Add(1, "kPa");
		enumerationValues18.Add(2, "Bar");
		enumerationValues18.Add(3, "F");
		enumerationValues18.Add(4, "C");
		enumerationValues18.Add(5, "PERCENT");
		enumerationValues18.Add(6, "FT");
		enumerationValues18.Add(7, "GPM");
		enumerationValues18.Add(8, "RPM");
		// Range endpoints for each input use the single-argument constructor, so no enumeration is
		// attached and the value is taken as a plain number.
		Variables.Add("A1MIN", new HardwareVariable("AI1 MIN"));
		Variables.Add("A2MIN", new HardwareVariable("AI2 MIN"));
		Variables.Add("A3MIN", new HardwareVariable("AI3 MIN"));
		Variables.Add("A4MIN", new HardwareVariable("AI4 MIN"));
		Variables.Add("A5MIN", new HardwareVariable("AI5 MIN"));
		Variables.Add("A6MIN", new HardwareVariable("AI6 MIN"));
		Variables.Add("A7MIN", new HardwareVariable("AI7 MIN"));
		Variables.Add("A8MIN", new HardwareVariable("AI8 MIN"));
		Variables.Add("A1MAX", new HardwareVariable("AI1 MAX"));
		Variables.Add("A2MAX", new HardwareVariable("AI2 MAX"));
		Variables.Add("A3MAX", new HardwareVariable("AI3 MAX"));
		Variables.Add("A4MAX", new HardwareVariable("AI4 MAX"));
		Variables.Add("A5MAX", new HardwareVariable("AI5 MAX"));
		Variables.Add("A6MAX", new HardwareVariable("AI6 MAX"));
		Variables.Add("A7MAX", new HardwareVariable("AI7 MAX"));
		Variables.Add("A8MAX", new HardwareVariable("AI8 MAX"));
		// Only A1CRV is given a second argument of 1 and a list of named sensor curves, 0 and 1.
		// A2CRV to A8CRV get no named choices.
		Variables.Add("A1CRV", new HardwareVariable("A1 Curve", 1));
		Dictionary<int, string> enumerationValues19 = Variables["A1CRV"].EnumerationValues;
		enumerationValues19.Add(0, "ES2P-100");
		enumerationValues19.Add(1, "ES2T-300");
		Variables.Add("A2CRV", new HardwareVariable("A2 Curve"));
		Variables.Add("A3CRV", new HardwareVariable("A3 Curve"));
		Variables.Add("A4CRV", new HardwareVariable("A4 Curve"));
		Variables.Add("A5CRV", new HardwareVariable("A5 Curve"));
		Variables.Add("A6CRV", new HardwareVariable("A6 Curve"));
		Variables.Add("A7CRV", new HardwareVariable("A7 Curve"));
		Variables.Add("A8CRV", new HardwareVariable("A8 Curve"));
		// Measurement type per channel: 0 disables the input, 1 is 4-20mA, 2 is 0-5VDC and 3 is
		// Resistive. The same four indices are repeated for A1 to A8.
		Variables.Add("A1MSR", new HardwareVariable("A1 Measurement Type"));
		Dictionary<int, string> enumerationValues20 = Variables["A1MSR"].EnumerationValues;
		enumerationValues20.Add(0, "DISABLED");
		enumerationValues20.Add(1, "4-20mA");
		enumerationValues20.Add(2, "0-5VDC");
		enumerationValues20.Add(3, "Resistive");
		Variables.Add("A2MSR", new HardwareVariable("A2 Measurement Type"));
		Dictionary<int, string> enumerationValues21 = Variables["A2MSR"].EnumerationValues;
		enumerationValues21.Add(0, "DISABLED");
		enumerationValues21.Add(1, "4-20mA");
		enumerationValues21.Add(2, "0-5VDC");
		enumerationValues21.Add(3, "Resistive");
		Variables.Add("A3MSR", new HardwareVariable("A3 Measurement Type"));
		Dictionary<int, string> enumerationValues22 = Variables["A3MSR"].EnumerationValues;
		enumerationValues22.Add(0, "DISABLED");
		enumerationValues22.Add(1, "4-20mA");
		enumerationValues22.Add(2, "0-5VDC");
		enumerationValues22.Add(3, "Resistive");
		Variables.Add("A4MSR", new HardwareVariable("A4 Measurement Type"));
		Dictionary<int, string> enumerationValues23 = Variables["A4MSR"].EnumerationValues;
		enumerationValues23.Add(0, "DISABLED");
		enumerationValues23.Add(1, "4-20mA");
		enumerationValues23.Add(2, "0-5VDC");
		enumerationValues23.Add(3, "Resistive");
		Variables.Add("A5MSR", new HardwareVariable("A5 Measurement Type"));
		Dictionary<int, string> enumerationValues24 = Variables["A5MSR"].EnumerationValues;
		enumerationValues24.Add(0, "DISABLED");
		enumerationValues24.Add(1, "4-20mA");
		enumerationValues24.Add(2, "0-5VDC");
		enumerationValues24.Add(3, "Resistive");
		Variables.Add("A6MSR", new HardwareVariable("A6 Measurement Type"));
		Dictionary<int, string> enumerationValues25 = Variables["A6MSR"].EnumerationValues;
		enumerationValues25.Add(0, "DISABLED");
		enumerationValues25.Add(1, "4-20mA");
		enumerationValues25.Add(2, "0-5VDC");
		enumerationValues25.Add(3, "Resistive");
		Variables.Add("A7MSR", new HardwareVariable("A7 Measurement Type"));
		Dictionary<int, string> enumerationValues26 = Variables["A7MSR"].EnumerationValues;
		enumerationValues26.Add(0, "DISABLED");
		enumerationValues26.Add(1, "4-20mA");
		enumerationValues26.Add(2, "0-5VDC");
		enumerationValues26.Add(3, "Resistive");
		Variables.Add("A8MSR", new HardwareVariable("A8 Measurement Type"));
		Dictionary<int, string> enumerationValues27 = Variables["A8MSR"].EnumerationValues;
		enumerationValues27.Add(0, "DISABLED");
		enumerationValues27.Add(1, "4-20mA");
		enumerationValues27.Add(2, "0-5VDC");
		enumerationValues27.Add(3, "Resistive");
		// Open-circuit checks exist only for channels 1 to 4, not for all eight inputs. Each check
		// is 0 DISABLE, 1 IMMEDIATE or 2 TIMEOUT.
		Variables.Add("CH1OpenCheck", new HardwareVariable("Channel 1 Open Check"));
		Dictionary<int, string> enumerationValues28 = Variables["CH1OpenCheck"].EnumerationValues;
		enumerationValues28.Add(0, "DISABLE");
		enumerationValues28.Add(1, "IMMEDIATE");
		enumerationValues28.Add(2, "TIMEOUT");
		// Holds the delay that goes with the TIMEOUT option of the Channel 1 check, created with
		// the same 0 and true arguments as the source selectors.
		Variables.Add("CH1Timeout", new HardwareVariable("Channel 1 Open Timeout", 0, true));
		Variables.Add("CH2OpenCheck", new HardwareVariable("Channel 2 Open Check"));
		Dictionary<int, string> enumerationValues29 = Variables["CH2OpenCheck"].EnumerationValues;
		enumerationValues29.Add(0, "DISABLE");
		enumerationValues29.Add(1, "IMMEDIATE");
		enumerationValues29.Add(2, "TIMEOUT");
		Variables.Add("CH2Timeout", new HardwareVariable("Channel 2 Open Timeout", 0, true));
		Variables.Add("CH3OpenCheck", new HardwareVariable("Channel 3 Open Check"));
		Dictionary<int, string> enumerationValues30 = Variables["CH3OpenCheck"].EnumerationValues;
		enumerationValues30.Add(0, "DISABLE");
		enumerationValues30.Add(1, "IMMEDIATE");
		enumerationValues30.Add(2, "TIMEOUT");
		Variables.Add("CH3Timeout", new HardwareVariable("Channel 3 Open Timeout", 0, true));
		Variables.Add("CH4OpenCheck", new HardwareVariable("Channel 4 Open Check"));
		Dictionary<int, string> enumerationValues31 = Variables["CH4OpenCheck"].EnumerationValues;
		enumerationValues31.Add(0, "DISABLE");
		enumerationValues31.Add(1, "IMMEDIATE");
		enumerationValues31.Add(2, "TIMEOUT");
		Variables.Add("CH4Timeout", new HardwareVariable("Channel 4 Open Timeout", 0, true));
	}
}
