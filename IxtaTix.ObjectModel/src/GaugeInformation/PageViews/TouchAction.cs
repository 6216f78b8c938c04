/*
 * A touch action maps a touch gesture on a screen object (tap, start, continue or release) to a
 * page view transition, to an event through the base class, or to both. MapDescription turns those
 * guids into display names. Validation checks that any target exists. For export, a view target is
 * carried by page view name in ExternalKey. Importing adds the action to the reprocess list, and
 * ReprocessImport later resolves that name back to a guid. Event targets go through the base
 * class's export and import.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;


namespace IxtaTix.ObjectModel.GaugeInformation.PageViews
{
    public class TouchAction : EventMappingEntityBase
    {
        #region Constructors

        public TouchAction()
        {
            // A parameterless action defaults to a tap.
            this.TouchActionType = PageViews.TouchActionType.Tap;
        }

        public TouchAction(String gaugeId, String type)
        {
            GaugeId = gaugeId;
            // The type string is matched by substring against the enum names, in the order Start,
            // Continue, Release, and anything else becomes Tap. For example, "OnRelease" gives
            // Release, and a string holding both "Start" and "Release" gives Start. type must not
            // be null.
            if (type.Contains(TouchActionType.Start.ToString()))
            {
                this.TouchActionType = PageViews.TouchActionType.Start;
            }
            else if (type.Contains(TouchActionType.Continue.ToString()))
            {
                this.TouchActionType = PageViews.TouchActionType.Continue;
            }
            else if (type.Contains(TouchActionType.Release.ToString()))
            {
                this.TouchActionType = PageViews.TouchActionType.Release;
            }
            else
            {
                this.TouchActionType = PageViews.TouchActionType.Tap;
            }
        }

        #endregion

        #region Entity Properties

        public static readonly EntityClass SwipeActionClass = new EntityClass("TouchAction");

        public static readonly EntityPointerProperty MappedViewProperty = new EntityPointerProperty(104, "MappedView");
        public static readonly EntityProperty TouchActionTypeProperty = new EntityProperty(105, "TouchActionType");
        public static readonly EntityPointerProperty GaugeIdProperty = new EntityPointerProperty(106, "GaugeId");

        public String GaugeId
        {
            get { return GetValue<string>(GaugeIdProperty); }
            set { SetValue(GaugeIdProperty, value); }
        }

        public String MappedView
        {
            get { return GetValue<string>(MappedViewProperty); }
            set { SetValue(MappedViewProperty, value); }
        }

        public TouchActionType TouchActionType
        {
            get { return GetValue<TouchActionType>(TouchActionTypeProperty); }
            set { SetValue(TouchActionTypeProperty, value); }
        }

        #endregion

        #region Properties

        public const string UndefinedText = "(Undefined)";
        private const string NotMapped = "(Not Mapped)";

        public string MapDescription
        {
            get
            {
                // A view target is searched first. If MappedView resolves, the view name is
                // returned even when an event is also mapped. If MappedView does not resolve, the
                // lookup falls through to the event.
                if (!String.IsNullOrEmpty(MappedView))
                {
                    foreach (Layer layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                    {
                        foreach (PageView page in layer.PageViews)
                        {
                            if (page.GuidAsString == MappedView)
                            {
                                return page.Name;
                            }
                        }
                    }
                }
                    
                if (!String.IsNullOrEmpty(MappedEvent))
                {
                    foreach (ConfigurationEventBase evt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                    {
                        if (evt.GuidAsString == MappedEvent)
                        {
                            return evt.Name;
                        }
                    }
                    // The disabled guid is checked only after no configured event has matched, and
                    // it is shown by its fixed name.
                    if (MappedEvent == ConfigurationEventBase.DISABLED_EVENT_GUID)
                    {
                        return ConfigurationEventBase.DISABLED_EVENT_NAME;
                    }
                }
                
                // "(Undefined)" is returned when neither guid resolves or both are empty.
                return UndefinedText;
            }
        }

        #endregion

        #region Validation

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // Error messages use thisObject.DisplayName, so validation expects the parent to be a
            // ScreenObject.
            ScreenObject thisObject = Parent as ScreenObject;

            // Having neither target is one error. The event and view checks below run
            // independently, so an action with both has both verified.
            if (String.IsNullOrEmpty(MappedEvent) && String.IsNullOrEmpty(MappedView))
            {
                validationItems.Add(new ValidationError("No event or view transition in touch action on " + thisObject.DisplayName, "Touch Action", ErrorLevel.Critical, thisObject));
            }

            if (!String.IsNullOrEmpty(MappedEvent))
            {
                Dictionary<string, ConfigurationEventBase> evts = new Dictionary<string, ConfigurationEventBase>();
                foreach (ConfigurationEventBase evt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    evts.Add(evt.GuidAsString, evt);
                }

                // The event is valid if the configuration's events contain its guid, or if it is
                // the disabled event guid.
                if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FindByKey(MappedEvent) == null && MappedEvent != ConfigurationEventBase.DISABLED_EVENT_GUID)
                {
                    validationItems.Add(new ValidationError("Invalid event in touch action on " + thisObject.DisplayName, "Touch Action", ErrorLevel.Critical, thisObject));
                }
            }

            if(!String.IsNullOrEmpty(MappedView))
            {
                // The lookup covers page views in every layer. As in PageViewConfiguration, a
                // repeated guid makes Add throw.
                Dictionary<string, PageView> pageViews = new Dictionary<string, PageView>();
                foreach (Layer layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    foreach (PageView pageView in layer.PageViews)
                    {
                        pageViews.Add(pageView.GuidAsString, pageView);
                    }
                }

                if (!pageViews.ContainsKey(MappedView))
                {
                    validationItems.Add(new ValidationError("Invalid view transition in touch action on " + thisObject.DisplayName, "Touch Action", ErrorLevel.Critical, thisObject));
                }
            }
        }

        #endregion

        #region Export and Import

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // With no collection, nothing is exported and ExternalKey is not set.
            if (validationitems == null)
                return;

            // A view target is exported by name. Each page view with the matching guid sets
            // ExternalKey and adds an ErrorLevel.None dependency note. If none matches,
            // ExternalKey is left unchanged. The base export runs only for event-only actions.
            if (!String.IsNullOrEmpty(MappedView))
            {
                foreach (Layer layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    foreach (PageView pageView in layer.PageViews)
                    {
                        if (pageView.GuidAsString == MappedView)
                        {
                            this.ExternalKey = pageView.Name;
                            validationitems.Add(new ValidationError("A Page View is dependent on the Page View " + pageView.Name, "Export", ErrorLevel.None, pageView));
                        }
                    }
                }
            }
            else if (!String.IsNullOrEmpty(MappedEvent))
            {
                base.PrepareForExport(package, validationitems);
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            // A null list returns before any import work, so the action is never queued for
            // reprocessing.
            if (reprocessItems == null)
                return;

            if (!String.IsNullOrEmpty(MappedEvent))
            {
                base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            }

            // Every imported action is queued, so the view name in ExternalKey can be resolved
            // once the page views are in place.
            reprocessItems.Add(this);
        }

        public override void ReprocessImport(Dictionary<string, string> renamedItems)
        {
            if (!String.IsNullOrEmpty(MappedView))
            {
                foreach (Layer layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    foreach (PageView pageView in layer.PageViews)
                    {
                        // Binding is by name. If several page views share the name, the last one
                        // found across the layers wins. If none matches, MappedView keeps its old
                        // guid.
                        if (pageView.Name == this.ExternalKey)
                        {
                            MappedView = pageView.GuidAsString;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
