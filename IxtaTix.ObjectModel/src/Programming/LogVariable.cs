using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    /// <summary>
    /// Object that defines the variable to be logged
    /// </summary>
    public class LogVariable : EntityBase
    {
        /// <summary>
        /// Entity class name for LogVariable
        /// </summary>
        public static readonly EntityClass LogVariableClass = new EntityClass("LogVariable") { LegacyName = "LogVariable" };
        /// <summary>
        /// The identifier for the variable to be logged
        /// </summary>
        public static readonly EntityProperty VariableGuidProperty = new EntityProperty(100, "VariableGuid");

        /// <summary>
        /// The identifier for the variable to be logged
        /// </summary>
        public string VariableGuid
        {
            // The identifier is held as a string, so no GUID format is checked here.
            get { return GetValue<string>(VariableGuidProperty); }
            // Property id 100 is also used by LogFile.FileName; the ids are scoped to each entity
            // class.
            set { SetValue(VariableGuidProperty, value, false); }
        }
    }
}
