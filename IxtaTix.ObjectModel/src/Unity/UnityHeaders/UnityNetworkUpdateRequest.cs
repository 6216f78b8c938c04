/*
 * Unity request carrying a controller ID and a network node ID; its EntityClass and both
 * properties are created once, in the static constructor.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnityNetworkUpdateRequest : UnityMessage
    {
        public static readonly EntityClass UnityNetworkUpdateRequestClass;
        public static readonly EntityProperty UnityControllerIDProperty;
        public static readonly EntityProperty NetworkNodeIDProperty;

        static UnityNetworkUpdateRequest()
        {
            UnityNetworkUpdateRequestClass = new EntityClass("UnityNetworkUpdateRequest", (int)UnityType.UnityNetworkUpdateRequest);
            // Property IDs 201 and 202 are per class; the other Unity types also number their own
            // fields from 201.
            UnityControllerIDProperty = new EntityProperty(201, "UnityControllerID");
            NetworkNodeIDProperty = new EntityProperty(202, "NetworkNodeID");
            RemoveEntityProperties(UnityNetworkUpdateRequestClass);
        }
        public int UnityControllerID
        {
            get { return GetValue<int>(UnityControllerIDProperty); }
            set { SetValue(UnityControllerIDProperty, value); }
        }
        /// <summary>
        /// As an Int16, NetworkNodeID takes 2 bytes when serialized, while the int
        /// UnityControllerID takes 4.
        /// </summary>
        public Int16 NetworkNodeID
        {
            get { return GetValue<Int16>(NetworkNodeIDProperty); }
            set { SetValue(NetworkNodeIDProperty, value); }
        }
    }
}
