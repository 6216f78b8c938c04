/*
 * Builds the fixed catalogue of system-level actions, events, variables and reserved strings that
 * the SysApp application exposes, all inside the constructor. Entries are appended to the Actions
 * list and to the keyed Events, Variables and ReservedStrings collections inherited from
 * HardwareApplication. Many entries carry an IncludedHardware string naming the hardware models
 * they apply to. Some variables are looked up again right after being added so that their numeric
 * values get display labels through EnumerationValues. Configuration generation adds nothing of
 * its own.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
	public class LCPSystemApplication : HardwareApplication
	{
		/// <summary>
		/// Registers every entry in one fixed order; each keyed Add must run before the
		/// Variables[...] lookup that reads it back further down, and each key is used only once.
		/// </summary>
		public LCPSystemApplication() : base(ApplicationTypes.GenericApp, "System App")
		{
			ApplicationName = "SysApp";
			// IncludedHardware is a single space-separated string of model names; the Power Hold
			// pair lists MPC20 and MPC20-Advanced, which the ignition events below leave out.
			Actions.Add(new HardwareAction("Power Hold On", EMPTY_TYPE, "")
			{
                IncludedHardware = "PV300P PV300P.r2 MPC10 MPC10-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced MPC12 MPC12-Advanced"
            });
		    Actions.Add(new HardwareAction("Power Hold Off", EMPTY_TYPE, "")
		    {
                IncludedHardware = "PV300P PV300P.r2 MPC10 MPC10-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced MPC12 MPC12-Advanced"
		    });
			//event handlers
			Events.Add("ignitionOn", new HardwareEvent("Sys.IgnitionOn")
			{
                IncludedHardware = "PV300P PV300P.r2 MPC10 MPC10-Advanced MPC20.r2 MPC20.r2-Advanced MPC12 MPC12-Advanced"
            });
			Events.Add("ignitionOff", new HardwareEvent("Sys.IgnitionOff")
			{
                IncludedHardware = "PV300P PV300P.r2 MPC10 MPC10-Advanced MPC20.r2 MPC20.r2-Advanced MPC12 MPC12-Advanced"
            });
			// The first string is the key the Events collection is indexed by, while the dotted
			// Sys.* string is the name handed to HardwareEvent, and the two differ in wording.
			Events.Add("altExciteFailure", new HardwareEvent("Sys.AltExciteActivateFailure")
			{
                IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced"
            });
			// Limited to the MPC10 pair, the same models as the PartNumber string and the
			// EmergencyStopState variable at the end.
			Events.Add("EmergencyStopChanged", new HardwareEvent("Sys.EmergencyStopChanged")
			{
                IncludedHardware = "MPC10 MPC10-Advanced"

            });
			//actions
			Actions.Add(new HardwareAction("Green Led On", EMPTY_TYPE, "")
			{
                IncludedHardware = PowerCoreHardwareList
			});
			// PowerCoreHardwareList is a shared model list from the base class, reused by many
			// entries below.
			Actions.Add(new HardwareAction("Green Led Off", EMPTY_TYPE, "")
			{
                IncludedHardware = PowerCoreHardwareList
			});
			// The Red and Amber LED actions set no IncludedHardware, unlike the Green ones, so
			// they keep whatever the HardwareAction constructor leaves there.
			Actions.Add(new HardwareAction("Red Led On", EMPTY_TYPE, ""));
			Actions.Add(new HardwareAction("Red Led Off", EMPTY_TYPE, ""));
			Actions.Add(new HardwareAction("Amber Led On", EMPTY_TYPE, ""));
			Actions.Add(new HardwareAction("Amber Led Off", EMPTY_TYPE, ""));
			// The leading space in " PV350.r2 PV380.r2" separates the appended names from the last
			// name in PowerCoreHardwareList; without it the two names would run together into one
			// token.
			Actions.Add(new HardwareAction("RTC_Save_TimeInSeconds", EMPTY_TYPE, "")
			{
                IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2"
			});
			Actions.Add(new HardwareAction("RTC_Save_Date", EMPTY_TYPE, "")
			{
                IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2"
			});
			Actions.Add(new HardwareAction("RTC_Save_Yr", EMPTY_TYPE, "")
			{
                IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2"
			});
			Actions.Add(new HardwareAction("RTC_Save_Mth", EMPTY_TYPE, "")
			{
                IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2"
			});
			Actions.Add(new HardwareAction("Buzzer On", EMPTY_TYPE, "")
			{
				IncludedHardware = PowerCoreHardwareList
			});
			Actions.Add(new HardwareAction("Buzzer Off", EMPTY_TYPE, "")
			{
				IncludedHardware = PowerCoreHardwareList
			});
			Actions.Add(new HardwareAction("Reset Pump Total", EMPTY_TYPE, "") {
                IncludedHardware = PowerCoreHardwareList
			});
            // Uses the same MPC10 and MPC12 model list as the altExciteFailure event and the
            // AltExcite_Enable variable.
            Actions.Add(new HardwareAction("Activate Alt Excite", EMPTY_TYPE, "")
            {
                IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced"
			});
			// variables
			Variables.Add("Backlight", new HardwareVariable("Brightness.Day", 90, true));
			// A key and its hardware name can differ: the Backlight key above stores a variable
			// named Brightness.Day, so lookups through Variables must use the key.
			Variables.Add("Contrast", new HardwareVariable("Contrast",150, true));
			// The four App and four Loader version parts pass only a name, so they take the
			// HardwareVariable constructor's other defaults.
			Variables.Add("Version.App.1", new HardwareVariable("Version.App.1"));
			Variables.Add("Version.App.2", new HardwareVariable("Version.App.2"));
			Variables.Add("Version.App.3", new HardwareVariable("Version.App.3"));
			Variables.Add("Version.App.4", new HardwareVariable("Version.App.4"));
			Variables.Add("Version.Loader.1", new HardwareVariable("Version.Loader.1"));
			Variables.Add("Version.Loader.2", new HardwareVariable("Version.Loader.2"));
			Variables.Add("Version.Loader.3", new HardwareVariable("Version.Loader.3"));
			Variables.Add("Version.Loader.4", new HardwareVariable("Version.Loader.4"));
			Variables.Add("Temp_C", new HardwareVariable("Temp_C"));
			Variables.Add("Temp_F", new HardwareVariable("Temp_F"));
			Variables.Add("LCD_HeaterEnable", new HardwareVariable("LCD.HeaterEnabled", 1, true));
			Variables.Add("LCD_BacklightEnable", new HardwareVariable("LCD.BacklightEnabled", 1, true));
			// RTC_TimeInSec and RTC_SetTimeInSec are the only entries here given a fourth
			// argument, the unit string sec.
			Variables.Add("RTC_TimeInSec", new HardwareVariable("RealTimeClock.TimeInSeconds", 86400, false, "sec") {
                IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2"
			});
			Variables.Add("RTC_SetTimeInSec", new HardwareVariable("RealTimeClock.SetTimeInSeconds", 86400, false, "sec") {
                IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2"
			});
			Variables.Add("RTC_DayOfWeek", new HardwareVariable("RealTimeClock.DayOfWeek") { IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2" });
			// The read and Set date variables pass the same second arguments, 13, 6 and 2012, for
			// day, month and year.
			Variables.Add("RTC_Day", new HardwareVariable("RealTimeClock.Day", 13) { IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2" });
			Variables.Add("RTC_Month", new HardwareVariable("RealTimeClock.Month", 6) { IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2" });
			Variables.Add("RTC_Year", new HardwareVariable("RealTimeClock.Year", 2012) { IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2" });
			Variables.Add("RTC_SetDay", new HardwareVariable("RealTimeClock.SetDay", 13) { IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2" });
			Variables.Add("RTC_SetMonth", new HardwareVariable("RealTimeClock.SetMonth", 6) { IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2" });
			Variables.Add("RTC_SetYear", new HardwareVariable("RealTimeClock.SetYear", 2012) { IncludedHardware = PowerCoreHardwareList + " PV350.r2 PV380.r2" });
            Variables.Add("AltExcite_Enable", new HardwareVariable("AltExcite.Enabled", 1, true) {
                IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced"
			});
			// Must follow the Add of RTC_Month; the labels map 1 through 12 to Jan through Dec, so
			// a value of 6 is labelled Jun.
			var rtcMonthEnumeration = Variables["RTC_Month"].EnumerationValues;
			rtcMonthEnumeration.Add(1, "Jan");
			rtcMonthEnumeration.Add(2, "Feb");
			rtcMonthEnumeration.Add(3, "Mar");
			rtcMonthEnumeration.Add(4, "Apr");
			rtcMonthEnumeration.Add(5, "May");
			rtcMonthEnumeration.Add(6, "Jun");
			rtcMonthEnumeration.Add(7, "Jul");
			rtcMonthEnumeration.Add(8, "Aug");
			rtcMonthEnumeration.Add(9, "Sep");
			rtcMonthEnumeration.Add(10, "Oct");
			rtcMonthEnumeration.Add(11, "Nov");
			rtcMonthEnumeration.Add(12, "Dec");
			Variables.Add("A1_Conv", new HardwareVariable("AI CONV 1") { IncludedHardware = PowerCoreHardwareList });
			Variables.Add("A2_Conv", new HardwareVariable("AI CONV 2") { IncludedHardware = PowerCoreHardwareList });
			Variables.Add("A3_Conv", new HardwareVariable("AI CONV 3") { IncludedHardware = PowerCoreHardwareList });
			// Conversions 1 to 3 use PowerCoreHardwareList, while 4 to 8 spell out shrinking
			// lists: A4 includes MPC12, A5 drops MPC12, and A6 to A8 also drop VRU.
			Variables.Add("A4_Conv", new HardwareVariable("AI CONV 4") { IncludedHardware = "MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced VRU VRU-Advanced CXM110 CXM110.r2 PowerCore PowerCore-Advanced PowerCore.r2 PowerCore.r2-Advanced MPC12 MPC12-Advanced" });
			Variables.Add("A5_Conv", new HardwareVariable("AI CONV 5") { IncludedHardware = "MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced VRU VRU-Advanced CXM110 CXM110.r2 PowerCore PowerCore-Advanced PowerCore.r2 PowerCore.r2-Advanced" });
			Variables.Add("A6_Conv", new HardwareVariable("AI CONV 6") { IncludedHardware = "MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced CXM110 CXM110.r2 PowerCore PowerCore-Advanced PowerCore.r2 PowerCore.r2-Advanced" });
			Variables.Add("A7_Conv", new HardwareVariable("AI CONV 7") { IncludedHardware = "MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced CXM110 CXM110.r2 PowerCore PowerCore-Advanced PowerCore.r2 PowerCore.r2-Advanced" });
			Variables.Add("A8_Conv", new HardwareVariable("AI CONV 8") { IncludedHardware = "MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced CXM110 CXM110.r2 PowerCore PowerCore-Advanced PowerCore.r2 PowerCore.r2-Advanced" });
			// Passes 0 as its second argument, and the labels that follow name 0 as Beeper OFF and
			// 1 as Beeper ON.
			Variables.Add("Beep_Enable", new HardwareVariable("Beeper Enable",0, true) { IncludedHardware = PowerCoreHardwareList });
			var beepEnableEnumeration = Variables["Beep_Enable"].EnumerationValues;
			beepEnableEnumeration.Add(0, "Beeper OFF");
			beepEnableEnumeration.Add(1, "Beeper ON");
			// Registered with only a name, yet still given labels, 0 for NORMAL and 1 for HIGH.
			Variables.Add("Key_Sens", new HardwareVariable("Key Sensitivity") { IncludedHardware = PowerCoreHardwareList });
			var keySensEnumeration = Variables["Key_Sens"].EnumerationValues;
			keySensEnumeration.Add(0, "NORMAL");
			keySensEnumeration.Add(1, "HIGH");
			// The lowercase config.* keys map to hardware names under Version.Config, so code must
			// look them up by the config.* form.
			Variables.Add("config.1", new HardwareVariable("Version.Config.1"));
			Variables.Add("config.2", new HardwareVariable("Version.Config.2"));
			Variables.Add("config.3", new HardwareVariable("Version.Config.3"));
			Variables.Add("config.UniqueID", new HardwareVariable("Version.Config.UniqueID"));
			Variables.Add("pumpTotal", new HardwareVariable("Pump Total") { IncludedHardware = PowerCoreHardwareList });

			//paramters
			ReservedStrings.Add("SerialNumber", new HardwareReservedString("System.SerialNumber"));
			// Reserved strings live in their own collection; the title passes 64 as an extra
			// argument, while SerialNumber passes none.
			ReservedStrings.Add("configTool.Title", new HardwareReservedString("Version.ConfigTool.Title", 64));
			Variables.Add("Configuration.Identifier", new HardwareVariable("Configuration.Identifier"));

            // Both CAN enables pass 1 and false, unlike the true used by Backlight and Contrast,
            // and both get Disable and Enable labels.
            Variables.Add("CAN 0 Enable", new HardwareVariable("CAN 0 Enable", 1, false));
			var can0EnableEnumeration = Variables["CAN 0 Enable"].EnumerationValues;
			can0EnableEnumeration.Add(0, "Disable");
			can0EnableEnumeration.Add(1, "Enable");
			Variables.Add("CAN 1 Enable", new HardwareVariable("CAN 1 Enable", 1, false));
			var can1EnableEnumeration = Variables["CAN 1 Enable"].EnumerationValues;
			can1EnableEnumeration.Add(0, "Disable");
			can1EnableEnumeration.Add(1, "Enable");
			// PartNumber and the EmergencyStopState variable below are restricted to the MPC10
			// pair, matching the EmergencyStopChanged event.
			ReservedStrings.Add("PartNumber", new HardwareReservedString("System.PartNumber") { IncludedHardware = "MPC10 MPC10-Advanced" });
            Variables.Add("EmergencyStopState", new HardwareVariable("EmergencyStopState", 1, false) { IncludedHardware="MPC10 MPC10-Advanced" });
        }

		/// <summary>
		/// Adds nothing to newList and leaves configuration untouched.
		/// </summary>
		protected override void OnGenerateConfiguration(ConfigurationRoot configuration, Framework.EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
		{
			
		}
	}
}
