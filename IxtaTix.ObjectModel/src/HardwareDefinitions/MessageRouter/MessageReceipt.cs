/*
 * Abstract base for message results: a Status stored as entity property 101, plus a link to the
 * Message that produced it.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;
using System.Runtime.Serialization;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    [DataContract]
    public abstract class MessageReceipt : EntityBase
    {
        public static readonly EntityProperty StatusProperty = new EntityProperty(101 , "Status");
        
        public override bool IgnoreInChangeNotification
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Not marked DataMember, so data-contract serialization leaves it out, unlike Status.
        /// </summary>
        public Message OriginalMessage { get; set; }

        [DataMember]
        public MessageReceiptStatus Status
        {
            get { return GetValue<MessageReceiptStatus>(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }
    }
}
