/*
 * Links a port entry to an I/O definition by storing that definition's GUID string, and finds the
 * linked definition's port name in the current configuration.
 */
using IxtaTix.ObjectModel.Framework;
using System.Linq;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class InputOutputDefinitionInfo : EntityBase
    {

        #region EntityClass
        public readonly static EntityClass InputOutputDefinitionInfoClass = new EntityClass(nameof(InputOutputDefinitionInfo));
        #endregion

        #region Properties
        public readonly static EntityPointerProperty MappedDefinitionProperty = new EntityPointerProperty(100, nameof(MappedDefinition));

        public string MappedDefinition
        {
            get => GetValue<string>(MappedDefinitionProperty);
            set
            {
                // Setting the current value does nothing. Any set made while no configuration is
                // loaded also does nothing, so that value is dropped.
                if (MappedDefinition == value || ConfigurationService.CurrentConfiguration == null)
                    return;

                SetValue(MappedDefinitionProperty, value);
            }
        }
        public string MappedDefinitionName
        {
            get
            {
                // Compares each definition's GuidAsString with MappedDefinition and returns an
                // empty string when none matches. The current configuration is used without a
                // check, so one must be loaded.
                var retval = ConfigurationService.CurrentConfiguration.DeviceConfiguration.IODefinitions.FirstOrDefault(x => x.GuidAsString == this.MappedDefinition);
                if (retval != null)
                    return retval.PortName;
                else return string.Empty;
            }
        }
        #endregion
    }
}
