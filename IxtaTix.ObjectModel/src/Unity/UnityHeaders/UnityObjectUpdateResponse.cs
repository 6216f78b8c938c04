/*
 * Reply to an object update, reporting the next segment number and a UnityStatus. With no
 * constructor of its own, it keeps the receipt's Success default.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnityObjectUpdateResponse : UnityMessageReceipt
    {
        public static readonly EntityClass UnityObjectUpdateResponseClass;
        /// <summary>
        /// IDs 201 and 202 follow the same per-class numbering as the other Unity messages.
        /// </summary>
        public static readonly EntityProperty NextSegmentProperty;
        public static readonly EntityProperty UnityStatusProperty;
 

        static UnityObjectUpdateResponse()
        {

            UnityObjectUpdateResponseClass = new EntityClass("UnityObjectUpdateResponse", (int)UnityType.UnityObjectUpdateResponse);
            NextSegmentProperty = new EntityProperty(201, "NextSegment");
            UnityStatusProperty = new EntityProperty(202, "UnityStatus");
            RemoveEntityProperties(UnityObjectUpdateResponseClass);
        }
        /// <summary>
        /// An Int16, so it takes 2 bytes when serialized.
        /// </summary>
        public Int16 NextSegment
        {
            get { return GetValue<Int16>(NextSegmentProperty); }
            set { SetValue(NextSegmentProperty, value); }
        }
        public UnityStatus UnityStatus
        {
            get { return GetValue<UnityStatus>(UnityStatusProperty); }
            set { SetValue(UnityStatusProperty, value); }
        }

    }
}
