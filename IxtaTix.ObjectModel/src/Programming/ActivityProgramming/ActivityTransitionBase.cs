/*
 * Holds one control-flow connection between diagram activities: the Destination key of the
 * activity it leads to, four control points and an anchor index at each end, all saved with
 * ConfigToolFormat. Destination is the string that DiagramActivity.GetOutputActivity looks up
 * among the parent's children and that FlowTransitionProperty passes to GetObjectIdFromGuid when
 * serializing. ComponentType and Description are fixed text, so every transition reads as a
 * control flow.
 */
using IxtaTix.ObjectModel.Framework;
using System.Drawing;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class ActivityTransitionBase : EntityBase, IDiagramTransitionEntity, IHasDescription
    {
        public static readonly EntityProperty DestinationProperty = new EntityProperty(100, "Destination", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty ControlPoint1Property = new EntityProperty(201, "ControlPoint1", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty ControlPoint2Property = new EntityProperty(202, "ControlPoint2", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty ControlPoint3Property = new EntityProperty(203, "ControlPoint3", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty ControlPoint4Property = new EntityProperty(204, "ControlPoint4", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty OriginAnchorProperty = new EntityProperty(205, "OriginAnchor", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty DestinationAnchorProperty = new EntityProperty(206, "DestinationAnchor", SerializerFormats.ConfigToolFormat);
        /// <summary>
        /// Anchor index at the origin end; a newly built transition holds -1 until it is set.
        /// </summary>
        public int OriginAnchor
        {
            get
            {
                return GetValue<int>(OriginAnchorProperty);
            }
            set
            {
                SetValue(OriginAnchorProperty, value);
            }
        }

        public int DestinationAnchor
        {
            get { return GetValue<int>(DestinationAnchorProperty); }
            set { SetValue(DestinationAnchorProperty, value); }
        }

        public string ComponentType => @"Control Flow";

        /// <summary>
        /// Control points are plain PointF values, and nothing in this class relates them to each
        /// other or to the anchors.
        /// </summary>
        public PointF ControlPoint1
        {
            get { return GetValue<PointF>(ControlPoint1Property); }
            set { SetValue(ControlPoint1Property, value); }
        } 

        public PointF ControlPoint2
        {
            get { return GetValue<PointF>(ControlPoint2Property); }
            set { SetValue(ControlPoint2Property, value); }
        }

        public PointF ControlPoint3
        {
            get { return GetValue<PointF>(ControlPoint3Property); }
            set { SetValue(ControlPoint3Property, value); }
        } 
        public PointF ControlPoint4
        {
            get { return GetValue<PointF>(ControlPoint4Property); }
            set { SetValue(ControlPoint4Property, value); }
        }

        /// <summary>
        /// Must match the key of a sibling activity under the same parent for GetOutputActivity to
        /// resolve it; no check is made here.
        /// </summary>
        public string Destination
        {
            get { return GetValue<string>(DestinationProperty); }
            set { SetValue(DestinationProperty, value); }
        }

        #region Constructors
        /// <summary>
        /// Both anchors start at -1, so code reading them must accept -1 as well as the indices it
        /// assigns.
        /// </summary>
        public ActivityTransitionBase()
        {
            OriginAnchor = -1;
            DestinationAnchor = -1;
        }

        #endregion

        #region IHasDescription implementation
        public string Description => "Control Flow";

        #endregion
        

    }
}
