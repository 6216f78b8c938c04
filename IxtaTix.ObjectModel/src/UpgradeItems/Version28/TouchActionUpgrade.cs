/*
 * Moves each TouchAction in the gauge application file under the element whose Guid matches its
 * GaugeId, and names it after its TouchActionType. Targets are found through a dictionary that
 * maps the Guid of each ShowTouched element's parent to that parent. The TouchAction list is
 * snapshot first, so moved elements are not met again.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using System;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// <para>Move TouchActions to the correct parent</para>
    /// <para>TouchAction -> TouchActionStart</para>
    /// <para>TouchAction -> TouchActionContinue</para>
    /// <para>TouchAction -> TouchActionRelease</para>
    /// </summary>
    public class TouchActionUpgrade : UpgradeMethod
    {
        public TouchActionUpgrade()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2810220) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // ToDictionary throws if two ShowTouched elements have parents with the same Guid, for
            // example two ShowTouched under one parent.
            var showTouchParentPair = document.Descendants("ShowTouched").ToDictionary(x => x.Parent.Element("Guid").Value, x => x.Parent);
            var touchActionList = document.Descendants("TouchAction").ToArray();
            foreach (XElement touchAction in touchActionList)
            {
                // Detaching first makes Add move the node instead of copying it. A TouchAction
                // whose GaugeId has no match, or whose type is not Tap, Start, Continue or
                // Release, stays removed.
                touchAction.Remove();
                var guid = touchAction.Element("GaugeId").Value;
                var touchActionType = touchAction.Element("TouchActionType").Value;
                XElement newParent;
                if (showTouchParentPair.TryGetValue(guid, out newParent))
                {
                    // The type text must equal the enum member name. Tap keeps the TouchAction
                    // name; the other three are renamed.
                    if (touchActionType == TouchActionType.Tap.ToString())
                    {
                        newParent.Add(touchAction);
                    }
                    else if (touchActionType == TouchActionType.Start.ToString())
                    {
                        touchAction.Name = "TouchActionStart";
                        newParent.Add(touchAction);
                    }
                    else if (touchActionType == TouchActionType.Continue.ToString())
                    {
                        touchAction.Name = "TouchActionContinue";
                        newParent.Add(touchAction);
                    }
                    else if (touchActionType == TouchActionType.Release.ToString())
                    {
                        touchAction.Name = "TouchActionRelease";
                        newParent.Add(touchAction);
                    }
                }
            }
        }
    }
}
