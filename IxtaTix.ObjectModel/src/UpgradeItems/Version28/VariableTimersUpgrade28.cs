using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Updates the timer elements in programming by adding a constant value
    /// and generating variables that drive the durations.
    /// </summary>
    public class VariableTimersUpgrade28 : UpgradeMethod
    {
        public VariableTimersUpgrade28()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810023) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            XElement listVariables = document.Element("ProgrammingConfiguration").Element("Variables");
            foreach (XElement eventTimer in document.Descendants("EventTimer"))
            {
                //Get relevant parent elements  GroupName
                XElement programmingGroup = eventTimer.Parent.Parent;

                //create a constant element with the duration value
                if (eventTimer.Element("HighSpeedTimer").Value == "True")
                {
                    eventTimer.Add(new XElement("DurationConstant", eventTimer.Element("Duration").Value));
                }
                //create a new variable element with the value set to the duration, and add it to the list
                else
                {
                    // The same Guid is written to MappedVariable and to the new Variable's Guid,
                    // which links the two. The variable's Owner is the timer's Guid.
                    string guid = Guid.NewGuid().ToString();
                    eventTimer.Add(new XElement("MappedVariable", guid));
                    eventTimer.Add(new XElement("OwnsVariable", "True"));
                    BuildTimerVariableString(guid, "TimerVariable_"+eventTimer.Element("Name").Value, programmingGroup.Element("GroupName").Value, eventTimer.Element("Duration").Value, eventTimer.Element("Guid").Value, listVariables);
                }
            }
        }

        private void BuildTimerVariableString(string guid, string newName, string group, string duration, string owner, XElement variableList)
        {
            // The name is unique among the existing Variables. Variables added earlier in this run
            // count too, because each one is appended before the next timer is processed.
            string name = CreateUniqueName(variableList, newName);
            XElement element = new XElement("Variable");
            element.Add(new XElement("Guid") { Value = guid });
            element.Add(new XElement("Name") { Value = name });
            element.Add(new XElement("NameIdentifier") { Value = Script.CreateIdentifier(name) });
            element.Add(new XElement("GroupName") { Value = group });
            element.Add(new XElement("InitialValue") { Value = duration });
            element.Add(new XElement("Owner") { Value = owner });
            element.Add(new XElement("IsTimerVariable") { Value = "True" });
            variableList.Add(element);
        }

        /// <summary>
        /// When trying to change the name of a list, call this method to ensure it does not make a duplicate name.
        /// </summary>
        /// <param name="suggestedName"></param>
        /// <returns></returns>
        public static string CreateUniqueName(XElement list, string suggestedName)
        {
            // Example: if "TimerVariable_Blink" is taken, the result is "TimerVariable_Blink_1",
            // then "_2" if that is taken too. If "Timer_5" is taken, the result is "Timer_6".
            Regex hasEndingNumber = new Regex(@"_[0-9]+$", RegexOptions.Compiled);
            Regex lastNumber = new Regex(@"[0-9]*$", RegexOptions.Compiled);
            var inUse = new List<string>();
            foreach (XElement definition in list.Elements())
            {
                // Every child of the list must have a Name element.
                inUse.Add(definition.Element("Name").Value);
            }
            string baseName = suggestedName;
            int nextIndex = 1;
            string newName = suggestedName;
            while (inUse.Contains(newName))
            {
                if (hasEndingNumber.IsMatch(newName))
                {
                    nextIndex = int.Parse(lastNumber.Match(newName).Value) + 1;
                    newName = hasEndingNumber.Replace(newName, "_" + nextIndex.ToString());
                }
                else
                {
                    // This branch runs only when the name has no "_number" suffix, so baseName
                    // plus an index is used once; after that the suffix is incremented.
                    newName = String.Format("{0}_{1}", baseName, nextIndex);
                }
            }
            return newName;
        }
    }
}
