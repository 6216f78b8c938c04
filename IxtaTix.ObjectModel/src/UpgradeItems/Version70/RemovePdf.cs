/*
 * Strips the PDF application from a programming configuration. It removes its first
 * ApplicationInformation entry, then every Variable and ConfigurationEvent whose Name starts with
 * PdfApp and every ListDefinition whose Name starts with Pdf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version70
{
    public class RemovePdf : UpgradeMethod
    {
        public RemovePdf() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "7.75") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var appInfo = document.Descendants("ApplicationInformation")
                      .FirstOrDefault(x => GetAttributeOrElementValue(x, "ApplicationName") == "PdfApp");
            appInfo?.Remove();

            XElement pdfVariable = null;
            // The query runs again after each removal instead of removing inside one enumeration;
            // every Variable needs a Name value, since StartsWith is called on it directly.
            while ((pdfVariable = document.Descendants("Variable")
                .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name").StartsWith("PdfApp"))) != null)
            {
                pdfVariable.Remove();
            }

            XElement pdfEvent = null;
            while ((pdfEvent = document.Descendants("ConfigurationEvent")
                .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name").StartsWith("PdfApp"))) != null)
            {
                pdfEvent.Remove();
            }

            XElement pdfListDef = null;
            // The shorter Pdf prefix also catches list definitions such as PdfDocuments, not only
            // those starting with PdfApp.
            while ((pdfListDef = document.Descendants("ListDefinition")
                .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name").StartsWith("Pdf"))) != null)
            {
                pdfListDef.Remove();
            }
        }


    }
}
