/*
 * PageViewConfiguration is the root of the page view setup. It owns the layers, trigger maps,
 * container widget definitions and toolbox groups. The two widget collections are marked to be
 * skipped in binary formats, both on construction and again after deserialization, so the flag
 * holds for new and for loaded instances. Validation first builds guid lookups of page views,
 * events and triggers. It then checks the startup views of each layer and the trigger mappings and
 * view events of each page view. It also removes trigger mappings whose trigger no longer exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation.PageViews
{
    /// <summary>
    /// Summary description for Page View.
    /// </summary>
    public class PageViewConfiguration : EntityBase
    {
        public static readonly EntityClass PageViewConfigurationClass = new EntityClass("PageViewConfiguration");

        public static readonly EntityProperty LayersProperty = new EntityProperty(101, "Layers");
        public static readonly EntityProperty TriggerMapsProperty = new EntityProperty(102, "TriggerMaps");
        public static readonly EntityProperty ContainerWidgetDefinitionsProperty = new EntityProperty(304, "ContainerWidgetDefinitions", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ToolboxGroupsProperty = new EntityProperty(305, "ToolboxGroups", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public EntityCollection<ContainerWidget> ContainerWidgetDefinitions
        {
            get { return GetValue<EntityCollection<ContainerWidget>>(ContainerWidgetDefinitionsProperty); }
            set { SetValue(ContainerWidgetDefinitionsProperty, value); }
        }

        public EntityCollection<ContainerWidget> ToolboxGroups
        {
            get { return GetValue<EntityCollection<ContainerWidget>>(ToolboxGroupsProperty); }
            set { SetValue(ToolboxGroupsProperty, value); }
        }

        public EntityCollection<TriggerMap> TriggerMaps
        {
            get { return GetValue<EntityCollection<TriggerMap>>(TriggerMapsProperty); }
            private set { if (value != null) { SetValue(TriggerMapsProperty, value); } }
        }

        public EntityCollection<Layer> Layers
        {
            get { return GetValue<EntityCollection<Layer>>(LayersProperty); }
            private set { if (value != null) { SetValue(LayersProperty, value); } }
        }

        public PageViewConfiguration()
        {
            Layers = new EntityCollection<Layer>();
            TriggerMaps = new EntityCollection<TriggerMap>();
            ContainerWidgetDefinitions = new EntityCollection<ContainerWidget>();
            ToolboxGroups = new EntityCollection<ContainerWidget>();

            ContainerWidgetDefinitions.IgnoreInBinaryFormats = true;
            ToolboxGroups.IgnoreInBinaryFormats = true;
        }

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            ContainerWidgetDefinitions.IgnoreInBinaryFormats = true;
            ToolboxGroups.IgnoreInBinaryFormats = true;
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            // With no collection to report into, validation returns before even the base checks
            // run.
            if (validationItems == null) return;

            base.OnValidate(validationItems);
            Dictionary<string, PageView> pageViews = new Dictionary<string, PageView>();
            foreach (Layer layer in this.Layers)
            {
                foreach (PageView pageView in layer.PageViews)
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, so two page views
                    // with the same guid in any layers stop validation here.
                    pageViews.Add(pageView.GuidAsString, pageView);
                }
            }

            Dictionary<string, ConfigurationEventBase> evts = new Dictionary<string, ConfigurationEventBase>();
            foreach (ConfigurationEventBase evt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
            {
                evts.Add(evt.GuidAsString, evt);
            }

            Dictionary<string, Trigger> triggers = new Dictionary<string, Trigger>();
            foreach (Trigger trigger in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Triggers)
            {
                triggers.Add(trigger.GuidAsString, trigger);
            }

            foreach (Layer layer in Layers)
            {
                // Layers flagged IgnoreInBinaryFormats are exempt from the startup view rule.
                if (!layer.IgnoreInBinaryFormats)
                {
                    int count = layer.PageViews.Where(item => item.StartupView == true).Count();
                    // Zero startup views and two or more both give one critical error per layer.
                    // For example, three startup views in one layer give a single error.
                    if (count != 1)
                        validationItems.Add(new ValidationError("No Startup View (or more than one) was found for the layer - "
                            + layer.Name + " . Please select a startup view for this layer.", "Startup Views", ErrorLevel.Critical, null));
                }
            }

            foreach (PageView pageView in pageViews.Values)
            {
                //We are now building the trigger maps.  Are they set?
                foreach (var entity in this.TriggerMaps)
                {
                    TriggerMap triggerMap = entity;
                    // Every trigger map is checked against this view's TriggerMap guid. The loop
                    // does not stop after a match.
                    if (triggerMap.GuidAsString == pageView.TriggerMap)
                    {
                        // The mappings are copied to an array so that entries can be removed from
                        // TriggerMappings while looping.
                        TriggerMapping[] mappings = triggerMap.TriggerMappings.ToArray();
                        foreach (TriggerMapping triggerMapping in mappings)
                        {
                            // A mapping whose trigger no longer exists is removed without any
                            // error, so validation edits the configuration.
                            if (!triggers.ContainsKey(triggerMapping.MappedTrigger))
                            {
                                triggerMap.TriggerMappings.Remove(triggerMapping);
                            }
                            else
                            {
                                // This is an event error when a mapped event is unknown, or when
                                // the mapping has neither an event nor a view.
                                if ((!String.IsNullOrEmpty(triggerMapping.MappedEvent) && !evts.ContainsKey(triggerMapping.MappedEvent)) ||
                                    (String.IsNullOrEmpty(triggerMapping.MappedEvent) && String.IsNullOrEmpty(triggerMapping.MappedView)))
                                {
                                    // The disabled event guid is exempt, so a mapping deliberately
                                    // disabled is not reported as invalid.
                                    if (triggerMapping.MappedEvent != ConfigurationEventBase.DISABLED_EVENT_GUID)
                                    {
                                        validationItems.Add(new ValidationError("Invalid event in page view \"" + pageView.Name + "\" on \"" + triggers[triggerMapping.MappedTrigger].TriggerName + "\"", "Page View", ErrorLevel.Critical, pageView));
                                    }
                                }

                                // A view transition must name the guid of a page view that exists
                                // in one of this configuration's layers.
                                if (!String.IsNullOrEmpty(triggerMapping.MappedView) && !pageViews.ContainsKey(triggerMapping.MappedView))
                                {
                                    validationItems.Add(new ValidationError("Invalid view transition in page view \"" + pageView.Name + "\" on \"" + triggers[triggerMapping.MappedTrigger].TriggerName + "\"", "Page View", ErrorLevel.Critical, pageView));
                                }
                            }
                        }
                    }
                }

                foreach (ViewEvent viewEvent in pageView.Events)
                {
                    // The else-if means a view event gets at most one of these two event errors.
                    // An unknown event takes priority over the disabled-name check.
                    if (!String.IsNullOrEmpty(viewEvent.MappedEvent) && !evts.ContainsKey(viewEvent.MappedEvent))
                    {
                        validationItems.Add(new ValidationError("On Show Event in advanced event list on page view \"" + pageView.Name + "\" is invalid.", "Page View", ErrorLevel.Critical, pageView));
                    }
                    else if (viewEvent.EventDescription == ConfigurationEventBase.DISABLED_EVENT_NAME)
                    {
                        validationItems.Add(new ValidationError("On Show Event in advanced event list on page view \"" + pageView.Name + "\" is not mapped.  Delete the advanced page view event or map it to an event.", "Page View", ErrorLevel.Critical, pageView));
                    }


                    // The description also catches origins whose guid exists but is not found by
                    // ViewEvent's lookup. That lookup skips layers with a negative LayerIndex and
                    // returns "(Undefined)".
                    if ((!String.IsNullOrEmpty(viewEvent.OriginView) && !pageViews.ContainsKey(viewEvent.OriginView)) || viewEvent.OriginViewDescription.Contains("(Undefined)"))
                    {
                        validationItems.Add(new ValidationError("Origin View in advanced event list on page view \"" + pageView.Name + "\" is invalid.", "Page View", ErrorLevel.Critical, pageView));
                    }
                }
            }
        }
    }
}
