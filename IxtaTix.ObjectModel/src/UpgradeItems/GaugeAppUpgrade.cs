/*
 * Upgrades gauge definitions in the gauge app document, one gauge type per class. BarGauge
 * elements get a DrawMode computed from their old orientation, tick side and reversed settings,
 * and curved ones are renamed CurvedBarGauge. RotaryGauge elements get image and unit label
 * settings copied to top-level children and sizes taken from BackPlateRadius. TextGauge and
 * TextWidget elements get label or text font settings copied up, and their alignments are
 * rewritten as Alignment names. Each class reads and edits only the document it is given and
 * shares no state with the others.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class BarGaugeUpgrade25 : UpgradeMethod
    {
        public BarGaugeUpgrade25() : base("GaugeAppConfiguration/GaugeApp.xml", 2510012) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            var configSizeElements = document
                .Descendants("BarGauge");

            foreach (var configSize in configSizeElements)
            { 
                // Only an exact "True" marks a curved bar; any other value, or no such child,
                // takes the straight-bar branch.
                if (configSize.Element("CurvedBarGauge") != null && configSize.Element("CurvedBarGauge").Value == "True")
                {
                    // After the rename the element is no longer a BarGauge, so later BarGauge
                    // queries skip it.
                    configSize.Name = "CurvedBarGauge";
                    // A zero Height or Width sets both to twice OuterRadius, so OuterRadius 40
                    // gives "80". OuterRadius must parse as an integer, and Height and Width must
                    // exist.
                    if (configSize.Element("Height").Value == "0" || configSize.Element("Width").Value == "0")
                    {
                        var height = configSize.Element("Height");
                        var width = configSize.Element("Width");
                        width.Value = height.Value = ((int.Parse(configSize.Element("OuterRadius").Value)) * 2).ToString();
                    }
                    // DrawMode is added empty first so the assignment below has a target; without
                    // Reversed it stays as found, or empty.
                    if (configSize.Element("DrawMode") == null)
                    {
                        configSize.Add(new XElement("DrawMode"));
                    }

                    var reversed = configSize.Element("Reversed");
                    
                    if (reversed != null)
                    {
                        // "False" gives CircleLeft and any other Reversed value gives CircleRight,
                        // stored as the enum's name.
                        configSize.Element("DrawMode").Value = (reversed.Value == "False" ? CurvedBarModes.CircleLeft : CurvedBarModes.CircleRight).ToString();
                    }
                }
                else
                {
                    // For a straight bar, these three old elements together decide the DrawMode
                    // flags.
                    var orientation = configSize.Element("Orientation");
                    var tickSide = configSize.Element("TickSide");
                    var reversed = configSize.Element("Reversed");

                    // A straight bar missing any of the three is left unchanged and gets no
                    // DrawMode.
                    if (orientation != null && tickSide != null  && reversed != null)
                    {
                        if (configSize.Element("DrawMode") == null)
                        {
                            configSize.Add(new XElement("DrawMode"));
                        }
                        // Orientation "0" picks the right and left sweeps and any other value the
                        // up and down sweeps. For example, Orientation "0", Reversed "False" and
                        // TickSide "0" store the combination of SweepRight and TicksNear.
                        if (orientation.Value == "0")
                        {
                            configSize.Element("DrawMode").Value =
                                ((reversed.Value == "False" ? BarDrawModes.SweepRight : BarDrawModes.SweepLeft) |
                                 (tickSide.Value == "0" ? BarDrawModes.TicksNear : BarDrawModes.TicksFar)).ToString();
                        }
                        else
                        {
                            configSize.Element("DrawMode").Value =
                                ((reversed.Value == "False" ? BarDrawModes.SweepUp : BarDrawModes.SweepDown) |
                                 (tickSide.Value == "0" ? BarDrawModes.TicksNear : BarDrawModes.TicksFar)).ToString();
                        }

                    }
                }
            }
        }
    }
    public class RotaryGaugeUpgrade25 : UpgradeMethod
    {
        public RotaryGaugeUpgrade25() : base("GaugeAppConfiguration/GaugeApp.xml", 2510013) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            var configSizeElements = document
                .Descendants("RotaryGauge");

            foreach (var configSize in configSizeElements)
            {
                // Every RotaryGauge must contain a DayImage somewhere below it, or First throws.
                var dayImage = configSize.Descendants("DayImage").First();
                // A DayImage that is not a direct child marks the nested layout; its values are
                // copied up as new children, and the nested originals stay in place.
                if (dayImage.Parent != configSize)
                {
                    //Move image and font info up a level
                    configSize.Add(new XElement("DayImage", dayImage.Value));
                    var nightImage = configSize.Descendants("NightImage").First();
                    configSize.Add(new XElement("NightImage", nightImage.Value));
                    // The label color, font and text values all come from the first UnitLabel, and
                    // each of the six must exist below it or First throws.
                    var unitLabel = configSize.Descendants("UnitLabel").First();
                    var unitLabelColorDay = unitLabel.Descendants("ColorSet_ActiveDay").First();
                    configSize.Add(new XElement("UnitLabelColorDay", unitLabelColorDay.Value));
                    var unitLabelColorNight = unitLabel.Descendants("ColorSet_ActiveNight").First();
                    configSize.Add(new XElement("UnitLabelColorNight", unitLabelColorNight.Value));
                    var unitLabelFontHeight = unitLabel.Descendants("FontHeight").First();
                    configSize.Add(new XElement("UnitLabelFontHeight", unitLabelFontHeight.Value));
                    var unitLabelFontGroup = unitLabel.Descendants("FontGroup").First();
                    configSize.Add(new XElement("UnitLabelFontGroup", unitLabelFontGroup.Value));
                    var unitLabelFontGroupName = unitLabel.Descendants("FontGroupName").First();
                    configSize.Add(new XElement("UnitLabelFontGroupName", unitLabelFontGroupName.Value));
                    var unitLabelString = unitLabel.Descendants("SystemText").First();
                    configSize.Add(new XElement("UnitLabelString", unitLabelString.Value));

                }

                var backPlateRadius = configSize.Element("BackPlateRadius");
                if (backPlateRadius != null)
                {
                    // The explicit int conversion needs a GaugeRadius element; for example,
                    // BackPlateRadius 60 and GaugeRadius 50 give a diff of 10.
                    var diff = int.Parse(backPlateRadius.Value) - (int)configSize.Element("GaugeRadius");
                    if (diff != 0)
                    {
                        // With a diff of 10, X 100 becomes 90 and Y is reduced the same way, then
                        // GaugeRadius takes the BackPlateRadius value.
                        configSize.Element("X").Value = (int.Parse(configSize.Element("X").Value) - diff).ToString();
                        configSize.Element("Y").Value = (int.Parse(configSize.Element("Y").Value) - diff).ToString();
                        configSize.Element("GaugeRadius").Value = backPlateRadius.Value;
                    }
                    // Height and Width are appended as twice BackPlateRadius, so 60 gives "120";
                    // Add appends new elements and does not replace existing ones.
                    configSize.Add(new XElement("Height", ((int.Parse(backPlateRadius.Value)) * 2).ToString()));
                    configSize.Add(new XElement("Width", ((int.Parse(backPlateRadius.Value)) * 2).ToString()));
                }
            }
        }
    }
    public class TextGaugeUpgrade25 : UpgradeMethod
    {
        public TextGaugeUpgrade25() : base("GaugeAppConfiguration/GaugeApp.xml", 2510013) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            var configSizeElements = document
                .Descendants("TextGauge");

            foreach (var configSize in configSizeElements)
            {
                // Gauges without a Label skip the copy; with one, each of the six values below
                // must exist or First throws.
                var label = configSize.Descendants("Label").FirstOrDefault();
                if (label != null)
                {
                    //Move label font info up a level
                    var unitLabelColorDay = label.Descendants("ColorSet_ActiveDay").First();
                    // The copied values get the same UnitLabel element names as in the rotary
                    // upgrade, so both gauge types carry label settings under one set of names.
                    configSize.Add(new XElement("UnitLabelColorDay", unitLabelColorDay.Value));
                    var unitLabelColorNight = label.Descendants("ColorSet_ActiveNight").First();
                    configSize.Add(new XElement("UnitLabelColorNight", unitLabelColorNight.Value));
                    var unitLabelFontHeight = label.Descendants("FontHeight").First();
                    configSize.Add(new XElement("UnitLabelFontHeight", unitLabelFontHeight.Value));
                    var unitLabelFontGroup = label.Descendants("FontGroup").First();
                    configSize.Add(new XElement("UnitLabelFontGroup", unitLabelFontGroup.Value));
                    var unitLabelFontGroupName = label.Descendants("FontGroupName").First();
                    configSize.Add(new XElement("UnitLabelFontGroupName", unitLabelFontGroupName.Value));
                    var unitLabelString = label.Descendants("SystemText").First();
                    configSize.Add(new XElement("UnitLabelString", unitLabelString.Value));
                }
                var vert = configSize.Element("VerticalAlignment");
                var horz = configSize.Element("HorizontalAlignment");
                if(vert != null && horz != null)
                {
                    // The comparison ignores case, so "BOTTOM" becomes Bottom; any value other
                    // than bottom or top, including an empty one, becomes Center.
                    if (vert.Value.ToLower() == "bottom")
                    {
                        vert.Value = Alignment.Bottom.ToString();
                    }
                    else if (vert.Value.ToLower() == "top")
                    {
                        vert.Value = Alignment.Top.ToString();
                    }
                    else
                    {
                        vert.Value = Alignment.Center.ToString();
                    }
                    // Horizontal alignment follows the same rule: right and left in any case map
                    // to Right and Left, and everything else to Center.
                    if (horz.Value.ToLower() == "right")
                    {
                        horz.Value = Alignment.Right.ToString();
                    }
                    else if (horz.Value.ToLower() == "left")
                    {
                        horz.Value = Alignment.Left.ToString();
                    }
                    else
                    {
                        horz.Value = Alignment.Center.ToString();
                    }
                }
            }
        }
    }
    public class TextWidgetUpgrade25 : UpgradeMethod
    {
        public TextWidgetUpgrade25() : base("GaugeAppConfiguration/GaugeApp.xml", 2510013) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            var configSizeElements = document
                .Descendants("TextWidget");

            foreach (var configSize in configSizeElements)
            {
                // Widgets without AlphaText skip the copy; with one, all four values below must
                // exist or First throws.
                var alphaText = configSize.Descendants("AlphaText").FirstOrDefault();
                if (alphaText != null)
                {
                    // Font height, group and group name keep their element names at the widget
                    // level; unlike the text gauge, no colors are copied.
                    var fontHeight = alphaText.Descendants("FontHeight").First();
                    configSize.Add(new XElement("FontHeight", fontHeight.Value));
                    var fontGroup = alphaText.Descendants("FontGroup").First();
                    configSize.Add(new XElement("FontGroup", fontGroup.Value));
                    var fontGroupName = alphaText.Descendants("FontGroupName").First();
                    configSize.Add(new XElement("FontGroupName", fontGroupName.Value));
                    var alphaString = alphaText.Descendants("SystemText").First();
                    // The text moves from SystemText into an element named String.
                    configSize.Add(new XElement("String", alphaString.Value));
                }
                var vert = configSize.Element("VerticalAlignment");
                var horz = configSize.Element("HorizontalAlignment");
                if (vert != null && horz != null)
                {
                    // Alignment values are normalized exactly as in TextGaugeUpgrade25, with
                    // unknown values becoming Center.
                    if (vert.Value.ToLower() == "bottom")
                    {
                        vert.Value = Alignment.Bottom.ToString();
                    }
                    else if (vert.Value.ToLower() == "top")
                    {
                        vert.Value = Alignment.Top.ToString();
                    }
                    else
                    {
                        vert.Value = Alignment.Center.ToString();
                    }
                    if (horz.Value.ToLower() == "right")
                    {
                        horz.Value = Alignment.Right.ToString();
                    }
                    else if (horz.Value.ToLower() == "left")
                    {
                        horz.Value = Alignment.Left.ToString();
                    }
                    else
                    {
                        horz.Value = Alignment.Center.ToString();
                    }
                }
            }
        }
    }
}
