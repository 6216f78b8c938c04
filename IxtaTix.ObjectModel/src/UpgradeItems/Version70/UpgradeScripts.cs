/*
 * Handles script text stored on Script elements. For each Script whose group-and-name key has no
 * binary file yet, a Script object is built from its Name, GroupName and ScriptText. The
 * ScriptText attribute is then removed from the element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems.Version70
{
    public class UpgradeScripts : UpgradeMethod
    {
        public UpgradeScripts() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "7.50") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            BinaryFileManager binManager = BinaryFileManager.Current;
            if (document.Descendants("Scripts").Count() > 0)
            {
                var scriptElements = document.Descendants("Script");
                foreach (XElement scriptElement in scriptElements)
                {
                    string scriptName = GetAttributeOrElementValue(scriptElement, "Name");
                    string scriptGroupName = GetAttributeOrElementValue(scriptElement, "GroupName");

                    // The key joins group and name with a slash, so GroupName Main and Name Init
                    // give Main/Init; scripts that already have a binary file keep their
                    // ScriptText.
                    if (binManager.GetBinaryFile(scriptGroupName + '/' + scriptName) == null)
                    {
                        Script script = new Script();
                        script.Name = scriptName;
                        script.GroupName = scriptGroupName;
                        script.ScriptText = GetAttributeOrElementValue(scriptElement, "ScriptText");

                        // Removing an attribute leaves the element tree unchanged, so the
                        // Descendants enumeration can go on; the ScriptText attribute must exist
                        // here.
                        scriptElement.Attribute("ScriptText").Remove();
                    }
                }
            }
        }
    }
}
