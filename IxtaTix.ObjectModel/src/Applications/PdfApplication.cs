/*
 * Declares the PDF viewer application to the object model. Its constructor fills the inherited
 * Actions, Variables, Events, Lists and ProgrammingObjects collections, and it keys these by the
 * static type-name strings declared below. The same string names an action's data type, a
 * ProgrammingObjects entry and a branch of GetActionList, and in the data classes it also names an
 * EntityClass. Actions with an editable data class set ActionDataType. Actions whose data is a
 * single pick from a list leave ActionDataType unset and get their choices from GetActionList.
 */
using Ahsoka.Utility;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Defines the actions, variables, events and lists of the PDF Application
    /// </summary>
    public class PdfApplication : HardwareApplication
    {
        /// <summary>
        /// The base class receives the application type and display name; everything after it fills
        /// collections that are not declared in this class.
        /// </summary>
        public PdfApplication() : base(ApplicationTypes.PdfApp, "PDF Application")
        {
            // Only Open Document, Set Zoom and Search set ActionDataType, pointing at
            // PdfOpenDocumentData, PdfSetZoomData and PdfSearchData; their type strings are also
            // those classes' EntityClass names.
            Actions.Add(new HardwareAction("Open Document", PdfOpenDocumentDataType) { ActionDataType = typeof(PdfOpenDocumentData), ActionDataHelpText = "Open the document with the specified name and location." });
            Actions.Add(new HardwareAction("Set Zoom", PdfSetZoomDataType) { ActionDataType = typeof(PdfSetZoomData), ActionDataHelpText = "Set the zoom mode or percent" });
            // Scroll mode, layout mode, page and rotation actions pass only a type string, and
            // their choices come from the matching branch of GetActionList, so a new action of
            // this kind needs a branch there too.
            Actions.Add(new HardwareAction("Set Scroll Mode", PdfSetScrollModeType) { ActionDataHelpText = "Set the scroll mode" });
            Actions.Add(new HardwareAction("Set Layout Mode", PdfSetLayoutModeType) { ActionDataHelpText = "Set the layout mode" });
            // These five actions use the inherited EMPTY_TYPE and have neither a data class nor a
            // choice list.
            Actions.Add(new HardwareAction("Next Page", EMPTY_TYPE) { ActionDataHelpText = "Go to next page" });
            Actions.Add(new HardwareAction("Previous Page", EMPTY_TYPE) { ActionDataHelpText = "Go to the previous page." });
            Actions.Add(new HardwareAction("Go To Page", PdfGoToPageType) { ActionDataHelpText = "Go to the specified page number" });
            Actions.Add(new HardwareAction("Rotate", PdfRotateDirectionType) { ActionDataHelpText = "Rotate the document by 90 degrees" });
            Actions.Add(new HardwareAction("Search", PdfSearchDataType) { ActionDataType = typeof(PdfSearchData), ActionDataHelpText = "Find text in the current document" });
            Actions.Add(new HardwareAction("Load Outline", EMPTY_TYPE) { ActionDataHelpText = "Load the document outline data" });
            // Per their help text, these two act on the selected row of the PdfOutline and
            // PdfSearchResults lists added further down.
            Actions.Add(new HardwareAction("Go To Outline Item", EMPTY_TYPE) { ActionDataHelpText = "Go to the page specified by the selected outline item" });
            Actions.Add(new HardwareAction("Go To Search Result", EMPTY_TYPE) { ActionDataHelpText = "Go to the page specified by the selected search result" });


            // The dictionary key, such as "zoomPercent", is separate from the dotted name passed
            // to HardwareVariable, such as "PdfApp.ZoomPercent"; only zoomPercent is given a
            // second argument, 100.0.
            Variables.Add("debug", new HardwareVariable("PdfApp.Debug"));
            Variables.Add("zoomPercent", new HardwareVariable("PdfApp.ZoomPercent", 100.0));
            Variables.Add("scrollMode", new HardwareVariable("PdfApp.ScrollMode"));
            // Enum.GetValues returns members in ascending value order, so each (int, name) pair is
            // added in that order, and a member added to PdfScrollMode appears here with no other
            // change.
            foreach (PdfScrollMode mode in Enum.GetValues(typeof(PdfScrollMode)))
            {
                Variables["scrollMode"].EnumerationValues.Add((int)mode, mode.ToString());
            }
            Variables.Add("layoutMode", new HardwareVariable("PdfApp.LayoutMode"));
            foreach (PdfLayoutMode mode in Enum.GetValues(typeof(PdfLayoutMode)))
            {
                Variables["layoutMode"].EnumerationValues.Add((int)mode, mode.ToString());
            }
            Variables.Add("rotationDegrees", new HardwareVariable("PdfApp.RotationDegrees"));
            Variables.Add("currentPage", new HardwareVariable("PdfApp.CurrentPage"));
            Variables.Add("pageCount", new HardwareVariable("PdfApp.PageCount"));
            Variables.Add("zoomMode", new HardwareVariable("PdfApp.ZoomMode"));
            // Same int-to-name mapping as for scrollMode and layoutMode, built from every
            // PdfZoomMode member.
            foreach (PdfZoomMode mode in Enum.GetValues(typeof(PdfZoomMode)))
            {
                Variables["zoomMode"].EnumerationValues.Add((int)mode, mode.ToString());
            }
            // The touch variables use Touch.* names instead of the PdfApp. prefix: an object ID, a
            // count, a touch ID and two sets of coordinates, X/Y and X2/Y2.
            Variables.Add("touchScreenObjectId", new HardwareVariable("Touch.ScreenObject.ID"));
            Variables.Add("touchCount", new HardwareVariable("Touch.Current.Count"));
            Variables.Add("touchX1", new HardwareVariable("Touch.Current.X"));
            Variables.Add("touchY1", new HardwareVariable("Touch.Current.Y"));
            Variables.Add("touchX2", new HardwareVariable("Touch.Current.X2"));
            Variables.Add("touchY2", new HardwareVariable("Touch.Current.Y2"));
            Variables.Add("touchId", new HardwareVariable("Touch.Current.TouchID"));
            Variables.Add("widgetHeight", new HardwareVariable("PdfApp.WidgetHeight"));
            Variables.Add("documentHeight", new HardwareVariable("PdfApp.DocumentHeight"));
            Variables.Add("documentOffset", new HardwareVariable("PdfApp.DocumentOffset"));

            // licenseError is the only event this application registers.
            Events.Add("licenseError", new HardwareEvent("PdfApp.LicenseError"));

            // Both lists are fixed at 100 rows, and ListType ties each to its ListManagerType; the
            // script help below describes PdfOutlineItem and PdfSearchResult as their row objects.
            Lists.Add("PdfOutline", new HardwareList("PdfOutline")
            {
                 ListRowCount = 100,
                 ListType = ListManagerType.PdfOutline
            });
            Lists.Add("PdfSearchResults", new HardwareList("PdfSearchResults")
            {
                ListRowCount = 100,
                ListType = ListManagerType.PdfSearchResults
            });

            // Script programming support for the PDF Application types
            ProgrammingObjects.Add(PdfFileLocationType, new ScriptInfo()
            {
                ScriptItemDescription = "List of File Locations",
                ScriptItemSignature = $"<b>{PdfFileLocationType}</b>",
            });
            // Data-object entries stay visible to autocomplete but are hidden from script
            // generation; the three action data objects carry an example from Resources, while the
            // outline item and search result entries have none.
            ProgrammingObjects.Add(PdfOpenDocumentDataType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = $"<b>{PdfOpenDocumentDataType}</b>",
                ScriptItemName = PdfOpenDocumentDataType,
                ScriptItemDescription = "<i>The data object for the Open Document action</i>",
                ScriptItemExample = Resources.PdfOpenExampleText
            });
            // Like PdfFileLocationType, this entry is a plain choice list with only a description
            // and a bold signature; its values come from GetActionList.
            ProgrammingObjects.Add(PdfZoomModeType, new ScriptInfo()
            {
                ScriptItemDescription = "List of Zoom Modes",
                ScriptItemSignature = $"<b>{PdfZoomModeType}</b>",
            });
            ProgrammingObjects.Add(PdfSetZoomDataType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = $"<b>{PdfSetZoomDataType}</b>",
                ScriptItemName = PdfSetZoomDataType,
                ScriptItemDescription = "<i>The data object for the Set Zoom action</i>",
                ScriptItemExample = Resources.PdfZoomExampleText
            });
            ProgrammingObjects.Add(PdfSearchDataType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = $"<b>{PdfSearchDataType}</b>",
                ScriptItemName = PdfSearchDataType,
                ScriptItemDescription = "<i>The data object for the Search action</i>",
                ScriptItemExample = Resources.PdfSearchExampleText
            });
            ProgrammingObjects.Add(PdfOutlineItemType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = $"<b>{PdfOutlineItemType}</b>",
                ScriptItemName = PdfOutlineItemType,
                ScriptItemDescription = "<i>The data object for the PdfOutline list</i>",
            });
            ProgrammingObjects.Add(PdfSearchResultType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = $"<b>{PdfSearchResultType}</b>",
                ScriptItemName = PdfSearchResultType,
                ScriptItemDescription = "<i>The data object for the PdfSearchResults list</i>",
            });
        }
                
        /// <summary>
        /// These strings are the shared keys, so renaming one changes the action type, the
        /// ProgrammingObjects key, the GetActionList branch and any EntityClass name built from it
        /// together; static readonly fields are set when the type initialises, before the
        /// constructor reads them.
        /// </summary>
        public static readonly string PdfFileLocationType = "PdfFileLocation";
        public static readonly string PdfOpenDocumentDataType = "PdfOpenDocumentData";
        public static readonly string PdfSetZoomDataType = "PdfSetZoomData";
        /// <summary>
        /// These two hold the enum names "PdfScrollMode" and "PdfLayoutMode", without the Set that
        /// appears in the field names.
        /// </summary>
        public static readonly string PdfSetScrollModeType = "PdfScrollMode";
        public static readonly string PdfSetLayoutModeType = "PdfLayoutMode";
        public static readonly string PdfGoToPageType = "PdfGoToPage";
        public static readonly string PdfRotateDirectionType = "PdfRotateDirection";
        public static readonly string PdfSearchDataType = "PdfSearchData";
        public static readonly string PdfZoomModeType = "PdfZoomMode";
        public static readonly string PdfOutlineItemType = "PdfOutlineItem";
        public static readonly string PdfSearchResultType = "PdfSearchResult";

        //===========================================================================================================
        // Dynamic Action lists
        //===========================================================================================================

        /// <summary>
        /// Override ActionList to provide a list of enumerations for the ActionData type
        /// </summary>
        /// <param name="actionDataType"></param>
        /// <returns></returns>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            // Strings are compared by value, one branch per type string, and each call builds a
            // new collection; for example "PdfScrollMode" yields one entry per PdfScrollMode
            // member.
            if (actionDataType == PdfSetScrollModeType)
            {
                var result = new ConfigListItemCollection();
                foreach (PdfScrollMode mode in Enum.GetValues(typeof(PdfScrollMode)))
                {
                    // Each entry gets the member's description, its enum name and the enum value
                    // itself, in that argument order.
                    result.Add(mode.GetDescription(), mode.ToString(), mode);
                }
                return result;
            }
            else if (actionDataType == PdfSetLayoutModeType)
            {
                var result = new ConfigListItemCollection();
                foreach (PdfLayoutMode mode in Enum.GetValues(typeof(PdfLayoutMode)))
                {
                    result.Add(mode.GetDescription(), mode.ToString(), mode);
                }
                return result;
            }
            else if (actionDataType == PdfGoToPageType)
            {
                var result = new ConfigListItemCollection();
                // Enumerable.Range(0, 100) yields 0 through 99, so 100 page numbers are offered,
                // each with the number as text, name and value, for example 5 as ("5", "5", 5).
                foreach (int page in Enumerable.Range(0, 100))
                {
                    result.Add(page.ToString(), page.ToString(), page);
                }
                return result;
            }
            else if (actionDataType == PdfRotateDirectionType)
            {
                var result = new ConfigListItemCollection();
                foreach (PdfRotateDirection mode in Enum.GetValues(typeof(PdfRotateDirection)))
                {
                    result.Add(mode.GetDescription(), mode.ToString(), mode);
                }
                return result;
            }
            else if (actionDataType == PdfZoomModeType)
            {
                var result = new ConfigListItemCollection();
                foreach (PdfZoomMode mode in Enum.GetValues(typeof(PdfZoomMode)))
                {
                    // Zoom modes use the enum name as display text as well, where the other enum
                    // branches use GetDescription.
                    result.Add(mode.ToString(),mode.ToString(), mode);
                }
                return result;
            }
            else if (actionDataType == PdfFileLocationType)
            {
                // File locations are listed by hand rather than enumerated: three FileLocation
                // members whose display keys differ from the labels PdfOpenDocumentData shows for
                // the same values.
                return new ConfigListItemCollection()
                {
                            { "UsbStick", FileLocation.eUsbStick.ToString(), FileLocation.eUsbStick },
                            { "ScriptFolder", FileLocation.eScriptFolder.ToString(), FileLocation.eScriptFolder },
                            { "CustomerExtensions", FileLocation.CustomerExtensions.ToString(), FileLocation.CustomerExtensions }
                        };
            }
            // Any other type string, including EMPTY_TYPE and the data-class types, falls through
            // to the base implementation.
            return base.GetActionList(actionDataType);
        }
    }
}
