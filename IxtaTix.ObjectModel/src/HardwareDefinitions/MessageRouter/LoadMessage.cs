/*
 * Abstract base for upload messages. It marks them cancellable and of Upload type, and holds the
 * payload bytes plus configuration information copied from the current configuration at
 * construction.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public abstract class LoadMessage : Message
    {
        public static readonly EntityProperty ConfigInfoProperty = new EntityProperty(200, "ConfigurationInfo", SerializerFormats.ConfigToolFormat);

        public ConfigurationInfo ConfigurationInfo
        {
            get { return GetValue<ConfigurationInfo>(ConfigInfoProperty); }
            set { SetValue(ConfigInfoProperty, value); }
        }

        public static readonly EntityProperty DataProperty = new EntityProperty(201, "Data");
        
        public byte[] Data
        {
            get { return GetValue<byte[]>(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Subclasses overwrite this method name, except LoadDataMessage, which keeps it.
        /// </summary>
        public LoadMessage()
            : base("LoadFileMessage")
        {
            CanCancel = true;
            this.MessageType = MessageType.Upload;
            // Dereferences ConfigurationService.CurrentConfiguration, so a current configuration
            // must exist whenever any load message is created.
            this.ConfigurationInfo = ConfigurationService.CurrentConfiguration.ConfigurationInformation.Copy<ConfigurationInfo>(false);
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // Rejects a null serializer before the base method runs.
            Arg.ValidateNotNull("serializer", serializer);
            
            base.SerializationStarted(serializer);
        }
    }
}
