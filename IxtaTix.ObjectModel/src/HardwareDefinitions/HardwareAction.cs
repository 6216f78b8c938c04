/*
 * Describes a named action with a data string and help text, plus settable type, hardware include
 * and exclude, and release-only fields.
 */
using System;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public class HardwareAction
    {
        public string ActionName { get; private set; }
        public string ActionData { get; private set; }
        public string ActionDataHelpText { get; set; }
        public Type ActionDataType { get; set; }
        public string ExcludedHardware { get; set; }
        public string IncludedHardware { get; set; }
        public bool OnlyInAllRelease { get; set; }

        public HardwareAction(string actionName, string dataType, string helpText = "")
        {
            ActionName = actionName;
            // The dataType text is stored in ActionData; ActionDataType is a separate Type set
            // afterwards.
            ActionData = dataType;
            // An empty helpText, which is the default, gets generated text, e.g. "Reset" gives
            // "Fire the Reset action.".
            if(helpText =="")
            {
                this.ActionDataHelpText = "Fire the " + actionName + " action.";
            }
            else
            {
                this.ActionDataHelpText = helpText;
            }
        }
    }
}
