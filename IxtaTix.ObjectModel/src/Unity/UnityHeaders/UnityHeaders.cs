using System;
using System.Net;

using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnityDiscoveryRequest : UnityMessage
    {
        public static readonly EntityClass UnityDiscoveryRequestClass = new EntityClass("UnityDiscoveryRequest", (int)UnityType.UnityDiscoveryRequest);

        public static readonly EntityProperty ECIdentifierProperty = new EntityProperty(207, "ECIdentifier");
        public static readonly EntityProperty UnityControllerIDProperty = new EntityProperty(208, "UnityControllerID");

        public short ECIdentifier
        { get { return GetValue<short>(ECIdentifierProperty); } set { SetValue(ECIdentifierProperty, value); } }

        public int UnityControllerID
        { get { return GetValue<int>(UnityControllerIDProperty); } set { SetValue(UnityControllerIDProperty, value); } }

        static UnityDiscoveryRequest()
        {
            RemoveEntityProperties(UnityDiscoveryRequestClass);
        }

        /// <summary>
        /// Create a new Discovery request set to only send ECIdentifier.
        /// </summary>
        public UnityDiscoveryRequest()
        {
            // Only ECIdentifier is assigned here; UnityControllerID is left unset.
            ECIdentifier = 0x4345;
        }
    }

    /// <summary>
    /// Discovery reply carrying the node number and address of a responding controller.
    /// </summary>
    public class UnityDiscoveryResponse : UnityMessageReceipt
    {
        public static readonly EntityClass UnityDiscoveryResponseClass = new EntityClass("UnityDiscoveryResponse", (int)UnityType.UnityDiscoveryResponse);

        public static readonly EntityProperty NetworkNodeProperty = new EntityProperty(202, "NetworkNode");
        public static readonly EntityProperty AddressProperty = new EntityProperty(203, "Address");


        public short NetworkNode
        { get { return GetValue<short>(NetworkNodeProperty); } set { SetValue(NetworkNodeProperty, value); } }
        
        [CLSCompliant(false)]
        public uint Address
        { get { return GetValue<uint>(AddressProperty); } set { SetValue(AddressProperty, value); } }

        static UnityDiscoveryResponse()
        {
            RemoveEntityProperties(UnityDiscoveryResponseClass);
        }

        public UnityDiscoveryResponse()
        {
        }

        /// <summary>
        /// Formated address as String Direct Network Address or IP Address.
        /// </summary>
        public string AddressAsString 
        { 
            get 
            {
                if (Address < 256)  //  a Direct Network Node addresss
                    return Address.ToString();
                else
                    return (new IPAddress(Address)).ToString();
            } 
        }
    }

    public class UnityObjectRequest : UnityMessage
    {
        public static readonly EntityClass UnityObjectQueryClass = new EntityClass("UnityObjectRequest", (int)UnityType.UnityObjectRequest);

        public static readonly EntityProperty NextSegmentProperty = new EntityProperty(201, "NextSegment");
        public static readonly EntityProperty UnityTypeIDProperty = new EntityProperty(202, "UnityTypeID");
        public static readonly EntityProperty IndexProperty = new EntityProperty(203, "Index");

        /// <summary>
        /// ZERO if will handle multisegment receptions. ONE If the sender of this message must recieve a unreceipted response.
        /// </summary>
        public short NextSegment
        { get { return GetValue<short>(NextSegmentProperty); } set { SetValue(NextSegmentProperty, value); } }

        /// <summary>
        /// Unity Type ID of Entity Class to query.
        /// </summary>
        public short UnityTypeID
        { get { return GetValue<short>(UnityTypeIDProperty); } set { SetValue(UnityTypeIDProperty, value); } }

        /// <summary>
        /// Index or Application ID of Entity Class to query.
        /// </summary>
        public short Index
        { get { return GetValue<short>(IndexProperty); } set { SetValue(IndexProperty, value); } }

        static UnityObjectRequest()
        {
            RemoveEntityProperties(UnityObjectQueryClass);
        }

        /// <summary>
        /// Create a new Object Query Message with NextSegment set to ONE.
        /// </summary>
        public UnityObjectRequest()
        {
            // NextSegment defaults to 1, following the property's description. Set it to 0 before
            // sending if multisegment replies will be handled.
            NextSegment = 1;
        }
    }
}
