/*
 * Request that carries a UnityEntityBase together with a type ID, an index and its segment
 * position, with five properties (201 to 205) registered in the static constructor. New requests
 * describe segment 1 of 1. Unlike UnityObjectResponse, UnityEntity starts unset until the caller
 * assigns it.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityData;
namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnityObjectUpdateRequest : UnityMessage
    {
        public static readonly EntityClass UnityObjectUpdateClass;
        public static readonly EntityProperty CurrentSegmentProperty;
        public static readonly EntityProperty SegmentCountProperty;
        public static readonly EntityProperty UnityTypeIDProperty;
        public static readonly EntityProperty IndexProperty;
        public static readonly EntityProperty UnityEntityProperty;

        public UnityObjectUpdateRequest()
            : base()
        {
            // The segment fields default to 1, so an unsegmented request needs no extra setup.
            SegmentCount = 1;
            CurrentSegment = 1;

        }

        static UnityObjectUpdateRequest()
        {

            UnityObjectUpdateClass = new EntityClass("UnityObjectUpdateRequest", (int)UnityType.UnityObjectUpdateRequest);
            CurrentSegmentProperty = new EntityProperty(201, "CurrentSegment");
            SegmentCountProperty = new EntityProperty(202, "SegmentCount");
            UnityTypeIDProperty = new EntityProperty(203, "UnityTypeID");
            IndexProperty = new EntityProperty(204, "Index");
            UnityEntityProperty = new EntityProperty(205, "UnityEntity");
            RemoveEntityProperties(UnityObjectUpdateClass);
        }
        /// <summary>
        /// CurrentSegment counts from 1, as the constructor's default shows.
        /// </summary>
        public Int16 CurrentSegment
        {
            get { return GetValue<Int16>(CurrentSegmentProperty); }
            set { SetValue(CurrentSegmentProperty, value); }
        }
        public Int16 SegmentCount
        {
            get { return GetValue<Int16>(SegmentCountProperty); }
            set { SetValue(SegmentCountProperty, value); }
        }
        /// <summary>
        /// UnityTypeID and Index are both Int16 values, written inline as 2 bytes each.
        /// </summary>
        public Int16 UnityTypeID
        {
            get { return GetValue<Int16>(UnityTypeIDProperty); }
            set { SetValue(UnityTypeIDProperty, value); }
        }
        public Int16 Index
        {
            get { return GetValue<Int16>(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
        /// <summary>
        /// UnitySerializer writes this as a nested object queued after the request's own fields,
        /// not inline.
        /// </summary>
        public UnityEntityBase UnityEntity
        {
            get { return GetValue<UnityEntityBase>(UnityEntityProperty); }
            set { SetValue(UnityEntityProperty, value); }
        }

    }
}
