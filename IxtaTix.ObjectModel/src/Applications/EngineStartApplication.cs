/*
 * Builds an engine start controller's description as data only. The one constructor fills the
 * inherited Actions list with five named commands. It fills the inherited Variables collection
 * with well over a hundred entries, each stored under a short key with a display name and, for
 * many, a number, a flag and a unit. Coded settings such as modes, sources and days of the week
 * get an EnumerationValues table that maps integer codes to labels. Nothing runs beyond these
 * registrations, so what an entry does rests on code that later reads it by key. Each label table
 * is reached through a lookup right after its own Add.
 */
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Derives from HardwareApplication and declares no fields or methods of its own; everything it
    /// contributes is placed in the Actions and Variables collections it inherits.
    /// </summary>
    public class EngineStartApplication : HardwareApplication
    {
        /// <summary>
        /// Passes the generic application type and the spaced caption "Engine Start" to the base
        /// constructor; the body runs only after that call, so the collections it adds to already
        /// exist on the base part of the object.
        /// </summary>
        public EngineStartApplication() : base(ApplicationTypes.GenericApp, "Engine Start")
        {
            // Assigned after the base constructor has finished, so at the end of construction the
            // property holds the unspaced "EngineStart" and not the caption passed up, whatever
            // the base did with that caption.
            ApplicationName = "EngineStart";
            // The five actions differ only in their names; each uses the inherited EMPTY_TYPE
            // constant and an empty third argument, and they are added in the order StartManual,
            // StartAuto, Stop, EStop, UserEStop.
            Actions.Add(new HardwareAction("StartManual", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("StartAuto", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("Stop", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("EStop", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("UserEStop", EMPTY_TYPE, ""));

            // These three entries are built from a name alone, with no number, flag or unit, the
            // same form used further down for readings and timer displays; the third takes a
            // dotted J1939 path as its name rather than a plain label.
            Variables.Add("State_Timer", new HardwareVariable("State Timer"));
            Variables.Add("Current_State", new HardwareVariable("Engine Current State"));
            Variables.Add("J1939_RPM", new HardwareVariable("J1939.Engine.Engine Speed"));

            // From here the timing settings take a number and the flag true: stabilize 10, crank
            // 15, crank rest 15 and spindown 18. No unit string is passed, so the unit is whatever
            // the reading code applies.
            Variables.Add("Stabilize_TV", new HardwareVariable("Stabilize Time", 10, true));
            Variables.Add("Crank_TV", new HardwareVariable("CrankTIme", 15, true));
            Variables.Add("Crank_Rest_TV", new HardwareVariable("CrankRestTime", 15, true));
            Variables.Add("Spindown_TV", new HardwareVariable("Spindown Time", 18, true));

            // The four-argument form adds a unit string; PID output and setpoint carry 0 with the
            // flag false, while the speed limits that follow carry true.
            Variables.Add("PID_Output_Value", new HardwareVariable("PID Output", 0, false, "RPM"));
            // The RPM numbers passed here stand in rising order: crank cut 600, underspeed 780,
            // low idle 900, high idle 1200, run speed 1500, overspeed 2100. This constructor
            // compares none of them, so editing one can put it out of order with its neighbours.
            Variables.Add("Overspeed_Value", new HardwareVariable("OverSpeed", 2100, true, "RPM"));
            Variables.Add("Underspeed_Value", new HardwareVariable("UnderSpeed", 780, true, "RPM"));
            Variables.Add("Low_Idle_Value", new HardwareVariable("Low Idle", 900, true, "RPM"));
            Variables.Add("High_Idle_Value", new HardwareVariable("High Idle", 1200, true, "RPM"));
            Variables.Add("Run_Speed_Value", new HardwareVariable("Run Speed", 1500, true, "RPM"));
            Variables.Add("Crank_Cut_RPM_Value", new HardwareVariable("Crank Cut RPM", 600, true, "RPM"));
            Variables.Add("PID_Setpoint_Value", new HardwareVariable("PID Setpoint", 0, false, "RPM"));

            // The PID gains are fractional (0.25, 0.785, 0.002), so the number slot takes
            // non-integer values; the deadband beside them is a whole 25 with unit RPM.
            Variables.Add("PID_Set_P", new HardwareVariable("PID P Term", 0.25, true));
            Variables.Add("PID_Set_I", new HardwareVariable("PID I Term", 0.785, true));
            Variables.Add("PID_Set_D", new HardwareVariable("PID D Term", 0.002, true));
            Variables.Add("Throttle_Deadband", new HardwareVariable("DeadBand", 25, true, "RPM"));

            // All of these phase times carry 0 except spin up, which carries 3; like the timers
            // above they pass no unit.
            Variables.Add("Ramp_UP_TV", new HardwareVariable("Ramp UP Time", 0, true));
            Variables.Add("PreLube_TV", new HardwareVariable("Prelube Time", 0, true));
            Variables.Add("PreHeat_TV", new HardwareVariable("Preheat Time", 0, true));
            Variables.Add("Purge_Crank_TV", new HardwareVariable("Purge Crank Time", 0, true));
            Variables.Add("Warmup_TV", new HardwareVariable("Engine Warmup Time", 0, true));
            Variables.Add("Energize_Stop_TV", new HardwareVariable("Energize to Stop Time", 0, true));
            Variables.Add("PostLube_TV", new HardwareVariable("Postlube Time", 0, true));
            Variables.Add("SpinUp_TV", new HardwareVariable("Spin Up Time", 3, true));

            // Built from names alone, in the same form as the state readings at the top.
            Variables.Add("MPU_Freq", new HardwareVariable("CCP Freq"));
            Variables.Add("MPU_RPM", new HardwareVariable("Freq RPM"));

            // This Add has to come before the EnumerationValues lines beneath it, because they
            // reach the new entry through the indexer with the same key. The 0 passed here is the
            // code that the table labels "J1939".
            Variables.Add("CC_Primary", new HardwareVariable("Crank Cut Type Primary", 0, true));
            Variables["CC_Primary"].EnumerationValues.Add(0, "J1939");
            Variables["CC_Primary"].EnumerationValues.Add(1, "MPU");

            // The secondary table numbers its codes differently from the primary one: here 0 is
            // "MPU" and 3 is "J1939", while in CC_Primary 0 is "J1939" and 1 is "MPU". The same
            // integer therefore names different sources in the two entries.
            Variables.Add("CC_Secondary", new HardwareVariable("Crank Cut Type Secondary", 0, true));
            Variables["CC_Secondary"].EnumerationValues.Add(0, "MPU");
            Variables["CC_Secondary"].EnumerationValues.Add(1, "Digital Input");
            Variables["CC_Secondary"].EnumerationValues.Add(2, "NONE");
            Variables["CC_Secondary"].EnumerationValues.Add(3, "J1939");

            // Crank attempts and warning delay carry 3, shutdown delay and startup bypass 0; the
            // three Timer entries after them take a name only, in the form used for displays.
            Variables.Add("Crank_Atmpts", new HardwareVariable("CrankAttempts", 3, true));
            Variables.Add("Warn_Dly_TV", new HardwareVariable("Warning Delay Time", 3, true));
            Variables.Add("SD_Dly_TV", new HardwareVariable("Shutdown Delay Time", 0, true));
            Variables.Add("StartBypass_TV", new HardwareVariable("Startup Bypass Time", 0, true));
            Variables.Add("Warn_Dly_Timer", new HardwareVariable("Warning Delay Timer Display"));
            Variables.Add("SD_Dly_Timer", new HardwareVariable("Shutdown Delay Timer Display"));
            Variables.Add("StartBypass_Timer", new HardwareVariable("Startup Bypass Timer Display"));

            // With 0 passed, Run To Destruct sits at the code labelled "Disabled" and Auto Manual
            // at the code labelled "MANUAL"; the auto start delay after them carries 0 with no
            // table.
            Variables.Add("RTD_Mode", new HardwareVariable("Run To Destruct Mode", 0, true));
            Variables["RTD_Mode"].EnumerationValues.Add(0, "Disabled");
            Variables["RTD_Mode"].EnumerationValues.Add(1, "Enabled");
            Variables.Add("Auto_Man", new HardwareVariable("Auto Manual Mode", 0, true));
            Variables["Auto_Man"].EnumerationValues.Add(0, "MANUAL");
            Variables["Auto_Man"].EnumerationValues.Add(1, "AUTO");
            Variables.Add("Auto_Strt_Dly", new HardwareVariable("Auto Start Delay Time", 0, true));

            // Six service intervals carry 250 and the overhaul interval 1000. The EngHR and
            // Cur/Curr groups further down cover the same seven items in the same order.
            Variables.Add("OilLife", new HardwareVariable("Oil Life Hours Value", 250, true));
            Variables.Add("OilFilterLife", new HardwareVariable("Oil Filter Life Value", 250, true));
            Variables.Add("BeltLife", new HardwareVariable("Belt Life Value", 250, true));
            Variables.Add("BattLife", new HardwareVariable("Battery Life Value", 250, true));
            Variables.Add("FuelFilterLife", new HardwareVariable("Fuel Filter Life Value", 250, true));
            Variables.Add("AirFilterLife", new HardwareVariable("Air Filter Life Value", 250, true));
            Variables.Add("OverhaulLife", new HardwareVariable("Overhaul Life Value", 1000, true));
            // The low oil pressure limits pair a pressure in kPa (LOP_LS, LOP_HS) with a speed in
            // RPM (LS_LOP, HS_LOP). The keys differ only in word order, so the unit argument is
            // what tells the two kinds apart here.
            Variables.Add("LOP_LS", new HardwareVariable("Low Oil Pressure at Low Speed", 0, true, "kPa"));
            Variables.Add("LOP_HS", new HardwareVariable("Low Oil Pressure at High Speed", 0, true, "kPa"));
            Variables.Add("LS_LOP", new HardwareVariable("Low Speed Low Oil Pressure", 0, true, "RPM"));
            Variables.Add("HS_LOP", new HardwareVariable("High Speed Low Oil Pressure", 0, true, "RPM"));
            // Temperature limits pass the unit "C"; the battery and fuel limits below pass no
            // unit. Every limit in this block carries 0 and the flag true.
            Variables.Add("HiOilTempW", new HardwareVariable("High Oil Temperature Warning", 0, true, "C"));
            Variables.Add("HiOilTempS", new HardwareVariable("High Oil Temperature Shutdown", 0, true, "C"));
            Variables.Add("LowEngTempW", new HardwareVariable("Low Engine Temperature Warning", 0, true, "C"));
            Variables.Add("HiEngTempW", new HardwareVariable("High Engine Temperature Warning", 0, true, "C"));
            Variables.Add("HiEngTempS", new HardwareVariable("High Engine Temperature Shutdown", 0, true, "C"));
            Variables.Add("BattWeakW", new HardwareVariable("Battery Weak Warning", 0, true));
            Variables.Add("BattLowW", new HardwareVariable("Battery Low Warning", 0, true));
            Variables.Add("BattHiW", new HardwareVariable("Battery High Warning", 0, true));
            Variables.Add("FuelLoW", new HardwareVariable("Fuel Low Warning", 0, true));
            Variables.Add("FuelLoS", new HardwareVariable("Fuel Low Shutdown", 0, true));
            Variables.Add("HiOilPress", new HardwareVariable("High Oil Pressure Shutdown", 0, true, "kPa"));

            // With 0 passed, ECUType starts at the code labelled "J1939". Each Curr_ entry below
            // is followed by a J1939 entry named by a dotted path; the Curr_ entries carry 0, the
            // flag false and a unit.
            Variables.Add("ECUType", new HardwareVariable("Engine ECU Type", 0, true));
            Variables["ECUType"].EnumerationValues.Add(0, "J1939");
            Variables["ECUType"].EnumerationValues.Add(1, "NONE");
            Variables.Add("Curr_RPM", new HardwareVariable("Current_RPM", 0, false, "RPM"));
            Variables.Add("Curr_OilPres", new HardwareVariable("Current Oil Pressure", 0, false, "kPa"));
            Variables.Add("J1939_OilPress", new HardwareVariable("J1939.Engine.Engine Oil Pressure"));
            Variables.Add("Curr_EngTemp", new HardwareVariable("Current Engine Temperature", 0, false, "C"));
            Variables.Add("J1939_EngTemp", new HardwareVariable("J1939.Engine.Engine Coolant Temperature"));
            Variables.Add("Curr_OilTemp", new HardwareVariable("Current Oil Temperature", 0, false, "C"));
            Variables.Add("J1939_OilTemp", new HardwareVariable("J1939.Engine.Engine Oil Temperature"));
            Variables.Add("Curr_FuelLvl", new HardwareVariable("Current Fuel Level", 0, false, "%"));
            Variables.Add("J1939_FuelLvl", new HardwareVariable("J1939.Engine.Fuel Level"));
            // The lamp table labels only codes 1 and 2, so 0 or any code above 2 has no label
            // here. The dm1 entries after it have names only, each beginning "Dm1.".
            Variables.Add("RawDM1Lamp", new HardwareVariable("Dm1.LampStatus"));
            Variables["RawDM1Lamp"].EnumerationValues.Add(1, "!");
            Variables["RawDM1Lamp"].EnumerationValues.Add(2, "X");
            Variables.Add("dm1port", new HardwareVariable("Dm1.InternalPort"));
            Variables.Add("dm1SA", new HardwareVariable("Dm1.Internal.SA"));
            Variables.Add("dm1spn", new HardwareVariable("Dm1.InternalSPN"));
            Variables.Add("dm1fmi", new HardwareVariable("Dm1.InternalFMI"));
            Variables.Add("dm1lamp", new HardwareVariable("Dm1.InternalLampStatus"));
            // With 0 passed, EngineType starts at "Mechanical", Eng_Throttle_Type at "J1939" and
            // RPMSource at "J1939".
            Variables.Add("EngineType", new HardwareVariable("Engine Type", 0, true));
            Variables["EngineType"].EnumerationValues.Add(0, "Mechanical");
            Variables["EngineType"].EnumerationValues.Add(1, "Electronic");
            Variables.Add("Eng_Throttle_Type", new HardwareVariable("Engine Throttle Type", 0, true));
            Variables["Eng_Throttle_Type"].EnumerationValues.Add(0, "J1939");
            Variables["Eng_Throttle_Type"].EnumerationValues.Add(1, "Mechanical");
            Variables["Eng_Throttle_Type"].EnumerationValues.Add(2, "Analog");
            Variables["Eng_Throttle_Type"].EnumerationValues.Add(3, "None");
            Variables.Add("Flywheel_Teeth", new HardwareVariable("Flywheel Teeth Count", 0, true));
            Variables.Add("RPMSource", new HardwareVariable("Engine RPM Source", 0, true));
            Variables["RPMSource"].EnumerationValues.Add(0, "J1939");
            Variables["RPMSource"].EnumerationValues.Add(1, "MPU");

            // Each of the six schedule day entries gets the same nine-code table: 0 to 6 are
            // Sunday to Saturday, 7 is "Daily" and 8 is "OFF". The 8 passed here is the "OFF"
            // code. The paired time keys use spaces, as in "Start Time 1", unlike the DOW keys, so
            // lookups must copy each spelling exactly.
            Variables.Add("StartDOW1", new HardwareVariable("Start Day of Week 1", 8, true));
            Variables["StartDOW1"].EnumerationValues.Add(0, "Sunday");
            Variables["StartDOW1"].EnumerationValues.Add(1, "Monday");
            Variables["StartDOW1"].EnumerationValues.Add(2, "Tuesday");
            Variables["StartDOW1"].EnumerationValues.Add(3, "Wednesday");
            Variables["StartDOW1"].EnumerationValues.Add(4, "Thursday");
            Variables["StartDOW1"].EnumerationValues.Add(5, "Friday");
            Variables["StartDOW1"].EnumerationValues.Add(6, "Saturday");
            Variables["StartDOW1"].EnumerationValues.Add(7, "Daily");
            Variables["StartDOW1"].EnumerationValues.Add(8, "OFF");
            Variables.Add("Start Time 1", new HardwareVariable("Start Time 1", 0, true));
            // Same nine-code table for the second start slot; a change to the day labels has to be
            // repeated in all six copies, since nothing here shares one table.
            Variables.Add("StartDOW2", new HardwareVariable("Start Day of Week 2", 8, true));
            Variables["StartDOW2"].EnumerationValues.Add(0, "Sunday");
            Variables["StartDOW2"].EnumerationValues.Add(1, "Monday");
            Variables["StartDOW2"].EnumerationValues.Add(2, "Tuesday");
            Variables["StartDOW2"].EnumerationValues.Add(3, "Wednesday");
            Variables["StartDOW2"].EnumerationValues.Add(4, "Thursday");
            Variables["StartDOW2"].EnumerationValues.Add(5, "Friday");
            Variables["StartDOW2"].EnumerationValues.Add(6, "Saturday");
            Variables["StartDOW2"].EnumerationValues.Add(7, "Daily");
            Variables["StartDOW2"].EnumerationValues.Add(8, "OFF");
            Variables.Add("Start Time 2", new HardwareVariable("Start Time 2", 0, true));
            // Third start slot, again at code 8 ("OFF"), followed by its time entry at 0.
            Variables.Add("StartDOW3", new HardwareVariable("Start Day of Week 3", 8, true));
            Variables["StartDOW3"].EnumerationValues.Add(0, "Sunday");
            Variables["StartDOW3"].EnumerationValues.Add(1, "Monday");
            Variables["StartDOW3"].EnumerationValues.Add(2, "Tuesday");
            Variables["StartDOW3"].EnumerationValues.Add(3, "Wednesday");
            Variables["StartDOW3"].EnumerationValues.Add(4, "Thursday");
            Variables["StartDOW3"].EnumerationValues.Add(5, "Friday");
            Variables["StartDOW3"].EnumerationValues.Add(6, "Saturday");
            Variables["StartDOW3"].EnumerationValues.Add(7, "Daily");
            Variables["StartDOW3"].EnumerationValues.Add(8, "OFF");
            Variables.Add("Start Time 3", new HardwareVariable("Start Time 3", 0, true));

            // The stop schedule mirrors the start schedule: three DOW entries at code 8 ("OFF"),
            // each followed by a time entry at 0 whose key contains spaces.
            Variables.Add("StopDOW1", new HardwareVariable("Stop Day of Week 1", 8, true));
            Variables["StopDOW1"].EnumerationValues.Add(0, "Sunday");
            Variables["StopDOW1"].EnumerationValues.Add(1, "Monday");
            Variables["StopDOW1"].EnumerationValues.Add(2, "Tuesday");
            Variables["StopDOW1"].EnumerationValues.Add(3, "Wednesday");
            Variables["StopDOW1"].EnumerationValues.Add(4, "Thursday");
            Variables["StopDOW1"].EnumerationValues.Add(5, "Friday");
            Variables["StopDOW1"].EnumerationValues.Add(6, "Saturday");
            Variables["StopDOW1"].EnumerationValues.Add(7, "Daily");
            Variables["StopDOW1"].EnumerationValues.Add(8, "OFF");
            Variables.Add("Stop Time 1", new HardwareVariable("Stop Time 1", 0, true));
            Variables.Add("StopDOW2", new HardwareVariable("Stop Day of Week 2", 8, true));
            Variables["StopDOW2"].EnumerationValues.Add(0, "Sunday");
            Variables["StopDOW2"].EnumerationValues.Add(1, "Monday");
            Variables["StopDOW2"].EnumerationValues.Add(2, "Tuesday");
            Variables["StopDOW2"].EnumerationValues.Add(3, "Wednesday");
            Variables["StopDOW2"].EnumerationValues.Add(4, "Thursday");
            Variables["StopDOW2"].EnumerationValues.Add(5, "Friday");
            Variables["StopDOW2"].EnumerationValues.Add(6, "Saturday");
            Variables["StopDOW2"].EnumerationValues.Add(7, "Daily");
            Variables["StopDOW2"].EnumerationValues.Add(8, "OFF");
            Variables.Add("Stop Time 2", new HardwareVariable("Stop Time 2", 0, true));
            Variables.Add("StopDOW3", new HardwareVariable("Stop Day of Week 3", 8, true));
            Variables["StopDOW3"].EnumerationValues.Add(0, "Sunday");
            Variables["StopDOW3"].EnumerationValues.Add(1, "Monday");
            Variables["StopDOW3"].EnumerationValues.Add(2, "Tuesday");
            Variables["StopDOW3"].EnumerationValues.Add(3, "Wednesday");
            Variables["StopDOW3"].EnumerationValues.Add(4, "Thursday");
            Variables["StopDOW3"].EnumerationValues.Add(5, "Friday");
            Variables["StopDOW3"].EnumerationValues.Add(6, "Saturday");
            Variables["StopDOW3"].EnumerationValues.Add(7, "Daily");
            Variables["StopDOW3"].EnumerationValues.Add(8, "OFF");
            Variables.Add("Stop Time 3", new HardwareVariable("Stop Time 3", 0, true));
            // Registers a second entry with the same display name and number as OverhaulLife; its
            // key differs only by a capital I, so code reading either entry must use the exact
            // key.
            Variables.Add("OverhaulLIfe", new HardwareVariable("Overhaul Life Value", 1000, true));
            // Carries the same display name as J1939_OilPress above; its key has one "s" fewer, so
            // the two are separate entries under separate keys.
            Variables.Add("J1939_OilPres", new HardwareVariable("J1939.Engine.Engine Oil Pressure"));
            // Code 0 is labelled "J1939" and 1 "Internal", and 0 is passed. The CurrEngHR entry
            // after it takes a name only.
            Variables.Add("EngHRSRC", new HardwareVariable("Source Engine Hours", 0, true));
            Variables["EngHRSRC"].EnumerationValues.Add(0, "J1939");
            Variables["EngHRSRC"].EnumerationValues.Add(1, "Internal");
            Variables.Add("CurrEngHR", new HardwareVariable("Current Engine Hours"));
            // Seven EngHR entries, each 0 with the flag true, match the seven life intervals above
            // one for one. The seven Cur/Curr entries after them take names only.
            Variables.Add("OilLifeEngHR", new HardwareVariable("Oil Life Engine Hours", 0, true));
            Variables.Add("OilFLifeEngHR", new HardwareVariable("Oil Filter Life Engine Hours", 0, true));
            Variables.Add("BeltEngHR", new HardwareVariable("Belt Life Engine Hours", 0, true));
            Variables.Add("BattEngHR", new HardwareVariable("Battery Life Engine Hours", 0, true));
            Variables.Add("FuelFEngHR", new HardwareVariable("Fuel Filter Life Engine Hours", 0, true));
            Variables.Add("AirFEngHR", new HardwareVariable("Air Filter Life Engine Hours", 0, true));
            Variables.Add("OverHEngHR", new HardwareVariable("Overhaul Life Engine Hours", 0, true));
            Variables.Add("CurOilLife", new HardwareVariable("Oil LIfe Current Value"));
            Variables.Add("CurrOilFLife", new HardwareVariable("Oil Filter LIfe Current Value"));
            Variables.Add("CurrBeltLife", new HardwareVariable("Belt Life Curent Value"));
            Variables.Add("CurrBattLife", new HardwareVariable("Battery LIfe Current Value"));
            Variables.Add("CurrFuelFLife", new HardwareVariable("Fuel Filter Life Current Value"));
            Variables.Add("CurrAirFLife", new HardwareVariable("Air Filter Life Current Value"));
            Variables.Add("CurrOverHLife", new HardwareVariable("Overhaul Life Current Value"));
            // Another entry whose name is a dotted J1939 path, built from the name alone.
            Variables.Add("EngHrJ1939", new HardwareVariable("J1939.Engine.Engine Total Hours of Operation"));

            // Cool down time carries 0 with the flag true, like the other phase times.
            Variables.Add("CoolDown_TV", new HardwareVariable("Cool Down Time", 0, true));

            Variables.Add("Inc_Dec_PW", new HardwareVariable("Inc Dec Pulse Width", 0, true));
            Variables.Add("ClutchReleaseRPM", new HardwareVariable("Clutch Release RPM", 0, true, "RPM"));
            // Preheat mode codes run from 0 to 4: Disabled, State Only, State Crank, State Crank
            // Bypass, State Crank Warmup; the 0 passed is the "Disabled" code.
            Variables.Add("Preheat_Mode", new HardwareVariable("PreHeat Mode", 0, true));
            Variables["Preheat_Mode"].EnumerationValues.Add(0, "Disabled");
            Variables["Preheat_Mode"].EnumerationValues.Add(1, "State Only");
            Variables["Preheat_Mode"].EnumerationValues.Add(2, "State Crank");
            Variables["Preheat_Mode"].EnumerationValues.Add(3, "State Crank Bypass");
            Variables["Preheat_Mode"].EnumerationValues.Add(4, "State Crank Warmup");
            Variables.Add("Throttle_Dn_TV", new HardwareVariable("Throttle Ramp Down Time", 0, true));
            Variables.Add("Line_Fill_RPM", new HardwareVariable("Line Fill RPM", 0, true, "RPM"));
            Variables.Add("Line_Fill_TV", new HardwareVariable("Line Fill Time", 0, true));
            Variables.Add("Standby_TV", new HardwareVariable("Standby Time", 0, true));
            // Unlike the nearby settings this flag carries false; its two codes are labelled
            // exactly as spelled.
            Variables.Add("Standby_Flag", new HardwareVariable("Enter Standby Flag", 0, false));
            Variables["Standby_Flag"].EnumerationValues.Add(0, "Standy False");
            Variables["Standby_Flag"].EnumerationValues.Add(1, "Standby True");
            // With 0 passed, Equip_Type sits at "Engine Only" and Auto_MAN_WARN_Type below at
            // "Manual ONLY".
            Variables.Add("Equip_Type", new HardwareVariable("Driven Equipment Type", 0, true));
            Variables["Equip_Type"].EnumerationValues.Add(0, "Engine Only");
            Variables["Equip_Type"].EnumerationValues.Add(1, "Engine + Pumpset");
            Variables.Add("LOP_Offset", new HardwareVariable("Low Oil Pressure Offset", 0, true, "kPa"));
            Variables.Add("Auto_MAN_WARN_Type", new HardwareVariable("Auto Manual Warning Setting", 0, true));
            Variables["Auto_MAN_WARN_Type"].EnumerationValues.Add(0, "Manual ONLY");
            Variables["Auto_MAN_WARN_Type"].EnumerationValues.Add(1, "Manual Auto No Warning");
            Variables["Auto_MAN_WARN_Type"].EnumerationValues.Add(2, "Manual Auto NFPA");
            Variables.Add("CC_Count", new HardwareVariable("Crank Cut Count"));
            // Unlike the other two-state tables in this constructor, code 0 here is "ENABLE" and 1
            // is "DISABLE", so the 0 passed is the enabled label.
            Variables.Add("TSC1Send", new HardwareVariable("Send TSC1 When Powered", 0, true));
            Variables["TSC1Send"].EnumerationValues.Add(0, "ENABLE");
            Variables["TSC1Send"].EnumerationValues.Add(1, "DISABLE");

            // This table puts "NONE" at 0, whereas ECUType above labels 0 "J1939" and 1 "NONE";
            // the same code reads differently in the two entries.
            Variables.Add("Conf_ECU_Type", new HardwareVariable("Config Engine ECU Type", 0, true));
            Variables["Conf_ECU_Type"].EnumerationValues.Add(0, "NONE");
            Variables["Conf_ECU_Type"].EnumerationValues.Add(1, "J1939 + ECU ENGINE HRS");
            Variables["Conf_ECU_Type"].EnumerationValues.Add(2, "J1939 + PRIMEGUARD HRS");
            Variables.Add("IN_Menu_and_Stopped", new HardwareVariable("In Menu And Stopped", 0, false));

            // Four diesel particulate filter entries, each with a dotted J1939 name, 0 and the
            // flag false; the trailing digits in their keys are part of the key and must be kept.
            Variables.Add("Lamp_Command_3697", new HardwareVariable("J1939.Engine.Diesel Particulate Filter Lamp Command", 0, false));
            Variables.Add("IT4_Filter_Status_3701", new HardwareVariable("J1939.Engine.Diesel Particulate Filter Status", 0, false));
            Variables.Add("Passive_Regen_3699", new HardwareVariable("J1939.Engine.Diesel Particulate Filter Passive Regeneration Status", 0, false));
            Variables.Add("Active_Regen_3700", new HardwareVariable("J1939.Engine.Diesel Particulate Filter Active Regeneration Status", 0, false));

            // Unlike the other J1939 entries built with a number, this one carries the flag true;
            // its table has four codes, with 0 labelled "OFF".
            Variables.Add("Wait_To_Start_Lamp", new HardwareVariable("J1939.Engine.Wait to Start Lamp", 0, true));
            Variables["Wait_To_Start_Lamp"].EnumerationValues.Add(0, "OFF");
            Variables["Wait_To_Start_Lamp"].EnumerationValues.Add(1, "ON");
            Variables["Wait_To_Start_Lamp"].EnumerationValues.Add(2, "ERROR");
            Variables["Wait_To_Start_Lamp"].EnumerationValues.Add(3, "NOT AVAILABLE");

            // Engine maker flags such as this and the Scania one carry 0, the flag false and a
            // table where 0 is "NO".
            Variables.Add("VolvoEngine", new HardwareVariable("Volvo Engine", 0, false));
            Variables["VolvoEngine"].EnumerationValues.Add(0, "NO");
            Variables["VolvoEngine"].EnumerationValues.Add(1, "YES");

            // Inc Dec pulse stabilize carries 0 with the flag true, beside the Inc_Dec_PW setting
            // above.
            Variables.Add("Inc_Dec_Stabilize", new HardwareVariable("Inc Dec Pulse stabilize", 0, true));

            Variables.Add("ScaniaEngine", new HardwareVariable("Scania Engine", 0, false));
            Variables["ScaniaEngine"].EnumerationValues.Add(0, "NO");
            Variables["ScaniaEngine"].EnumerationValues.Add(1, "YES");

            // Key and display name are the same string, containing dots and spaces; the two
            // entries after it also use their names as keys.
            Variables.Add("J1939.Any Address.JCB Aftertreatment Lamp", new HardwareVariable("J1939.Any Address.JCB Aftertreatment Lamp", 0, false));
            Variables.Add("JCB Aftertreatment Error", new HardwareVariable("JCB Aftertreatment Error", 0, false));
            Variables.Add("JCB Aftertreatment Error Toggle", new HardwareVariable("JCB Aftertreatment Error Toggle", 0, false));

            // Yanmar regen carries 0 and false, with 0 labelled "False" and 1 "True".
            Variables.Add("Yanmar Regen Active", new HardwareVariable("Yanmar Regen Active", 0, false));
            Variables["Yanmar Regen Active"].EnumerationValues.Add(0, "False");
            Variables["Yanmar Regen Active"].EnumerationValues.Add(1, "True");

            Variables.Add("InternalEngineHours", new HardwareVariable("Internal Engine Hours"));
            // The last entry, Modbus Auto Start, carries 0 and the flag false with no label table,
            // after InternalEngineHours, which takes a name only.
            Variables.Add("Modbus Auto Start", new HardwareVariable("Modbus Auto Start", 0, false));
        }
    }
}
