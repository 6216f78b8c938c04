/*
 * Groups a Modbus device's register mappings into one unit with a name, refresh rate, auto-start
 * flag and read or write direction. Validation checks the whole collection through
 * ModbusRegisterMapping, flags empty groups and input-type registers in write groups, then
 * validates each mapping. Before serialization in some device formats the mappings are sorted by
 * address on the main thread. Export and import pass through to every mapping. ContiguousGroup is
 * worked out on each read by ModbusGroupContiguousProperty, which walks an address-sorted copy of
 * the mappings.
 */
namespace IxtaTix.ObjectModel.DeviceInformation;

using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Threading;

public class ModbusMappingGroup : EntityBase
{
    public static readonly EntityClass ModbusMappingGroupClass = new("ModbusMappingGroup");
    public static readonly EntityProperty NameProperty = new(101, "Name", SerializerFormats.ConfigToolFormat) { CanDataBind = true };
    public static readonly EntityProperty RefreshRateProperty = new(102, "RefreshRate");
    public static readonly EntityProperty AutoStartProperty = new(103, "AutoStart");
    public static readonly ModbusGroupContiguousProperty ContiguousGroupProperty = new(104, "ContiguousGroup", typeof(bool));
    public static readonly EntityProperty MappingsProperty = new(105, "Mappings");
    public static readonly EntityProperty DirectionProperty = new(106, "Direction");
    /// <summary>
    /// A new group starts with a refresh rate of 0.
    /// </summary>
    private const int DEFAULT_REFRESH_RATE = 0;

    public ModbusMappingGroup()
    {
        this.Name = "New Mapping Group";
        this.AutoStart = true;
        this.RefreshRate = DEFAULT_REFRESH_RATE;
        this.Direction = ModbusMappingDirection.None;
        this.Mappings = new EntityCollection<ModbusRegisterMapping>();
    }

    public string Name
    {
        get => this.GetValue<string>(NameProperty);
        set => this.SetValue(NameProperty, value);
    }

    public int RefreshRate
    {
        get => this.GetValue<int>(RefreshRateProperty);
        set => this.SetValue(RefreshRateProperty, value);
    }

    public bool AutoStart
    {
        get => this.GetValue<bool>(AutoStartProperty);
        set => this.SetValue(AutoStartProperty, value);
    }

    /// <summary>
    /// Not stored: each read calls the custom property's GetValue with no serializer, which
    /// recomputes the answer from the current mappings.
    /// </summary>
    public bool ContiguousGroup => (bool)ContiguousGroupProperty.GetValue(this, null);

    public ModbusMappingDirection Direction
    {
        get => this.GetValue<ModbusMappingDirection>(DirectionProperty);
        set => this.SetValue(DirectionProperty, value);
    }

    public EntityCollection<ModbusRegisterMapping> Mappings
    {
        get => this.GetValue<EntityCollection<ModbusRegisterMapping>>(MappingsProperty);
        private set => this.SetValue(MappingsProperty, value);
    }

    protected override void OnValidate(
        ValidationItemCollection validationItems,
        CancellationTokenSource cancellationTokenSource = null)
    {
        if (validationItems == null)
        {
            return;
        }

        // The parent is passed as a ModbusDevice, or as null when the group sits under some other
        // kind of entity.
        ModbusRegisterMapping.ValidateMappingCollection(validationItems, this.Parent as ModbusDevice, this.Mappings);

        if (this.Mappings.Count == 0)
        {
            validationItems.Add(new ValidationError(
                string.Format("Modbus mapping group '{0}' has no mapped registers.", this.Name),
                "Modbus Mapping Group",
                ErrorLevel.Caution,
                this));
        }

        foreach (var mapping in this.Mappings)
        {
            // In a write group, each mapping of type None, DiscreteInput or InputRegister raises
            // its own caution, attached to the mapping rather than to the group.
            if (this.Direction == ModbusMappingDirection.Write)
            {
                if (mapping.RegisterType == ModbusRegisterType.None
                || mapping.RegisterType == ModbusRegisterType.DiscreteInput
                || mapping.RegisterType == ModbusRegisterType.InputRegister)
                {
                    validationItems.Add(new ValidationError(
                        string.Format("Input registers (Input and Discrete Input types) are not allowed in a Write mapping group. Remove register \"{0}\" from group \"{1}\"", mapping.VariableName, this.Name),
                        "Modbus Mapping Group",
                        ErrorLevel.Caution,
                        mapping));
                }
            }

            mapping.Validate(validationItems);
        }
    }

    protected override void OnDelete()
    {
        base.OnDelete();
        // The mappings are cleared after the base deletion has run.
        this.Mappings.Clear();
    }

    public override void SerializationStarted(EntityDataSerializer serializer)
    {
        base.SerializationStarted(serializer);

        // The format is compared for exact equality, so only the combined ConfigTool and
        // LargeDevice flags or the SmallDevice format cause sorting; ConfigToolFormat alone does
        // not. The sort runs through the main-thread invoker and reorders the stored collection
        // itself.
        if (serializer.Format == (SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) || serializer.Format == SerializerFormats.SmallDeviceFormat)
        {
            ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
            {
                this.Mappings.Sort(new ModbusRegisterMappingAddressComparer());
            }, true);
        }
    }

    public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
    {
        // Does nothing when either argument is null. Otherwise the base prepares the group, then
        // each mapping adds itself to the same package.
        if (package == null || validationitems == null)
        {
            return;
        }

        base.PrepareForExport(package, validationitems);
        foreach (var item in this.Mappings)
        {
            item.PrepareForExport(package, validationitems);
        }
    }

    public override void ImportItem(
        ExportPackage package,
        ExportImportItem exportItem,
        List<EntityBase> reprocessItems,
        Dictionary<string, string> nameShifts)
    {
        // Does nothing when the package or item is null. Otherwise each mapping receives the same
        // export item, reprocess list and name-shift map after the base import.
        if (package == null || exportItem == null)
        {
            return;
        }

        base.ImportItem(package, exportItem, reprocessItems, nameShifts);
        foreach (var item in this.Mappings)
        {
            item.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }
    }
}

/// <summary>
/// A descriptor whose value is computed from the owning group instead of being read from storage.
/// </summary>
public class ModbusGroupContiguousProperty : EntityProperty
{
    public ModbusGroupContiguousProperty(int ordinal, string propertyName, Type mappedType)
        : base(ordinal, propertyName)
    {
        // Both MappedType and PropertyType take the given type, bool for ContiguousGroup.
        this.MappedType = mappedType;
        this.PropertyType = mappedType;
    }

    public Type MappedType { get; set; }

    public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
    {
        // Returns null for any entity other than a ModbusMappingGroup. An empty group yields true
        // because the loop never runs.
        if (entity is not ModbusMappingGroup group)
        {
            return null;
        }

        var isContinguous = true;
        var lastRegisterType = ModbusRegisterType.None;
        var lastRegisterAddress = -1;
        var expectedSkip = 0;

        // The mappings are copied before sorting, so the group's own order is left as it is.
        var registerCopy = new EntityCollection<ModbusRegisterMapping>();
        foreach (var mapping in group.Mappings)
        {
            registerCopy.Add(mapping);
        }

        registerCopy.Sort(new ModbusRegisterMappingAddressComparer());

        foreach (var mapping in registerCopy)
        {
            // The first mapping seeds the expected type and address and passes the check below,
            // because its address equals itself.
            if (lastRegisterType == ModbusRegisterType.None)
            {
                lastRegisterType = mapping.RegisterType;
            }

            if (lastRegisterAddress == -1)
            {
                lastRegisterAddress = mapping.RegisterAddress;
            }

            // Each later mapping must share that type and sit either at the same address or
            // exactly expectedSkip past the previous one. A holding register of type Short at 10
            // sets a skip of 1, so 11 continues the run while 12 ends it; any other data type at
            // 10 sets a skip of 2, so the next one must be at 12.
            if (mapping.RegisterType != lastRegisterType || (mapping.RegisterAddress != lastRegisterAddress && mapping.RegisterAddress != lastRegisterAddress + expectedSkip))
            {
                isContinguous = false;
                break;
            }

            lastRegisterAddress = mapping.RegisterAddress;
            // Coils and discrete inputs step one address. Input registers step one for Short or
            // UShort and two for any other data type, and holding registers also step one for
            // Bool. Any other register type marks the group as not contiguous. That break leaves
            // only the switch, not the loop, but the result stays false.
            switch (mapping.RegisterType)
            {
                case ModbusRegisterType.Coil:
                case ModbusRegisterType.DiscreteInput:
                    expectedSkip = 1;
                    break;
                case ModbusRegisterType.InputRegister:
                    if (mapping.RegisterDataType == ModbusRegisterDataType.Short || mapping.RegisterDataType == ModbusRegisterDataType.UShort)
                    {
                        expectedSkip = 1;
                    }
                    else
                    {
                        expectedSkip = 2;
                    }

                    break;
                case ModbusRegisterType.HoldingRegister:
                    if (mapping.RegisterDataType == ModbusRegisterDataType.Bool || mapping.RegisterDataType == ModbusRegisterDataType.Short || mapping.RegisterDataType == ModbusRegisterDataType.UShort)
                    {
                        expectedSkip = 1;
                    }
                    else
                    {
                        expectedSkip = 2;
                    }

                    break;
                default:
                    isContinguous = false;
                    break;
            }
        }

        return isContinguous;
    }
}
