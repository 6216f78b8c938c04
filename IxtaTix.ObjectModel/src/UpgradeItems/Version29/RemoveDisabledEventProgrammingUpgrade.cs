using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Removes the disabled event and clears every reference to it.
    /// </summary>
    public class RemoveDisabledEventProgrammingUpgrade : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoveDisabledEventProgrammingUpgrade()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2920004)
        {
        }

        /// <summary>
        /// Upgrades the application configuration to remove the disabled event
        /// </summary>
        /// <param name="document">XDocument of the programming configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the first event whose name starts with "<Disabled>" is handled, and the Name
            // child is required.
            var disabledEvent = document.Descendants("ConfigurationEvent").Where(x => x.Element("Name").Value.StartsWith("<Disabled>")).FirstOrDefault();

            if (disabledEvent != null) 
            {
                string eventID = disabledEvent.Element("Guid").Value;

                // The GUID is stored so a later step in the same pass can handle its own
                // references.
                context["DisabledEvent"] = eventID; // used for subsequent MDF upgrade

                disabledEvent.Remove();

                // clear all references to the disabled event
                foreach (var listBinding in document.Descendants().Where(x => !x.HasElements && x.Value == eventID))
                {
                    // Value includes all descendant text, so only elements without child elements
                    // are matched and rewritten.
                    listBinding.Value = Guid.Empty.ToString();
                }
            }

            foreach (var scriptText in document.Descendants("ScriptText"))
            {
                // Script references to the disabled event ID become the literal 0, even when no
                // disabled event was found.
                scriptText.Value = scriptText.Value.Replace("EventIDs._Disabled_", "0");
            }
        }

    }
}
