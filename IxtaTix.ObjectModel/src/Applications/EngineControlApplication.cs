/*
 * Builds the settings model for an engine-control hardware application. The constructor registers
 * each setting in the inherited Variables collection under a string key. Each setting is a
 * HardwareVariable with a display name and a default value, and each selectable one has its
 * EnumerationValues map from integer code to label filled in. The settings cover J1939 TSC1
 * message fields named by SPN number, a VP70 request group, engine-make flags with start and stop
 * requests, and throttle and RPM settings limited through IncludedHardware to one list of
 * controller models. The class has only this constructor, so all state lives in collections owned
 * by the base class. Readers must look variables up by key, which often differs from the display
 * name.
 */
using IxtaTix.ObjectModel.HardwareDefinitions;
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Derives from HardwareApplication and fills in its Variables collection and ApplicationName;
    /// nothing is overridden here.
    /// </summary>
    public class EngineControlApplication : HardwareApplication
    {
        /// <summary>
        /// The base constructor gets the GenericApp type and the spaced string "Engine Control
        /// App", while ApplicationName below is set to the unspaced "EngineControlApp", so the two
        /// strings do not match.
        /// </summary>
        public EngineControlApplication()
            : base(ApplicationTypes.GenericApp, "Engine Control App")
        {
            ApplicationName = "EngineControlApp";
            // The identifier default is written in hex; 0x0C000003 is 201326595 in decimal.
            Variables.Add("TSC1 Message ID", new HardwareVariable("TSC1 Message ID", 0x0C000003, true));
            // A two-state switch that defaults to 0, which the table below labels "Disable".
            Variables.Add("TSC1 Enable", new HardwareVariable("TSC1 Enable", 0, true));
            // EnumerationValues is a Dictionary<int, string>, so Add throws ArgumentException on a
            // repeated code; each code may appear only once per table, and this lookup relies on
            // the Add just above having used the identical key.
            Dictionary<int, string> tsc1Options = Variables["TSC1 Enable"].EnumerationValues;
            tsc1Options.Add(0, "Disable");
            tsc1Options.Add(1, "Enable");
            // Default 1 maps to "Speed control" in the table that follows.
            Variables.Add("SPN 695 Engine Override Control Mode", new HardwareVariable("SPN 695 Engine Override Control Mode", 1, true));
            Dictionary<int, string> spn695Options = Variables["SPN 695 Engine Override Control Mode"].EnumerationValues;
            spn695Options.Add(0, "Override disabled");
            spn695Options.Add(1, "Speed control");
            spn695Options.Add(2, "Torque control");
            spn695Options.Add(3, "Speed/torque limit control");
            // Default 3 selects "PTO", the last of the four codes 0 to 3.
            Variables.Add("SPN 696 Engine Requested Speed Control Conditions", new HardwareVariable("SPN 696 Engine Requested Speed Control Conditions", 3, true));
            Dictionary<int, string> spn696Options = Variables["SPN 696 Engine Requested Speed Control Conditions"].EnumerationValues;
            spn696Options.Add(0, "Transient");
            spn696Options.Add(1, "Stability");
            spn696Options.Add(2, "Vehicle");
            spn696Options.Add(3, "PTO");
            // Default 3 is the "Low" entry, the bottom of the four priority levels.
            Variables.Add("SPN 897 Override Control Mode Priority", new HardwareVariable("SPN 897 Override Control Mode Priority", 3, true));
            Dictionary<int, string> spn897Options = Variables["SPN 897 Override Control Mode Priority"].EnumerationValues;
            spn897Options.Add(0, "Highest");
            spn897Options.Add(1, "High");
            spn897Options.Add(2, "Medium");
            spn897Options.Add(3, "Low");
            // There is no option table here, so the default 3 stays a raw number.
            Variables.Add("TSC1 Byte 1 Undefined bits", new HardwareVariable("TSC1 Byte 1 Undefined bits", 3, true));
            // Requested speed and torque are plain numbers without labels; speed defaults to 0 and
            // torque, two lines down, to 255, a byte with all eight bits set.
            Variables.Add("SPN 898 Engine Requested Speed", new HardwareVariable("SPN 898 Engine Requested Speed", 0, false));
            // The raw speed and its multiplier are separate variables, both defaulting to 0;
            // nothing in this class combines them.
            Variables.Add("Raw Requested Speed", new HardwareVariable("Raw Requested Speed", 0, false));
            Variables.Add("Raw Requested Speed Multiplier", new HardwareVariable("Raw Requested Speed Multiplier", 0, true));
            Variables.Add("SPN 518 Engine Requested Torque", new HardwareVariable("SPN 518 Engine Requested Torque", 255, false));
            // Default 7 is the last code in the table and maps to "10mS". Codes run from 0, the
            // slowest at "1000mS", to 7, the fastest.
            Variables.Add("SPN 3349 TSC1 Transmission Rate", new HardwareVariable("SPN 3349 TSC1 Transmission Rate", 7, true));
            Dictionary<int, string> spn3349Options = Variables["SPN 3349 TSC1 Transmission Rate"].EnumerationValues;
            spn3349Options.Add(0, "1000mS");
            spn3349Options.Add(1, "750mS");
            spn3349Options.Add(2, "500mS");
            spn3349Options.Add(3, "250mS");
            spn3349Options.Add(4, "100mS");
            spn3349Options.Add(5, "50mS");
            spn3349Options.Add(6, "20mS");
            spn3349Options.Add(7, "10mS");
            // Default 31 maps to "P32 Temporary Power Train Control"; codes 5 through 30 have no
            // label in this table.
            Variables.Add("SPN 3350 TSC1 Control Purpose", new HardwareVariable("SPN 3350 TSC1 Control Purpose", 31, true));
            Dictionary<int, string> spn3350Options = Variables["SPN 3350 TSC1 Control Purpose"].EnumerationValues;
            spn3350Options.Add(0, "P1 Accelerator Pedal/Operator Selection");
            spn3350Options.Add(1, "P2 Cruise Control");
            spn3350Options.Add(2, "P3 PTO Governor");
            spn3350Options.Add(3, "P4 Road Speed Governor");
            spn3350Options.Add(4, "P5 Engine Protection");
            // Label numbers run one above the code: code 0 is "P1" and code 31 is "P32".
            spn3350Options.Add(31, "P32 Temporary Power Train Control");
            // The fractional torque defaults to 0x0F (15), setting only the low four bits; the
            // undefined-bits fields that follow default to 0x0F and to 0xFF, a full byte.
            Variables.Add("SPN 4191 Engine Requested Torque Fractional", new HardwareVariable("SPN 4191 Engine Requested Torque Fractional", 0x0F, false));
            Variables.Add("TSC1 Byte 6 Undefined bits", new HardwareVariable("TSC1 Byte 6 Undefined bits", 0x0F, true));
            Variables.Add("TSC1 Byte 7 Undefined", new HardwareVariable("TSC1 Byte 7 Undefined", 0xFF, true));
            // The counter and checksum also start at 0x0F, and the two "Calculate" switches below
            // both default to 0, labelled "Disable".
            Variables.Add("SPN 4206 Message Counter", new HardwareVariable("SPN 4206 Message Counter", 0x0F, false));
            Variables.Add("SPN 4207 Message Checksum", new HardwareVariable("SPN 4207 Message Checksum", 0x0F, false));

            Variables.Add("Calculate TSC1 Count", new HardwareVariable("Calculate TSC1 Count", 0, false));
            Dictionary<int, string> calculateCounterOptions = Variables["Calculate TSC1 Count"].EnumerationValues;
            calculateCounterOptions.Add(0, "Disable");
            calculateCounterOptions.Add(1, "Enable");

            Variables.Add("Calculate TSC1 Checksum", new HardwareVariable("Calculate TSC1 Checksum", 0, false));
            Dictionary<int, string> calculateChecksumOptions = Variables["Calculate TSC1 Checksum"].EnumerationValues;
            calculateChecksumOptions.Add(0, "Disable");
            calculateChecksumOptions.Add(1, "Enable");

            // The key uses underscores while the display name uses spaces, so lookups must use
            // "Engine_RPM_Feedback" exactly.
            Variables.Add("Engine_RPM_Feedback", new HardwareVariable("Engine RPM Feedback", 0, false));
            // An engine-make flag with codes 0 and 1 labelled "False" and "True"; it defaults to
            // 0.
            Variables.Add("Volvo Engine", new HardwareVariable("Volvo Engine", 0, false));

            Dictionary<int, string> volvoEngineOptions = Variables["Volvo Engine"].EnumerationValues;
            volvoEngineOptions.Add(0, "False");
            volvoEngineOptions.Add(1, "True");
            // VP70
            Variables.Add("Start Request", new HardwareVariable("VP70 Start Request", 0, false));
            // The table is found through the short key "Start Request", not through the "VP70
            // Start Request" display name given to the HardwareVariable.
            Dictionary<int, string> startRequestOptions = Variables["Start Request"].EnumerationValues;
            startRequestOptions.Add(0, "INACTIVE");
            startRequestOptions.Add(1, "ACTIVE");
            startRequestOptions.Add(2, "ERROR");
            startRequestOptions.Add(3, "NOT AVAILABLE");

            // Stop defaults to 1 ("ACTIVE") while start defaults to 0 ("INACTIVE"), so the initial
            // pair reads as a stop request.
            Variables.Add("Stop Request", new HardwareVariable("VP70 Stop Request", 1, false));
            Dictionary<int, string> stopRequestOptions = Variables["Stop Request"].EnumerationValues;
            stopRequestOptions.Add(0, "INACTIVE");
            stopRequestOptions.Add(1, "ACTIVE");
            stopRequestOptions.Add(2, "ERROR");
            stopRequestOptions.Add(3, "NOT AVAILABLE");

            // This setting and the other VP70 settings below it default to 3, the "NOT AVAILABLE"
            // entry in each table.
            Variables.Add("Governor Mode", new HardwareVariable("VP70 Governor Mode Request", 3, false));
            Dictionary<int, string> governorModeOptions = Variables["Governor Mode"].EnumerationValues;
            governorModeOptions.Add(0, "ENGINE MODE");
            governorModeOptions.Add(1, "TORQUE MODE");
            governorModeOptions.Add(2, "ERROR");
            governorModeOptions.Add(3, "NOT AVAILABLE");

            Variables.Add("Idle Speed Select", new HardwareVariable("VP70 Idle Speed Select", 3, false));
            Dictionary<int, string> idleSpeedSelectOptions = Variables["Idle Speed Select"].EnumerationValues;
            idleSpeedSelectOptions.Add(0, "NORMAL SPEED");
            idleSpeedSelectOptions.Add(1, "IDLE SPEED");
            idleSpeedSelectOptions.Add(2, "ERROR");
            idleSpeedSelectOptions.Add(3, "NOT AVAILABLE");

            Variables.Add("Frequency Select", new HardwareVariable("VP70 Frequency Select", 3, false));
            Dictionary<int, string> frequencySelectOptions = Variables["Frequency Select"].EnumerationValues;
            frequencySelectOptions.Add(0, "PRIMARY SPEED");
            frequencySelectOptions.Add(1, "SECONDARY SPEED");
            frequencySelectOptions.Add(2, "ERROR");
            frequencySelectOptions.Add(3, "NOT AVAILABLE");

            // Unlike the other VP70 tables, code 2 here is "STORE CALIBRATION" rather than
            // "ERROR".
            Variables.Add("Idle Calibration", new HardwareVariable("VP70 Idle Calibration", 3, false));
            Dictionary<int, string> idleCalOptions = Variables["Idle Calibration"].EnumerationValues;
            idleCalOptions.Add(0, "NORMAL");
            idleCalOptions.Add(1, "IDLE CALIBRATION");
            idleCalOptions.Add(2, "STORE CALIBRATION");
            idleCalOptions.Add(3, "NOT AVAILABLE");

            Variables.Add("Preheat Request", new HardwareVariable("VP70 Preheat Request", 3, false));
            Dictionary<int, string> preheatRequestOptions = Variables["Preheat Request"].EnumerationValues;
            preheatRequestOptions.Add(0, "INACTIVE");
            preheatRequestOptions.Add(1, "ACTIVE");
            preheatRequestOptions.Add(2, "ERROR");
            preheatRequestOptions.Add(3, "NOT AVAILABLE");

            Variables.Add("Disable Fuel", new HardwareVariable("VP70 Disable Fuel", 3, false));
            Dictionary<int, string> disableFuelOptions = Variables["Disable Fuel"].EnumerationValues;
            disableFuelOptions.Add(0, "INACTIVE");
            disableFuelOptions.Add(1, "ACTIVE");
            disableFuelOptions.Add(2, "ERROR");
            disableFuelOptions.Add(3, "NOT AVAILABLE");

            // The key "Engine Protection" leaves off the word "Override" that ends the display
            // name.
            Variables.Add("Engine Protection", new HardwareVariable("VP70 Engine Protection Override", 3, false));
            Dictionary<int, string> engineProtectionOptions = Variables["Engine Protection"].EnumerationValues;
            engineProtectionOptions.Add(0, "INACTIVE");
            engineProtectionOptions.Add(1, "ACTIVE");
            engineProtectionOptions.Add(2, "ERROR");
            engineProtectionOptions.Add(3, "NOT AVAILABLE");

            // A second engine-make flag, labelled "No" and "Yes" rather than the "False" and
            // "True" of the first one; both default to 0.
            Variables.Add("Scania Engine", new HardwareVariable("Scania Engine", 0, false));
            Dictionary<int, string> engineScaniaModel = Variables["Scania Engine"].EnumerationValues;
            engineScaniaModel.Add(0, "No");
            engineScaniaModel.Add(1, "Yes");

            // Emergency stop and start default to 0 ("OFF") and the stop below defaults to 1
            // ("ON"), the same start/stop pattern as the VP70 group.
            Variables.Add("Scania Engine Emergency Stop", new HardwareVariable("Scania Engine Emergency Stop", 0, false));
            Dictionary<int, string> scaniaEmergencyStopOptions = Variables["Scania Engine Emergency Stop"].EnumerationValues;
            scaniaEmergencyStopOptions.Add(0, "OFF");
            scaniaEmergencyStopOptions.Add(1, "ON");
            scaniaEmergencyStopOptions.Add(2, "Error");
            scaniaEmergencyStopOptions.Add(3, "NOT AVAILABLE");

            Variables.Add("Scania Engine Start", new HardwareVariable("Scania Engine Start", 0, false));
            Dictionary<int, string> scaniaEngineStartOptions = Variables["Scania Engine Start"].EnumerationValues;
            scaniaEngineStartOptions.Add(0, "OFF");
            scaniaEngineStartOptions.Add(1, "ON");
            scaniaEngineStartOptions.Add(2, "Error");
            scaniaEngineStartOptions.Add(3, "NOT AVAILABLE");

            Variables.Add("Scania Engine Stop", new HardwareVariable("Scania Engine Stop", 1, false));
            Dictionary<int, string> scaniaEngineStopOptions = Variables["Scania Engine Stop"].EnumerationValues;
            scaniaEngineStopOptions.Add(0, "OFF");
            scaniaEngineStopOptions.Add(1, "ON");
            scaniaEngineStopOptions.Add(2, "Error");
            scaniaEngineStopOptions.Add(3, "NOT AVAILABLE");

            //Kubota Variables
            Variables.Add("KubotaNeutralSwitch", new HardwareVariable("J1939.Transmit.Transmission Neutral Switch", 0, false));
            // For this entry and the neutral switch above, the key differs from the display name;
            // the neutral switch's display name is a dotted J1939 path.
            Variables.Add("KubotaSelected", new HardwareVariable("KubotaEngineSelected", 0, false));
            // From here on, each variable gets the same space-separated IncludedHardware list
            // through an object initializer, which runs after the HardwareVariable constructor.
            // Adding or removing a model from the list means editing every copy.
            Variables.Add("StandbyFlag", new HardwareVariable("Standby_Flag", 0, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // Codes 0 and 1 label standby as not active and active; the default is 0.
            Dictionary<int, string> standbyFlagOptions = Variables["StandbyFlag"].EnumerationValues;
            standbyFlagOptions.Add(0, "Standby Not Active");
            standbyFlagOptions.Add(1, "Standby Active");

            Variables.Add("Engine_Running_Flag", new HardwareVariable("Engine Running Flag", 0, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            Variables.Add("Engine RPM Setpoint", new HardwareVariable("Engine RPM Setpoint", 0, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // The fourth constructor argument is a unit string, "RPM" here and "gal/min" on the
            // flow rate two lines down.
            Variables.Add("Engine_RPM_Deadband", new HardwareVariable("Engine RPM DeadBand", 0, true,"RPM") { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            Variables.Add("Standby_Timer_Reset", new HardwareVariable("Standby Timer Reset Flag", 0, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            Variables.Add("Current_Flow_Rate", new HardwareVariable("Current Flow Rate", 0, false,"gal/min") { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // The increment and decrement outputs default to 17 and 18 as plain numbers, with no
            // option table.
            Variables.Add("Throttle Inc Output", new HardwareVariable("Throttle Inc Output", 17, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // The key is spelled "Throttel Dec Output" while the display name reads "Throttle Dec
            // Output", so lookups must use the key exactly as written.
            Variables.Add("Throttel Dec Output", new HardwareVariable("Throttle Dec Output", 18, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // The pulse width defaults to 50 and its related delay, added further down, to 250;
            // both keys differ from their display names.
            Variables.Add("Throttle Pulse Width", new HardwareVariable("ThrottleIncDecPulse", 50, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // Defaults to 150, with no unit string given.
            Variables.Add("Speed Calibration", new HardwareVariable("SpeedCalibration", 150, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // Keyed "Curr_RPM_For_screen" but named "Current_RPM", and marked with the "RPM" unit
            // string.
            Variables.Add("Curr_RPM_For_screen", new HardwareVariable("Current_RPM", 0, false, "RPM") { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // Default 0 selects "J1939 TSC1" in the table below; codes 1 and 2 select pulse and
            // analog throttling.
            Variables.Add("Throttle Type", new HardwareVariable("ThrottleType", 0, true) 
            {
                IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced",
            });
            Dictionary<int, string> throttleTypeOptions = Variables["Throttle Type"].EnumerationValues;
            throttleTypeOptions.Add(0, "J1939 TSC1");
            throttleTypeOptions.Add(1, "Pulse Inc/Dec");
            throttleTypeOptions.Add(2, "Analog, 0-5 VDC");
            
            // Default 0 selects "J1939" as the speed source. The J1939 speed value is a separate
            // variable, keyed "Current_J1939_ECU_RPM" below.
            Variables.Add("RPM_Source", new HardwareVariable("Engine Speed Source", 0, true) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            Dictionary<int, string> RPMSourceOptions = Variables["RPM_Source"].EnumerationValues;
            RPMSourceOptions.Add(0, "J1939");
            RPMSourceOptions.Add(1, "Alternator");
            RPMSourceOptions.Add(2, "Magnetic Pickup");

            // The default is the double 0.9, so HardwareVariable also accepts fractional values
            // alongside the integer defaults used elsewhere.
            Variables.Add("RPM_Filter_Value", new HardwareVariable("RPM Filter Value", 0.9, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            Variables.Add("Current_J1939_ECU_RPM", new HardwareVariable("J1939.Engine.Engine Speed", 0, false) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // This and the remaining throttle settings pass true as the third argument, while the
            // filter value and J1939 speed just above pass false.
            Variables.Add("Throttle Pulse Width Delay", new HardwareVariable("ThrottleIncDecPulse Delay", 250, true) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // The minimum of 0.5 and the maximum of 4.5 below both sit inside the 0 to 5 VDC span
            // named by Throttle Type option 2, leaving 4.0 V between them.
            Variables.Add("Analog Throttle Minimum Voltage", new HardwareVariable("Analog Throttle Minimum Voltage", 0.5, true) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // The increment and decrement rates both default to 10.
            Variables.Add("RPM INC Rate", new HardwareVariable("RPM Inc Rate", 10, true) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            Variables.Add("RPM DEC Rate", new HardwareVariable("RPM Dec Rate", 10, true) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            Variables.Add("Analog Throttle Maximum Voltage", new HardwareVariable("Analog Throttle Maximum Voltage", 4.5, true) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
            // Written in hex like the TSC1 identifier above; 0x18FF53E4 is 419386340 in decimal.
            Variables.Add("Kubota Message ID", new HardwareVariable("Kubota Message ID", 0x18FF53E4, true) { IncludedHardware = "MPC10 MPC10-Advanced MPC12 MPC12-Advanced MPC20 MPC20-Advanced MPC20.r2 MPC20.r2-Advanced" });
        }
    }
}
