using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Represents an input port on a PowerDistributionModule object.
    /// </summary>
    public class PdmInput : ObjectModel.DeviceInformation.InputOutputPortBase
    {
        /// <summary>
        /// The EntityClass for this object type. Typically a concatenation of Namespace and ClassName.
        /// </summary>
        public new static readonly EntityClass PdmInputClass = new EntityClass("PdmInput");

        /// <summary>
        /// The user interface type associated with this port.
        /// </summary>
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.InputOutputPanelBase, IxtaTix.WindowsClient");

        /// <summary>
        /// Determines whether or not the port supports renaming variables on import.
        /// </summary>
        public override bool RenameOnImport => false;

        /// <summary>
        /// Creates the default variable for this port.
        /// </summary>
        protected override Variable CreateDefaultVariable()
        {
            // The default variable from the base class is changed only for analog ports, and only
            // when a "V" unit exists in the current culture configuration.
            var variable = base.CreateDefaultVariable();
            var volt = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(n => n.UnitAbbr == "V").FirstOrDefault();
            if (volt != null && this.PortName.Contains("Analog"))
            {
                // Data type is set to the unit abbreviation "V". Otherwise the base default stays.
                variable.DataType = volt.UnitAbbr;
            }
            return variable;
        }

        /// <summary>
        /// Generates a group name based on the port configuration.
        /// </summary>
        protected override string GenerateGroupName()
        {
            // The group name comes from the parent module. This assumes the parent is a
            // PowerDistributionModule, and any other parent causes a null reference.
            return (this.Parent as PowerDistributionModule).DefaultGroupName;
        }

        /// <summary>
        /// Generates a variable name based on the port.
        /// </summary>
        protected override string GenerateVariableName()
        {
            // The variable is named exactly after the port, and renaming on import is turned off
            // for this port.
            return this.PortName;
        }
    }
}
