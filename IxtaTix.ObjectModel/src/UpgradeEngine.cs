/*
 * Upgrades serialized XML sections to the current format by running registered UpgradeMethod
 * steps. InitializeUpgradeEngine instantiates every UpgradeMethod subclass and groups the steps by
 * Path. A run calls BeginUpgrade, then ExecuteUpgrade for each section, then CompleteUpgrade. The
 * shared context, holding the report collection, exists only between Begin and Complete.
 * ExecuteUpgrade runs every step for the section's path whose version is newer than the section's
 * version attribute, oldest first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel
{
    public static class UpgradeEngine
    {
        /// <summary>
        /// Maps a section path to every step registered for it. Filled at startup, then only read.
        /// </summary>
        private static Dictionary<string, List<UpgradeMethod>> upgradeDictionary = new Dictionary<string, List<UpgradeMethod>>();
        /// <summary>
        /// Passed to each step's UpgradeData. It is null outside a BeginUpgrade and CompleteUpgrade
        /// pair.
        /// </summary>
        private static Dictionary<string, object> context;

        /// <summary>
        /// Called at application startup.
        /// </summary>
        public static void InitializeUpgradeEngine()
        {
            foreach (Type t in ClassLoader.GetSubclasses(typeof(UpgradeMethod)))
            {
                var upgradeMethod = ClassLoader.CreateType(t) as UpgradeMethod;
                // Several steps can share a path, so each path gets a list that collects all of
                // them.
                if (!upgradeDictionary.ContainsKey(upgradeMethod.Path))
                {
                    upgradeDictionary.Add(upgradeMethod.Path, new List<UpgradeMethod>());
                }
                upgradeDictionary[upgradeMethod.Path].Add(upgradeMethod);
            }
        }

        internal static void BeginUpgrade(ValidationItemCollection upgradeReportItems)
        {
            context = new Dictionary<string, object>() { { "UpgradeReportItems", upgradeReportItems } };
        }

        internal static byte[] ExecuteUpgrade(string path, byte[] bytes)
        {
            List<UpgradeMethod> upgradeList = null;
            // Paths with no steps return the input bytes untouched, without parsing them as XML.
            if (upgradeDictionary.TryGetValue(path, out upgradeList))
            {
                using (MemoryStream inputStream = new MemoryStream(bytes))
                {
                    XDocument doc = XDocument.Load(inputStream);
                    NamedVersion inputVersion = new NamedVersion();
                    var versionAttribute = doc.Root.Attribute("version");
                    // A section without a version is read as written by this version (as the
                    // serializer does), so no step applies.
                    if (versionAttribute == null)
                    {
                        return bytes;
                    }
                    // A version without three dot-separated numbers gets ".99999" appended, for
                    // example "2.1" becomes "2.1.99999". The changed attribute is saved into the
                    // returned bytes.
                    if (string.IsNullOrEmpty(Regex.Match(versionAttribute.Value, @"(\d+)\.(\d+)\.(\d+)").Value))
                    {
                        versionAttribute.Value = versionAttribute.Value + ".99999";
                    }
                    inputVersion = new NamedVersion(versionAttribute.Value);

                    // Sorting by version keeps steps in ascending order. A step whose version
                    // equals the section's version is not run.
                    foreach (UpgradeMethod u in upgradeList.OrderBy(item => item.Version))
                    {
                        if (u.Version > inputVersion)
                        {
                            u.UpgradeData(doc, context);
                        }
                    }
                    // The document is saved again even when no step ran, so the output bytes can
                    // differ from the input.
                    using (MemoryStream targetStream = new MemoryStream())
                    {
                        doc.Save(targetStream);
                        return targetStream.ToArray();
                    }
                }
            }
            return bytes;
        }

        internal static void CompleteUpgrade()
        {
            context = null;
        }
    }
}
