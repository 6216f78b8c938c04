/*
 * Models one memory mapping that owns three programming variables (address, password and count),
 * each held by GUID string, plus a collection of bit-range items. CreateVariables adds those
 * variables to the current configuration and stores their GUIDs. The name and value accessors then
 * look each variable up by GUID on every call and read or write its name or initial value
 * directly. Renaming rewrites the mapping's name segment inside every owned variable name, and
 * OnDelete removes the three variables. Export and import carry the variables through the
 * package's secondary items, next to the items' own export and import, and device-format
 * serialization first sorts the items by StartBit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
  public class DMMemoryMapping : EntityBase
  {
    public static readonly EntityClass DMMemoryMappingClass = new EntityClass("DMMemoryMapping");

    public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name");

    public static readonly EntityProperty AddressTypeProperty = new EntityProperty(101, "AddressType");

    /// <summary>
    /// Holds the GUID string of the address variable, which CreateVariables assigns; the password
    /// and count pointers follow the same pattern.
    /// </summary>
    public static readonly EntityPointerProperty AddressVariableProperty = new EntityPointerProperty(102, "AddressVariable");

    public static readonly EntityPointerProperty PasswordVariableProperty = new EntityPointerProperty(104, "PasswordVariable");

    public static readonly EntityPointerProperty CountVariableProperty = new EntityPointerProperty(105, "CountVariable");

    public static readonly EntityProperty VariablesProperty = new EntityProperty(106, "Variables");

    /// <summary>
    /// Unlike the other properties here, Direction is given explicit serializer formats: config
    /// tool and large device.
    /// </summary>
    public static readonly EntityProperty DirectionProperty = new EntityProperty(107, "Direction", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public string Name
    {
      get {
        return this.GetValue<string>(DMMemoryMapping.NameProperty);
      }
      set {
        // Each owned name has the old name replaced only as a dotted segment, so renaming "Memory
        // Mapping" to "Engine" turns "DM14.Memory Mapping.Address" into "DM14.Engine.Address". The
        // reads of this.Name here still return the old name.
        this.AddressVariableName = this.AddressVariableName.Replace(string.Format(".{0}.", this.Name), string.Format(".{0}.", value));
        this.PasswordVariableName = this.PasswordVariableName.Replace(string.Format(".{0}.", this.Name), string.Format(".{0}.", value));
        this.CountVariableName = this.CountVariableName.Replace(string.Format(".{0}.", this.Name), string.Format(".{0}.", value));
        // Item variables get the same rewrite, which matches the "DM16.<name>." prefix that
        // DMMemoryMappingItem gives them when it creates them.
        foreach (DMMemoryMappingItem variable in (Collection<DMMemoryMappingItem>) this.Variables)
        {
          IxtaTix.ObjectModel.Programming.Variable mappedVariable = IxtaTix.ObjectModel.Programming.Variable.FindVariable(variable.MappedVariable);
          mappedVariable.Name = mappedVariable.Name.Replace(string.Format(".{0}.", this.Name), string.Format(".{0}.", value));
        }
        // The new name is stored last because every Replace above needs the old name from the
        // getter.
        this.SetValue(DMMemoryMapping.NameProperty, value, false);
      }
    }

    public DMAddressType AddressType
    {
      get {
        return this.GetValue<DMAddressType>(DMMemoryMapping.AddressTypeProperty);
      }
      set {
        this.SetValue(DMMemoryMapping.AddressTypeProperty, value, false);
      }
    }

    public DMMappingDirection Direction
    {
      get {
        return this.GetValue<DMMappingDirection>(DMMemoryMapping.DirectionProperty);
      }
      set {
        this.SetValue(DMMemoryMapping.DirectionProperty, value, false);
      }
    }

    public string AddressVariable
    {
      get {
        return this.GetValue<string>(DMMemoryMapping.AddressVariableProperty);
      }
      set {
        this.SetValue(DMMemoryMapping.AddressVariableProperty, value, false);
      }
    }

    public string PasswordVariable
    {
      get {
        return this.GetValue<string>(DMMemoryMapping.PasswordVariableProperty);
      }
      set {
        this.SetValue(DMMemoryMapping.PasswordVariableProperty, value, false);
      }
    }

    public string CountVariable
    {
      get {
        return this.GetValue<string>(DMMemoryMapping.CountVariableProperty);
      }
      set {
        this.SetValue(DMMemoryMapping.CountVariableProperty, value, false);
      }
    }

    public string AddressHex
    {
      get {
        // The stored initial value is a double, so the cast drops any fraction and the result is
        // upper-case hex without a prefix; for example, 4096.0 gives "1000" and 26.7 gives "1A".
        return ((uint) this.AddressVariableValue).ToString("X");
      }
      set {
        try
        {
          // HexNumber accepts bare hex digits, so "1A" stores 26.0, while "0x1A" or "G1" fails
          // parsing and stores 0.0 instead. Only FormatException is caught, so text beyond the
          // uint range, such as "100000000", raises OverflowException to the caller.
          this.AddressVariableValue = (double) uint.Parse(value, System.Globalization.NumberStyles.HexNumber);
        }
        catch (FormatException)
        {
          this.AddressVariableValue = 0.0;
        }
      }
    }

    public string AddressVariableName
    {
      get {
        // Looks the variable up through FindVariable with the stored GUID and uses the result
        // directly, so the referenced variable must already exist. The other name and value
        // accessors below work the same way.
        return DMMemoryMapping.FindVariable(this.AddressVariable).Name;
      }
      set {
        DMMemoryMapping.FindVariable(this.AddressVariable).Name = value;
      }
    }

    public string PasswordVariableName
    {
      get {
        return DMMemoryMapping.FindVariable(this.PasswordVariable).Name;
      }
      set {
        DMMemoryMapping.FindVariable(this.PasswordVariable).Name = value;
      }
    }

    public string CountVariableName
    {
      get {
        return DMMemoryMapping.FindVariable(this.CountVariable).Name;
      }
      set {
        DMMemoryMapping.FindVariable(this.CountVariable).Name = value;
      }
    }

    public double AddressVariableValue
    {
      get {
        // The value lives in the variable's InitialValue, so a write here changes the programming
        // variable itself and stores nothing on this mapping.
        return DMMemoryMapping.FindVariable(this.AddressVariable).InitialValue;
      }
      set {
        DMMemoryMapping.FindVariable(this.AddressVariable).InitialValue = value;
      }
    }

    public double PasswordVariableValue
    {
      get {
        return DMMemoryMapping.FindVariable(this.PasswordVariable).InitialValue;
      }
      set {
        DMMemoryMapping.FindVariable(this.PasswordVariable).InitialValue = value;
      }
    }

    public double CountVariableValue
    {
      get {
        return DMMemoryMapping.FindVariable(this.CountVariable).InitialValue;
      }
      set {
        DMMemoryMapping.FindVariable(this.CountVariable).InitialValue = value;
      }
    }

    public EntityCollection<DMMemoryMappingItem> Variables
    {
      get {
        return this.GetValue<EntityCollection<DMMemoryMappingItem>>(DMMemoryMapping.VariablesProperty);
      }
      // Private, so only the constructor sets the collection instance.
      private set {
        this.SetValue(DMMemoryMapping.VariablesProperty, value, false);
      }
    }

    public DMMemoryMapping()
    {
      // The name is written through SetValue rather than the Name setter, because that setter
      // rewrites the address, password and count variable names, and those variables do not exist
      // yet.
      this.SetValue(DMMemoryMapping.NameProperty, "Memory Mapping", false);
      this.Variables = new EntityCollection<DMMemoryMappingItem>();
      this.Direction = DMMappingDirection.Read;
    }

    protected override void OnDelete()
    {
      // Clears the items, then removes the three owned variables from the configuration's variable
      // list, each found by its stored GUID.
      base.OnDelete();
      this.Variables.Clear();
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(DMMemoryMapping.FindVariable(this.CountVariable));
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(DMMemoryMapping.FindVariable(this.AddressVariable));
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(DMMemoryMapping.FindVariable(this.PasswordVariable));
    }

    private static IxtaTix.ObjectModel.Programming.Variable FindVariable(string guid)
    {
      return IxtaTix.ObjectModel.Programming.Variable.FindVariable(guid);
    }

    public void CreateVariables()
    {
      // Each variable gets a base name such as "DM14.Memory Mapping.Address" passed through
      // CreateUniqueName, this mapping's GUID as Owner, the "J1939 Port Manager" group and raw
      // type. Each variable is added to the configuration before its GUID is stored, and every
      // call adds a fresh set of three and repoints the references.
      IxtaTix.ObjectModel.Programming.Variable variable = new IxtaTix.ObjectModel.Programming.Variable() { Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(string.Format("DM14.{0}.Address", this.Name)), Owner = this.GuidAsString, GroupName = "J1939 Port Manager", DataType = "raw" };
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(variable);
      this.AddressVariable = variable.GuidAsString;
      variable = new IxtaTix.ObjectModel.Programming.Variable() { Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(string.Format("DM14.{0}.Password", this.Name)), Owner = this.GuidAsString, GroupName = "J1939 Port Manager", DataType = "raw" };
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(variable);
      this.PasswordVariable = variable.GuidAsString;
      variable = new IxtaTix.ObjectModel.Programming.Variable() { Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(string.Format("DM14.{0}.Count", this.Name)), Owner = this.GuidAsString, GroupName = "J1939 Port Manager", DataType = "raw" };
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(variable);
      this.CountVariable = variable.GuidAsString;
    }

    public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
    {
      base.PrepareForExport(package, validationitems);
      // A null package or null validation items end the method after the base call, so neither the
      // owned variables nor the items are exported.
      if (package == null || validationitems == null)
        return;
      // The address, count and password variables travel as secondary items, so that
      // ImportPackagedVariable can find them by GUID on import.
      this.AddVariableToPackage(this.AddressVariable, package);
      this.AddVariableToPackage(this.CountVariable, package);
      this.AddVariableToPackage(this.PasswordVariable, package);
      foreach (DMMemoryMappingItem variable in (Collection<DMMemoryMappingItem>) this.Variables)
        variable.PrepareForExport(package, validationitems);
    }

    private void AddVariableToPackage(string variableGuid, ExportPackage package)
    {
      // Searches the current configuration's variables by GUID; a GUID that matches none adds
      // nothing to the package.
      IxtaTix.ObjectModel.Programming.Variable copy = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where<IxtaTix.ObjectModel.Programming.Variable>(n => n.GuidAsString == variableGuid).FirstOrDefault<IxtaTix.ObjectModel.Programming.Variable>();
      if (copy == null)
        return;
      package.SecondaryItems.Add(copy.CopyDeep<IxtaTix.ObjectModel.Programming.Variable>(false, true));
      ExportEngine.AddObjectChildren(package, copy.GuidAsString);
    }

    public override void ImportItem(
      ExportPackage package,
      ExportImportItem exportItem,
      List<EntityBase> reprocessItems,
      Dictionary<string, string> nameShifts)
    {
      base.ImportItem(package, exportItem, reprocessItems, nameShifts);
      // After the base import, the three stored references are used to pull their variables from
      // the package, and then each item is imported in turn.
      if (package == null || exportItem == null)
        return;
      this.ImportPackagedVariable(this.AddressVariable, package);
      this.ImportPackagedVariable(this.CountVariable, package);
      this.ImportPackagedVariable(this.PasswordVariable, package);
      foreach (DMMemoryMappingItem variable in (Collection<DMMemoryMappingItem>) this.Variables)
        variable.ImportItem(package, exportItem, reprocessItems, nameShifts);
    }

    /// <summary>
    /// A referenced variable that the exported package does not carry is skipped quietly. The
    /// name is made unique so that importing into a configuration
    /// with a same-named variable does not clash.
    /// </summary>
    private void ImportPackagedVariable(string variableGuid, ExportPackage package)
    {
      // The match is cast straight to Variable, so a secondary item carrying this GUID must be a
      // Variable.
      IxtaTix.ObjectModel.Programming.Variable copy = (IxtaTix.ObjectModel.Programming.Variable) package.SecondaryItems.Where<EntityBase>(n => n.GuidAsString == variableGuid).FirstOrDefault<EntityBase>();
      if (copy == null)
        return;
      copy.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(copy.Name);
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(copy);
    }

    public override void SerializationStarted(EntityDataSerializer serializer)
    {
      // Items are sorted by StartBit only for large and small device format output, and the sort
      // runs on the main thread because the bound list may be attached to the UI.
      if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
        ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() => this.Variables.Sort(new DmMemoryMappingStartBitComparer()), true);
      base.SerializationStarted(serializer);
    }
  }
}
