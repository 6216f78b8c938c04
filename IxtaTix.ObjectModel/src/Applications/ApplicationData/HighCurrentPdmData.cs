/*
 * Holds the high-current power distribution modules of an application and validates them.
 * OnValidate first runs base validation, then the cross-module address checks in CheckModules. It
 * then runs each module's own Validate and the Validate of each of that module's inputs and
 * outputs. CheckModules looks only at modules whose CANPort is nonzero. It adds a warning for a
 * source address outside 0x28 to 0x37, and another for each pair of modules that share both a port
 * and an address.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;
using System.Threading;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class HighCurrentPdmData : ApplicationDataBase
    {
        public static readonly EntityClass PdmDataClass = new EntityClass("HighCurrentPdmData");

        public static readonly EntityProperty HighCurrentPowerDistributionModulesProperty = new EntityProperty(100, nameof(HighCurrentPowerDistributionModules));

        public EntityCollection<HighCurrentPowerDistributionModule> HighCurrentPowerDistributionModules
        {

            get => GetValue<EntityCollection<HighCurrentPowerDistributionModule>>(HighCurrentPowerDistributionModulesProperty);
            private set => SetValue(HighCurrentPowerDistributionModulesProperty, value);
        }

        /// <summary>
        /// Inclusive bounds: 0x28 to 0x37 is 40 to 55, giving 16 valid source addresses.
        /// </summary>
        public static readonly int ModuleAddressMinimum = 0x28;

        public static readonly int ModuleAddressMaximum = 0x37;

        public HighCurrentPdmData()
        {
            HighCurrentPowerDistributionModules = new EntityCollection<HighCurrentPowerDistributionModule>();
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            // With no collection to report into, nothing is validated, including the base checks.
            if (validationItems is null)
                return;

            base.OnValidate(validationItems);

            CheckModules(validationItems);

            foreach (var child in HighCurrentPowerDistributionModules)
            {
                child.Validate(validationItems);
                foreach (var io in child.InputsOutputs)
                {
                    io.Validate(validationItems);
                }
            }
        }

        void CheckModules(ValidationItemCollection validationItems)
        {
            // Modules on CANPort 0 are left out of both the range check and the duplicate check.
            var PdmModules = new List<HighCurrentPowerDistributionModule>();

            foreach (var child in HighCurrentPowerDistributionModules)
            {
                if (child.CANPort != 0)
                {
                    PdmModules.Add(child);
                }
            }

            foreach (var canPdm in PdmModules)
            {
                // For example, a module at address 0x38 (56) gets one range warning.
                if (canPdm.SourceAddress < ModuleAddressMinimum || canPdm.SourceAddress > ModuleAddressMaximum)
                {
                    validationItems.Add(new ValidationError($"High Current PDM \"{canPdm.Name}\" has a source address of {canPdm.SourceAddress}. Valid PDM addresses are 0x{ModuleAddressMinimum:X} to 0x{ModuleAddressMaximum:X} ({ModuleAddressMinimum} to {ModuleAddressMaximum}).", "Validation Error", ErrorLevel.Warning, canPdm));
                }
            }

            for (int i = 0; i < PdmModules.Count; i++)
            {
                // Starting j at i and skipping i == j visits each unordered pair once. Three
                // modules sharing a port and an address produce three warnings (0-1, 0-2, 1-2),
                // each attached to the later module of the pair.
                for (int j = i; j < PdmModules.Count; j++)
                {
                    if (i != j && PdmModules[i].CANPort == PdmModules[j].CANPort && PdmModules[i].SourceAddress == PdmModules[j].SourceAddress)
                    {
                        validationItems.Add(new ValidationError($"High Current PDMs \"{PdmModules[i].Name}\" and \"{PdmModules[j].Name}\" are mapped on the same CAN port and have the same source address.", "Validation Error", ErrorLevel.Warning, PdmModules[j]));
                    }
                }
            }
        }
    }
}
