using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming;
/// <summary>
/// Used to map wrappers
/// </summary>
public class VariableMappingProperty : EntityProperty
{
    /// <summary>
    /// Reported as a plain value rather than an object pointer, even though the stored value is a
    /// mapping entity.
    /// </summary>
    public override bool IsObjectPointer
    {
        get
        {
            return false;
        }
    }

    public VariableMappingProperty(int ordinal, string propertyName)
        : base(ordinal, propertyName)
    {
    }

    /// <summary>
    /// ConfigToolFormat keeps the whole mapping entity; every other format yields only the mapped
    /// variable's GUID string.
    /// </summary>
    public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
    {
        if (entity == null)
        {
            throw new ArgumentNullException("entity");
        }

        if (serializer == null)
        {
            throw new ArgumentNullException("serializer");
        }

        if (serializer.Format == SerializerFormats.ConfigToolFormat)
        {
            return base.GetValue(entity, serializer);
        }

        VariableMappingEntityBase vmeb = base.GetValue(entity, serializer) as VariableMappingEntityBase;

        return VariableMappingEntityBase.VariableProperty.GetValue(vmeb, serializer);
    }

    public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
    {
        if (entity == null)
        {
            throw new ArgumentNullException("entity");
        }

        if (serializer == null)
        {
            throw new ArgumentNullException("serializer");
        }

        // Values are written only in ConfigToolFormat; in other formats they are ignored.
        if (serializer.Format == SerializerFormats.ConfigToolFormat)
        {
            base.SetValue(entity, value, serializer);
        }
    }

    /// <summary>
    /// Casts the value to int, so it throws InvalidCastException unless GetValue returns a boxed
    /// int for this serializer.
    /// </summary>
    public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
    {
        return BitConverter.GetBytes((int)GetValue(entity, serializer));
    }
}
