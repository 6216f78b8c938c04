/*
 * Holds one Suspect Parameter Number code together with a set of per-language descriptions.
 * Equality, hashing and the Name text depend only on the integer code, and importing an SPN
 * registers it in the configuration's SPN description list.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class DiagnosticSPN : EntityBase
    {
        public static readonly EntityClass DTCClass = new EntityClass("DiagnosticSPN");
        public static readonly EntityProperty SPNCodeProperty = new EntityProperty(101, "SPNCode");

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(103, "Description");

        /// <summary>
        /// Creates an empty description set and lets the culture configuration check it against the
        /// configured languages, so a current configuration is required at construction.
        /// </summary>
        public DiagnosticSPN()
        {
            this.Description = new StringInstanceSet();
            IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.Description);
        }
        // The name is the SPN code written as text.
        public string Name
        {
            get { 
                return this.SPNCode.ToString(); 
            }
            set { 
                // Accepts only decimal integer text: "100" sets SPNCode to 100. Non-numeric text
                // throws FormatException, and null throws NullReferenceException.
                this.SPNCode = Int32.Parse(value.ToString()); 
            }
        }
        public Int32 SPNCode
        {
            get { 
                return GetValue<Int32>(SPNCodeProperty); 
            }
            set { 
                SetValue(SPNCodeProperty, value); 
            }
        }

        public StringInstanceSet Description
        {
            get { return GetValue<StringInstanceSet>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// SPNs of the same runtime type compare by code only, whatever their descriptions.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType()) { return false; }
            DiagnosticSPN d = (DiagnosticSPN)obj;

            return d.SPNCode == this.SPNCode;
        }

        public override int GetHashCode()
        {
            // The constant part is 391, so SPNCode 100 hashes to 491. Because the hash depends
            // only on the code, it stays consistent with Equals.
            return  unchecked( 17 * 23 ) + SPNCode.GetHashCode();
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            // The SPN is added to the configuration's SPN list after base import has run.
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticSPNDescriptions.Add(this);
        }

        public override string ToString()
        {
            return "SPN: " + this.Name;
        }
    }
}
