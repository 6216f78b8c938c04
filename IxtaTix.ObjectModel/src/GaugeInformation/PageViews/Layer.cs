/*
 * Models a layer entity that holds collections of page views, pages and touch actions, plus a
 * name, an index, a remember-view flag and a reserved integer. Each value is stored under a
 * numbered entity property whose format flags decide which serializers write it. The constructor
 * fills all three collections, so the getters have values from the start. Before serialization,
 * when the serializer's format is one the touch-action property is saved in, the layer clears its
 * TouchActions and refills it with deep copies of the TouchAction entities gathered from itself.
 * It throws OperationCanceledException if cancellation is requested partway through.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using System.Threading;
namespace IxtaTix.ObjectModel.GaugeInformation.PageViews
{
    public class Layer : EntityBase, IHasName
    {
        public static readonly EntityClass LayerClass = new EntityClass("Layer");
        public static readonly EntityProperty PageViewsProperty = new EntityProperty(100, "PageViews");
        public static readonly EntityProperty RememberViewProperty = new EntityProperty(101, "RememberView");
        public static readonly EntityProperty LayerIndexProperty = new EntityProperty(102, "LayerIndex");
        /// <summary>
        /// Name and Pages carry both the ConfigToolFormat and LargeDeviceFormat flags, while
        /// TouchActions and Reserved carry only LargeDeviceFormat. The first three properties use
        /// the constructor with no format argument.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(103, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty TouchActionsProperty = new EntityProperty(105, "TouchActions", SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty PagesProperty = new EntityProperty(106, "Pages", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ReservedProperty = new EntityProperty(107, "Reserved", SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// ShowLayerInDesigner and Tag are plain auto-properties held apart from the GetValue and
        /// SetValue store that backs the other members.
        /// </summary>
        public bool ShowLayerInDesigner { get; set; }

        public object? Tag { get; set; }
        public EntityCollection<Page> Pages
        {
            get
            {
                return GetValue<EntityCollection<Page>>(PagesProperty);
            }
            set
            {
                SetValue(PagesProperty, value);
            }
        }

        public EntityCollection<PageView> PageViews
        {
            get
            {
                return GetValue<EntityCollection<PageView>>(PageViewsProperty);
            }
            private set
            {
                // A null value is ignored, so the collection set by the constructor stays in
                // place.
                if (value is not null)
                {
                    SetValue(PageViewsProperty, value);
                }
            }
        }
        public EntityCollection<TouchAction>? TouchActions
        {
            get
            {
                return GetValue<EntityCollection<TouchAction>>(TouchActionsProperty);
            }
            private set
            {
                if (value is not null)
                {
                    SetValue(TouchActionsProperty, value);
                }
            }
        }
        public bool RememberView
        {
            get
            {
                return GetValue<bool>(RememberViewProperty);
            }
            set
            {
                SetValue(RememberViewProperty, value);
            }
        }
        public int LayerIndex
        {
            get
            {
                return GetValue<int>(LayerIndexProperty);
            }
            set
            {
                SetValue(LayerIndexProperty, value);
            }
        }

        public int Reserved
        {
            get
            {
                return GetValue<int>(ReservedProperty);
            }
            set
            {
                SetValue(ReservedProperty, value);
            }
        }
        public string Name
        {
            get
            {
                return GetValue<string>(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        public Layer() : base()
        {
            PageViews = new EntityCollection<PageView>();

            TouchActions = new EntityCollection<TouchAction>();
            
            Pages = new EntityCollection<Page>();

            ShowLayerInDesigner = false;
        }

        public override void PrepareForSerialization(EntityDataSerializer serializer, CancellationTokenSource cancellationTokenSource)
        {
            base.PrepareForSerialization(serializer, cancellationTokenSource);
            // The refresh runs only when the serializer's format is among TouchActionsProperty's
            // SerializationType flags, here LargeDeviceFormat.
            if (TouchActionsProperty.SerializationType.HasFlag(serializer.Format))
            {
                // Clearing first keeps repeated saves from stacking the same actions again on top
                // of earlier ones.
                TouchActions.Clear();
                var actions = this.GatherEntities<TouchAction>(false, false);
                foreach (var item in actions)
                {
                    // Cancellation is checked once per item, and the ?. lets a null source skip
                    // the check. Items already added stay in TouchActions when the exception is
                    // thrown.
                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        throw new OperationCanceledException(cancellationTokenSource.Token);
                    }
                    TouchActions.Add(item.CopyDeep(true));
                }
            }
        }

    }
}
