/*
 * Defines the messages for backing up and restoring a Unity device. UnityBackupMessage is the
 * request. A UnityBackupMessageReceipt carries the device info and a list of UnityBackupItem
 * records, each a type ID, an index and raw data bytes. UnityRestoreMessage holds the same two
 * properties under the same property IDs, 203 and 204. Both messages are cancellable Download
 * messages and produce their outgoing stream by serializing themselves in the large device format.
 */
using System;
using System.IO;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    #region GetData Messages

    /// <summary>
    /// Request to back up the device; the whole message is serialized in the large device format
    /// and can be cancelled.
    /// </summary>
    public class UnityBackupMessage : Message
    {
        public static readonly EntityClass UnityBackupMessageClass = new EntityClass(typeof(UnityBackupMessage).Name, 32767);

        public UnityBackupMessage()
            : base("UnityBackup")
        {
            // UnityRestoreMessage sets the same two values in its constructor.
            CanCancel = true;
            MessageType = MessageType.Download;
        }

        /// <summary>
        /// An EntityDataSerializer in the large device format writes this message and all its
        /// properties into the returned stream.
        /// </summary>
        public virtual Stream GetMessageStream()
        {
            var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
            return serializer.SerializeEntity(this);
        }
    }

    public class UnityRestoreMessage : Message
    {
        #region Property Fields

        public static readonly EntityClass UnityRestoreMessageClass = new EntityClass(typeof(UnityRestoreMessage).Name, 32767);

        /// <summary>
        /// Same ID and type as UnityBackupMessageReceipt.DeviceInfoProperty, so values from a
        /// receipt correspond property for property.
        /// </summary>
        public static readonly EntityProperty DeviceInfoProperty = new EntityProperty(203, "DeviceInfo");
        public UnityDeviceInfo DeviceInfo
        {
            get { return GetValue<UnityDeviceInfo>(DeviceInfoProperty); }
            set { SetValue(DeviceInfoProperty, value); }
        }

        public static readonly EntityProperty UnityEntitiesProperty = new EntityProperty(204, "UnityEntities");
        public EntityCollection<UnityBackupItem> UnityEntities
        {
            get { return GetValue<EntityCollection<UnityBackupItem>>(UnityEntitiesProperty); }
            set { SetValue(UnityEntitiesProperty, value); }
        }
        #endregion

        /// <summary>
        /// Unlike the receipt's constructor, this one does not create the UnityEntities collection.
        /// </summary>
        public UnityRestoreMessage()
            : base("UnityBackup")
        {
            CanCancel = true;
            MessageType = MessageType.Download;
        }

        /// <summary>
        /// Same serialization as UnityBackupMessage.GetMessageStream, so DeviceInfo and
        /// UnityEntities go into the stream along with the message.
        /// </summary>
        public virtual Stream GetMessageStream()
        {
            var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
            return serializer.SerializeEntity(this);
        }
    }

    public class UnityBackupMessageReceipt : MessageReceipt
    {
        #region Property Fields
        public static readonly EntityClass UnityBackupMessageReceiptClass = new EntityClass(typeof(UnityBackupMessageReceipt).Name, 32767);

        public static readonly EntityProperty DeviceInfoProperty = new EntityProperty(203, "DeviceInfo");
        public UnityDeviceInfo DeviceInfo
        {
            get { return GetValue<UnityDeviceInfo>(DeviceInfoProperty); }
            set { SetValue(DeviceInfoProperty, value); }
        }

        public static readonly EntityProperty UnityEntitiesProperty = new EntityProperty(204, "UnityEntities");
        public EntityCollection<UnityBackupItem> UnityEntities
        {
            get { return GetValue<EntityCollection<UnityBackupItem>>(UnityEntitiesProperty); }
            set { SetValue(UnityEntitiesProperty, value); }
        }
        #endregion

        public UnityBackupMessageReceipt()
        {
            // Starts with an empty list so items can be added without a null check.
            UnityEntities = new EntityCollection<UnityBackupItem>();
        }
    }

    /// <summary>
    /// One backup record; Data is kept as raw bytes and nothing in these classes interprets it.
    /// </summary>
    public class UnityBackupItem : EntityBase
    {
        #region Property Fields
        public static readonly EntityClass UnityBackupItemClass = new EntityClass(typeof(UnityBackupItem).Name, 32767);

        public static readonly EntityProperty UnityTypeIDProperty = new EntityProperty(202, "UnityTypeID");
        public Int32 UnityTypeID
        {
            get { return GetValue<Int32>(UnityTypeIDProperty); }
            set { SetValue(UnityTypeIDProperty, value); }
        }
        public static readonly EntityProperty IndexProperty = new EntityProperty(203, "Index");
        public Int32 Index
        {
            get { return GetValue<Int32>(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        public static readonly EntityProperty DataProperty = new EntityProperty(204, "Data");
        public Byte[] Data
        {
            get { return GetValue<Byte[]>(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        #endregion

        public UnityBackupItem()
        {

        }
    }
    #endregion
}
