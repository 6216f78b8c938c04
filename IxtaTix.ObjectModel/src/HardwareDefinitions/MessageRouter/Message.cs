/*
 * Abstract base for device messages. A sender calls GetProtoMessageHandler to build a protobuffer
 * handler and, after the exchange, passes that handler to ConvertToEntityMessageReceipt to get a
 * MessageReceipt. Both methods throw NotImplementedException unless a subclass overrides them.
 */
using System;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;
using System.Runtime.Serialization;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    [DataContract]
    public abstract class Message : EntityBase
    {
        /// <summary>
        /// Property id 101 is serialized in both the config tool and large device formats.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(101, "MethodName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public bool CanCancel { get; set; }

        public int WaitTime { get; set; }

        [DataMember]
        public MessageType MessageType { get; set; }

        public override bool IgnoreInChangeNotification
        {
            get
            {
                return true;
            }
        }

        [DataMember]
        public string MethodName
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string Description { get; set; }

        /// <summary>
        /// These three are plain auto properties, with no entity property registration and no
        /// DataMember mark.
        /// </summary>
        public Int16 CANCCPAction { get; set; }
        public byte CANCCPResource { get; set; }
        public int CANCCPQueueSize { get; set; }

        protected Message(string methodName)
        {
            this.MethodName = methodName;
            // WaitTime defaults to 2000 and MessageType to Both; LoadMessage switches MessageType
            // to Upload.
            this.WaitTime = 2000;
            this.MessageType = MessageType.Both;
        }

        public virtual IProtobufferMessageHandler GetProtoMessageHandler()
        {
            throw new NotImplementedException();
        }

        public virtual MessageReceipt ConvertToEntityMessageReceipt(IProtobufferMessageHandler protoMessageReceipt)
        {
            throw new NotImplementedException();
        }
    }
}
