/*
 * Models an attached file in the configuration. Its name, argument text, resource type and
 * container text are entity properties in the config-tool format. The file bytes are not an entity
 * property: FileData reads and writes them in BinaryFileManager.Current under this entity's GUID
 * string. OnDelete removes that entry when the entity is deleted. FileDesc turns whether any bytes
 * are present into a button caption.
 */
using IxtaTix.ObjectModel.CultureInformation;
using System;
using System.Drawing.Imaging;
using System.IO;

namespace IxtaTix.ObjectModel.Framework;

public class CustomerExtension : EntityBase, IDisposable
{
    public static readonly EntityClass CustomerExtensionClass = new EntityClass("CustomerExtension");

    public static readonly EntityProperty NameProperty = new EntityProperty(102, "Name", SerializerFormats.ConfigToolFormat);
    public static readonly EntityProperty ArguementsProperty = new EntityProperty(104, "Arguements", SerializerFormats.ConfigToolFormat);
    public static readonly EntityProperty ResourceTypeProperty = new EntityProperty(105, "ResourceType", SerializerFormats.ConfigToolFormat);
    public static readonly EntityProperty ContainerDataProperty = new EntityProperty(106, "ContainerData", SerializerFormats.ConfigToolFormat);

    public string FileDesc 
    { 
        get 
        { 
            // Null and zero-length data both count as no file, so setting an empty array still
            // shows Add File...
            if((this.FileData == null) || (this.FileData.Length == 0))
            {
                return "Add File...";
            }
            else
            {
                return "Remove File";
            }
        }
    }

    public string Name
    {
        get { return GetValue<string>(NameProperty); }
        set { SetValue(NameProperty, value, false); }
    }

    public string Arguements
    {
        get { return GetValue<string>(ArguementsProperty); }
        set { SetValue(ArguementsProperty, value, false); }
    }

    /// <summary>
    /// Text a simplified-UI gauge extension carries (its container definition).
    /// </summary>
    public string ContainerData
    {
        get { return GetValue<string>(ContainerDataProperty); }
        set { SetValue(ContainerDataProperty, value, false); }
    }

    public CustomerExtensionType ResourceType
    {
        get { return GetValue<CustomerExtensionType>(ResourceTypeProperty); }
        set { SetValue(ResourceTypeProperty, value, false); }
    }

    public Byte[] FileData
    {
        get
        {
            // A missing entry yields null rather than an exception, and so does an entry whose
            // Data is null.
            if(BinaryFileManager.Current.GetBinaryFile(this.GuidAsString) != null)
            {
                return BinaryFileManager.Current.GetBinaryFile(this.GuidAsString).Data;
            }

            return null;
        }

        set
        {
            // The GUID string is the path, which ties each extension to its own entry. Setting
            // null still stores an entry, and its null data makes FileDesc read Add File...
            var bd = new BinaryData() { Path = this.GuidAsString, Data = value };
            BinaryFileManager.Current.AddBinaryFile(bd);
        }
    }

    public CustomerExtension()
    {
        // A new extension starts with a placeholder name, no arguments and the Application type.
        this.Name = "FileName";
        this.Arguements = string.Empty;
        this.ResourceType  = CustomerExtensionType.Application;
    }

    protected override void OnDelete()
    {
        base.OnDelete();

        // The base deletion runs first; the stored bytes are then removed if an entry exists.
        BinaryData bd = BinaryFileManager.Current.GetBinaryFile(this.GuidAsString);

        if (bd != null)
        {
            BinaryFileManager.Current.DeleteBinaryFile(bd);
        }
    }


    public void Dispose()
    {
        // Frees nothing and leaves the binary entry in place.
        System.GC.SuppressFinalize(this);
    }
}
