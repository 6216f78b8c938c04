/*
 * Holds one Expression for machine hours application data, read and written through
 * ExpressionProperty under ordinal 100.
 */
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData {
    public class MachineHoursData : ApplicationDataBase {
        /// <summary>
        /// Entity ClassInfo.
        /// </summary>
        public static readonly EntityClass MachineHoursDataClass = new EntityClass("MachineHoursData");

        #region EntityProperties

        /// <summary>
        /// Expression.
        /// </summary>
        public static readonly EntityProperty ExpressionProperty = new EntityProperty(100, "Expression");

        #endregion

        #region Properties

        public Expression Expression { get { return this.GetValue<Expression>(ExpressionProperty); } set { this.SetValue(ExpressionProperty, value); } }

        #endregion

        public MachineHoursData() {
            // Each new instance gets its own Expression with a preset description, so Expression
            // is not null right after construction.
            this.Expression = new Expression() { Description = "MachineHours - Increment Condition" };
        }
    }
}
