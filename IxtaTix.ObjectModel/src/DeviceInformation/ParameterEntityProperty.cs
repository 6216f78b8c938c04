using IxtaTix.ObjectModel.CANbusInformation;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Linq;
using System.Reflection;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    /// <summary>
    /// Entity property whose value is read live from the CAN parameter values of the current
    /// configuration rather than stored on the entity; it is written only in the ConfigToolFormat
    /// (XML) and large device formats.
    /// </summary>
    public class ParameterEntityProperty : EntityProperty
    {
        private PropertyInfo propInfo;
        public ParameterEntityProperty(int ordinal, string propertyName) : base(ordinal, propertyName, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            this.propInfo = typeof(Parameter).GetProperty(propertyName);
            PropertyType = this.propInfo.PropertyType;
        }

        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            ParameterMapping mapping = entity as ParameterMapping;
            // Only ParameterMapping entities are expected here; the first parameter whose GUID
            // string equals MappedParameter wins.
            Parameter parameter = ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues.Where(item => item.GuidAsString == mapping.MappedParameter).FirstOrDefault();

            if (parameter != null)
            {
                return propInfo.GetValue(parameter);
            }

            // When no parameter matches, a zero of the property's own type is returned, so the
            // package always gets a value of the declared type.
            return Convert.ChangeType(0, PropertyType);
        }

        /// <summary>
        /// Values are derived from the CAN configuration, so writes coming back from a serializer
        /// are ignored.
        /// </summary>
        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
        }
    }
}
