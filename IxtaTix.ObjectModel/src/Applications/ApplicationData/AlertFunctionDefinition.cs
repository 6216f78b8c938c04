using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.DeviceInformation;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Definition of an Alert Function.
    /// </summary>
    public class AlertFunctionDefinition : EntityBase, IHasName
    {
        /// <summary>
        /// Every mapping and expression starts out non-null, so the UI-expression getters and
        /// mappings can be used on a new instance without null checks.
        /// </summary>
        public AlertFunctionDefinition()
            : base()
        {
            // Create an empty StringInstanceSet and verify it against the ConfigurationService's
            // CultureConfiguration.  Default is always first.
            Message = new StringInstanceSet();
            // Brings the message set into line with the current culture's languages, so each
            // configured language has an entry from the start.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(Message);

            // The second alert (Fault2, Status2, Severity2) is set up the same way as the first,
            // and both severities start at DTCLamp.None.
            FaultExpression = new Expression();
            StatusVariable = new VariableMappingEntityBaseSingle();
            SeverityVariable = DTCLamp.None;
            Fault2Expression = new Expression();
            Severity2Variable = DTCLamp.None;
            Status2Variable = new VariableMappingEntityBaseSingle();
        }

        #region Fields

        /// <summary>
        /// EntityClass that defines the class name for the JSON file.
        /// </summary>
        public static readonly EntityClass AlertFunctionClass = new EntityClass("AlertFunction");

        /// <summary>
        /// "Friendly" name of this instance.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(99, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Identifier used by the Push Alerts application to reference this Alert Function
        /// </summary>
        public static readonly EntityProperty AlertSelectorIDProperty = new EntityProperty(100, "AlertSelectorID");

        /// <summary>
        /// StringInstanceSet that contains the content to be displayed when the alert function is true/active.
        /// </summary>
        public static readonly EntityProperty MessageProperty = new EntityProperty(101, "Message");

        /// <summary>
        /// Expression that is used to determine if alert condition is met.
        /// </summary>
        public static readonly ExpressionEntityProperty FaultExpressionProperty = new ExpressionEntityProperty(102, "FaultExpression");

        /// <summary>
        /// The status variable that is used to signal that the alert condition is true (1) or false (0).
        /// </summary>
        public static readonly VariableMappingProperty StatusVariableProperty = new VariableMappingProperty(103, "StatusVariable");

        /// <summary>
        /// The severity variable that represents the DTC value of the alert.
        /// </summary>
        public static readonly EntityProperty SeverityVariableProperty = new EntityProperty(104, "SeverityVariable");

        #region Alert Function 2

        /// <summary>
        /// Expression that is used to determine if alert 2 condition is met.
        /// </summary>
        public static readonly ExpressionEntityProperty Fault2ExpressionProperty = new ExpressionEntityProperty(106, "Fault2Expression");

        /// <summary>
        /// The status variable that is used to signal that the alert 2 condition is true (1) or false (0).
        /// </summary>
        public static readonly VariableMappingProperty Status2VariableProperty = new VariableMappingProperty(107, "Status2Variable");

        /// <summary>
        /// The severity variable that represents the DTC value of the alert 2.
        /// </summary>
        public static readonly EntityProperty Severity2VariableProperty = new EntityProperty(108, "Severity2Variable");

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// The Name of this instance.
        /// </summary>
        public string Name
        {
            get
            {
                return GetValue<string>(NameProperty);
            }
            set
            {
                // Stored in the ConfigToolFormat (XML) and large device formats under property id 99.
                // The ids 99 through 108 are the persisted keys, so they must not be renumbered; 105
                // is not used.
                SetValue(NameProperty, value, false);
            }
        }

        /// <summary>
        /// The Alert Selector ID of this instance.
        /// </summary>
        public int AlertSelectorID
        {
            get
            {
                // The Push Alerts application refers to this alert function by this id.
                return GetValue<int>(AlertSelectorIDProperty);
            }
            set
            {
                SetValue(AlertSelectorIDProperty, value, false);
            }
        }

        /// <summary>
        /// String that contains the content to be displayed when the alert function is true/active.
        /// </summary>
        public StringInstanceSet Message
        {
            get
            {
                // The message is a StringInstanceSet holding one entry per language.
                return GetValue<StringInstanceSet>(MessageProperty);
            }
            set
            {
                SetValue(MessageProperty, value, false);
            }
        }

        /// <summary>
        /// Expression that is used to determine if alert condition is met.
        /// </summary>
        public Expression FaultExpression
        {
            get
            {
                return GetValue<Expression>(FaultExpressionProperty);
            }
            set
            {
                SetValue(FaultExpressionProperty, value, false);
            }
        }

        /// <summary>
        /// Human readable version of the FaultExpression, or the underlying VariableName if it
        /// is mapped to a variable instead.
        /// </summary>
        public string FaultUIExpression
        {
            get
            {
                // Throws if FaultExpression has been set to null, since nothing guards it here.
                return FaultExpression.UIExpression;
            }
        }

        /// <summary>
        /// The status variable that is used to signal that the alert condition is true (1) or false (0).
        /// </summary>
        public VariableMappingEntityBaseSingle StatusVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(StatusVariableProperty);
            }
            set
            {
                SetValue(StatusVariableProperty, value, false);
            }
        }

        /// <summary>
        /// The severity variable that represents the DTC value of the alert.
        /// </summary>
        public DTCLamp SeverityVariable
        {
            get
            {
                // Holds a DTCLamp value; DTCLamp.None means no lamp severity has been set.
                return GetValue<DTCLamp>(SeverityVariableProperty);
            }
            set
            {
                SetValue(SeverityVariableProperty, value, false);
            }
        }

        #region Fault 2



        /// <summary>
        /// Expression that is used to determine if alert 2 condition is met.
        /// </summary>
        public Expression Fault2Expression
        {
            get
            {
                return GetValue<Expression>(Fault2ExpressionProperty);
            }
            set
            {
                SetValue(Fault2ExpressionProperty, value, false);
            }
        }

        /// <summary>
        /// Human readable version of the FaultExpression, or the underlying VariableName if it
        /// is mapped to a variable instead.
        /// </summary>
        public string Fault2UIExpression
        {
            get
            {
                // Throws if Fault2Expression has been set to null.
                return Fault2Expression.UIExpression;
            }
        }

        /// <summary>
        /// The status variable that is used to signal that the alert 2 condition is true (1) or false (0).
        /// </summary>
        public VariableMappingEntityBaseSingle Status2Variable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(Status2VariableProperty);
            }
            set
            {
                SetValue(Status2VariableProperty, value, false);
            }
        }

        /// <summary>
        /// The severity variable that represents the DTC value of the alert 2.
        /// </summary>
        public DTCLamp Severity2Variable
        {
            get
            {
                return GetValue<DTCLamp>(Severity2VariableProperty);
            }
            set
            {
                SetValue(Severity2VariableProperty, value, false);
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The text shown is "Alert: " followed by the Name; a null Name gives just "Alert: ".
        /// </summary>
        public override string ToString()
        {
            return "Alert: " + Name;
        }

        #endregion
    }
}
