/*
 * Renames TSC1-related variables in a programming configuration document, updating both the
 * display name and the identifier of each. A query over all Variables elements is defined once and
 * re-evaluated lazily by every lookup, and each old value is paired with the SPN-style replacement
 * that follows it. Each rename touches at most the first matching Variable, and once applied the
 * old text is gone, so running the step again finds nothing to change. The edits go directly into
 * the XDocument passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using IxtaTix.ObjectModel.Framework;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Upgrade step tied by its base constructor to the programming configuration file.
    /// </summary>
    public class TSC1AppUpgrade28 : UpgradeMethod
    {
        /// <summary>
        /// Passes the file path and a numeric value to UpgradeMethod, which decides how they are
        /// used.
        /// </summary>
        public TSC1AppUpgrade28()
            : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810417)
        {
        }

        /// <summary>
        /// The renames run in a fixed order, but the order does not affect the result, because each
        /// search matches a different old value and no replacement equals any old value.
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Deferred LINQ query over every Variables element anywhere in the tree; each later
            // use re-runs it, so earlier renames are visible to later searches.
            IEnumerable<XElement> VariablesNode =
                from el in document.Descendants("Variables")
                select el;

            // Name matches are exact and case-sensitive. Every Variable under Variables needs a
            // Name child, because Element("Name") returns null and reading .Value then throws a
            // NullReferenceException.
            XElement XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1 Message Enable Disable"
                select XE).FirstOrDefault();
            // Only the first match is renamed, so a second Variable with the same old name keeps
            // it; an absent variable is skipped without error.
            if(XEVariable != null)
                XEVariable.Element("Name").Value = "TSC1 Enable";
            
            // NameIdentifier is optional, so its presence is tested before Value is read;
            // variables without one are ignored by this search.
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_Message_Enable_Disable"
                select XE).FirstOrDefault();
            // Identifiers are searched separately from names, so a Variable with a matching Name
            // but a different identifier gets only its Name changed.
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "TSC1_Enable";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.EngineOverrideControlMode"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "SPN 695 Engine Override Control Mode";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_EngineOverrideControlMode"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "SPN_695_Engine_Override_Control_Mode";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.EngineRequestedSpeedControlConditions"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "SPN 696 Engine Requested Speed Control Conditions";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_EngineRequestedSpeedControlConditions"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "SPN_696_Engine_Requested_Speed_Control_Conditions";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.OverrideControlModePriority"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "SPN 897 Override Control Mode Priority";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_OverrideControlModePriority"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "SPN_897_Override_Control_Mode_Priority";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.Not Defined"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "TSC1 Byte 1 Undefined bits";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_Not_Defined"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "TSC1_Byte_1_Undefined_bits";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.ThrottleValue"
                select XE).FirstOrDefault();
            // Example: a Variable named TSC1.ThrottleValue with identifier TSC1_ThrottleValue ends
            // up as "SPN 898 Engine Requested Speed" and "SPN_898_Engine_Requested_Speed".
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "SPN 898 Engine Requested Speed";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_ThrottleValue"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "SPN_898_Engine_Requested_Speed";
            
            // The old text must match the stored value character for character, spelling included;
            // otherwise the Variable is left alone.
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.TorqueLiimit"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "SPN 518 Engine Requested Torque";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_TorqueLiimit"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "SPN_518_Engine_Requested_Torque";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.TransmissionRate"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "SPN 3349 TSC1 Transmission Rate";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_TransmissionRate"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "SPN_3349_TSC1_Transmission_Rate";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("Name").Value == "TSC1.ControlPurpose"
                select XE).FirstOrDefault();
            if (XEVariable != null)
                XEVariable.Element("Name").Value = "SPN 3350 TSC1 Control Purpose";
            
            XEVariable = (
                from XE in VariablesNode.Elements("Variable")
                where XE.Element("NameIdentifier") != null && XE.Element("NameIdentifier").Value == "TSC1_ControlPurpose"
                select XE).FirstOrDefault();
            // Last rename; the method saves nothing itself, so the changes exist only in the
            // document object passed in.
            if (XEVariable != null)
                XEVariable.Element("NameIdentifier").Value = "SPN_3350_TSC1_Control_Purpose";
        }
    }
}
