/*
 * Defines two parallel mapping entities that pair a remote name with a local variable or a local
 * reserved string. Each one supplies a placeholder name ending in ".Local" and a default group
 * name taken from HttpConnApplication.AppDescription. In NotifyPropertyChanged, each one keeps
 * RemoteName and the group in step with edits. When it takes ownership of a local item whose
 * description contains ".Local", it derives RemoteName from that description. All of this is
 * skipped while no programming configuration is loaded.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class RemoteVariableItem : VariableMappingEntityBase
    {
        public static readonly EntityClass RemoteVariableItemClass = new EntityClass("RemoteVariableItem");
        public static readonly EntityProperty RemoteNameProperty = new EntityProperty(200, "RemoteName");

        public string RemoteName
        {
            get => GetValue<string>(RemoteNameProperty);
            set => SetValue(RemoteNameProperty, value, false);
        }

        /// <summary>
        /// This placeholder feeds the rule below: owning a variable described as
        /// "Remote.NewVariable.Local" yields RemoteName "Remote.NewVariable".
        /// </summary>
        protected override string GenerateVariableName()
        {
            return "Remote.NewVariable.Local";
        }

        protected override string GenerateGroupName()
        {
            return HttpConnApplication.AppDescription;
        }

        /// <summary>
        /// The base handler runs first, so its bookkeeping is done before any syncing here.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
            {
                return;
            }

            if (entityProperty == RemoteNameProperty)
            {
                // Any RemoteName change also resets the default group to the application
                // description.
                RemoteName = value.ToString();
                DefaultGroupName = HttpConnApplication.AppDescription;
            }
            else if (entityProperty == OwnsVariableProperty && OwnsVariable)
            {
                if (VariableDescription.Contains(".Local"))
                {
                    // The cut uses the last occurrence and is case-sensitive, so "A.Local.B.Local"
                    // becomes "A.Local.B", while "A.local" does not match at all.
                    RemoteName = VariableDescription.Substring(0, VariableDescription.LastIndexOf(".Local"));
                }
            }
        }
    }

    /// <summary>
    /// This is the reserved-string counterpart of RemoteVariableItem and follows the same naming
    /// and syncing rules.
    /// </summary>
    public class RemoteStringItem : ReservedStringMappingEntityBase
    {
        public static readonly EntityClass RemoteStringItemClass = new EntityClass("RemoteStringItem");
        public static readonly EntityProperty RemoteNameProperty = new EntityProperty(200, "RemoteName");

        public string RemoteName
        {
            get => GetValue<string>(RemoteNameProperty);
            set => SetValue(RemoteNameProperty, value, false);
        }

        protected override string GenerateReservedStringName()
        {
            return "Remote.NewReservedString.Local";
        }

        protected override string GenerateGroupName()
        {
            return HttpConnApplication.AppDescription;
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
            {
                return;
            }

            // Handles only RemoteNameProperty and the ownership flag; every other property changes
            // nothing here.
            if (entityProperty == RemoteNameProperty)
            {
                RemoteName = value.ToString();
                DefaultGroupName = HttpConnApplication.AppDescription;
            }
            else if (entityProperty == OwnsReservedStringProperty && OwnsReservedString)
            {
                if (ReservedStringDescription.Contains(".Local"))
                {
                    // Example: the description "Remote.NewReservedString.Local" gives RemoteName
                    // "Remote.NewReservedString".
                    RemoteName = ReservedStringDescription.Substring(0, ReservedStringDescription.LastIndexOf(".Local"));
                }
            }
        }
    }
}
