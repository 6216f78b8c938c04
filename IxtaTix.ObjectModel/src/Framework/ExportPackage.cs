using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// What export writes and import reads: copies of the chosen items (PrimaryItems), the items
    /// they depend on (SecondaryItems) and the images they use. Written with the entity
    /// serializer like any other entity.
    /// </summary>
    public class ExportPackage : EntityBase
    {
        public static readonly EntityClass ExportPackageClass = new EntityClass("ExportPackage");

        public static readonly EntityProperty PrimaryItemsProperty = new EntityProperty(100, "PrimaryItems", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty SecondaryItemsProperty = new EntityProperty(101, "SecondaryItems", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty ImageItemsProperty = new EntityProperty(102, "ImageItems", SerializerFormats.ConfigToolFormat);

        public ExportPackage()
        {
            this.PrimaryItems = new EntityCollection<EntityBase>();
            this.SecondaryItems = new EntityCollection<EntityBase>();
            this.ImageItems = new EntityCollection<ExportImageInfo>();
        }

        public EntityCollection<EntityBase> PrimaryItems
        {
            get { return GetValue<EntityCollection<EntityBase>>(PrimaryItemsProperty); }
            set { SetValue(PrimaryItemsProperty, value); }
        }

        public EntityCollection<EntityBase> SecondaryItems
        {
            get { return GetValue<EntityCollection<EntityBase>>(SecondaryItemsProperty); }
            set { SetValue(SecondaryItemsProperty, value); }
        }

        public EntityCollection<ExportImageInfo> ImageItems
        {
            get { return GetValue<EntityCollection<ExportImageInfo>>(ImageItemsProperty); }
            set { SetValue(ImageItemsProperty, value); }
        }

        /// <summary>
        /// Problems found while preparing or importing the package; null when there are none.
        /// Not written to the file.
        /// </summary>
        public ValidationItemCollection ValidationItems { get; set; }
    }

    public enum ExportModes
    {
        /// <summary>
        /// The item is copied into the configuration on import.
        /// </summary>
        Copy,

        /// <summary>
        /// The item is not imported; references to it resolve against the configuration.
        /// </summary>
        UseExisting
    }

    /// <summary>
    /// One item offered for export or import, with how it is to be handled.
    /// </summary>
    public class ExportImportItem
    {
        public ExportImportItem()
        {
        }

        public ExportImportItem(EntityBase objectToExport)
        {
            this.ObjectToExport = objectToExport;
        }

        public EntityBase ObjectToExport { get; set; }

        public ExportModes Export { get; set; } = ExportModes.Copy;

        /// <summary>
        /// Extra text chosen for the item on import, e.g. the layer or port it goes to.
        /// </summary>
        public string ToggleText { get; set; }

        /// <summary>
        /// An item of the same name already exists in the configuration.
        /// </summary>
        public bool IsDuplicateName { get; set; }

        public override string ToString()
        {
            return (this.ObjectToExport as IHasName)?.Name ?? this.ObjectToExport?.ToString();
        }
    }
}
