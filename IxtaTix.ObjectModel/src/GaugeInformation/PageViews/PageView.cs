/*
 * PageView is a named view of one page in a layer. It stores the page's guid, a trigger map, the
 * gauges it shows and its view events, all as entity properties read and written through GetValue
 * and SetValue. When the view is deleted, it removes its trigger map from the configuration and
 * detaches or edits the touch actions that point to it. In two serializer formats,
 * SerializationStarted fills GaugeViewData with the object ids of the page items in Gauges, and
 * SerializationCompleted clears it again, so the two calls go together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation.PageViews
{
    /// <summary>
    /// Summary description for PageView.
    /// </summary>
    public class PageView : EntityBase, IHasName, ICacheable
    {
        public static readonly EntityClass PageViewClass = new EntityClass("PageView");

        public static readonly EntityPointerProperty TriggerMapProperty = new EntityPointerProperty(100, "TriggerMap");
        public static readonly EntityProperty NameProperty = new EntityProperty(101, "Name") { Label = "Name", SerializationType = SerializerFormats.ConfigToolFormat };

        public static readonly EntityProperty StartupViewProperty = new EntityProperty(102, "StartupView") { Label = "Startup View" };

        public static readonly EntityPointerProperty PageProperty = new EntityPointerProperty(103, "Page") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty GaugesProperty = new EntityProperty(104, "Gauges", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty EventsProperty = new EntityProperty(105, "Events");
        /// <summary>
        /// GaugeViewData holds a derived list that is only set between SerializationStarted and
        /// SerializationCompleted.
        /// </summary>
        public static readonly EntityProperty GaugeViewDataProperty = new EntityProperty(106, "GaugeViewData");


        /// <summary>
        /// Selected is a plain auto-property. It is not stored through SetValue like the entity
        /// properties.
        /// </summary>
        public bool Selected { get; set; }

        public string TriggerMap
        {
            get { return GetValue<string>(TriggerMapProperty); }
            set { SetValue(TriggerMapProperty, value); }
        }

        public List<int> GaugeViewData
        {
            get { return GetValue<List<int>>(GaugeViewDataProperty); }
            set { SetValue(GaugeViewDataProperty, value); }
        }

        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }


        public string Page
        {
            get { return GetValue<string>(PageProperty); }
            set { SetValue(PageProperty, value); }
        }

        public EntityCollection<GaugeView> Gauges
        {
            get { return GetValue<EntityCollection<GaugeView>>(GaugesProperty); }
            // The setter ignores null, so the collection created in the constructor can be
            // replaced but never cleared to null.
            private set { if (value != null) { SetValue(GaugesProperty, value); } }
        }

        public EntityCollection<ViewEvent> Events
        {
            get { return GetValue<EntityCollection<ViewEvent>>(EventsProperty); }
            private set { if (value != null) { SetValue(EventsProperty, value); } }
        }

        public bool StartupView
        {
            get { return GetValue<bool>(StartupViewProperty); }
            set { SetValue(StartupViewProperty, value); }
        }

        public PageView()
        {
            Gauges = new EntityCollection<GaugeView>();
            Events = new EntityCollection<ViewEvent>();
            // PageViewConfiguration validation requires exactly one startup view per layer, so a
            // new view never adds a second one by default.
            this.StartupView = false;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Called when the entity is being deleted.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            // The trigger map is matched by guid string. The loop stops at the first match, so
            // only one map is removed, and enumeration does not go on after the collection has
            // changed.
            foreach (TriggerMap map in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.TriggerMaps)
            {
                if (map.GuidAsString == this.TriggerMap)
                {
                    ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.TriggerMaps.Remove(map);
                    break;
                }
            }

            //Remove any reference to this view that is in a touch action.

            foreach (ValidationError error in this.FindReferencedEntities(this))
            {
                // Each referencing entity comes back as ValidationError.Entity. Only touch actions
                // whose MappedView is this view are changed.
                TouchAction touchAction = error.Entity as TouchAction;
                if (touchAction != null)
                {
                    if (touchAction.MappedView == this.GuidAsString)
                    {
                        // A touch action with no mapped event exists only for the view transition.
                        // It is cleared from its parent's slot for its type and then deleted. One
                        // that also maps an event keeps the event and only loses the view.
                        if (String.IsNullOrEmpty(touchAction.MappedEvent))
                        {
                            PositionedObject positionedObject = touchAction.Parent as PositionedObject;
                            // If the parent is not a PositionedObject, the touch action is left as
                            // it is and is not deleted.
                            if (positionedObject != null)
                            {
                                if (touchAction.TouchActionType == TouchActionType.Tap)
                                {
                                    positionedObject.TouchAction = null;
                                }
                                else if (touchAction.TouchActionType == TouchActionType.Continue)
                                {
                                    positionedObject.TouchActionContinue = null;
                                }
                                else if (touchAction.TouchActionType == TouchActionType.Release)
                                {
                                    positionedObject.TouchActionRelease = null;
                                }
                                else if (touchAction.TouchActionType == TouchActionType.Start)
                                {
                                    positionedObject.TouchActionStart = null;
                                }

                                ((IEntity)touchAction).Delete();
                            }
                        }
                        else
                        {
                            touchAction.MappedView = String.Empty;
                        }
                    }
                }
            }
        }

        public override IUndoManager FindUndoManager()
        {
            if(this.Parent != null && this.Parent is Layer)
            {
                // The undo manager is the Page in the parent layer whose guid matches Page. This
                // returns null when no page matches or the parent is not a Layer.
                return ((Layer)this.Parent).Pages.Where(item => item.GuidAsString == this.Page).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Does an entity in this PageView have a specific guid.
        /// </summary>
        /// <param name="gaugeGuid"></param>
        /// <returns></returns>
        public bool ContainsGauge(string gaugeGuid)
        {
            // This is a linear scan comparing each GaugeView's GaugeId with the given guid string.
            foreach (GaugeView item in Gauges)
            {
                if (item.GaugeId == gaugeGuid)
                {
                    return true;
                }
            }
            return false;
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            Arg.ValidateNotNull("serializer", serializer);
            base.SerializationStarted(serializer);
            // Format is compared for equality. A serializer with only ConfigToolFormat set, for
            // example, does not match the combined value and leaves GaugeViewData unset.
            if (serializer.Format == (SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) || serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // This requires the view's parent to be a Layer.
                foreach (Page page in (Parent as Layer).Pages)
                {
                    if (page.GuidAsString == this.Page)
                    {
                        List<int> ids = new List<int>();
                        // The page itself can be one of the gauges. Its id goes first, followed by
                        // its children's ids in Children order. For example, with page id 5 in
                        // Gauges and children 7 and 9 where only 9 is in Gauges, the list is [5,
                        // 9].
                        if (ContainsGauge(page.GuidAsString))
                        {
                            ids.Add(page.ObjectId);
                        }
                        foreach (PositionedObject item in page.Children)
                        {
                            if (this.ContainsGauge(item.GuidAsString))
                            {
                                ids.Add(item.ObjectId);
                            }
                        }
                        // If no page matches Page, GaugeViewData keeps its previous value.
                        this.GaugeViewData = ids;
                    }
                }
            }
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            if (entityDataSerializer.Format == (SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) || entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // The derived list is dropped after output, so it does not stay on the entity
                // outside serialization.
                this.GaugeViewData = null;
            }
        }
    }
}
