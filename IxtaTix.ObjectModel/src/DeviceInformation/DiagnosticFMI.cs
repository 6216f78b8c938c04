/*
 * Holds one Failure Mode Identifier code together with a set of per-language descriptions.
 * Identity, hashing and the Name text all come from the integer code alone, and an imported FMI
 * adds itself to the configuration's FMI description list.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class DiagnosticFMI : EntityBase
    {
        public static readonly EntityClass DTCClass = new EntityClass("DiagnosticFMI");
        public static readonly EntityProperty FMICodeProperty = new EntityProperty(101, "FMICode");

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(103, "Description");

        /// <summary>
        /// Starts with an empty description set and has the culture configuration check it against
        /// the configured languages, so a current configuration must exist when an FMI is
        /// constructed.
        /// </summary>
        public DiagnosticFMI()
        {
            this.Description = new StringInstanceSet();
            IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.Description);
        }
        // The name is the FMI code written as text.
        public string Name
        {
            get { 
                return this.FMICode.ToString(); 
            }
            // The value must be decimal integer text: "3" sets FMICode to 3. Non-numeric text
            // throws FormatException, and null throws NullReferenceException.
            set { 
                this.FMICode = Int32.Parse(value.ToString()); 
            }
        }
        public Int32 FMICode
        {
            get { 
                return GetValue<Int32>(FMICodeProperty); 
            }
            set { 
                SetValue(FMICodeProperty, value); 
            }
        }

        public StringInstanceSet Description
        {
            get { return GetValue<StringInstanceSet>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Two FMIs are equal when they have the same runtime type and the same code. Descriptions
        /// are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType()) { return false; }
            DiagnosticFMI d = (DiagnosticFMI)obj;

            return d.FMICode == this.FMICode;
        }

        public override int GetHashCode()
        {
            // unchecked(17 * 23) is the constant 391, so FMICode 5 hashes to 396. Equal codes
            // always give equal hashes, which matches Equals.
            return  unchecked( 17 * 23 ) + FMICode.GetHashCode();
        }

        public override string ToString()
        {
            return "FMI: " + this.Name;
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            // Base import runs first, then the FMI is registered in the configuration's FMI list.
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticFMIDescriptions.Add(this);
        }
    }
}
