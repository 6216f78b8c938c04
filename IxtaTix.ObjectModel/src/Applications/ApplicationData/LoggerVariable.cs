#region namespaces

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

using System.Linq;

#endregion

namespace IxtaTix.ObjectModel.Applications.ApplicationData {
    /// <summary>
    /// Container for data logger variable definition data.
    /// </summary>
    public class LoggerVariable : EntityBase {
        #region Members

        /// <summary>
        /// The data logger variable class.
        /// </summary>
        public static readonly EntityClass LoggerVariableClass = new EntityClass("DataLoggerVariable");

        /// <summary>
        /// Fully qualified variable name.
        /// </summary>
        public static readonly EntityPointerProperty VariableGuidProperty = new EntityPointerProperty(100, "VariableGuid");

        /// <summary>
        /// The variable name for this logger variable.
        /// </summary>
        public static readonly VariableNameEntityProperty VariableNameProperty = new VariableNameEntityProperty(101, "VariableName");

        /// <summary>
        /// Whether to show this variable in the simplified UI.
        /// </summary>
        public static readonly EntityProperty ShowInSimplifiedUIProperty = new EntityProperty(102, "ShowInSimplifiedUI", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Fully qualified variable name.
        /// </summary>
        public string VariableGuid {
            // Holds the GUID string of the programming variable. Both the VariableName lookup and
            // the removal in LoggerInstance validation match on this value.
            get {
                return this.GetValue<string>(VariableGuidProperty);
            }
            set {
                this.SetValue(VariableGuidProperty, value);
            }
        }

        /// <summary>
        /// Whether to show this variable in the simplified UI.
        /// </summary>
        public bool ShowInSimplifiedUI {
            // Serialized only in the ConfigToolFormat (XML) and large device formats; the small
            // device format does not carry it.
            get { return this.GetValue<bool>(ShowInSimplifiedUIProperty); }
            set { this.SetValue(ShowInSimplifiedUIProperty, value); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LoggerVariable() {

        }
        #endregion
    }

    /// <summary>
    /// EntityProperty for the variable name on a logger variable.
    /// </summary>
    public class VariableNameEntityProperty : EntityProperty {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ordinal">The ordinal value used for serialization.</param>
        /// <param name="propertyName">The property name of the underlying CLR object.</param>
        public VariableNameEntityProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName, SerializerFormats.ConfigToolFormat) {
            // Serialized only to XML. The name is looked up from the GUID, so it always reflects
            // the variable's current name.
            this.PropertyType = typeof(string);
        }

        /// <summary>
        /// Returns the value of this property contained on the specified entity.
        /// </summary>
        /// <param name="entity">EntityBase instance.</param>
        /// <param name="serializer">The data serializer calling this method.</param>
        /// <returns>The value of this property contained on the specified entity.</returns>
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer) {
            // Resolves the name by matching VariableGuid against GuidAsString. Returns an empty
            // string when no programming variable matches.
            var variable = entity as LoggerVariable;
            var progVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == variable.VariableGuid);
            if (progVariable != null)
                return progVariable.NameIdentifier;
            return string.Empty;
        }

        /// <summary>
        /// Sets the value of this property on the specified Entity.
        /// </summary>
        /// <param name="entity">EntityBase instance.</param>
        /// <param name="value">The value to write.</param>
        /// <param name="serializer">The data serializer calling this method.</param>
        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer) { }
    }

}
