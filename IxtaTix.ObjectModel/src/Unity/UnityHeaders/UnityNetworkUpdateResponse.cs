/*
 * Reply to a network update request, adding one UnityStatus field registered as property 201; the
 * inherited receipt status still starts as Success.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnityNetworkUpdateResponse : UnityMessageReceipt
    {
        public static readonly EntityClass UnityNetworkUpdateResponseClass;
        public static readonly EntityProperty UnityStatusProperty;

        static UnityNetworkUpdateResponse()
        {

            UnityNetworkUpdateResponseClass = new EntityClass("UnityNetworkUpdateResponse", (int)UnityType.UnityNetworkUpdateResponse);
            UnityStatusProperty = new EntityProperty(201, "UnityStatus");
            RemoveEntityProperties(UnityNetworkUpdateResponseClass);
        }
        /// <summary>
        /// Serialized with the width of UnityStatus's underlying type, as GetValueTypeBytes chooses
        /// for enums.
        /// </summary>
        public UnityStatus UnityStatus
        {
            get { return GetValue<UnityStatus>(UnityStatusProperty); }
            set { SetValue(UnityStatusProperty, value); }
        }

    }
}
