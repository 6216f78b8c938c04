/*
 * Builds the configuration model for an analog input application: the constructor registers every
 * setting as a HardwareVariable in the inherited Variables collection, under a short key that
 * differs from the display name given to the variable. Most settings then get an EnumerationValues
 * table that maps an integer setting value to the label shown for it. The settings form
 * per-quantity source selectors, per-input function, range, curve and measurement type entries,
 * and per-channel open-circuit checks. The class defines only a constructor, so its whole set of
 * settings is fixed once an instance is built.
 */
using System.Collections.Generic;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications;

/// <summary>
/// Adds nothing to the base HardwareApplication except the variables and enumeration tables filled
/// in by its constructor.
/// </summary>
public class AnalogInputApplication : HardwareApplication
{
	/// <summary>
	/// Constructor
	/// </summary>
	public AnalogInputApplication() : base(ApplicationTypes.GenericApp, "Analog Input")
	{
		// ApplicationName is set to a compact form with no space, separate from the spaced title
		// passed to the base constructor.
		ApplicationName = "AnalogInput";
		// Each selector is added under a short key and then read back by that same key to reach
		// its enumeration, so the key on the following line must match the one used in
		// Variables.Add exactly.
		Variables.Add("Source Lvl", new HardwareVariable("Source Sump Value", 0, true, "ft"));
		// Values 0 through 7 map to Analog 1 through Analog 8, so a stored value n names input
		// n+1; for example, a stored 3 displays as Analog 4.
		Dictionary<int, string> sourceLvlEnumeration = Variables["Source Lvl"].EnumerationValues;
		// Dictionary.Add throws ArgumentException on a repeated key, so duplicating any Add line
		// in these tables makes construction fail.
		sourceLvlEnumeration.Add(0, "Analog 1");
		sourceLvlEnumeration.Add(1, "Analog 2");
		sourceLvlEnumeration.Add(2, "Analog 3");
		sourceLvlEnumeration.Add(3, "Analog 4");
		sourceLvlEnumeration.Add(4, "Analog 5");
		sourceLvlEnumeration.Add(5, "Analog 6");
		sourceLvlEnumeration.Add(6, "Analog 7");
		sourceLvlEnumeration.Add(7, "Analog 8");
		// For the first six selectors the value 8 means NONE, giving nine legal values, 0 through
		// 8.
		sourceLvlEnumeration.Add(8, "NONE");
		Variables.Add("Source Flow", new HardwareVariable("Source Flow Rate", 0, true, "L/hr"));
		Dictionary<int, string> sourceFlowEnumeration = Variables["Source Flow"].EnumerationValues;
		sourceFlowEnumeration.Add(0, "Analog 1");
		sourceFlowEnumeration.Add(1, "Analog 2");
		sourceFlowEnumeration.Add(2, "Analog 3");
		sourceFlowEnumeration.Add(3, "Analog 4");
		sourceFlowEnumeration.Add(4, "Analog 5");
		sourceFlowEnumeration.Add(5, "Analog 6");
		sourceFlowEnumeration.Add(6, "Analog 7");
		sourceFlowEnumeration.Add(7, "Analog 8");
		sourceFlowEnumeration.Add(8, "NONE");
		Variables.Add("Source Press", new HardwareVariable("Source Pressure", 0, true, "kPa"));
		Dictionary<int, string> sourcePressEnumeration = Variables["Source Press"].EnumerationValues;
		sourcePressEnumeration.Add(0, "Analog 1");
		sourcePressEnumeration.Add(1, "Analog 2");
		sourcePressEnumeration.Add(2, "Analog 3");
		sourcePressEnumeration.Add(3, "Analog 4");
		sourcePressEnumeration.Add(4, "Analog 5");
		sourcePressEnumeration.Add(5, "Analog 6");
		sourcePressEnumeration.Add(6, "Analog 7");
		sourcePressEnumeration.Add(7, "Analog 8");
		sourcePressEnumeration.Add(8, "NONE");
		Variables.Add("Source Speed", new HardwareVariable("Source Speed Value", 0, true, "RPM"));
		Dictionary<int, string> sourceSpeedEnumeration = Variables["Source Speed"].EnumerationValues;
		sourceSpeedEnumeration.Add(0, "Analog 1");
		sourceSpeedEnumeration.Add(1, "Analog 2");
		sourceSpeedEnumeration.Add(2, "Analog 3");
		sourceSpeedEnumeration.Add(3, "Analog 4");
		sourceSpeedEnumeration.Add(4, "Analog 5");
		sourceSpeedEnumeration.Add(5, "Analog 6");
		sourceSpeedEnumeration.Add(6, "Analog 7");
		sourceSpeedEnumeration.Add(7, "Analog 8");
		sourceSpeedEnumeration.Add(8, "NONE");
		// SourceDisPress and SourceSucPress use keys without spaces, unlike the first four
		// selectors, so every lookup must use this exact spelling.
		Variables.Add("SourceDisPress", new HardwareVariable("Source Current Discharge Pressure", 0, true, "kPa"));
		Dictionary<int, string> sourceDisPressEnumeration = Variables["SourceDisPress"].EnumerationValues;
		sourceDisPressEnumeration.Add(0, "Analog 1");
		sourceDisPressEnumeration.Add(1, "Analog 2");
		sourceDisPressEnumeration.Add(2, "Analog 3");
		sourceDisPressEnumeration.Add(3, "Analog 4");
		sourceDisPressEnumeration.Add(4, "Analog 5");
		sourceDisPressEnumeration.Add(5, "Analog 6");
		sourceDisPressEnumeration.Add(6, "Analog 7");
		sourceDisPressEnumeration.Add(7, "Analog 8");
		sourceDisPressEnumeration.Add(8, "NONE");
		Variables.Add("SourceSucPress", new HardwareVariable("Source Current Suction Pressure", 0, true, "kPa"));
		Dictionary<int, string> sourceSucPressEnumeration = Variables["SourceSucPress"].EnumerationValues;
		sourceSucPressEnumeration.Add(0, "Analog 1");
		sourceSucPressEnumeration.Add(1, "Analog 2");
		sourceSucPressEnumeration.Add(2, "Analog 3");
		sourceSucPressEnumeration.Add(3, "Analog 4");
		sourceSucPressEnumeration.Add(4, "Analog 5");
		sourceSucPressEnumeration.Add(5, "Analog 6");
		sourceSucPressEnumeration.Add(6, "Analog 7");
		sourceSucPressEnumeration.Add(7, "Analog 8");
		sourceSucPressEnumeration.Add(8, "NONE");
		// From OilTempSRC on, the selectors gain a J1939 option at 8 and move NONE to 9, so the
		// same stored number means different things per variable: 8 is NONE for Source Lvl but
		// J1939 for OilTempSRC.
		Variables.Add("OilTempSRC", new HardwareVariable("Source Current Oil Temperature", 0, true, "C"));
		Dictionary<int, string> oilTempSrcEnumeration = Variables["OilTempSRC"].EnumerationValues;
		oilTempSrcEnumeration.Add(0, "Analog 1");
		oilTempSrcEnumeration.Add(1, "Analog 2");
		oilTempSrcEnumeration.Add(2, "Analog 3");
		oilTempSrcEnumeration.Add(3, "Analog 4");
		oilTempSrcEnumeration.Add(4, "Analog 5");
		oilTempSrcEnumeration.Add(5, "Analog 6");
		oilTempSrcEnumeration.Add(6, "Analog 7");
		oilTempSrcEnumeration.Add(7, "Analog 8");
		oilTempSrcEnumeration.Add(8, "J1939");
		// NONE sits at 9 for OilTempSRC, OilPrsSRC, EngTempSRC and FLS, one above the J1939 entry.
		oilTempSrcEnumeration.Add(9, "NONE");
		Variables.Add("OilPrsSRC", new HardwareVariable("Source Current Oil Pressure", 0, true, "kPa"));
		Dictionary<int, string> oilPrsSrcEnumeration = Variables["OilPrsSRC"].EnumerationValues;
		oilPrsSrcEnumeration.Add(0, "Analog 1");
		oilPrsSrcEnumeration.Add(1, "Analog 2");
		oilPrsSrcEnumeration.Add(2, "Analog 3");
		oilPrsSrcEnumeration.Add(3, "Analog 4");
		oilPrsSrcEnumeration.Add(4, "Analog 5");
		oilPrsSrcEnumeration.Add(5, "Analog 6");
		oilPrsSrcEnumeration.Add(6, "Analog 7");
		oilPrsSrcEnumeration.Add(7, "Analog 8");
		oilPrsSrcEnumeration.Add(8, "J1939");
		oilPrsSrcEnumeration.Add(9, "NONE");
		Variables.Add("EngTempSRC", new HardwareVariable("Source Current Engine Temperature", 0, true, "C"));
		Dictionary<int, string> engTempSrcEnumeration = Variables["EngTempSRC"].EnumerationValues;
		engTempSrcEnumeration.Add(0, "Analog 1");
		engTempSrcEnumeration.Add(1, "Analog 2");
		engTempSrcEnumeration.Add(2, "Analog 3");
		engTempSrcEnumeration.Add(3, "Analog 4");
		engTempSrcEnumeration.Add(4, "Analog 5");
		engTempSrcEnumeration.Add(5, "Analog 6");
		engTempSrcEnumeration.Add(6, "Analog 7");
		engTempSrcEnumeration.Add(7, "Analog 8");
		engTempSrcEnumeration.Add(8, "J1939");
		engTempSrcEnumeration.Add(9, "NONE");
		// FLS follows the ten-entry layout with J1939 at 8 and NONE at 9, and its unit is a
		// percentage.
		Variables.Add("FLS", new HardwareVariable("Fuel Level Source", 0, true, "%"));
		Dictionary<int, string> flsEnumeration = Variables["FLS"].EnumerationValues;
		flsEnumeration.Add(0, "Analog 1");
		flsEnumeration.Add(1, "Analog 2");
		flsEnumeration.Add(2, "Analog 3");
		flsEnumeration.Add(3, "Analog 4");
		flsEnumeration.Add(4, "Analog 5");
		flsEnumeration.Add(5, "Analog 6");
		flsEnumeration.Add(6, "Analog 7");
		flsEnumeration.Add(7, "Analog 8");
		flsEnumeration.Add(8, "J1939");
		flsEnumeration.Add(9, "NONE");
		// The eight function variables use the one-argument constructor, so their remaining
		// settings come from HardwareVariable defaults rather than the explicit 0, true and unit
		// arguments given to the selectors above.
		Variables.Add("A1Func", new HardwareVariable("AI1 Function"));
		Dictionary<int, string> a1FuncEnumeration = Variables["A1Func"].EnumerationValues;
		// Each function table lists the same nine units in the same order, 0 for PSI through 8 for
		// RPM; the eight lists are written out separately, so any change to the unit set must be
		// repeated in all of them to keep the inputs consistent.
		a1FuncEnumeration.Add(0, "PSI");
		a1FuncEnumeration.Add(1, "kPa");
		a1FuncEnumeration.Add(2, "Bar");
		a1FuncEnumeration.Add(3, "F");
		a1FuncEnumeration.Add(4, "C");
		a1FuncEnumeration.Add(5, "PERCENT");
		a1FuncEnumeration.Add(6, "FT");
		a1FuncEnumeration.Add(7, "GPM");
		a1FuncEnumeration.Add(8, "RPM");
		Variables.Add("A2Func", new HardwareVariable("AI2 Function"));
		Dictionary<int, string> a2FuncEnumeration = Variables["A2Func"].EnumerationValues;
		a2FuncEnumeration.Add(0, "PSI");
		a2FuncEnumeration.Add(1, "kPa");
		a2FuncEnumeration.Add(2, "Bar");
		a2FuncEnumeration.Add(3, "F");
		a2FuncEnumeration.Add(4, "C");
		a2FuncEnumeration.Add(5, "PERCENT");
		a2FuncEnumeration.Add(6, "FT");
		a2FuncEnumeration.Add(7, "GPM");
		a2FuncEnumeration.Add(8, "RPM");
		Variables.Add("A3Func", new HardwareVariable("AI3 Function"));
		Dictionary<int, string> a3FuncEnumeration = Variables["A3Func"].EnumerationValues;
		a3FuncEnumeration.Add(0, "PSI");
		a3FuncEnumeration.Add(1, "kPa");
		a3FuncEnumeration.Add(2, "Bar");
		a3FuncEnumeration.Add(3, "F");
		a3FuncEnumeration.Add(4, "C");
		a3FuncEnumeration.Add(5, "PERCENT");
		a3FuncEnumeration.Add(6, "FT");
		a3FuncEnumeration.Add(7, "GPM");
		a3FuncEnumeration.Add(8, "RPM");
		Variables.Add("A4Func", new HardwareVariable("AI4 Function"));
		Dictionary<int, string> a4FuncEnumeration = Variables["A4Func"].EnumerationValues;
		a4FuncEnumeration.Add(0, "PSI");
		a4FuncEnumeration.Add(1, "kPa");
		a4FuncEnumeration.Add(2, "Bar");
		a4FuncEnumeration.Add(3, "F");
		a4FuncEnumeration.Add(4, "C");
		a4FuncEnumeration.Add(5, "PERCENT");
		a4FuncEnumeration.Add(6, "FT");
		a4FuncEnumeration.Add(7, "GPM");
		a4FuncEnumeration.Add(8, "RPM");
		Variables.Add("A5Func", new HardwareVariable("AI5 Function"));
		Dictionary<int, string> a5FuncEnumeration = Variables["A5Func"].EnumerationValues;
		a5FuncEnumeration.Add(0, "PSI");
		a5FuncEnumeration.Add(1, "kPa");
		a5FuncEnumeration.Add(2, "Bar");
		a5FuncEnumeration.Add(3, "F");
		a5FuncEnumeration.Add(4, "C");
		a5FuncEnumeration.Add(5, "PERCENT");
		a5FuncEnumeration.Add(6, "FT");
		a5FuncEnumeration.Add(7, "GPM");
		a5FuncEnumeration.Add(8, "RPM");
		Variables.Add("A6Func", new HardwareVariable("AI6 Function"));
		Dictionary<int, string> a6FuncEnumeration = Variables["A6Func"].EnumerationValues;
		a6FuncEnumeration.Add(0, "PSI");
		a6FuncEnumeration.Add(1, "kPa");
		a6FuncEnumeration.Add(2, "Bar");
		a6FuncEnumeration.Add(3, "F");
		a6FuncEnumeration.Add(4, "C");
		a6FuncEnumeration.Add(5, "PERCENT");
		a6FuncEnumeration.Add(6, "FT");
		a6FuncEnumeration.Add(7, "GPM");
		a6FuncEnumeration.Add(8, "RPM");
		Variables.Add("A7Func", new HardwareVariable("AI7 Function"));
		Dictionary<int, string> a7FuncEnumeration = Variables["A7Func"].EnumerationValues;
		a7FuncEnumeration.Add(0, "PSI");
		a7FuncEnumeration.Add(1, "kPa");
		a7FuncEnumeration.Add(2, "Bar");
		a7FuncEnumeration.Add(3, "F");
		a7FuncEnumeration.Add(4, "C");
		a7FuncEnumeration.Add(5, "PERCENT");
		a7FuncEnumeration.Add(6, "FT");
		a7FuncEnumeration.Add(7, "GPM");
		a7FuncEnumeration.Add(8, "RPM");
		Variables.Add("A8Func", new HardwareVariable("AI8 Function"));
		Dictionary<int, string> a8FuncEnumeration = Variables["A8Func"].EnumerationValues;
		a8FuncEnumeration.Add(0, "PSI");
		a8FuncEnumeration.Add(1, "kPa");
		a8FuncEnumeration.Add(2, "Bar");
		a8FuncEnumeration.Add(3, "F");
		a8FuncEnumeration.Add(4, "C");
		a8FuncEnumeration.Add(5, "PERCENT");
		a8FuncEnumeration.Add(6, "FT");
		a8FuncEnumeration.Add(7, "GPM");
		a8FuncEnumeration.Add(8, "RPM");
		// MIN entries are added with no enumeration entries; keys A1MIN through A8MIN pair with
		// the AI1 to AI8 display names.
		Variables.Add("A1MIN", new HardwareVariable("AI1 MIN"));
		Variables.Add("A2MIN", new HardwareVariable("AI2 MIN"));
		Variables.Add("A3MIN", new HardwareVariable("AI3 MIN"));
		Variables.Add("A4MIN", new HardwareVariable("AI4 MIN"));
		Variables.Add("A5MIN", new HardwareVariable("AI5 MIN"));
		Variables.Add("A6MIN", new HardwareVariable("AI6 MIN"));
		Variables.Add("A7MIN", new HardwareVariable("AI7 MIN"));
		Variables.Add("A8MIN", new HardwareVariable("AI8 MIN"));
		// The MAX block mirrors the MIN block key for key, so each input n has both AnMIN and
		// AnMAX.
		Variables.Add("A1MAX", new HardwareVariable("AI1 MAX"));
		Variables.Add("A2MAX", new HardwareVariable("AI2 MAX"));
		Variables.Add("A3MAX", new HardwareVariable("AI3 MAX"));
		Variables.Add("A4MAX", new HardwareVariable("AI4 MAX"));
		Variables.Add("A5MAX", new HardwareVariable("AI5 MAX"));
		Variables.Add("A6MAX", new HardwareVariable("AI6 MAX"));
		Variables.Add("A7MAX", new HardwareVariable("AI7 MAX"));
		Variables.Add("A8MAX", new HardwareVariable("AI8 MAX"));
		// A1CRV alone receives an explicit second constructor argument of 1 and an enumeration
		// table, which holds two entries at 0 and 1.
		Variables.Add("A1CRV", new HardwareVariable("A1 Curve", 1));
		Dictionary<int, string> a1CrvEnumeration = Variables["A1CRV"].EnumerationValues;
		a1CrvEnumeration.Add(0, "ES2P-100");
		a1CrvEnumeration.Add(1, "ES2T-300");
		// A2CRV through A8CRV get no enumeration entries, so unlike A1CRV they carry no labels for
		// their values.
		Variables.Add("A2CRV", new HardwareVariable("A2 Curve"));
		Variables.Add("A3CRV", new HardwareVariable("A3 Curve"));
		Variables.Add("A4CRV", new HardwareVariable("A4 Curve"));
		Variables.Add("A5CRV", new HardwareVariable("A5 Curve"));
		Variables.Add("A6CRV", new HardwareVariable("A6 Curve"));
		Variables.Add("A7CRV", new HardwareVariable("A7 Curve"));
		Variables.Add("A8CRV", new HardwareVariable("A8 Curve"));
		// Measurement type tables map 0 to DISABLED, 1 to 4-20mA, 2 to 0-5VDC and 3 to Resistive,
		// giving four legal values per input; A1MSR through A8MSR all repeat this same order.
		Variables.Add("A1MSR", new HardwareVariable("A1 Measurement Type"));
		Dictionary<int, string> a1MsrEnumeration = Variables["A1MSR"].EnumerationValues;
		a1MsrEnumeration.Add(0, "DISABLED");
		a1MsrEnumeration.Add(1, "4-20mA");
		a1MsrEnumeration.Add(2, "0-5VDC");
		a1MsrEnumeration.Add(3, "Resistive");
		Variables.Add("A2MSR", new HardwareVariable("A2 Measurement Type"));
		Dictionary<int, string> a2MsrEnumeration = Variables["A2MSR"].EnumerationValues;
		a2MsrEnumeration.Add(0, "DISABLED");
		a2MsrEnumeration.Add(1, "4-20mA");
		a2MsrEnumeration.Add(2, "0-5VDC");
		a2MsrEnumeration.Add(3, "Resistive");
		Variables.Add("A3MSR", new HardwareVariable("A3 Measurement Type"));
		Dictionary<int, string> a3MsrEnumeration = Variables["A3MSR"].EnumerationValues;
		a3MsrEnumeration.Add(0, "DISABLED");
		a3MsrEnumeration.Add(1, "4-20mA");
		a3MsrEnumeration.Add(2, "0-5VDC");
		a3MsrEnumeration.Add(3, "Resistive");
		Variables.Add("A4MSR", new HardwareVariable("A4 Measurement Type"));
		Dictionary<int, string> a4MsrEnumeration = Variables["A4MSR"].EnumerationValues;
		a4MsrEnumeration.Add(0, "DISABLED");
		a4MsrEnumeration.Add(1, "4-20mA");
		a4MsrEnumeration.Add(2, "0-5VDC");
		a4MsrEnumeration.Add(3, "Resistive");
		Variables.Add("A5MSR", new HardwareVariable("A5 Measurement Type"));
		Dictionary<int, string> a5MsrEnumeration = Variables["A5MSR"].EnumerationValues;
		a5MsrEnumeration.Add(0, "DISABLED");
		a5MsrEnumeration.Add(1, "4-20mA");
		a5MsrEnumeration.Add(2, "0-5VDC");
		a5MsrEnumeration.Add(3, "Resistive");
		Variables.Add("A6MSR", new HardwareVariable("A6 Measurement Type"));
		Dictionary<int, string> a6MsrEnumeration = Variables["A6MSR"].EnumerationValues;
		a6MsrEnumeration.Add(0, "DISABLED");
		a6MsrEnumeration.Add(1, "4-20mA");
		a6MsrEnumeration.Add(2, "0-5VDC");
		a6MsrEnumeration.Add(3, "Resistive");
		Variables.Add("A7MSR", new HardwareVariable("A7 Measurement Type"));
		Dictionary<int, string> a7MsrEnumeration = Variables["A7MSR"].EnumerationValues;
		a7MsrEnumeration.Add(0, "DISABLED");
		a7MsrEnumeration.Add(1, "4-20mA");
		a7MsrEnumeration.Add(2, "0-5VDC");
		a7MsrEnumeration.Add(3, "Resistive");
		Variables.Add("A8MSR", new HardwareVariable("A8 Measurement Type"));
		Dictionary<int, string> a8MsrEnumeration = Variables["A8MSR"].EnumerationValues;
		a8MsrEnumeration.Add(0, "DISABLED");
		a8MsrEnumeration.Add(1, "4-20mA");
		a8MsrEnumeration.Add(2, "0-5VDC");
		a8MsrEnumeration.Add(3, "Resistive");
		// Open-check settings exist for channels 1 through 4 only, each followed by a timeout
		// variable; the open-check table maps 0 to DISABLE, 1 to IMMEDIATE and 2 to TIMEOUT.
		Variables.Add("CH1OpenCheck", new HardwareVariable("Channel 1 Open Check"));
		Dictionary<int, string> ch1OpenCheckEnumeration = Variables["CH1OpenCheck"].EnumerationValues;
		ch1OpenCheckEnumeration.Add(0, "DISABLE");
		ch1OpenCheckEnumeration.Add(1, "IMMEDIATE");
		ch1OpenCheckEnumeration.Add(2, "TIMEOUT");
		// The timeout is registered straight after its channel's open-check variable, with the
		// explicit 0 and true arguments used by the source selectors and no unit string.
		Variables.Add("CH1Timeout", new HardwareVariable("Channel 1 Open Timeout", 0, true));
		Variables.Add("CH2OpenCheck", new HardwareVariable("Channel 2 Open Check"));
		Dictionary<int, string> ch2OpenCheckEnumeration = Variables["CH2OpenCheck"].EnumerationValues;
		ch2OpenCheckEnumeration.Add(0, "DISABLE");
		ch2OpenCheckEnumeration.Add(1, "IMMEDIATE");
		ch2OpenCheckEnumeration.Add(2, "TIMEOUT");
		Variables.Add("CH2Timeout", new HardwareVariable("Channel 2 Open Timeout", 0, true));
		Variables.Add("CH3OpenCheck", new HardwareVariable("Channel 3 Open Check"));
		Dictionary<int, string> ch3OpenCheckEnumeration = Variables["CH3OpenCheck"].EnumerationValues;
		ch3OpenCheckEnumeration.Add(0, "DISABLE");
		ch3OpenCheckEnumeration.Add(1, "IMMEDIATE");
		ch3OpenCheckEnumeration.Add(2, "TIMEOUT");
		Variables.Add("CH3Timeout", new HardwareVariable("Channel 3 Open Timeout", 0, true));
		// Channel 4 is the last open-check entry and follows the same three-value table as
		// channels 1 to 3.
		Variables.Add("CH4OpenCheck", new HardwareVariable("Channel 4 Open Check"));
		Dictionary<int, string> ch4OpenCheckEnumeration = Variables["CH4OpenCheck"].EnumerationValues;
		ch4OpenCheckEnumeration.Add(0, "DISABLE");
		ch4OpenCheckEnumeration.Add(1, "IMMEDIATE");
		ch4OpenCheckEnumeration.Add(2, "TIMEOUT");
		// CH4Timeout is the last variable this constructor adds, for 58 in all: ten source
		// selectors, eight each of function, MIN, MAX, curve and measurement type, and four
		// open-check and timeout pairs.
		Variables.Add("CH4Timeout", new HardwareVariable("Channel 4 Open Timeout", 0, true));
	}
}
