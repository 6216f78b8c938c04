/*
 * Base for Unity replies: new receipts start with Success status, and derived classes pass their
 * EntityClass to RemoveEntityProperties from their static constructors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public class UnityMessageReceipt : MessageReceipt
    {
        public UnityMessageReceipt()
            : base()
        {
            Status = MessageReceiptStatus.Success;
        }
        /// <summary>
        /// A plain auto-property, not stored through GetValue/SetValue like the entity-backed
        /// fields.
        /// </summary>
        public List<UnityMessageReceipt> OtherResponses { get; set; }

        public static void RemoveEntityProperties(EntityClass entityClass)
        {
            entityClass.AddPropertyFilterProperty(EntityBase.GuidProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
            // Status is registered here in place of the Name property that UnityMessage registers.
            entityClass.AddPropertyFilterProperty(MessageReceipt.StatusProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        }
    }
}
