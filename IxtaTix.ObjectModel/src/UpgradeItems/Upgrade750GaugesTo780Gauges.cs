/*
 * Upgrades a gauge application's XML configuration while editing the shared
 * ConfigurationService.CurrentConfiguration in place. UpgradeData first renames six DM1/DM2
 * reserved strings. Then, only for device names containing "PV780" and only when the context
 * carries "DM2Information", it builds a DM2 page and container. AddActionToStateMachine must run
 * first: it moves DM2 actions in state machines and events over to the Dm1 application, and its
 * result decides where the container is placed. AddDMVariables and CreateStringVariable make sure
 * the needed variables and reserved strings exist and collect their guids by name.
 * CreateDM2Widgets then fills widget templates from resources with those guids.
 */
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Linq;
using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
namespace IxtaTix.ObjectModel.UpgradeItems
{
    /// <summary>
    /// An UpgradeMethod whose UpgradeData works partly on the passed XDocument and partly on the
    /// in-memory programming configuration, so both must describe the same configuration when it
    /// runs.
    /// </summary>
    public class Upgrade750GaugesTo780Gauges : UpgradeMethod
    {
        /// <summary>
        /// Gives the base class the relative path of the document this step edits, along with a
        /// numeric value whose use is up to UpgradeMethod.
        /// </summary>
        public Upgrade750GaugesTo780Gauges() : base("GaugeAppConfiguration/GaugeApp.xml", 2599999L)
        {

        }

        /// <summary>
        /// Upgrades the device to be compatible
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the DM2 device name string is checked; when it is absent the method returns
            // before any other rename and before any page is built.
            var varName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == "Dm2.DeviceName");
            if (varName == null)
            {
                return;
            }
            varName.Name = "DM2.Header.Source";

             // The other five renames follow the same lookup-then-rename pattern. Renaming the DM2
             // strings to the DM2.Header names here means the later CreateStringVariable calls for
             // DM2.Header.Source, Description and Correction find these existing strings instead
             // of adding new ones.
             varName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == "Dm2.DiagnosticString");
            varName.Name = "DM2.Header.Description";

             varName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == "Dm2.CorrectiveActionString");
            varName.Name = "DM2.Header.Correction";

             varName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == "Dm1.DeviceName");
            varName.Name = "DM1.Header.Source";

             varName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == "Dm1.DiagnosticString");
            varName.Name = "DM1.Header.Description";

             varName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == "Dm1.CorrectiveActionString");
            varName.Name = "DM1.Header.Correction";

            // String.Contains is an ordinal, case-sensitive match, so any device name without the
            // exact text "PV780" gets only the renames above.
            if (!ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.Contains("PV780"))
            {
                return;
            }

            object dm2EmulatorInfo = null;
            // The stored value is later cast to XElement with "as", so the context entry is
            // expected to be an XElement of DM2 emulator settings.
            if (context.TryGetValue("DM2Information", out dm2EmulatorInfo))
            {
                //Create My dm2 page and container
                var dm2Page = Guid.NewGuid().ToString();
                // Three fresh guids, for the page, the page view and the container. The page and
                // container guids become the data of the stack Show/Hide actions and the targets
                // of the gauge views, so they must exist before the state machines are rewritten.
                var dm2PageView = Guid.NewGuid().ToString();
                var container = Guid.NewGuid().ToString();


                // Must run before the widgets are placed. It returns true only when a DM2 enter or
                // leave focus action was replaced, and that result picks between the fixed-stack
                // page path and the container-definition path below.
                var addedAction = AddActionToStateMachine(dm2Page, container);

                // Maps variable and reserved-string names to guid strings; CreateDM2Widgets reads
                // it by key. Dictionary.Add throws on a duplicate key, so each name may be added
                // only once per upgrade.
                Dictionary<string, string> variables = new Dictionary<string, string>();
                AddDMVariables(variables, dm2EmulatorInfo as XElement);


                // The page gets its Children element only on the added-action path; on the other
                // path the page is built but never attached to the document.
                var page = new XElement("Page");
                page.Add(new XElement("Guid", dm2Page.ToString()));
                page.Add(new XElement("DisplayName", "Dm2 Application"));

                //Container widget to house the Dm2
                var containerWidget = new XElement("ContainerWidget");
                containerWidget.Add(new XElement("DisplayName", "DM2 Container"));
                containerWidget.Add(new XElement("Guid", container));
                // The container is given a fixed size of 800 by 480.
                containerWidget.Add(new XElement("Height", "480"));
                containerWidget.Add(new XElement("Width", "800"));

                var containerChildren = new XElement("Children");
                // Background, static and dynamic templates are appended to the container's
                // Children, in that order.
                CreateDM2Widgets(dm2EmulatorInfo, containerChildren, variables);

                containerWidget.Add(containerChildren);

                // The replaced focus actions now show and hide this page and container on the
                // stack. For that to work, the page has to be present in the fixed stack layer and
                // have a view there.
                if (addedAction)
                {
                    var children = new XElement("Children");
                    children.Add(containerWidget);
                    page.Add(children);

                    //Add the page to be on top of the fixed stack
                    var fixedStackLayer = document.Descendants("Layer").FirstOrDefault(x => x.Element("LayerIndex").Value == "7"); //Fixed Stack
                    // Uses the first Pages element anywhere under the layer, and AddFirst puts the
                    // new page ahead of any pages already there.
                    var pages = fixedStackLayer.Descendants("Pages").FirstOrDefault();
                    pages.AddFirst(page);

                    //Add the page as a view
                    var pageView = new XElement("PageView");
                    // The view points to the page through its guid in the Page element, not
                    // through an XML reference.
                    pageView.Add(new XElement("Guid", dm2PageView));
                    pageView.Add(new XElement("Name", "Default Dm2 App View"));
                    pageView.Add(new XElement("Page", dm2Page));

                    // Two gauge views: the first points at the container guid and the second at
                    // the page guid, the same two guids the Show/Hide actions use.
                    var gaugeOne = new XElement("GaugeView");
                    gaugeOne.Add(new XElement("Guid", Guid.NewGuid().ToString()));
                    gaugeOne.Add(new XElement("GaugeId", container));

                    var gaugeTwo = new XElement("GaugeView");
                    gaugeTwo.Add(new XElement("Guid", Guid.NewGuid().ToString()));
                    gaugeTwo.Add(new XElement("GaugeId", dm2Page));

                    var collectionGauges = new XElement("Gauges");
                    // The Gauges element is attached before it is filled; XElement works by
                    // reference, so the two gauge views added afterwards still end up inside the
                    // page view.
                    pageView.Add(collectionGauges);
                    collectionGauges.Add(gaugeOne);
                    collectionGauges.Add(gaugeTwo);

                    var pageViews = fixedStackLayer.Descendants("PageViews").FirstOrDefault();
                    // Added at the end of the layer's first PageViews element, unlike the page,
                    // which goes first.
                    pageViews.Add(pageView);

                    // Returns so the container is not also stored as a container definition.
                    return;
                }

                // No focus action was replaced, so the container is kept only as a definition.
                // When no ContainerWidgetDefinitions element exists, one is created under the
                // first PageViewConfiguration.
                var myContainerDefinitions = document.Descendants("ContainerWidgetDefinitions").FirstOrDefault();
                if (myContainerDefinitions == null)
                {
                    var myPageViewConfiguration = document.Descendants("PageViewConfiguration").FirstOrDefault();
                    myContainerDefinitions = new XElement("ContainerWidgetDefinitions");
                    myPageViewConfiguration.Add(myContainerDefinitions);
                }
                myContainerDefinitions.Add(containerWidget);
            }
        }

        /// <summary>
        /// Reads the text colour from the emulator data, then parses three XML resources
        /// (background, static values, dynamic values) and patches each top-level element before
        /// appending it. Keys such as "DM2.SelectedRow" and "DM2.Popup.Status" are looked up with
        /// the indexer, so AddDMVariables must already have filled varibleIDs.
        /// </summary>
        private static void CreateDM2Widgets(object dmData, XElement containerChildren, Dictionary<string, string> varibleIDs)
        {
            var dmEmulatorInfo = dmData as XElement;

            var red = int.Parse(dmEmulatorInfo.Element("TextColorDataR").Value);
            var green = int.Parse(dmEmulatorInfo.Element("TextColorDataG").Value);
            var blue = int.Parse(dmEmulatorInfo.Element("TextColorDataB").Value);

            // Colour.FromArgb with three arguments sets alpha to 255. For example R=255, G=0, B=0
            // gives ToArgb() = 0xFFFF0000, which as a signed int is -65536, and that is the string
            // written into the colour fields below.
            var nCol = Color.FromArgb(int.Parse(dmEmulatorInfo.Element("TextColorDataR").Value),
                int.Parse(dmEmulatorInfo.Element("TextColorDataG").Value),
                int.Parse(dmEmulatorInfo.Element("TextColorDataB").Value));

            // The resource is parsed again on every call, so each run edits and moves new elements
            // rather than shared ones.
            var backgroundElements = XDocument.Parse(Properties.Resources.UpgradeDM2Background).Root.Elements();
            foreach (var background in backgroundElements)
            {
                if (background.Name == "ImageWidget")
                {
                    // The day and night images are both set to the emulator's Background value.
                    background.Element("DayImage").Value = background.Element("NightImage").Value = dmEmulatorInfo.Element("Background").Value;
                }
                // Only rectangles whose LampElement has child elements are tied to the
                // selected-row variable and filled with the text colour; other rectangles keep the
                // template values.
                if (background.Name == "RectangleWidget" && background.Element("LampElement").HasElements)
                {
                    background.Element("LampElement").Element("LampDataGuid").Value = varibleIDs["DM2.SelectedRow"];
                    background.Element("FillColorBegin").Value = nCol.ToArgb().ToString();
                }
                containerChildren.Add(background);
            }

            var staticValues = XDocument.Parse(Properties.Resources.UpgradeDM2StaticValues).Root.Elements();
            foreach (var value in staticValues)
            {
                // Only TextWidgets in the "Text labels" group take the text colour, for both day
                // and night.
                if (value.Name == "TextWidget" && value.Element("Group").Value == "Text labels")
                {
                    value.Element("ColorSet_Day").Value = value.Element("ColorSet_Night").Value = nCol.ToArgb().ToString();
                }

                var displayName = value.Element("DisplayName").Value;
                // A static widget whose DisplayName contains "Screen" takes its String from the
                // emulator element with that exact name, when that element exists; otherwise the
                // template text stays.
                if (displayName.Contains("Screen") && dmEmulatorInfo.Element(displayName) != null)
                {
                    value.Element("String").Value = dmEmulatorInfo.Element(displayName).Value;
                }
                containerChildren.Add(value);
            }

            var dynamicValues = XDocument.Parse(Properties.Resources.UpgradeDM2Dynamic).Root.Elements();
            foreach (var value in dynamicValues)
            {
                // Each dynamic template is handled by element name first. SmartTextWidget and
                // BarGauge never reach the dictionary branch, even when their DisplayName is a
                // key. After that comes a DisplayName match in varibleIDs, and last the
                // ContainerWidget popup.
                var displayName = value.Element("DisplayName").Value;
                if (value.Name == "SmartTextWidget")
                {
                    //2.2 - separate status and popup status
                    if (value.Element("DisplayName").Value == "DM2.Header.Status")
                    {
                        // The header status text selector is bound to the five-value status
                        // variable made in AddDMVariables.
                        value.Element("WidgetTextSelector").Element("MappedVariable").Value = varibleIDs["DM2.Header.Status"];
                    }
                }
                else if (value.Name == "BarGauge")
                {
                    // Each bar gauge, start or end, shows its list-position percentage, and its
                    // lamp is bound to the total fault count.
                    if (value.Element("DisplayName").Value == "DM2.EndPosition")
                    {
                        //2.4 - bar gauges one for lamp faults total and no lamp fos in range
                        value.Element("DataGuid").Value = varibleIDs["Dm2.ListPositionPercentEnd"];
                        value.Element("LampElement").Element("LampDataGuid").Value = varibleIDs["Dm2.TotalFaultsInList"];
                    }
                    else if (value.Element("DisplayName").Value == "DM2.StartPosition")
                    {
                        value.Element("DataGuid").Value = varibleIDs["Dm2.ListPositionPercentStart"];
                        value.Element("LampElement").Element("LampDataGuid").Value = varibleIDs["Dm2.TotalFaultsInList"];
                    }
                }
                else if (varibleIDs.ContainsKey(displayName))
                {
                    // For example, a widget named "DM2.Table.SPN.3" gets the guid of that reserved
                    // string. Every matched widget is clipped, and all except the
                    // Header.Correction and Header.Description widgets also get WordWrap set to
                    // False.
                    value.Element("ReservedString").Value = varibleIDs[displayName];

                    if (!displayName.Contains("Header.Correction") && !displayName.Contains("Header.Description"))
                    {
                        value.Add(new XElement("WordWrap", "False"));
                    }
                    value.Add(new XElement("ClipText", "True"));
                }
                else if (value.Name == "ContainerWidget") //Popup to let user know what's going on
                {
                    //2.3  Requesting Faults Popup
                    value.Element("LampElement").Element("LampDataGuid").Value = varibleIDs["DM2.Popup.Showing"];

                    // Inside the popup only SmartTextWidget and ImageWidget children are patched;
                    // any other child stays as in the template.
                    var children = value.Element("Children");
                    foreach (var child in children.Elements())
                    {
                        if (child.Name == "SmartTextWidget")
                        {
                            if (child.Element("DisplayName").Value == "DM2.Popup.Status")
                            {
                                // The popup status text uses the popup status variable, kept apart
                                // from the header status.
                                child.Element("WidgetTextSelector").Element("MappedVariable").Value = varibleIDs["DM2.Popup.Status"];
                            }
                        }
                        else if (child.Name == "ImageWidget")
                        {
                            //2.5 - Change the images
                            if (child.Name == "ImageWidget" && child.Element("DisplayName").Value == "DM2.Popup.Hourglass")
                            {
                                // The hourglass and information images each take their picture
                                // from the emulator data, and both lamps use the popup status
                                // variable.
                                child.Element("DayImage").Value = child.Element("NightImage").Value = dmEmulatorInfo.Element("Hourglass").Value;
                                child.Element("LampElement").Element("LampDataGuid").Value = varibleIDs["DM2.Popup.Status"];
                            }
                            if (child.Name == "ImageWidget" && child.Element("DisplayName").Value == "DM2.Popup.Information")
                            {
                                child.Element("DayImage").Value = child.Element("NightImage").Value = dmEmulatorInfo.Element("Information").Value;
                                child.Element("LampElement").Element("LampDataGuid").Value = varibleIDs["DM2.Popup.Status"];
                            }
                        }
                    }
                }

                // Every dynamic template element is appended, whether or not any branch changed
                // it.
                containerChildren.Add(value);
            }
        }



        /// <summary>
        /// Adds the stack show and hide actions to the state machines in place of the Dm2 focus actions.
        /// Moves the Dm2 fault request and arrow actions to the Dm1 application.
        /// </summary>
        /// <param name="pageGuid"></param>
        /// <param name="containerGuid"></param>
        /// <returns>True if a Dm2 focus action was replaced.</returns>
        private bool AddActionToStateMachine(string pageGuid, string containerGuid)
        {
            // Applications are found by exact, case-sensitive Name: "DM2", "Dm1" and "Screen".
            // With no DM2 application the method returns false before anything is changed.
            var dm2 = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == "DM2");
            var dm1 = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == "Dm1");
            var stack = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == "Screen");
            if (dm2 == null)
            {
                return false;
            }

            // These are the DM2 fault-request and arrow actions to be moved. Below them are the
            // Dm1 actions that replace them.
            var requestDm2Faults = dm2.AppActions.FirstOrDefault(x => x.ActionName == "Dm2GetFaults");
            var upArrow = dm2.AppActions.FirstOrDefault(x => x.ActionName == "Dm2UpArrow");
            var downArrow = dm2.AppActions.FirstOrDefault(x => x.ActionName == "Dm2DownArrow");

            var upgradedRequestFaults = dm1.AppActions.FirstOrDefault(x => x.ActionName == "DM2RequestFaults");
            var upgradedUpArrow = dm1.AppActions.FirstOrDefault(x => x.ActionName == "DM2GoToPrevious");
            var upgradedDownArrow = dm1.AppActions.FirstOrDefault(x => x.ActionName == "DM2GoToNext");

            var enterFocus = dm2.AppActions.FirstOrDefault(x => x.ActionName == "Dm2EnterFocus");
            var leaveFocus = dm2.AppActions.FirstOrDefault(x => x.ActionName == "Dm2LeaveFocus");

            // The Screen application's Show and Hide actions; their Parent guid is used as the
            // application of the new stack actions.
            var push = stack.AppActions.FirstOrDefault(x => x.ActionName == "Show");
            var pop = stack.AppActions.FirstOrDefault(x => x.ActionName == "Hide");

            var foundDm2StateAction = false;

            foreach (var machine in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
            {
                // States are copied with ToList because a new state may be added to machine.States
                // while they are being looped over.
                foreach (var sm in machine.States.ToList())
                {
                    // For the initial state, each transition with EventDescription
                    // "Dm2SendRequest" adds an empty state and makes it the initial state. With
                    // two such transitions, two states are added and the second one becomes
                    // initial.
                    if (machine.InitialState == sm.GuidAsString)
                    {
                        foreach (var transition in sm.StateTransitions)
                        {

                            if (transition.EventDescription == "Dm2SendRequest")
                            {
                                //For starting DM2 with touch
                                var newInitialState = new State()
                                {
                                    Name = "Upgrade Null State"
                                };
                                machine.States.Add(newInitialState);
                                machine.InitialState = newInitialState.GuidAsString;
                            }
                        }

                    }

                    // The actions are copied with ToArray because the loop inserts into and
                    // removes from sm.StateActions.
                    foreach (var transition in sm.StateActions.ToArray())
                    {
                        // The enter-focus action is replaced by two Show copies taken from it.
                        // Each copy is inserted at the original's current index, so the order
                        // stays page, then container. For example, [A, Enter, B] becomes [A,
                        // ShowPage, ShowContainer, B].
                        if (transition.ActionName == enterFocus.GuidAsString && pageGuid != null)
                        {
                            foundDm2StateAction = true;
                            var canPush = transition.Copy(true);
                            canPush.ActionApplication = push.Parent.GuidAsString;
                            canPush.ActionName = push.GuidAsString;
                            canPush.ActionData = pageGuid;
                            sm.StateActions.Insert(sm.StateActions.IndexOf(transition), canPush);

                            var canPushContainer = transition.Copy(true);
                            canPushContainer.ActionApplication = push.Parent.GuidAsString;
                            canPushContainer.ActionName = push.GuidAsString;
                            canPushContainer.ActionData = containerGuid;
                            sm.StateActions.Insert(sm.StateActions.IndexOf(transition), canPushContainer);

                            sm.StateActions.Remove(transition);
                        }
                        else if (transition.ActionName == leaveFocus.GuidAsString && pageGuid != null)
                        {
                            foundDm2StateAction = true;
                            var canPushContainer = transition.Copy(true);
                            canPushContainer.ActionApplication = pop.Parent.GuidAsString;
                            canPushContainer.ActionName = pop.GuidAsString;
                            canPushContainer.ActionData = pageGuid;                            
                            sm.StateActions.Insert(sm.StateActions.IndexOf(transition), canPushContainer);

                            var canPop = transition.Copy(true);
                            canPop.ActionApplication = pop.Parent.GuidAsString;
                            canPop.ActionName = pop.GuidAsString;
                            canPop.ActionData = containerGuid;
                            sm.StateActions.Insert(sm.StateActions.IndexOf(transition), canPop);
    
                            sm.StateActions.Remove(transition);
                        }
                        else if (transition.ActionName == requestDm2Faults.GuidAsString)
                        {
                            transition.ActionName = upgradedRequestFaults.GuidAsString;
                            transition.ActionApplication = dm1.GuidAsString;
                        }
                        else if (transition.ActionName == upArrow.GuidAsString)
                        {
                            transition.ActionName = upgradedUpArrow.GuidAsString;
                            transition.ActionApplication = dm1.GuidAsString;
                        }
                        else if (transition.ActionName == downArrow.GuidAsString)
                        {
                            transition.ActionName = upgradedDownArrow.GuidAsString;
                            transition.ActionApplication = dm1.GuidAsString;
                        }
                    }
                }
            }
            // Event actions are redirected to Dm1 the same way. An action that already pointed at
            // Dm1's request-faults action is removed, while one redirected in this pass is kept.
            // For example, [Dm1 request, Dm2GetFaults] becomes a single redirected request.
            foreach (var eventStack in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
            {
                foreach(var eventAction in eventStack.EventActions.ToArray())
                {
                    if (eventAction.ActionName == requestDm2Faults.GuidAsString)
                    {
                        eventAction.ActionName = upgradedRequestFaults.GuidAsString;
                        eventAction.ActionApplication = dm1.GuidAsString;
                    }
                    else if (eventAction.ActionName == upArrow.GuidAsString)
                    {
                        eventAction.ActionName = upgradedUpArrow.GuidAsString;
                        eventAction.ActionApplication = dm1.GuidAsString;
                    }
                    else if (eventAction.ActionName == downArrow.GuidAsString)
                    {
                        eventAction.ActionName = upgradedDownArrow.GuidAsString;
                        eventAction.ActionApplication = dm1.GuidAsString;
                    } 
                    else if (eventAction.ActionName == upgradedRequestFaults.GuidAsString)
                    {
                        eventStack.EventActions.Remove(eventAction);
                    }
                }
            }
            // True only if some state held a DM2 enter or leave focus action, which is what makes
            // UpgradeData place the page on the fixed stack.
            return foundDm2StateAction;
        }

        /// <summary>
        /// Adds the variables from the Dm2 emulator to the configurations app data.
        /// </summary>
        private void AddDMVariables(Dictionary<string, string> variables, XElement dmData)
        {
            //Status Variable
            var varStatus = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "DM2.Status");
            // When the status variable is missing, a new one is created with five enumerations, 0
            // to 4: OK, requesting, receiving, timeout and no stored codes. Their display text
            // comes from the matching emulator elements.
            if (varStatus == null)
            {
                varStatus = new Variable() { Name = "DM2.Header.Status", InitialValue = 0.0 };
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(varStatus);
                var enumStatus = new VariableEnumeration() { Value = 0, Name = "StatusOK", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("StatusOk").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 1, Name = "StatusRequesting", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("StatusRequesting").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 2, Name = "StatusReceiving", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("StatusReceiving").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 3, Name = "StatusTimeout", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("StatusTimeout").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 4, Name = "StatusNoStoredCodes", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("StatusNoStoredCodes").Value);
                varStatus.Enumerations.Add(enumStatus);
            }
            // Whether found or created, the guid is stored under "DM2.Header.Status", the key
            // CreateDM2Widgets reads.
            variables.Add("DM2.Header.Status", varStatus.GuidAsString);

            // The popup status is a separate five-value variable, built the same way but with its
            // display text taken from the Popup* emulator elements.
            varStatus = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "DM2.PopupStatus");
            if (varStatus == null)
            {
                varStatus = new Variable() { Name = "DM2.Popup.Status", InitialValue = 0.0 };
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(varStatus);
                var enumStatus = new VariableEnumeration() { Value = 0, Name = "PopupStatusOK", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("PopupOk").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 1, Name = "PopupStatusRequesting", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("PopupRequesting").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 2, Name = "PopupStatusReceiving", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("PopupReceiving").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 3, Name = "PopupStatusTimeout", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("PopupTimeout").Value);
                varStatus.Enumerations.Add(enumStatus);
                enumStatus = new VariableEnumeration() { Value = 4, Name = "PopupStatusNoStoredCodes", DisplayValue = new StringInstanceSet() };
                ((ICustomSerializerData)enumStatus.DisplayValue).SetData(dmData.Element("PopupNoStoredCodes").Value);
                varStatus.Enumerations.Add(enumStatus);
            }
            variables.Add("DM2.Popup.Status", varStatus.GuidAsString);

            // A plain 0/1-style variable with no enumerations, used as the lamp that shows the
            // popup container.
            varStatus = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "DM2.PopupShowing");
            if (varStatus == null)
            {
                varStatus = new Variable() { Name = "DM2.Popup.Showing", InitialValue = 0.0 };
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(varStatus);
            }
            variables.Add("DM2.Popup.Showing", varStatus.GuidAsString);

            varStatus = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "DM2.SelectedRow");
            if (varStatus == null)
            {
                // The selected row starts at 1, and the background rectangle's lamp is bound to
                // it.
                varStatus = new Variable() { Name = "DM2.SelectedRow", InitialValue = 1.0 };
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(varStatus);
            }
            variables.Add("DM2.SelectedRow", varStatus.GuidAsString);
            // The list-position percentages and the total fault count feed the two bar gauges and
            // their lamps. Each starts at 0.
            varStatus = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Dm2.ListPositionPercentStart");
            if (varStatus == null)
            {
                varStatus = new Variable() { Name = "Dm2.ListPositionPercentStart", InitialValue = 0.0 };
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(varStatus);
            }
            variables.Add("Dm2.ListPositionPercentStart", varStatus.GuidAsString);
            varStatus = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Dm2.ListPositionPercentEnd");
            if (varStatus == null)
            {
                varStatus = new Variable() { Name = "Dm2.ListPositionPercentEnd", InitialValue = 0.0 };
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(varStatus);
            }
            variables.Add("Dm2.ListPositionPercentEnd", varStatus.GuidAsString);
            varStatus = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Dm2.TotalFaultsInList");
            if (varStatus == null)
            {
                varStatus = new Variable() { Name = "Dm2.TotalFaultsInList", InitialValue = 0.0 };
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(varStatus);
            }
            variables.Add("Dm2.TotalFaultsInList", varStatus.GuidAsString);


            //Reserved Strings
            CreateStringVariable(variables, "DM2.Header.Source");
            // Header reserved strings. Source, Description and Correction may already exist from
            // the renames in UpgradeData.
            CreateStringVariable(variables, "DM2.Header.Plug");
            CreateStringVariable(variables, "DM2.Header.SPN");
            CreateStringVariable(variables, "DM2.Header.FMI");
            CreateStringVariable(variables, "DM2.Header.Count");
            CreateStringVariable(variables, "DM2.Header.Description");
            CreateStringVariable(variables, "DM2.Header.Correction");

            //Save this data to the configuration
            var app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(n => n.ApplicationName == "Dm1").First();
            // First throws when no application has ApplicationName "Dm1". Note that this lookup
            // uses ApplicationName, while AddActionToStateMachine matches on Name.
            var canAppData = app.ApplicationDataEntity as DMData;
            if (canAppData == null)
            {
                // Any data entity that is not a DMData is replaced by a new DMData.
                app.ApplicationDataEntity = canAppData = new DMData();
            }
            // Ten table rows, matching the loop below.
            canAppData.DM2TableRows = 10;

            // i runs from 1 to 10 inclusive, creating six strings per row (names such as
            // "DM2.Table.Source.1" through "DM2.Table.Description.10"), 60 in all.
            for (var i = 1; i <= 10; i++)
            {
                
                CreateStringVariable(variables, "DM2.Table.Source." + i);
                CreateStringVariable(variables, "DM2.Table.Plug." + i);
                CreateStringVariable(variables, "DM2.Table.SPN." + i);
                CreateStringVariable(variables, "DM2.Table.FMI." + i);
                CreateStringVariable(variables, "DM2.Table.Count." + i);
                CreateStringVariable(variables, "DM2.Table.Description." + i);
            }
        }

        /// <summary>
        /// Returns the reserved string with this exact name, creating and registering a new one
        /// when none exists. In both cases its guid is added to variables under the name, so asking
        /// for the same name twice with one dictionary throws.
        /// </summary>
        private static ReservedString CreateStringVariable(Dictionary<string, string> variables, string name)
        {
            var dm2EmulatorData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == name);
            if (dm2EmulatorData == null)
            {
                dm2EmulatorData = new ReservedString();
                // The guid is taken from the new object before its name is set, and it is that
                // guid the widgets reference.
                variables.Add(name, dm2EmulatorData.GuidAsString);
                dm2EmulatorData.Name = name;
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(dm2EmulatorData);
            }
            else
            {
                variables.Add(name, dm2EmulatorData.GuidAsString);
            }
            return dm2EmulatorData;
        }
    }
}
