using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// This class holds the power distribution modules and checks their addresses during
    /// validation.
    /// </summary>
    public class PdmData : ApplicationDataBase
    {
        /// <summary>
        /// A constant that defines the minimum valid PDM module address.
        /// </summary>
        public static readonly int ModuleAddressMinimum = 30;

        /// <summary>
        /// A constant that defines the maximum valid PDM module address.
        /// </summary>
        public static readonly int ModuleAddressMaximum = 45;

        /// <summary>
        /// The EntityClass for this object type. Typically a concatenation of Namespace and ClassName.
        /// </summary>
        public static readonly EntityClass PdmDataClass = new EntityClass("PdmData");

        /// <summary>
        /// PowerDistributionModules entity property
        /// </summary>
        public static readonly EntityProperty PowerDistributionModulesProperty = new EntityProperty(100, "PowerDistributionModules");

        /// <summary>
        /// Represents a set of PowerDistributionModules 
        /// </summary>
        public EntityCollection<PowerDistributionModule> PowerDistributionModules
        {
            get { return GetValue<EntityCollection<PowerDistributionModule>>(PowerDistributionModulesProperty); }
            private set { SetValue(PowerDistributionModulesProperty, value); }
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public PdmData()
        {
            // The collection is created here and its setter is private, so
            // PowerDistributionModules is never null after construction.
            PowerDistributionModules = new EntityCollection<PowerDistributionModule>();
        }

        /// <summary>
        /// Gets the validation warnings or errors for this object.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            // With no collection to receive results, validation returns at once and reports
            // nothing.
            if (validationItems == null) return;

            base.OnValidate(validationItems);

            // The address checks run before the per-module checks, so address errors appear first
            // in the results.
            CheckModules(validationItems);

            // We are only concerned if there's modules
            foreach (PowerDistributionModule powerDistributionModule in PowerDistributionModules)
            {
                // Every module is validated here, including unmapped ones that CheckModules skips.
                powerDistributionModule.Validate(validationItems);

                foreach (DeviceInformation.InputOutputPortBase inputOutputPort in powerDistributionModule.InputsOutputs)
                {
                    inputOutputPort.Validate(validationItems);
                }
            }
        }

        /// <summary>
        /// Checks all modules and verifies that the module addresses are valid and that no two modules that are mapped are using the same address.
        /// </summary>
        /// <param name="validationItems">The collection that receives the validation errors.</param>
        private void CheckModules(ValidationItemCollection validationItems)
        {
            // Only modules with a non-zero CANPort are added, so unmapped modules are never
            // checked for range or duplicates.
            List<PowerDistributionModule> modules = new List<PowerDistributionModule>();

            // Collect only mapped modules
            foreach (PowerDistributionModule module in PowerDistributionModules)
            {
                // 0 means unmapped
                if (module.CANPort != 0)
                {
                    modules.Add(module);
                }
            }

            // Check addresses are valid
            foreach (PowerDistributionModule module in modules)
            {
                // The valid range is inclusive: 30 to 45, reported in the message as 0x1E to 0x2D.
                if (module.SourceAddress < ModuleAddressMinimum || module.SourceAddress > ModuleAddressMaximum)
                {
                    validationItems.Add(new ValidationError(
                        string.Format("PDM \"{0}\" has a source address of {1}. Valid PDM addresses are 0x{2} to 0x{3} ({4} to {5}).", module.Name, module.SourceAddress, ModuleAddressMinimum.ToString("X"), ModuleAddressMaximum.ToString("X"), ModuleAddressMinimum, ModuleAddressMaximum),
                        "Validation Error", ErrorLevel.Error, module));
                }
            }

            // Check for modules that have the same address that are mapped on the same CAN port
            for (int i = 0; i < modules.Count; i++)
            {
                // Starting j at i and skipping i == j gives each unordered pair once. Three
                // modules sharing a port and an address give three errors.
                for (int j = i; j < modules.Count; j++)
                {
                    // Compare only modules that are on the same port but different modules
                    if (i != j && modules[i].CANPort == modules[j].CANPort && modules[i].SourceAddress == modules[j].SourceAddress)
                    {
                        // The error is attached to the later module of the pair, modules[j].
                        validationItems.Add(new ValidationError("PDMs \"" + modules[i].Name + "\" and \"" + modules[j].Name + "\" are mapped on the same CAN port and have the same source address.",
                            "Validation Error", ErrorLevel.Error, modules[j]));
                    }

                }
            }
        }
    }
}
