/*
 * Persists application settings as named values under one key in the current user's registry hive,
 * and exposes each setting as a static property. Getters use type-specific read helpers that open
 * the key on every call. Each helper falls back to a default of zero, false, empty or null when
 * the key, the value or the conversion is missing or fails. Setters go through Write, which
 * creates the key on demand and lets the registry pick the value kind from the runtime type: Int32
 * becomes a number, string arrays become multi-strings, and anything else becomes text. Sizes and
 * points are stored as two-element string arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Win32;

namespace IxtaTix.ObjectModel.Framework
{
    public static class SettingsManager
    {
        /// <summary>
        /// Subkey path under HKEY_CURRENT_USER, shared by every reader, by Write and by
        /// SetDefaults.
        /// </summary>
        private static readonly string registryKey = @"Software\Dortabex Controls\IxtaTix Studio";

        /// <summary>
        /// Stored as the enum's integer, so a missing value reads as 0, which is
        /// FormWindowState.Normal.
        /// </summary>
        public static System.Windows.Forms.FormWindowState FormState
        {
            get
            {
                return (System.Windows.Forms.FormWindowState)ReadInt("FormState");
            }

            set
            {
                Write("FormState", (int)value);
            }
        }

        public static System.Drawing.Size FormSize
        {
            get
            {
                // Expects the two-element array the setter writes, width first. The conversion
                // here is outside any try block, so a shorter array or a non-numeric entry throws
                // instead of falling back.
                var size = ReadMultiString("FormSize");
                // With no stored value the result is an empty size, 0 by 0.
                var retValue = new Size();
                if (size != null)
                {
                    retValue.Width = Convert.ToInt32(size[0]);
                    retValue.Height = Convert.ToInt32(size[1]);
                }

                return retValue;
            }

            set
            {
                // Numbers are saved as text, so 1024 by 768 becomes { "1024", "768" }, the same
                // layout SetDefaults uses.
                var size = new[]
                               {
                                   value.Width.ToString(),
                                   value.Height.ToString()
                               };
                Write("FormSize", size);
            }
        }

        public static System.Drawing.Point FormLocation
        {
            get
            {
                // Same layout as FormSize, with X at index 0 and Y at index 1; an absent value
                // yields (0, 0).
                var location = ReadMultiString("FormLocation");
                var retValue = new Point();
                if (location != null)
                {
                    retValue.X = Convert.ToInt32(location[0]);
                    retValue.Y = Convert.ToInt32(location[1]);
                }

                return retValue;
            }

            set
            {
                var location = new[]
                                   {
                                       value.X.ToString(),
                                       value.Y.ToString()
                                   };
                Write("FormLocation", location);
            }
        }

        /// <summary>
        /// A missing value reads as 0, while SetDefaults seeds 60.
        /// </summary>
        public static int GridSize
        {
            get
            {
                return ReadInt("GridSize");
            }

            set
            {
                Write("GridSize", value);
            }
        }

        /// <summary>
        /// Write receives the boolean as an object that is not Int32, so the registry stores it as
        /// the text "True" or "False", which ReadBoolean parses back.
        /// </summary>
        public static bool GridOn
        {
            get
            {
                return ReadBoolean("GridOn");
            }

            set
            {
                Write("GridOn", value);
            }
        }

        public static bool BordersOn
        {
            get
            {
                return ReadBoolean("BordersOn");
            }

            set
            {
                Write("BordersOn", value);
            }
        }

        public static bool ShowAdvanced
        {
            get
            {
                return ReadBoolean("ShowAdvanced");
            }

            set
            {
                Write("ShowAdvanced", value);
            }
        }

        /// <summary>
        /// The setter writes the registry first and then copies the value into
        /// ConfigurationService, so the running configuration matches the saved one without a
        /// reread.
        /// </summary>
        public static bool CheckHardware
        {
            get
            {
                return ReadBoolean(nameof(CheckHardware));
            }

            set
            {
                Write(nameof(CheckHardware), value);
                ConfigurationService.CheckHardware = value;
            }
        }

        public static System.Drawing.Size ContainerSize
        {
            get
            {
                var size = ReadMultiString("ContainerSize");
                var retValue = new Size();
                if (size != null)
                {
                    retValue.Width = Convert.ToInt32(size[0]);
                    retValue.Height = Convert.ToInt32(size[1]);
                }

                return retValue;
            }

            set
            {
                var size = new[]
                               {
                                   value.Width.ToString(),
                                   value.Height.ToString()
                               };
                Write("ContainerSize", size);
            }
        }

        public static System.Drawing.Point ContainerLocation
        {
            get
            {
                var location = ReadMultiString("ContainerLocation");
                // An absent value gives (0, 0); otherwise this uses the same two-string layout as
                // the setter below.
                if (location == null) return new Point();

                return new Point
                {
                    X = Convert.ToInt32(location[0]),
                    Y = Convert.ToInt32(location[1])
                };
            }

            set
            {
                var location = new[]
                                   {
                                       value.X.ToString(),
                                       value.Y.ToString()
                                   };
                Write("ContainerLocation", location);
            }
        }

        /// <summary>
        /// The getter returns null, not an empty list, when nothing is stored, so callers must
        /// check for null. The setter's ToArray produces the multi-string array that
        /// ReadMultiString casts back.
        /// </summary>
        public static List<string> GaugeGroupsState
        {
            get
            {
                var stateList = ReadMultiString(nameof(GaugeGroupsState));

                if (stateList == null) return null;

                return stateList.ToList();
            }

            set
            {
                var state = value.ToArray();
                Write("GaugeGroupsState", state);
            }
        }

        /// <summary>
        /// Same null-when-absent contract as GaugeGroupsState.
        /// </summary>
        public static List<string> ProgrammingGroupState
        {
            get
            {
                var stateList = ReadMultiString(nameof(ProgrammingGroupState));

                if (stateList == null) return null;

                return stateList.ToList();
            }

            set
            {
                var state = value.ToArray();
                Write("ProgrammingGroupState", state);
            }
        }

        /// <summary>
        /// ReadString yields null when the key exists but this value does not, and an empty string
        /// when the key itself is missing. Writing null leaves the stored value unchanged because
        /// Write ignores null.
        /// </summary>
        public static string SparkUploadUserName
        {
            get
            {
                return ReadString(nameof(SparkUploadUserName));
            }

            set
            {
                Write(nameof(SparkUploadUserName), value);
            }
        }

        public static string SparkUploadServer
        {
            get
            {
                return ReadString(nameof(SparkUploadServer));
            }

            set
            {
                Write(nameof(SparkUploadServer), value);
            }
        }

        /// <summary>
        /// Same empty-or-null read and null-ignoring write as SparkUploadUserName.
        /// </summary>
        public static string SelectedPath
        {
            get
            {
                return ReadString(nameof(SelectedPath));
            }

            set
            {
                Write(nameof(SelectedPath), value);
            }
        }

        /// <summary>
        /// Reads and writes the color in the registry
        /// </summary>
        public static Color ImageButtonColor
        {
            get
            {
                return ReadColor(nameof(ImageButtonColor));
            }
            set
            {
                // Stored as the 32-bit ARGB integer, so the registry keeps it as a number that
                // ReadColor can cast straight back.
                Write(nameof(ImageButtonColor), value.ToArgb());
            }
        }

        /// <summary>
        /// Returns the default Color when the key is missing. A missing or non-integer value makes
        /// the Int32 cast throw, and the swallowed exception also leaves the default.
        /// </summary>
        private static Color ReadColor(string keyName)
        {
            var retValue = new Color();

            var key = Registry.CurrentUser.OpenSubKey(registryKey);
            if (key == null) return retValue;

            try
            {
                retValue = Color.FromArgb((Int32)key.GetValue(keyName));
            }
            catch
            {
            }

            return retValue;
        }

        private static string ReadString(string keyName)
        {
            var retValue = string.Empty;

            var key = Registry.CurrentUser.OpenSubKey(registryKey);
            if (key == null) return string.Empty;

            try
            {
                // The null-conditional turns a missing value into null rather than an exception.
                retValue = key.GetValue(keyName)?.ToString();
            }
            catch
            {
                //do nothing
            }

            return retValue;
        }

        /// <summary>
        /// Returns null both when the key is missing and when the value is missing.
        /// </summary>
        private static string[] ReadMultiString(string keyName)
        {
            string[] value = null;

            var key = Registry.CurrentUser.OpenSubKey(registryKey);
            if (key == null) return value;

            try
            {
                // A value of another registry type fails the cast and leaves null.
                value = (string[])key.GetValue(keyName);
            }
            catch
            {
                //do nothing
            }

            return value;
        }

        /// <summary>
        /// Convert.ToInt32 maps a missing (null) value to 0, and text that is not a number throws
        /// and is swallowed, which also gives 0.
        /// </summary>
        private static int ReadInt(string keyName)
        {
            var value = 0;

            var key = Registry.CurrentUser.OpenSubKey(registryKey);
            if (key == null) return 0;

            try
            {
                value = Convert.ToInt32(key.GetValue(keyName));
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Convert.ToBoolean turns null into false and parses stored text such as "True"; anything
        /// it cannot parse falls back to false.
        /// </summary>
        private static bool ReadBoolean(string keyName)
        {
            var returnValue = false;

            var key = Registry.CurrentUser.OpenSubKey(registryKey);
            if (key == null) return returnValue;

            try
            {
                returnValue = Convert.ToBoolean(key.GetValue(keyName));
            }
            catch
            {
            }

            return returnValue;
        }

        /// <remarks>
        /// Writes the entry to the key, creating the key if it does not exist.
        /// </remarks>
        private static void Write(string keyName, object value)
        {
            // A null value returns before the key is opened or created, so the previously stored
            // value stays.
            if (value == null) return;
            // CreateSubKey opens the key for writing when it already exists, so repeated writes
            // reuse it.
            using (var key = Registry.CurrentUser.CreateSubKey(registryKey))
            {
                key.SetValue(keyName, value);
            }
        }

        /// <remarks>
        /// Sets the default settings.
        /// </remarks>
        public static void SetDefaults()
        {
            // Defaults are written only when the whole key is missing. An existing key with some
            // values absent is left as it is, and the read helpers supply their fallbacks.
            var key = Registry.CurrentUser.OpenSubKey(registryKey);
            if (key == null)
            {
                using (var setDefaults = Registry.CurrentUser.CreateSubKey(registryKey))
                {
                    // Each value uses the registry kind its property writes: integers as numbers,
                    // sizes and points as string arrays, booleans as text and the color as its
                    // ARGB integer.
                    setDefaults.SetValue("FormState", 0);
                    setDefaults.SetValue("FormSize", new[] { "800", "600" });
                    setDefaults.SetValue("FormLocation", new[] { "250", "250" });
                    setDefaults.SetValue("GridSize", 60);
                    setDefaults.SetValue("GridOn", false);
                    setDefaults.SetValue("BordersOn", false);
                    setDefaults.SetValue("ShowAdvanced", false);
                    setDefaults.SetValue(nameof(CheckHardware), true);
                    setDefaults.SetValue("ContainerSize", new[] { "800", "600" });
                    setDefaults.SetValue("ContainerLocation", new[] { "250", "250" });
                    setDefaults.SetValue(nameof(ImageButtonColor), Color.WhiteSmoke.ToArgb());

                    setDefaults.Close();
                }
            }
        }
    }
}
