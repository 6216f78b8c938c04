/*
 * Models an input port of a high-current PDM module, with an analog input mode stored under
 * property id 201. As with the module's outputs, the group name comes from the parent module and
 * the variable name from the port name. A newly created default variable gets the unit "V" as its
 * data type when the port name contains "Analog" and the current culture configuration defines a
 * unit with that abbreviation.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class HighCurrentPdmInput : InputOutputPortBase
    {
        public static readonly EntityClass HighCurrentPdmInputClass = new EntityClass("HighCurrentPdmInput");

        public static readonly EntityProperty InputModeProperty = new EntityProperty(201, nameof(InputMode));

        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.HighCurrentPdmInputPanel, IxtaTix.WindowsClient");

        public override bool RenameOnImport => false;

        public HighCurrentPdmAnalogInputMode InputMode
        {
            get => GetValue<HighCurrentPdmAnalogInputMode>(InputModeProperty);
            set => SetValue(InputModeProperty, value);
        }

        protected override Variable CreateDefaultVariable()
        {
            Variable NewVariable = base.CreateDefaultVariable();

            // This takes the first unit abbreviated "V" and requires CurrentConfiguration to be
            // non-null.
            Unit n = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(n => n.UnitAbbr == "V").FirstOrDefault();

            // The match is case-sensitive. A port named "Analog 1" gets "V", while "analog 1" or
            // "Digital 1" keeps the base default.
            if (n is not null && PortName.Contains("Analog"))
            {
                NewVariable.DataType = n.UnitAbbr;
            }

            return NewVariable;
        }

        protected override string GenerateGroupName()
        {
            // A parent that is not a HighCurrentPowerDistributionModule makes this throw
            // NullReferenceException.
            return (Parent as HighCurrentPowerDistributionModule).DefaultGroupName;
        }

        protected override string GenerateVariableName()
        {
            return PortName;
        }
    }
}
