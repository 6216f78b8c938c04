/*
 * Reply carrying one UnityEntityBase plus its segment number and segment total, so a large object
 * can arrive in parts that UnitySerializer joins. New instances describe segment 1 of 1 and
 * already hold an empty UnityEntityBase.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityData;
namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnityObjectResponse : UnityMessageReceipt
    {
        public static readonly EntityClass UnityObjectQueryResponseClass;
        public static readonly EntityProperty CurrentSegmentProperty;
        public static readonly EntityProperty SegmentCountProperty;
        public static readonly EntityProperty UnityEntityProperty;

        public UnityObjectResponse()
            : base()
        {
            // Attached up front, so a fresh response already holds an entity to fill or to
            // serialize.
            UnityEntity = new UnityEntityBase();
            // 1 of 1 marks a single-part reply; AccumulateMultiSegmentMessage stores segments only
            // when the count is above 1.
            SegmentCount = 1;
            CurrentSegment = 1;
        }

        static UnityObjectResponse()
        {

            UnityObjectQueryResponseClass = new EntityClass("UnityObjectResponse", (int)UnityType.UnityObjectResponse);
            CurrentSegmentProperty = new EntityProperty(201, "CurrentSegment");
            SegmentCountProperty = new EntityProperty(202, "SegmentCount");
            UnityEntityProperty = new EntityProperty(203, "UnityEntity");
            RemoveEntityProperties(UnityObjectQueryResponseClass);
        }
        public Int16 CurrentSegment {
            get { return GetValue<Int16>(CurrentSegmentProperty);}
            set { SetValue(CurrentSegmentProperty, value); }
        }
        public Int16 SegmentCount
        {
            get { return GetValue<Int16>(SegmentCountProperty); }
            set { SetValue(SegmentCountProperty, value); }
        }
        /// <summary>
        /// When serialized, this property is queued as a nested object rather than written inline
        /// with the other fields.
        /// </summary>
        public UnityEntityBase UnityEntity
        {
            get { return GetValue<UnityEntityBase>(UnityEntityProperty); }
            set { SetValue(UnityEntityProperty, value); }
        }

    }
}
