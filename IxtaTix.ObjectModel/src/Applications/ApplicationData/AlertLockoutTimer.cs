using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Definition of an Alert Lockout Timer.
    /// </summary>
    public class AlertLockoutTimer : EntityBase, IHasName
    {
        #region Fields

        /// <summary>
        /// EntityClass that defines the class name for the JSON file.
        /// </summary>
        public static readonly EntityClass AlertLockoutTimerClass = new EntityClass("AlertLockoutTimer");

        /// <summary>
        /// "Friendly" name of this instance.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(99, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Expression that is used to determine if alert function should start the timer.
        /// </summary>
        public static readonly ExpressionEntityProperty StartTimerExpressionProperty = new ExpressionEntityProperty(101, "StartTimerExpression");

        /// <summary>
        /// Expression that is used to determine if alert function timer is expired.
        /// </summary>
        public static readonly ExpressionEntityProperty ExpiresExpressionProperty = new ExpressionEntityProperty(102, "ExpiresExpression");

        /// <summary>
        /// The variable that holds the duration of the alert lockout.
        /// </summary>
        public static readonly VariableMappingProperty DurationProperty = new VariableMappingProperty(103, "Duration");

       /// <summary>
        /// The variable that links this timer to an alert function.
        /// </summary>
        public static readonly VariableMappingProperty AlertFunctionProperty = new VariableMappingProperty(104, "AlertFunction");




        #endregion

        /// <summary>
        /// Starts with non-null expressions and mappings, so the UI-expression getters work as soon
        /// as the object is created.
        /// </summary>
        public AlertLockoutTimer()
            : base()
        {
            // The start and expiry expressions are separate objects, so editing one leaves the
            // other unchanged.
            StartTimerExpression = new Expression();
            ExpiresExpression = new Expression();
            // The duration is a mapping to a variable, not a literal number; the value comes from
            // whichever variable it is mapped to.
            Duration = new VariableMappingEntityBaseSingle();
            AlertFunction = new VariableMappingEntityBaseSingle();
        }


        #region Properties

        /// <summary>
        /// The Name of this instance.
        /// </summary>
        public string Name
        {
            get
            {
                // Stored under id 99 in the ConfigToolFormat (XML) and large device formats; ids 101
                // to 104 hold the other persisted properties, and 100 is not used.
                return GetValue<string>(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value, false);
            }
        }

        /// <summary>
        /// Expression that is used to determine if alert lockout timer should start.
        /// </summary>
        public Expression StartTimerExpression
        {
            get
            {
                return GetValue<Expression>(StartTimerExpressionProperty);
            }
            set
            {
                SetValue(StartTimerExpressionProperty, value, false);
            }
        }

        /// <summary>
        /// Human readable version of the StartTimerExpression, or the underlying VariableName if it
        /// is mapped to a variable instead.
        /// </summary>
        public string StartTimerUIExpression
        {
            get
            {
                // Throws if StartTimerExpression has been set to null.
                return StartTimerExpression.UIExpression;
            }
        }

        /// <summary>
        /// Expression that is used to determine if alert lockout expires.
        /// </summary>
        public Expression ExpiresExpression
        {
            get
            {
                return GetValue<Expression>(ExpiresExpressionProperty);
            }
            set
            {
                SetValue(ExpiresExpressionProperty, value, false);
            }
        }

        /// <summary>
        /// Human readable version of the ExpiresExpression, or the underlying VariableName if it
        /// is mapped to a variable instead.
        /// </summary>
        public string ExpiresUIExpression
        {
            get
            {
                // Throws if ExpiresExpression has been set to null.
                return ExpiresExpression.UIExpression;
            }
        }

        /// <summary>
        /// The variable that holds the duration of the alert lockout.
        /// </summary>
        public VariableMappingEntityBaseSingle Duration
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(DurationProperty);
            }
            set
            {
                SetValue(DurationProperty, value, false);
            }
        }

        /// <summary>
        /// The variable that links this timer to an alert function.
        /// </summary>
        public VariableMappingEntityBaseSingle AlertFunction
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(AlertFunctionProperty);
            }
            set
            {
                SetValue(AlertFunctionProperty, value, false);
            }
        }

        #endregion

    }
}
