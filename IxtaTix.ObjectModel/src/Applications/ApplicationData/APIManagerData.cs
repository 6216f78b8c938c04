using System.IO;
using System.Linq;
using IxtaTix.Core;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Data for the API Manager application.
    /// </summary>
    public class APIManagerData : ApplicationDataBase
    {
        #region Fields

        /// <summary>
        /// EntityClass that defines the class name for the JSON file.
        /// </summary>
        public static readonly EntityClass ExternalDeveloperApplicationDataClass = new EntityClass("APIManagerData");

        /// <summary>
        /// Device Information Data
        /// </summary>
        public static readonly EntityProperty DeviceInformationDataProperty = new EntityProperty(101, "DeviceInformationData") { DisplayOrdinal = 1 };
        
        #endregion

        /// <summary>
        /// Device Information Data
        /// </summary>
        public byte[] DeviceInformationData
        {
            get
            {
                // Filled only while serialization is in progress; at any other time it is null
                // unless set by hand.
                return GetValue<byte[]>(DeviceInformationDataProperty);
            }
            set
            {
                SetValue(DeviceInformationDataProperty, value, false);
            }
        }



        /// <summary>
        /// Sets up the context for serialization.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // The base runs before this type fills in its own data, so base setup is complete
            // first.
            base.SerializationStarted(serializer);

            using (MemoryStream readerStream = new MemoryStream())
            {
                // Builds a fresh device-info message on every save, so the stored bytes describe
                // the hardware as it is at save time.
                IxtaTix.Core.ProtoConduit.GetDeviceInfoMessageReceipt msg = HardwareDefinitionBase.CreateDeviceInfoMessage();
                ProtoBuf.Serializer.Serialize<IxtaTix.Core.ProtoConduit.GetDeviceInfoMessageReceipt>(readerStream, msg);
                // The protobuf bytes are copied out of the stream with ToArray before the stream
                // is disposed.
                DeviceInformationData = readerStream.ToArray();
            }


        }

        /// <summary>
        /// Resets the context for serialization.
        /// </summary>
        /// <param name="entityDataSerializer">The serializer.</param>
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);

            // Clearing the data after saving keeps the device info out of the in-memory model
            // between saves.
            DeviceInformationData = null;
 
        }


    }
}
