/*
 * Rewrites the ClipText child of every TextPrimitive in the gauge application file from True/False
 * text to 1/0.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Convert the True/False to 0/1
    /// </summary>
    public class ClipTextUpgrade : UpgradeMethod
    {
        public ClipTextUpgrade()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2810023) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (XElement textPrimitive in document.Descendants("TextPrimitive"))
            {
                // Only the exact text True becomes 1. Any other value, including lowercase true or
                // an empty string, becomes 0, and a TextPrimitive without ClipText throws.
                if (textPrimitive.Element("ClipText").Value == "True")
                {
                    textPrimitive.Element("ClipText").Value = "1";
                }
                else
                {
                    textPrimitive.Element("ClipText").Value = "0";
                }
            }
        }
    }
}
