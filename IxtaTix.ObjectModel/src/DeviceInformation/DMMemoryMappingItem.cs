/*
 * Represents one bit range, StartBit to EndBit, inside a memory mapping, together with the
 * variable that VariableMappingEntityBase maps it to. When a default variable is needed, it is
 * created in the configuration's variable list under the parent mapping's name. The import
 * override reports the item as renamable only while the base import runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.DeviceInformation
{
  public class DMMemoryMappingItem : VariableMappingEntityBase
  {
    public static readonly EntityClass DMMemoryMappingClass = new EntityClass("DMMemoryMappingItem");

    public static readonly EntityProperty StartBitProperty = new EntityProperty(104, "StartBit");

    public static readonly EntityProperty EndBitProperty = new EntityProperty(105, "EndBit");

    public int StartBit
    {
      get {
        return this.GetValue<int>(DMMemoryMappingItem.StartBitProperty);
      }
      set {
        this.SetValue(DMMemoryMappingItem.StartBitProperty, value, false);
      }
    }

    public int EndBit
    {
      get {
        return this.GetValue<int>(DMMemoryMappingItem.EndBitProperty);
      }
      set {
        this.SetValue(DMMemoryMappingItem.EndBitProperty, value, false);
      }
    }

    protected override IxtaTix.ObjectModel.Programming.Variable CreateDefaultVariable()
    {
      IxtaTix.ObjectModel.Programming.Variable variable = new IxtaTix.ObjectModel.Programming.Variable();
      // The "DM16.<parent name>." prefix, for example "DM16.Engine.Data", is the dotted segment
      // that DMMemoryMapping.Name rewrites, so renaming the parent also renames this variable.
      DMMemoryMapping parent = this.Parent as DMMemoryMapping;
      string str = string.Empty;
      if (parent != null)
        str = string.Format("DM16.{0}.", parent.Name) + "Data";
      variable.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(str);
      variable.Owner = this.GuidAsString;
      variable.GroupName = "J1939 Port Manager";
      variable.DataType = "raw";
      ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(variable);
      // The new variable is already in the configuration and linked through MappedVariable before
      // it is returned.
      this.MappedVariable = variable.GuidAsString;
      return variable;
    }

    private bool renameOnImport { get; set; }

    public override bool RenameOnImport
    {
      get {
        return this.renameOnImport;
      }
    }

    public override void ImportItem(
      ExportPackage package,
      ExportImportItem exportItem,
      List<EntityBase> reprocessItems,
      Dictionary<string, string> nameShifts)
    {
      // RenameOnImport reads true only between these two lines, while the base import runs.
      this.renameOnImport = true;
      base.ImportItem(package, exportItem, reprocessItems, nameShifts);
      this.renameOnImport = false;
    }
  }
}
