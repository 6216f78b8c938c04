/*
 * Base for entities that point at a Variable in the current programming configuration by storing
 * its GUID string in MappedVariable, and that may own that variable. Turning OwnsVariable on
 * builds a new Variable from the Default settings through CreateDefaultVariable and adds it to the
 * configuration; turning it off, or deleting the entity, removes it again. For export, an owned
 * variable travels as a deep copy in the package's secondary items while a borrowed one is
 * recorded by name in ExternalKey. ImportItem and ReprocessImport then rebind MappedVariable from
 * those copies or names.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ObjectModel.Programming;

/// <summary>
/// The base class for the types in the Programming Payload that are what
/// are mapped to specific variables on the programming payload.
/// </summary>
public abstract class VariableMappingEntityBase : EntityBase, IHasName
{
    public static readonly EntityPointerProperty VariableProperty = new EntityPointerProperty(102, "MappedVariable")
    {
    };

    public static readonly EntityProperty OwnsVariableProperty = new EntityProperty(103, "OwnsVariable", SerializerFormats.ConfigToolFormat)
    {
    };

    public const string EmptyText = "(Not Mapped - Disabled)";

    public virtual string Name
    {
        // Subclasses may override; here the setter ignores its value and the name always follows
        // the mapped variable's name, or EmptyText when nothing is mapped.
        get { return "Variable mapped to " + VariableDescription; }
        set { }
    }
    /// <summary>
    /// pivision compatibility
    /// </summary>
    public string DefaultVariableName { get; set; }
    public bool DefaultInitiallyInvalid { get; set; }
    public bool DefaultPersisted { get; set; }
    public bool DefaultIsTimerVariable { get; set; }
    public int DefaultInitialValue { get; set; }
    public string DefaultGroupName { get; set; }
    public virtual bool RenameOnImport
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets or sets the mapped variable.
    /// </summary>
    /// <value>
    /// The mapped variable.
    /// </value>
    public string MappedVariable
    {
        get {
            // A null stored value is reported as an empty string, so callers comparing or looking
            // up by it never see null.
            var retVal = GetValue<string>(VariableProperty);
            if (retVal == null)
            {
                return string.Empty;
            }
            return retVal;
        }
        set
        {
            SetValue(VariableProperty, value);
        }
    }

    /// <summary>
    /// Gets the mapped variable object.
    /// </summary>
    /// <value>
    /// The mapped variable object.
    /// </value>
    public Variable MappedVariableObject
    { 
        get
        {
            // Matches on the GUID string, so it returns null when MappedVariable is empty or names
            // a variable no longer in the configuration.
            return ConfigurationService
                .CurrentConfiguration
                .ProgrammingConfiguration
                .Variables.FirstOrDefault(x => x.GuidAsString == MappedVariable);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [owns variable].
    /// </summary>
    /// <value>
    /// <c>true</c> if [owns variable]; otherwise, <c>false</c>.
    /// </value>
    public bool OwnsVariable
    {
        get
        {
            return GetValue<bool>(OwnsVariableProperty);
        }
        set
        {
            // Acting only on a real change keeps repeated true assignments from creating a second
            // variable, and keeps repeated false ones from removing anything.
            if (value != OwnsVariable)
            {
                if (value)
                {
                    // Runs before the flag is stored; it adds the new variable to the
                    // configuration and points MappedVariable at it.
                    CreateDefaultVariable();
                }
                else
                {
                    var v = Variable.FindVariable(MappedVariable);
                    if (v != null)
                    {
                        // Removes the variable from the configuration and clears the mapping; if
                        // no variable is found, the mapping is left as it was but the flag still
                        // turns off.
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(v);
                        MappedVariable = string.Empty;
                    }
                }
                SetValue(OwnsVariableProperty, value);
            }
        }
    }

    /// <summary>
    /// Gets or sets the variable description.
    /// </summary>
    /// <value>
    /// The variable description.
    /// </value>
    public string VariableDescription
    {
        get
        {
            Variable v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(MappedVariable);
            if (v != null)
            {
                return v.Name;
            }

            return EmptyText;
        }
        set
        {
            // Renames the mapped variable itself; with nothing mapped the assignment is dropped.
            Variable v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(MappedVariable);
            if (v != null)
            {
                v.Name = value;
            }

        }
    }

    public string LegacyVariable { get; set; }

    public string DefaultDataType { get; set; }

    protected VariableMappingEntityBase()
    {
        // Goes through the setter, so it removes or creates nothing if the stored flag already
        // reads false.
        OwnsVariable = false;
        DefaultVariableName = "My Variable";
        DefaultGroupName = "My Group";

        DefaultInitiallyInvalid = true;
    }


    /// <summary>
    /// Disconnects the variable.
    /// </summary>
    /// <param name="delete">if set to <c>true</c> [delete].</param>
    public void DisconnectVariable(bool delete)
    {
        // With delete true the setter removes the owned variable from the configuration; otherwise
        // only the flag is cleared, so the variable stays in the configuration and stays mapped,
        // now borrowed rather than owned.
        if (delete)
        {
            OwnsVariable = false;
        }
        else
        {
            SetValue(OwnsVariableProperty, false);
        }
    }

    public void ConnectOwnedVariable(string variableId)
    {
        // Marks an existing variable as owned without creating one, bypassing the OwnsVariable
        // setter's CreateDefaultVariable call.
        MappedVariable = variableId;
        SetValue(OwnsVariableProperty, true);
    }

    protected override void OnDelete()
    {
        base.OnDelete();
        // Only an owned variable is removed with this entity; a borrowed variable stays in the
        // configuration.
        if (OwnsVariable)
        {
            var v = Variable.FindVariable(MappedVariable);
            if (v != null)
            {
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(v);
            }
        }
    }

    /// <summary>
    /// Used to create a specific default variable.
    /// </summary>
    /// <returns></returns>
    protected virtual Variable CreateDefaultVariable()
    {
        Variable v = new Variable();
        if(!string.IsNullOrEmpty(LegacyVariable))
        {
            // Guid.Parse throws FormatException if LegacyVariable is set but is not a GUID string.
            v.Guid = Guid.Parse(LegacyVariable);
        }
        // CreateUniqueName keeps the new name distinct from the existing variables, and Owner
        // records this entity's GUID string.
        v.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(GenerateVariableName());
        v.Owner = GuidAsString;

        v.GroupName = GenerateGroupName();
        // Any DefaultDataType that the culture configuration does not know as a unit, including
        // null, becomes raw.
        v.DataType = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitByName(DefaultDataType) == null ? "raw" : DefaultDataType;
        v.AllowInvalid = DefaultInitiallyInvalid;
        v.PersistanceEnum = DefaultPersisted ? VariablePersistance.SurvivesPowerCycle : VariablePersistance.DoNotSave;
        v.InitialValue = DefaultInitialValue;
        v.IsTimerVariable = DefaultIsTimerVariable;

        // Added to the configuration before MappedVariable is set, so a lookup by the stored GUID
        // finds it at once.
        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(v);
        MappedVariable = v.GuidAsString;

        return v;
    }

    /// <summary>
    /// Name to use when creating the variable to map to this value
    /// </summary>
    /// <returns></returns>
    protected virtual string GenerateVariableName()
    {
        // Override point for subclasses; the result is still passed through CreateUniqueName by
        // CreateDefaultVariable.
        return DefaultVariableName;
    }

    /// <summary>
    /// Group name to use when generating a mapped variable
    /// </summary>
    /// <returns></returns>
    protected virtual string GenerateGroupName()
    {
        return DefaultGroupName;
    }

    /// <summary>
    /// Data type to use when generating a mapped variable.
    /// </summary>
    /// <returns></returns>
    protected virtual string GenerateDataType()
    {
        return DefaultDataType;
    }

    /// <summary>
    /// Gets the mapped variable.
    /// </summary>
    /// <returns></returns>
    public Variable GetVariable()
    {
        return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(MappedVariable);
    }




    /// <summary>
    /// Determines whether or not the item is dependent on a mapped variable on the Script or if the item
    /// is self contained.  If it is dependent it uses the ExternalKey property to store the name of the variable
    /// required for export.
    /// </summary>
    /// <param name="package"></param>
    /// <param name="validationitems"></param>
    public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
    {
        // A null collection or package makes the call return silently, before the base export step
        // runs.
        if (validationitems == null)
        {
            return;
        }

        if (package == null)
        {
            return;
        }

        base.PrepareForExport(package, validationitems);

        var v = Variable.FindVariable(MappedVariable);
        if (v != null)
        {
            // An owned variable is exported as a deep copy together with its children, so
            // importing recreates it instead of needing a match in the target.
            if (OwnsVariable)
            {
                package.SecondaryItems.Add(v.CopyDeep<Variable>(false, true));
                ExportEngine.AddObjectChildren(package, v.GuidAsString);
            }
            else
            {
                // A borrowed variable is recorded by name, and an Info item tells the user the
                // export depends on it.
                ExternalKey = v.Name;

                validationitems.Add(new ValidationError("A " + GetType().Name + " is dependent on the variable " + v.Name,
                                                        "Export", ErrorLevel.Info, v));
            }
        }
        else
        {
            // When the mapping is not found by the lookup above, child entities of the programming
            // configuration are searched, reaching variables nested below it, whose names are then
            // scoped with the separator ||.
            var v2 = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindChildEntity(MappedVariable) as Variable;
            if (v2 != null)
            {
                var parentActivity = v2.GetParent<SequentialActivity>();
                var parentCallActivityItem = GetParent<CallActivityItem>();
                // For an entity that is the ChildMappedVariable of an enclosing CallActivityItem,
                // the key names the variable's own activity, e.g. activity Fill and variable Count
                // give Fill||Count; every other case is written as <Parent>||Count.
                if (parentCallActivityItem != null && this == parentCallActivityItem.ChildMappedVariable)
                {
                    ExternalKey = parentActivity.Name + "||" + v2.Name;
                }
                else
                {
                    ExternalKey = "<Parent>||" + v2.Name;
                }
            }
        }
    }

    public override void ImportItem(ExportPackage package, ExportImportItem exportItem,
                                    System.Collections.Generic.List<EntityBase> reprocessItems, System.Collections.Generic.Dictionary<string, string> nameShifts)
    {
        // Any null argument ends the import silently, before the base import step.
        if (reprocessItems == null)
        {
            return;
        }

        if (package == null)
        {
            return;
        }

        if (nameShifts == null)
        {
            return;
        }

        base.ImportItem(package, exportItem, reprocessItems, nameShifts);

        if (OwnsVariable)
        {
            var v = Variable.FindVariable(MappedVariable);

            // The copy is imported only when no variable with the stored GUID exists yet, so an
            // existing variable is reused as is.
            if (v == null)
            {
                var varToBeImported = (Variable)package.SecondaryItems.Where(n => n.GuidAsString == MappedVariable).FirstOrDefault();
                if (varToBeImported != null)
                {
                    // We have to check to see if the item we import exists already, in which case we need to rename this item.
                    var uniqueName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(varToBeImported.Name);

                    // A clashing name is changed only when RenameOnImport allows it, and the
                    // old-to-new pair goes into nameShifts; Dictionary.Add throws if the same old
                    // name was already recorded.
                    if (uniqueName != varToBeImported.Name && RenameOnImport)
                    {
                        nameShifts.Add(varToBeImported.Name, uniqueName);
                        varToBeImported.Name = uniqueName;
                    }

                    varToBeImported.ImportItem(package, exportItem, reprocessItems, nameShifts);
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(ExternalKey))
            {
                // Check to see if a variable exists in the target payload
                var v = Variable.FindVariable(ExternalKey);
                // A match rebinds at once and clears the key; otherwise the mapping is emptied and
                // the entity is queued so ReprocessImport can try again once all items and renames
                // are known.
                if (v != null)
                {
                    MappedVariable = v.GuidAsString;
                    ExternalKey = string.Empty;
                }
                else
                {
                    MappedVariable = string.Empty;
                    reprocessItems.Add(this);
                }
            }
        }
    }

    public override void ReprocessImport(System.Collections.Generic.Dictionary<string, string> renamedItems)
    {
        if (renamedItems == null)
        {
            return;
        }

        base.ReprocessImport(renamedItems);

        if (ExternalKey != null)
        {
            // Applies any rename made during import, so a key for a variable renamed from A to A2
            // is then looked up as A2.
            if (renamedItems.ContainsKey(ExternalKey))
            {
                ExternalKey = renamedItems[ExternalKey];
            }
        }
        Variable v = Variable.FindVariable(ExternalKey);

        if (v == null)
        {
            if (ExternalKey != null)
            {
                // A scoped key is split at its first ||: the text before names the activity and
                // the text after, skipped by IndexOf plus 2, names its local variable, so
                // Fill||Count looks up Count in activity Fill.
                if (ExternalKey.Contains("||"))
                {
                    var parentActivity = ConfigurationService
                        .CurrentConfiguration
                        .ProgrammingConfiguration
                        .Activities
                        .FindByName(ExternalKey.Substring(0, ExternalKey.IndexOf("||"))) as SequentialActivity;
                    if (parentActivity != null)
                    {
                        v = parentActivity.LocalVariables.FindByName(ExternalKey.Substring(ExternalKey.IndexOf("||") + 2)) as Variable;
                    }
                    else
                    {
                        // Used when no SequentialActivity of that name is found, as with the
                        // <Parent> prefix unless an activity bears that name; the variable is then
                        // sought in the nearest enclosing SequentialActivity.
                        parentActivity = GetParent<SequentialActivity>();
                        v = parentActivity.LocalVariables.FindByName(ExternalKey.Substring(ExternalKey.IndexOf("||") + 2)) as Variable;
                    }
                }
            }
        }
        if (v != null)
        {
            MappedVariable = v.GuidAsString;
        }
        else
        {
            MappedVariable = string.Empty;
        }

        // Always cleared, found or not, so a later export or import starts from an empty key.
        ExternalKey = string.Empty;
    }
}
