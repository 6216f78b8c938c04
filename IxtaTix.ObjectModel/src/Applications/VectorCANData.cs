/*
 * Defines the application data for the Vector CAN application. It holds two entity collections,
 * one for mapped signal variables and one for mapped strings, plus a plain dictionary of raw
 * signal definitions. The constructor first creates the empty collections and then parses a comma
 * separated string resource into that dictionary. Each data row after the header becomes a
 * VectorCANRawItem keyed by its last column, and its unit text is normalised by ReconcileUnits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class VectorCANData : ApplicationDataBase
    {
        public static readonly EntityClass VectorCANDataClass = new EntityClass(nameof(VectorCANData));

        /// <summary>
        /// The two collections are stored through GetValue/SetValue under property ids 100 and 101,
        /// unlike VectorCANRawSignals below.
        /// </summary>
        public static readonly EntityProperty MappedVariablesProperty = new EntityProperty((ushort)100, nameof(MappedVariables));
        public EntityCollection<MappedVariableItem> MappedVariables
        {
            get { return GetValue<EntityCollection<MappedVariableItem>>(MappedVariablesProperty); }
            set { SetValue(MappedVariablesProperty, value); }
        }

        public static readonly EntityProperty MappedStringsProperty = new EntityProperty((ushort)101, nameof(MappedStrings));
        public EntityCollection<MappedStringItem> MappedStrings
        {
            get { return GetValue<EntityCollection<MappedStringItem>>(MappedStringsProperty); }
            set { SetValue(MappedStringsProperty, value); }
        }

        /// <summary>
        /// This is an ordinary property, not an entity property, so it is filled again by each
        /// constructor call. Because Dictionary.Add throws on a repeated key, calling
        /// GetVectorCANRawData a second time on the same instance fails at the first row.
        /// </summary>
        public Dictionary<int, VectorCANRawItem> VectorCANRawSignals { get; set; } = new Dictionary<int, VectorCANRawItem>();

        /// <summary>
        /// The collections are assigned before the raw load, so they exist even if parsing the
        /// resource throws.
        /// </summary>
        public VectorCANData() : base()
        {
            MappedVariables = new EntityCollection<MappedVariableItem>();
			MappedStrings = new EntityCollection<MappedStringItem>();
            GetVectorCANRawData();
        }

        /// <summary>
        /// Loads the comma separated signal lookup resource into the raw signal dictionary.
        /// </summary>
        public void GetVectorCANRawData()
        {
            // The whole lookup table arrives as one string, which is then read line by line
            // through a stream.
            string streamAsString = HardwareResourceManager.GetColorInternalStringResource("VectorSignalLookup");
            using (MemoryStream stream = new MemoryStream())
            using (StreamWriter sw = new StreamWriter(stream))
            {
                sw.Write(streamAsString);
                sw.Flush();
                // Rewinding is required; without it the reader starts at the end of the written
                // data and the loop reads no rows.
                stream.Position = 0;
                using (StreamReader sr = new StreamReader(stream))
                {
                    if (!sr.EndOfStream)  //If we have data, read the header, then start the data read loop
                        sr.ReadLine();

                    while (!sr.EndOfStream)
                    {
                        // Columns are taken by position and 12 are required. A shorter row throws
                        // IndexOutOfRangeException, and a non-numeric field throws FormatException
                        // using the current culture. Offset, CycleTime, MessageType and Key must
                        // be whole numbers. For example,
                        // "Speed,double,0,0.1,0,0,250,km/h,Msg1,100,0,7" gives Unit "kph" and Key
                        // 7.
                        String[] values = sr.ReadLine().Split(',');
                        VectorCANRawItem vcan = new VectorCANRawItem()
                        {
                            Name = values[0].Trim(),
                            ValueType = values[1].Trim(),
                            InitialValue = Convert.ToDouble(values[2]),
                            Factor = Convert.ToDouble(values[3]),
                            Offset = Convert.ToInt32(values[4]),
                            Minimum = Convert.ToDouble(values[5]),
                            Maximum = Convert.ToDouble(values[6]),
                            Unit = ReconcileUnits(values[7].Trim()),
                            Message = values[8].Trim(),
                            CycleTime = Convert.ToInt32(values[9]),
                            MessageType = Convert.ToInt32(values[10]),
                            Key = Convert.ToInt32(values[11])
                        }; ;
                        // A Key already present makes Add throw, which ends the load while keeping
                        // the rows added before it.
                        VectorCANRawSignals.Add(vcan.Key, vcan);
                    }
                }
            }
        }

        /// <summary>
        /// Matches the lower-cased text against known spellings and returns a short form. For
        /// example, "Degrees C" becomes "degrees c" and maps to "C", and "Hours" maps to "hr". The
        /// lowering uses the current culture.
        /// </summary>
        private string ReconcileUnits(string unitName)
        {
            string unitModified = string.Empty;

            switch (unitName.ToLower())
            {
                case "kilometers":
                case "kilometer":
                    unitModified = "km";
                    break;
                case "meters":
                case "meter":
                    unitModified = "m";
                    break;
                case "rpm":
                    unitModified = "RPM";
                    break;
                case "kpa":
                    unitModified = "kPa";
                    break;
                case "% full":
                case "percent":
                    unitModified = "%";
                    break;
                case "km/h":
                    unitModified = "kph";
                    break;
                case "degrees c":
                case "celsius":
                case "c":
                    unitModified = "C";
                    break;
                case "ascii":
                    unitModified = "ASCII";
                    break;
                case "second":
                case "seconds":
                case "s":
                    unitModified = "sec";
                    break;
                case "minute":
                case "minutes":
                    unitModified = "min";
                    break;
                case "hours":
                case "hour":
                    unitModified = "hr";
                    break;
                case "day":
                case "days":
                    unitModified = "da";
                    break;
                case "months":
                case "month":
                    unitModified = "mo";
                    break;
                case "years":
                case "year":
                    unitModified = "yr";
                    break;
                // These unit names leave the result as the empty string set above.
                case "counter":
                case "enum":
                    break;
                default:
                    // Unknown units are returned exactly as given, keeping their original case;
                    // for example, "Volts" stays "Volts".
                    unitModified = unitName;
                    break;
            }

            return unitModified;
        }
    }
}
