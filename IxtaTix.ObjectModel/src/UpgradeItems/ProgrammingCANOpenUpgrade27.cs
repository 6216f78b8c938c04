/*
 * Moves the free form transmit actions in the programming configuration XML from the CANopen
 * application to the J1939 application. The first pass collects four things from the
 * ApplicationInformation elements: the Guids of both applications and the Guids of their "Tx Std
 * Free Form" and "Tx Ext Free Form" actions. When both application Guids were found, a second pass
 * rewrites every StateAction inside state machines, and a third pass rewrites every
 * ConfigurationEventAction. Each is first reassigned to J1939 when it is a CANopen free form
 * action, and then the old action Guid is replaced by the matching J1939 one. Only the XML is
 * edited.
 */
namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.Framework.Utility;

    /// <summary>
    ///     Moved the free form transmit actions from the CANopen application to the J1939 application
    /// </summary>
    public class ProgrammingCANOpenUpgrade27 : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the ProgrammingCANOpenUpgrade27 class
        /// </summary>
        public ProgrammingCANOpenUpgrade27()
            : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2710218L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Both arguments are checked before any lookup, although context is not read
            // afterward.
            Arg.ValidateNotNull("document", document);
            Arg.ValidateNotNull("context", context);

            // An empty string means "not found". The two application Guids decide whether any
            // rewriting happens at all. If an application appears twice, the later match
            // overwrites the earlier.
            var applicationJ1939Guid = string.Empty;
            var applicationCANopenGuid = string.Empty;
            var newTxStdFreeFormGuid = string.Empty;
            var newTxExtFreeFormGuid = string.Empty;
            var oldTxStdFreeFormGuid = string.Empty;
            var oldTxExtFreeFormGuid = string.Empty;

            // Descendants searches at any depth, so nesting of ApplicationInformation elements
            // does not matter.
            foreach (var xmlApplication in document.Descendants("ApplicationInformation").ToArray())
            {
                if (xmlApplication.Element("ApplicationName").Value == "J1939")
                {
                    applicationJ1939Guid = xmlApplication.Element("Guid").Value;
                    // Actions are searched only inside this application, so the J1939 Guids cannot
                    // be confused with CANopen's identically named actions.
                    foreach (var xmlAction in xmlApplication.Descendants("ApplicationAction").ToArray())
                    {
                        if (xmlAction.Element("ActionName").Value == "Tx Std Free Form")
                        {
                            newTxStdFreeFormGuid = xmlAction.Element("Guid").Value;
                        }

                        if (xmlAction.Element("ActionName").Value == "Tx Ext Free Form")
                        {
                            newTxExtFreeFormGuid = xmlAction.Element("Guid").Value;
                        }
                    }
                }

                // Same collection for CANopen; these old Guids are the values the rewrite passes
                // look for.
                if (xmlApplication.Element("ApplicationName").Value == "CANopen")
                {
                    applicationCANopenGuid = xmlApplication.Element("Guid").Value;
                    foreach (var xmlAction in xmlApplication.Descendants("ApplicationAction").ToArray())
                    {
                        if (xmlAction.Element("ActionName").Value == "Tx Std Free Form")
                        {
                            oldTxStdFreeFormGuid = xmlAction.Element("Guid").Value;
                        }

                        if (xmlAction.Element("ActionName").Value == "Tx Ext Free Form")
                        {
                            oldTxExtFreeFormGuid = xmlAction.Element("Guid").Value;
                        }
                    }
                }
            }

            // If either application is missing, neither pass runs and the document is returned
            // unchanged.
            if (applicationJ1939Guid != string.Empty && applicationCANopenGuid != string.Empty)
            {
                foreach (var xmlStateMachine in document.Descendants("StateMachine").ToArray())
                {
                    foreach (var xmlState in xmlStateMachine.Descendants("State").ToArray())
                    {
                        foreach (var xmlStateAction in xmlStateMachine.Descendants("StateAction"))
                        {
                            // The application Guid is rewritten only for the CANopen free form actions.
                            if (xmlStateAction.Element("ActionApplication").Value == applicationCANopenGuid
                                && (xmlStateAction.Element("ActionName").Value == oldTxStdFreeFormGuid
                                    || xmlStateAction.Element("ActionName").Value == oldTxExtFreeFormGuid))
                            {
                                xmlStateAction.Element("ActionApplication").Value = applicationJ1939Guid;
                            }

                            // This runs after the application switch because that test compares
                            // against the old action Guid. Once ActionName holds the new Guid, the
                            // test could no longer recognise the action.
                            if (xmlStateAction.Element("ActionName").Value == oldTxStdFreeFormGuid)
                            {
                                xmlStateAction.Element("ActionName").Value = newTxStdFreeFormGuid;
                            }

                            // An action that matches neither old Guid passes through both checks
                            // unchanged.
                            if (xmlStateAction.Element("ActionName").Value == oldTxExtFreeFormGuid)
                            {
                                xmlStateAction.Element("ActionName").Value = newTxExtFreeFormGuid;
                            }
                        }
                    }
                }
            }

            // Same guard as the state action pass, so event actions are rewritten only when both
            // applications were found.
            if (applicationJ1939Guid != string.Empty && applicationCANopenGuid != string.Empty)
            {
                foreach (var xmlEventAction in document.Descendants("ConfigurationEventAction"))
                {
                    // Same three steps in the same order as for state actions, for the same
                    // reason.
                    if (xmlEventAction.Element("ActionApplication").Value == applicationCANopenGuid
                        && (xmlEventAction.Element("ActionName").Value == oldTxStdFreeFormGuid
                            || xmlEventAction.Element("ActionName").Value == oldTxExtFreeFormGuid))
                    {
                        xmlEventAction.Element("ActionApplication").Value = applicationJ1939Guid;
                    }

                    if (xmlEventAction.Element("ActionName").Value == oldTxStdFreeFormGuid)
                    {
                        xmlEventAction.Element("ActionName").Value = newTxStdFreeFormGuid;
                    }

                    if (xmlEventAction.Element("ActionName").Value == oldTxExtFreeFormGuid)
                    {
                        xmlEventAction.Element("ActionName").Value = newTxExtFreeFormGuid;
                    }
                }
            }
        }
    }
}
