/*
 * Base for entities that point to a ReservedString by storing its GuidAsString in
 * MappedReservedString. Every lookup scans the current configuration's ReservedStrings for that
 * GUID. The OwnsReservedString flag controls the string's lifetime: setting it true creates and
 * maps a new string, setting it false removes the mapped one, and deleting the entity removes an
 * owned string. For export, an owned string travels as a deep copy among the package's secondary
 * items. A string that is not owned is referenced by name through ExternalKey, and that name is
 * resolved on import or later in ReprocessImport using the rename map.
 */
namespace IxtaTix.ObjectModel.Programming
{
    using IxtaTix.ObjectModel.Framework;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    public abstract class ReservedStringMappingEntityBase : EntityBase, IHasName
    {
        public const string EmptyText = "(Not Mapped - Disabled)";

        public static readonly EntityPointerProperty ReservedStringProperty = new EntityPointerProperty(102, "MappedReservedString");

        public static readonly EntityProperty OwnsReservedStringProperty = new EntityProperty(103, "OwnsReservedString", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Reads as, for example, "Reserved string mapped to (Not Mapped - Disabled)" when nothing
        /// is mapped. Assigning a value has no effect.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "Reserved string mapped to " + ReservedStringDescription;
            }

            set
            { }
        }


       public string DefaultReservedStringName { get; set; }

        public string DefaultGroupName { get; set; }

        public int DefaultStringLength { get; set; }

        public virtual bool RenameOnImport { get { return true; } }

        public string MappedReservedString
        {
            // A null stored pointer reads as an empty string.
            get { string val = GetValue<string>(ReservedStringProperty); return val == null ? string.Empty : val; }
            set
            {
                SetValue(ReservedStringProperty, value, false);
            }
        }

        public ReservedString MappedReservedStringObject
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == MappedReservedString);                
            }
        }

        public bool OwnsReservedString
        {
            get { return GetValue<bool>(OwnsReservedStringProperty); }
            // Returning early when the value is unchanged keeps a repeated true from creating a
            // second string and a repeated false from searching again.
            set
            {
                if (value == OwnsReservedString)
                    return;

                if (value)
                {
                    CreateDefaultReservedString();
                }
                else
                {
                    foreach (ReservedString point in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                    {
                        if (point.GuidAsString == MappedReservedString)
                        {
                            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Remove(point);
                            MappedReservedString = string.Empty;
                            // The loop stops right after Remove, before the enumerator moves over
                            // the changed collection.
                            break;
                        }
                    }
                }

                SetValue(OwnsReservedStringProperty, value, false);
            }
        }

        /// <summary>
        /// The getter returns the mapped string's name, or EmptyText when no GUID matches. The
        /// setter renames every match through ReservedString.Name, so script references follow the
        /// new name. When nothing matches, the setter does nothing.
        /// </summary>
        public string ReservedStringDescription
        {
            get
            {
                foreach (ReservedString point in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    if (point.GuidAsString == MappedReservedString)
                    {
                        return point.Name;
                    }
                }



                return EmptyText;
            }

            set
            {
                foreach (ReservedString point in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    if (point.GuidAsString == MappedReservedString)
                    {
                        point.Name = value;
                    }
                }
            }
        }
        

        public string LegacyReservedString { get; set; }

        /// <summary>
        /// The defaults set here are read later by CreateDefaultReservedString, through
        /// GenerateReservedStringName and GenerateGroupName.
        /// </summary>
        protected ReservedStringMappingEntityBase()
        {
            OwnsReservedString = false;
            DefaultReservedStringName = "My Reserved String";
            DefaultGroupName = "My Group";
            DefaultStringLength = 36;
        }

        /// <summary>
        /// With delete true, the setter runs and removes the mapped string. With delete false, only
        /// the flag is cleared, so the mapping and the string stay and the string keeps its Owner.
        /// </summary>
        public void DisconnectReservedString(bool delete)
        {
            if (delete)
                OwnsReservedString = false;
            else
                SetValue(OwnsReservedStringProperty, false, false);
        }

        /// <summary>
        /// Writing the flag through SetValue skips the OwnsReservedString setter, so an existing
        /// string is adopted instead of a new one being created.
        /// </summary>
        public void ConnectOwnedReservedString(string reservedStringId)
        {
            MappedReservedString = reservedStringId;
            SetValue(OwnsReservedStringProperty, true, false);
        }

        protected override void OnDelete()
        {
            base.OnDelete();
            if (OwnsReservedString)
            {
                foreach (ReservedString reservedString in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    if (reservedString.GuidAsString == MappedReservedString)
                    {
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Remove(reservedString);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty LegacyReservedString must parse as a GUID, otherwise Guid.Parse throws. When
        /// it parses, the new string takes that identity. The name is made unique against the
        /// existing strings. Setting StringLength rebuilds the values created by the constructor's
        /// length of 36.
        /// </summary>
        protected virtual ReservedString CreateDefaultReservedString()
        {
            ReservedString reservedString = new ReservedString();

            if (!string.IsNullOrEmpty(LegacyReservedString))
            {
                reservedString.Guid = System.Guid.Parse(LegacyReservedString);
            }           

            reservedString.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.CreateUniqueName(GenerateReservedStringName());
            reservedString.Owner = this.GuidAsString;
            reservedString.GroupName = GenerateGroupName();
            reservedString.StringLength = DefaultStringLength;
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(reservedString);
            MappedReservedString = reservedString.GuidAsString;

            return reservedString;
        }

        protected virtual string GenerateReservedStringName()
        {
            return DefaultReservedStringName;
        }

        protected virtual string GenerateGroupName()
        {
            return DefaultGroupName;
        }

        /// <summary>
        /// Reads and writes pass through to the mapped string. Without a mapping, reads return an
        /// empty string and writes are dropped.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                ReservedString rstr = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == this.MappedReservedString);
                if (rstr != null)
                {
                    return rstr.DefaultValue;
                }
                return string.Empty;
            }
            set
            {
                ReservedString rstr = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == this.MappedReservedString);
                if (rstr != null)
                {
                    rstr.DefaultValue = value;
                }

            }
        }

        public ReservedString GetReservedString()
        {
            return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == this.MappedReservedString);
        }


        /// <summary>
        /// When either argument is null, the method returns before the base export runs.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            if (validationitems == null)
            {
                return;
            }

            if (package == null)
            {
                return;
            }

            base.PrepareForExport(package, validationitems);

            ReservedString rstr = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == this.MappedReservedString);
            if (rstr != null)
            {
                if (OwnsReservedString)
                {
                    //If the reserved string is owned by this entity, include a copy of the reserved string in the export.
                    package.SecondaryItems.Add(rstr.CopyDeep<ReservedString>(false, true));
                    // Entities stored under the string's GUID are added to the package along with
                    // it.
                    ExportEngine.AddObjectChildren(package, rstr.GuidAsString);
                }
                else
                {
                    //If not owned, you can reference it, but it must already be in the Secondary items, so put a placeholder and hope.
                    ExternalKey = rstr.Name;
                    // This entry uses ErrorLevel.OK, so it records the dependency without marking
                    // an error.
                    validationitems.Add(new ValidationError("A " + GetType().Name + " is dependent on the reserved string " + rstr.Name, "Export", ErrorLevel.OK, rstr));
                }
            }

        }

        /// <summary>
        /// When any of reprocessItems, package or nameShifts is null, the method returns before the
        /// base import runs.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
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
            if (OwnsReservedString)
            {
                // An owned string is taken from the package only when its GUID is not already in
                // the configuration. An existing string with that GUID is reused as it is.
                if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.GuidAsString == MappedReservedString).FirstOrDefault() == null)
                {
                    //Never seen this before, add it.
                    ReservedString reservedString = (ReservedString)package.SecondaryItems.Where(x => x.GuidAsString == MappedReservedString).FirstOrDefault();
                    if (reservedString != null)
                    {
                        string unique = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.CreateUniqueName(reservedString.Name);
                        // When RenameOnImport is false, the string is added under its clashing
                        // name. nameShifts.Add throws if the old name is already a key.
                        if (!string.Equals(unique, reservedString.Name) && RenameOnImport)
                        {
                            nameShifts.Add(reservedString.Name, unique);
                            reservedString.Name = unique;
                        }

                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(reservedString);
                    }
                }
            }
            else
            {
                //Do a pointer reference
                ReservedString point = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == ExternalKey).FirstOrDefault();
                if (point != null)
                {
                    MappedReservedString = point.GuidAsString;
                    ExternalKey = string.Empty;
                }
                else
                {
                    //Do nothing, mark for reprocessing
                    MappedReservedString = string.Empty;
                    reprocessItems.Add(this);
                }
            }
        }

        /// <summary>
        /// The name kept in ExternalKey is first passed through the rename map, then looked up. For
        /// example, ExternalKey "Foo" with a map entry "Foo" to "Foo1" resolves to the string named
        /// Foo1. ExternalKey is cleared whether or not a match is found.
        /// </summary>
        public override void ReprocessImport(Dictionary<string, string> renamedItems)
        {
            if (renamedItems == null)
            {
                return;
            }

            base.ReprocessImport(renamedItems);
            if (ExternalKey != null && renamedItems.ContainsKey(ExternalKey))
            {
                ExternalKey = renamedItems[ExternalKey];
            }

            ReservedString point = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == ExternalKey).FirstOrDefault();
            if (point != null)
            {
                MappedReservedString = point.GuidAsString;
            }
            else
            {
                MappedReservedString = string.Empty;
            }

            ExternalKey = string.Empty;
        }
    }
}
