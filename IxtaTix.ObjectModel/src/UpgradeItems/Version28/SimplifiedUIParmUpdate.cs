/*
 * Registers localized simplified-UI gauge entries in the current configuration's culture settings
 * by scanning loaded assemblies for resource classes and reading gauge strings out of them.
 * UpgradeData walks every assembly in the current application domain and picks one of two branches
 * from the assembly's full name and the configured device name. It then reflects over that
 * assembly's types to find a non-public static ResourceManager property. Each resource manager
 * found feeds a fixed sequence of string lookups, and AddGauge turns every looked-up string into a
 * CustomerExtension appended to the shared CustomerExtensions collection. All output goes to
 * ConfigurationService.CurrentConfiguration, so that configuration must be loaded before this step
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Windows;
using System.Reflection;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.CultureInformation;
using System.Resources;
using System.Globalization;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Upgrade step bound by its base constructor to the gauge application XML file; the work is
    /// done in the UpgradeData override.
    /// </summary>
    public class SimplifiedUIParmUpdate : UpgradeMethod
    {
        /// <summary>
        /// Passes the gauge configuration file path and a numeric value to UpgradeMethod, whose
        /// handling of them is outside this class.
        /// </summary>
        public SimplifiedUIParmUpdate()
            : base(@"GaugeAppConfiguration/GaugeApp.xml", 2810392)
        {
        }

        /// <summary>
        /// Adds gauge entries for each loaded assembly that matches a branch; nothing is added when
        /// no assembly matches or the device name fits neither branch. The loop does not stop after
        /// a match, so each matching assembly, and each matching resource type inside it,
        /// contributes its own full set of entries.
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Shared across both branches: rm is reassigned for every resource type found, and tag
            // changes between entry sets.
            ResourceManager rm;
            String ResourceString;
            String tag;
            // Only assemblies already loaded into the current AppDomain are scanned; one that is
            // not loaded at this point is not considered.
            foreach (Assembly PrimaryResourceAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // GetTypes throws ReflectionTypeLoadException before the type loop starts, so an
                // assembly whose types cannot all be loaded contributes nothing and the scan moves
                // on to the next one. Any other exception, such as a failed cast or a missing
                // configuration, escapes UpgradeData.
                try
                {
                    // First branch: the assembly name must contain the marker and the device name
                    // must start with either prefix, so both device families read from the same
                    // resource assembly and are told apart below. An assembly that matches the
                    // marker while the device fits neither prefix falls through to the second
                    // check.
                    if (PrimaryResourceAssembly.FullName.Contains("MPC20") && 
                        (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("MPC20") || ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("MPC10")))
                    {
                        // GetTypes includes non-public types, so internal resource classes are
                        // reached as well.
                        foreach (Type resource in PrimaryResourceAssembly.GetTypes())
                        {
                            // Substring match on the full type name, so any namespace or type
                            // containing it qualifies; types that lack the property are dropped by
                            // the null check below.
                            if (resource.FullName.Contains("Resource"))
                            {
                                // BindingFlags.Public is absent, so only a non-public static
                                // property is found; a class exposing a public ResourceManager
                                // yields null and is skipped.
                                PropertyInfo pInfo = resource.GetProperty("ResourceManager", BindingFlags.NonPublic | BindingFlags.Static);
                                if (pInfo != null)
                                {
                                    // The property is static, so no instance is passed. The cast
                                    // throws InvalidCastException if the property returns another
                                    // type, and the catch does not handle that.
                                    rm = (ResourceManager)pInfo.GetValue(null, null);

                                    // Re-tests the prefix to choose the key set; the outer
                                    // condition already guaranteed that one of the two prefixes
                                    // matches.
                                    if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("MPC20"))
                                    {
                                        // Prefix for every entry name in this set, so "Container:"
                                        // + "Current RPM" gives "Container:Current RPM".
                                        tag = "Container:";
                                        // Strings are read for CultureInfo.CurrentCulture, so the
                                        // stored text follows the culture active when the upgrade
                                        // runs. A missing key makes GetString return null, and the
                                        // entry is still added with null data.
                                        ResourceString = rm.GetString("Empty", CultureInfo.CurrentCulture);
                                        // The "Empty" entry comes first in each set, so it
                                        // precedes the gauges in the collection order.
                                        AddGauge(tag, "Empty", ResourceString);

                                        // The resource key and the entry name are written
                                        // separately (Current_RPM is stored as "Current RPM"), so
                                        // changing one side does not change the other.
                                        ResourceString = rm.GetString("Current_RPM", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Current RPM", ResourceString);

                                        // Key and name do not share wording here:
                                        // Coolant_Temperature is stored under "Current Engine
                                        // Temp", so the pairing has to stay as written.
                                        ResourceString = rm.GetString("Coolant_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Current Engine Temp", ResourceString);

                                        ResourceString = rm.GetString("Oil_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Current Oil Pressure", ResourceString);
                                        
                                        ResourceString = rm.GetString("Fuel_Level", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Fuel Level", ResourceString);
                                        
                                        ResourceString = rm.GetString("Fuel_Rate", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Fuel Rate", ResourceString);

                                        ResourceString = rm.GetString("Battery_Voltage", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Battery Voltage", ResourceString);

                                        // The short key Percent_Load maps to the longer name
                                        // "Percent Load at Current RPM".
                                        ResourceString = rm.GetString("Percent_Load", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Percent Load at Current RPM", ResourceString);

                                        ResourceString = rm.GetString("Flow_Rate", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Flow Rate", ResourceString);
                                        
                                        ResourceString = rm.GetString("System_Level", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "System Level", ResourceString);
                                        
                                        ResourceString = rm.GetString("Ambient_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Ambient Temperature", ResourceString);
                                        
                                        // Soot_Percent is stored under the name "Soot Load".
                                        ResourceString = rm.GetString("Soot_Percent", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Soot Load", ResourceString);
                                        
                                        ResourceString = rm.GetString("Pump_Housing_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Pump Housing Temperature", ResourceString);

                                        ResourceString = rm.GetString("Pump_Oil_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Pump Oil Temperature", ResourceString);

                                        ResourceString = rm.GetString("Discharge_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Discharge Pressure", ResourceString);
                                        
                                        ResourceString = rm.GetString("Oil_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Oil Temperature", ResourceString);
                                        
                                        ResourceString = rm.GetString("DEF_Level", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "DEF Level", ResourceString);
                                        
                                        ResourceString = rm.GetString("Suction_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Suction Pressure", ResourceString);
                                        
                                        ResourceString = rm.GetString("Gear_Box_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Gear Box Pressure", ResourceString);
                                    }
                                    else if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("MPC10"))
                                    {
                                        
                                        // Same "Container:" prefix as the other device family, so
                                        // both families produce names of the same form; only the
                                        // resource keys differ, each carrying the MPC10_ prefix.
                                        tag = "Container:";
                                        ResourceString = rm.GetString("Empty", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Empty", ResourceString);

                                        // Some names match the other family's, such as "Current
                                        // RPM" and "Fuel Level", while others are shorter, such as
                                        // "Engine Temperature" and "Oil Pressure".
                                        ResourceString = rm.GetString("MPC10_Current_RPM", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Current RPM", ResourceString);

                                        ResourceString = rm.GetString("MPC10_Engine_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Engine Temperature", ResourceString);

                                        ResourceString = rm.GetString("MPC10_Oil_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Oil Pressure", ResourceString);
                                        
                                        ResourceString = rm.GetString("MPC10_Fuel_Level", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Fuel Level", ResourceString);
                                        
                                        ResourceString = rm.GetString("MPC10_Fuel_Rate", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Fuel Rate", ResourceString);

                                        ResourceString = rm.GetString("MPC10_Battery_Voltage", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Battery Voltage", ResourceString);

                                        ResourceString = rm.GetString("MPC10_Percent_Load", CultureInfo.CurrentCulture);
                                        // Named "Percent Load" here, without the "at Current RPM"
                                        // ending the other family uses.
                                        AddGauge(tag, "Percent Load", ResourceString);

                                        ResourceString = rm.GetString("MPC10_Flow_Rate", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Flow Rate", ResourceString);
                                        
                                        ResourceString = rm.GetString("MPC10_System_Level", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "System Level", ResourceString);
                                        
                                        ResourceString = rm.GetString("MPC10_Ambient_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Ambient Temperature", ResourceString);

                                        ResourceString = rm.GetString("MPC10_Discharge_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Discharge Pressure", ResourceString);
                                        
                                        ResourceString = rm.GetString("MPC10_Oil_Temperature", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Oil Temperature", ResourceString);
                                        
                                        ResourceString = rm.GetString("MPC10_Suction_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Suction Pressure", ResourceString);

                                        // "Engine Oil Level" appears only in this set; the other
                                        // family has DEF Level, Soot Load and the two pump
                                        // temperature entries instead, giving 16 entries here
                                        // against 19 there.
                                        ResourceString = rm.GetString("MPC10_Engine_Oil_Level", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Engine Oil Level", ResourceString);
                                        
                                        ResourceString = rm.GetString("MPC10_Gear_Box_Pressure", CultureInfo.CurrentCulture);
                                        AddGauge(tag, "Gear Box Pressure", ResourceString);
                                    }
                                }
                            }
                        }
                    }
                    else if (PrimaryResourceAssembly.FullName.Contains("Drariria") && 
                        ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("PowerCore"))
                    {
                        // Second branch, reached only when the first condition fails: it needs
                        // both its own assembly marker and a device name starting with its prefix.
                        // The type scan mirrors the first branch.
                        foreach (Type resource in PrimaryResourceAssembly.GetTypes())
                        {
                            if (resource.FullName.Contains("Resource"))
                            {
                                // Same lookup rules as the first branch: only a non-public static
                                // property is found, and null skips the type.
                                PropertyInfo pInfo = resource.GetProperty("ResourceManager", BindingFlags.NonPublic | BindingFlags.Static);
                                if (pInfo != null)
                                {
                                    rm = (ResourceManager)pInfo.GetValue(null, null);

                                    // One resource manager fills two grid sizes; this tag covers
                                    // the _Medium keys and gives names such as "PowerCore : 2x2 :
                                    // Pump Flow".
                                    tag = "PowerCore : 2x2 : ";
                                    ResourceString = rm.GetString("Empty", CultureInfo.CurrentCulture);
                                    // Only the 2x2 set gets an "Empty" entry; the 3x3 set below
                                    // starts directly with Current RPM.
                                    AddGauge(tag, "Empty", ResourceString);

                                    // Each key here ends in _Medium, while the entry name drops
                                    // the suffix and uses spaces in place of underscores.
                                    ResourceString = rm.GetString("Current_RPM_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Current RPM", ResourceString);

                                    ResourceString = rm.GetString("Current_Engine_Temperature_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Current Engine Temperature", ResourceString);

                                    ResourceString = rm.GetString("Current_Oil_Pressure_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Current Oil Pressure", ResourceString);

                                    ResourceString = rm.GetString("Fuel_Level_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Fuel Level", ResourceString);

                                    ResourceString = rm.GetString("Fuel_Rate_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Fuel Rate", ResourceString);

                                    ResourceString = rm.GetString("Measured_Battery_Voltage_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Measured Battery Voltage", ResourceString);

                                    ResourceString = rm.GetString("Percent_Load_At_Current_RPM_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Percent Load At Current RPM", ResourceString);
                                    
                                    ResourceString = rm.GetString("Pump_Flow_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Flow", ResourceString);
                                    
                                    ResourceString = rm.GetString("Pump_Level_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Level", ResourceString);
                                    
                                    ResourceString = rm.GetString("Pump_Speed_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Speed", ResourceString);
                                    
                                    ResourceString = rm.GetString("Soot_Load_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Soot Load", ResourceString);

                                    ResourceString = rm.GetString("Auxiliary_Pressure_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Auxiliary Pressure", ResourceString);

                                    ResourceString = rm.GetString("Auxiliary_Temperature_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Auxiliary Temperature", ResourceString);

                                    ResourceString = rm.GetString("Discharge_Pressure_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Discharge Pressure", ResourceString);

                                    ResourceString = rm.GetString("Oil_Temperature_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Oil Temperature", ResourceString);

                                    ResourceString = rm.GetString("Pump_Pressure_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Pressure", ResourceString);
                                    
                                    ResourceString = rm.GetString("Suction_Pressure_Medium", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Suction Pressure", ResourceString);



                                    // Changing the tag here separates the two sets: every entry
                                    // added after this point carries the 3x3 prefix and reads a
                                    // _Small key, so the same display names recur under a
                                    // different prefix.
                                    tag = "PowerCore : 3x3 : ";
                                    ResourceString = rm.GetString("Current_RPM_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Current RPM", ResourceString);

                                    ResourceString = rm.GetString("Current_Engine_Temperature_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Current Engine Temperature", ResourceString);

                                    ResourceString = rm.GetString("Current_Oil_Pressure_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Current Oil Pressure", ResourceString);

                                    ResourceString = rm.GetString("Fuel_Level_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Fuel Level", ResourceString);

                                    ResourceString = rm.GetString("Fuel_Rate_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Fuel Rate", ResourceString);

                                    ResourceString = rm.GetString("Measured_Battery_Voltage_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Measured Battery Voltage", ResourceString);

                                    ResourceString = rm.GetString("Percent_Load_At_Current_RPM_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Percent Load At Current RPM", ResourceString);

                                    ResourceString = rm.GetString("Pump_Flow_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Flow", ResourceString);

                                    ResourceString = rm.GetString("Pump_Level_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Level", ResourceString);

                                    ResourceString = rm.GetString("Pump_Speed_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Speed", ResourceString);

                                    ResourceString = rm.GetString("Soot_Load_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Soot Load", ResourceString);

                                    ResourceString = rm.GetString("Auxiliary_Pressure_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Auxiliary Pressure", ResourceString);

                                    ResourceString = rm.GetString("Auxiliary_Temperature_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Auxiliary Temperature", ResourceString);

                                    ResourceString = rm.GetString("Discharge_Pressure_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Discharge Pressure", ResourceString);

                                    ResourceString = rm.GetString("Oil_Temperature_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Oil Temperature", ResourceString);

                                    ResourceString = rm.GetString("Pump_Pressure_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Pump Pressure", ResourceString);

                                    ResourceString = rm.GetString("Suction_Pressure_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Suction Pressure", ResourceString);



                                    // These last two entries exist only in the 3x3 set and have no
                                    // _Medium counterpart above.
                                    ResourceString = rm.GetString("Oil_Fuel_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Oil Fuel", ResourceString);

                                    ResourceString = rm.GetString("Level_Flow_Pressure_Small", CultureInfo.CurrentCulture);
                                    AddGauge(tag, "Level Flow Pressure", ResourceString);
                                }
                            }
                        }
                    }
                }
                catch (ReflectionTypeLoadException)
                {
                }
            }
        }

        /// <summary>
        /// Builds one simplified-UI gauge extension and appends it to the shared collection in the
        /// current configuration. No existing entry is checked, so repeated calls with the same
        /// name add further entries. ContainerData holds the localized text, which is null when the
        /// key was missing.
        /// </summary>
        private void AddGauge(string Tag, string ContainerName, string ContainerData)
        {
            CustomerExtension simpUIGauge = new CustomerExtension();
            // Concatenated without a separator, so the tag carries its own colon and spacing:
            // "PowerCore : 3x3 : " + "Oil Fuel" gives "PowerCore : 3x3 : Oil Fuel".
            simpUIGauge.Name = Tag + ContainerName;
            simpUIGauge.ContainerData = ContainerData;
            // Marks the entry as a simplified-UI gauge, which sets it apart from other customer
            // extensions in the same list.
            simpUIGauge.ResourceType = CustomerExtensionType.SimplifiedUIGauge;
            // Writes into global configuration state; if the configuration or its culture
            // configuration is absent, the NullReferenceException is not caught by the caller's
            // ReflectionTypeLoadException handler.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.CustomerExtensions.Add(simpUIGauge);
        }
    }
}
