/*
 * Maps one diagnostic trouble code, identified by its GUID string, onto a variable. The DTC is
 * found by scanning the current configuration's DTC list, and that lookup feeds both the readable
 * description and the default variable. The default variable is named from the owning device
 * instance and the DTC's SPN and FMI codes, then added to the global variable list. Validation
 * reports an information item while no variable is mapped.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class DTCMapping : VariableMappingEntityBase
    {
        public static readonly EntityClass DTCDatabaseMappingClass = new EntityClass("DTCMapping");
        public static readonly EntityPointerProperty DTCProperty = new EntityPointerProperty(101, "MappedDTC")
        {
            ThrowsOnCacheMiss = false
        };

        public static readonly EntityProperty BroadcastProperty = new EntityProperty(104, "Broadcast", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        

        /// <summary>
        /// GUID string of the mapped DTC. It is compared as text with each DTC's GuidAsString, so
        /// it must match that text exactly.
        /// </summary>
        public string MappedDTC
        {
            get { return this.GetValue<string>(DTCProperty); }
            set { this.SetValue(DTCProperty, value); }
        }

        public bool Broadcast
        {
            get { return this.GetValue<bool>(BroadcastProperty); }
            set { this.SetValue(BroadcastProperty, value); }
        }
        /// <summary>
        /// Scans the configured DTCs in order and returns the first match's description. Returns an
        /// empty string when nothing matches or MappedDTC is unset.
        /// </summary>
        public string MappedDTCDescription
        {
            get
            {
                foreach (var item in IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation)
                {
                    if (item.GuidAsString == this.MappedDTC)
                    {
                        return item.ObjectDescription;
                    }
                }
                return string.Empty;
            }
        }
        public override bool RenameOnImport
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The parent must be a DeviceInstance. Any other parent, or none, becomes null here, and
        /// the overload then throws ArgumentNullException.
        /// </summary>
        protected override Variable CreateDefaultVariable()
        {
            return CreateDefaultVariable(this.Parent as DeviceInstance);
        }

        private Variable CreateDefaultVariable(DeviceInstance instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // First throws InvalidOperationException if no configured DTC has this GUID, so
            // MappedDTC must name an existing DTC before a default variable is built.
            DTC info = IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation
                            .Where(item => item.GuidAsString == this.MappedDTC).First();

            Variable variable = new Variable();

            // For example, DataID 3 with SPN 100 and FMI 1 gives "DTC.3.100.1". CreateUniqueName
            // then adjusts it if that name is already taken.
            String variableName = string.Format("DTC.{0}.{1}.{2}", instance.DataID, info.SPNCode, info.FMICode);

            variable.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(variableName);
            variable.Owner = info.GuidAsString;
            variable.GroupName = "J1939 Port Manager";
            variable.DataType = "raw";
            // The variable is added to the global list before its GUID is stored in
            // MappedVariable, so the mapping points at a registered variable.
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(variable);
            this.MappedVariable = variable.GuidAsString;
            return variable;
        }

        /// <summary>
        /// Called by the ValidationService to peform any object specifc validation
        /// </summary>
        /// <param name="validationItems">the validation items to fill in with any validation errors</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null) { return; }
            base.OnValidate(validationItems, null);

            // A mapping counts as unmapped when it has no variable GUID or when its description
            // equals EmptyText. If the DTC lookup finds nothing, the message starts with an empty
            // description.
            if (string.IsNullOrEmpty(this.MappedVariable) || EmptyText == this.VariableDescription)
            {
                validationItems.Add(new ValidationError(this.MappedDTCDescription + " is not mapped to a variable", "DTC Mapping", ErrorLevel.Information, this));
            }
        }
    }
}
