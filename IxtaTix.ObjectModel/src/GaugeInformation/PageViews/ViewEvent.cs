/*
 * ViewEvent is an event mapping held by a page view, with default group and event names and an
 * optional origin view guid. OriginViewDescription turns that guid into a label. The
 * PageViewConfiguration validation reads that label to spot origins that do not resolve.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation.PageViews
{

    public class ViewEvent : EventMappingEntityBase
    {
        #region Constructors

        public ViewEvent()
        {
            DefaultGroupName = "Advanced Page View Events";
            DefaultEventName = "MyOnShowEvent";
        }

        #endregion

        #region Entity Properties

        public static readonly EntityClass ViewEventClass = new EntityClass("ViewEvent");

        public static readonly EntityPointerProperty OriginViewProperty = new EntityPointerProperty(101, "OriginView");
        
        public string OriginView
        {
            get { return GetValue<string>(OriginViewProperty); }
            set { SetValue(OriginViewProperty, value); }
        }

        #endregion

        #region Properties

        public const string UndefinedText = "(Undefined)";

        public string OriginViewDescription
        {
            get { return CreateOriginViewDescription(); }
        }

        private string CreateOriginViewDescription()
        {
            // An empty origin matches any view.
            if (String.IsNullOrEmpty(OriginView))
            {
                return "(Any View)";
            }

            if (Parent == null)
            {
                return String.Empty;
            }

            // A non-null Parent is expected to be a PageView. If the view has no Layer parent, the
            // description is empty.
            Layer parentLayer = ((Parent as PageView).Parent as Layer);
            if (parentLayer == null)
            {
                return String.Empty;
            }

            foreach (Layer layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                // Layers with a negative index are never searched, so an origin on such a layer
                // shows as "(Undefined)" and fails validation.
                if (layer.LayerIndex >= 0)
                {
                    foreach (PageView page in layer.PageViews)
                    {
                        if (page.GuidAsString == OriginView)
                        {
                            // An origin on the same layer reads "(This Layer).Main", and one on
                            // another layer reads "Layer2.Main", where Main and Layer2 stand for
                            // the page view and layer names.
                            return (parentLayer == layer ? "(This Layer)" : layer.Name) + "." + page.Name;
                        }
                    }
                }
            }

            return UndefinedText;
        }
        #endregion
    }
}
