/*
 * Defines an entity whose one stored value, GaugeId, is kept under entity pointer property 100 and
 * read and written through the base class's GetValue and SetValue, with no other state or
 * behaviour.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation.PageViews
{
    public class GaugeView : EntityBase
    {
        public static readonly EntityClass GaugeViewClass = new EntityClass("GaugeView");
        public static readonly EntityPointerProperty GaugeIdProperty = new EntityPointerProperty(100, nameof(GaugeId));

        [System.Runtime.Serialization.DataMember()]
        public string GaugeId
        {
            get
            {
                return GetValue<string>(GaugeIdProperty);
            }
            set
            {
                SetValue(GaugeIdProperty, value);
            }
        }

        public GaugeView() : base()
        {
            
        }
    }
}
