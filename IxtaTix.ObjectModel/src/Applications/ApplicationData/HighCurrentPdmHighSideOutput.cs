/*
 * Models one high-side output port of a high-current PDM module. The group name comes from the
 * parent module and the variable name from the port name. NotifyPropertyChanged drives the
 * behaviour. When the mapped variable changes and a configuration is loaded,
 * CreateDefaultPluEvents makes sure the current programming configuration holds an Off event with
 * equation "0" and an On event with equation "1" for that variable. When the port is renamed,
 * UpdatePortNameItems rewrites the old name inside the variable description, but only if this port
 * owns the variable.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class HighCurrentPdmHighSideOutput : InputOutputPortBase
    {
        public static readonly EntityClass HighCurrentPdmHighSideOutputClass = new EntityClass("HighCurrentPdmHighSideOutput");

        /// <summary>
        /// The panel type is looked up by assembly-qualified name at run time, so this returns null
        /// when that assembly cannot be loaded.
        /// </summary>
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.HighCurrentPdmHighSideOutputPanel, IxtaTix.WindowsClient");

        public override bool RenameOnImport => false;

        public HighCurrentPdmHighSideOutput() : base()
        {
            DefaultInitiallyInvalid = false;
        }

        public HighCurrentPdmHighSideOutput(string defaultGroupName, string portName) : this()
        {
            // New outputs default their variable data type to "%".
            DefaultDataType = "%";
            DefaultGroupName = defaultGroupName;
            PortName = portName;
            SetIgnoreValues();
        }

        protected override string GenerateGroupName()
        {
            // If Parent is not a HighCurrentPowerDistributionModule, the as-cast gives null and
            // this throws NullReferenceException.
            return (Parent as HighCurrentPowerDistributionModule).DefaultGroupName;
        }

        protected override string GenerateVariableName()
        {
            return PortName;
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            // Base handling runs first, so this class reacts only after the base class has
            // processed the change.
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (entityProperty == VariableMappingEntityBase.VariableProperty)
            {
                if (string.IsNullOrEmpty(MappedVariable))
                {
                    SetIgnoreValues();
                }
                else
                {
                    // SetCommonValues runs only when a programming configuration exists and the
                    // description differs from EmptyText.
                    if (ConfigurationService.CurrentConfiguration?.ProgrammingConfiguration != null)
                    {
                        if (VariableDescription != EmptyText)
                        {
                            SetCommonValues();
                        }
                    }
                }

                // This needs only CurrentConfiguration; CreateDefaultPluEvents checks
                // ProgrammingConfiguration again itself.
                if (!string.IsNullOrEmpty(MappedVariable) && ConfigurationService.CurrentConfiguration != null)
                    CreateDefaultPluEvents();
            }
            else if (entityProperty == PortNameProperty && previousValue is not null)
            {
                // A null previous value (for example, the first assignment) and an unchanged name
                // both skip the rename.
                if ((string)value != (string)previousValue)
                {
                    UpdatePortNameItems((string)previousValue, (string)value);
                }
            }
        }

        void CreateDefaultPluEvents()
        {
            if (ConfigurationService.CurrentConfiguration is null || ConfigurationService.CurrentConfiguration.ProgrammingConfiguration is null)
                return;

            var existingEvents = new List<ConfigurationEventPLUVariable>();

            // Gathers the PLU variable events that already drive this mapped variable, so the
            // defaults are not duplicated.
            foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(x => x is ConfigurationEventPLUVariable && (x as ConfigurationEventPLUVariable).PLUOutputObject == MappedVariable))
            {
                existingEvents.Add(item as ConfigurationEventPLUVariable);
            }

            // Matching is a case-insensitive substring test on the name plus the trimmed equation.
            // If the only existing event is "Pump.Off" = "0", only the ".On" event is added, and a
            // repeated call adds nothing.
            if (!existingEvents.Any(x => x.Name.ToUpperInvariant().Contains("OFF") && x.Equation.Trim() == "0"))
            {
                ConfigurationEventPLUVariable pcEvent = new ConfigurationEventPLUVariable();

                // The group name comes from the variable found for MappedVariable through
                // FindVariable.
                pcEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable).GroupName);

                pcEvent.Name = VariableDescription + ".Off";

                pcEvent.Equation = "0";

                // New events are appended directly to the shared configuration's event list.
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(pcEvent);
            }

            if (!existingEvents.Any(x => x.Name.ToUpperInvariant().Contains("ON") && x.Equation.Trim() == "1"))
            {
                ConfigurationEventPLUVariable pcEvent = new ConfigurationEventPLUVariable();

                pcEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable).GroupName);

                pcEvent.Name = VariableDescription + ".On";

                pcEvent.Equation = "1";

                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(pcEvent);
            }
        }

        public void UpdatePortNameItems(string oldName, string newName)
        {
            // Replace changes every occurrence. For example, "Out 1 Pump" renamed from "Out 1" to
            // "Out 2" becomes "Out 2 Pump". An empty oldName makes string.Replace throw
            // ArgumentException.
            if (OwnsVariable)
            {
                VariableDescription = VariableDescription.Replace(oldName, newName);
            }
        }

        /// <summary>
        /// Delegates the lookup to Variable.FindVariable, which NotifyPropertyChanged uses
        /// indirectly through CreateDefaultPluEvents.
        /// </summary>
        public static Variable FindVariable(string guid)
        {
            return Variable.FindVariable(guid);
        }

        void SetIgnoreValues()
        {
        }

        void SetCommonValues()
        {
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
        }
    }
}
