namespace IxtaTix.ObjectModel.Applications
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;

    /// <summary>
    ///   The Data for the key behavior.
    /// </summary>
    public class KeyData : Programming.ApplicationDataBase
    {
        /// <summary>
        ///   The key data class.
        /// </summary>
        public static readonly EntityClass KeyDataClass = new EntityClass("KeyData");

        /// <summary>
        ///   The key data property.
        /// </summary>
        public static readonly EntityProperty KeyDataBinaryProperty = new EntityProperty(100, "KeyDataBinary", serializationType: SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// The MultiButtonEvents property.
        /// </summary>
        public static readonly EntityProperty KeyMultiButtonsProperty = new EntityProperty(101, "MultiButtons", serializationType: SerializerFormats.ConfigToolFormat);

        /// <summary>
        ///   Gets or sets the KeyDataBinary.
        /// </summary>
        public byte[] KeyDataBinary
        {
            get { return this.GetValue<byte[]>(KeyDataBinaryProperty); }
            set { this.SetValue(KeyDataBinaryProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MultiButtonEvents.
        /// </summary>
        public EntityCollection<KeyDataMultiButton> MultiButtons
        {
            get { return this.GetValue<EntityCollection<KeyDataMultiButton>>(KeyMultiButtonsProperty); }
            set { this.SetValue(KeyMultiButtonsProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the KeyData class.
        /// </summary>
        public KeyData()
        {
            // Starts with an empty collection so serialization can always enumerate it without a
            // null check.
            this.MultiButtons = new EntityCollection<KeyDataMultiButton>();
        }

        /// <summary>
        /// Callback for Serialization started.
        /// </summary>
        /// <param name="serializer">The EntityDataSerializer that initiated the call.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            // The ConfigToolFormat (XML) keeps the editable MultiButtons list, so the packed binary
            // is built only for the device formats.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }

            // Each combination adds a two-byte press mask, from GetBytes of a short in machine
            // byte order, followed by its event bytes. With no combinations the binary is an empty
            // array.
            var items = new List<byte>();

            foreach (KeyDataMultiButton multiButton in this.MultiButtons)
            {
                items.AddRange(BitConverter.GetBytes(multiButton.GetHardwarePressData()));
                items.AddRange(EventMappingEntityBase.EventProperty.GetByteValue(serializer, multiButton));
            }

            // The binary is rebuilt on every save other than the ConfigToolFormat, so edits to
            // MultiButtons are always reflected in it.
            this.KeyDataBinary = items.ToArray();
        }
    }
}
