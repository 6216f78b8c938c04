/*
 * Models a timer event whose duration lives in one of two places. For a normal timer it is the
 * initial value of a mapped Int32 timer variable; for a high-speed timer it is the
 * DurationConstant property, with no variable. Name and Duration route reads and writes by the
 * HighSpeedTimer flag. Toggling that flag rewrites the other properties to the defaults of the
 * chosen mode, and switching to high speed detaches and removes the variable. Validation adds at
 * most one critical error.
 */
namespace IxtaTix.ObjectModel.Programming
{
    using System.Collections.Generic;

    using ObjectModel.Framework;

    using ObjectModel.HardwareDefinitions;


    /// <summary>Represents an event that uses a timer.</summary>
    public class EventTimer : VariableMappingEntityBase, IHasName, ICacheable
    {
        #region __Class__

        public static readonly EntityClass EventTimerClass = new EntityClass("EventTimer")
        {
            LegacyName = "Timer",
        };

        #endregion

        #region ___Properties___

        public static readonly EntityProperty TypeProperty = new EntityProperty(302, "Type")
        {
            Label = "Timer Type",
        };

        public static readonly EntityProperty HighSpeedTimerProperty = new EntityProperty(304, "HighSpeedTimer", SerializerFormats.ConfigToolFormat);
 

        public static readonly EntityProperty DurationConstantProperty = new EntityProperty(305, "DurationConstant");

        public static readonly EntityProperty HighSpeedTimerNameProperty = new EntityProperty(306, "HighSpeedTimerName", SerializerFormats.ConfigToolFormat);
        /// <summary>Gets or sets the name.</summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get
            {
                // A high-speed timer has no variable, so its name is kept in HighSpeedTimerName
                // instead of the variable description.
                if (HighSpeedTimer)
                {
                    return HighSpeedTimerName;
                }

                return VariableDescription;
            }

            set
            {
                if (HighSpeedTimer)
                {
                    HighSpeedTimerName = value;
                }
                else
                {
                    VariableDescription = value;
                }
                RaiseNotifyPropertyChanged("Name");
            }
        }

        /// <summary>Gets or sets the name of the high speed timer.</summary>
        /// <value>
        /// The name of the high speed timer.
        /// </value>
        public string HighSpeedTimerName
        {
            get
            {
                return GetValue<string>(HighSpeedTimerNameProperty);
            }
            set
            {
                SetValue(HighSpeedTimerNameProperty, value);
                // Raises "Name" as well, because Name returns this value while HighSpeedTimer is
                // true.
                RaiseNotifyPropertyChanged("Name");
            }
        }
        /// <summary>Gets or sets the type.</summary>
        /// <value>
        /// The type.
        /// </value>
        public TimerType Type
        {
            get
            {
                return GetValue<TimerType>(TypeProperty);
            }
            set
            {
                SetValue(TypeProperty, value);
            }
        }

        /// <summary>Gets or sets a value indicating whether [hi speed timer].</summary>
        /// <value>
        /// <c>true</c> if [hi speed timer]; otherwise, <c>false</c>.
        /// </value>
        public bool HighSpeedTimer
        {
            get
            {
                return GetValue<bool>(HighSpeedTimerProperty);
            }
            set
            {
                // The flag is stored first so that the Duration and Name assignments below take
                // the branch for the new mode; here Duration = 10 goes into DurationConstant.
                SetValue(HighSpeedTimerProperty, value);
                if (value)
                {
                    Duration = 10;
                    HighSpeedTimerName = "TimerVariable_HighSpeed";

                    // The variable is fetched before MappedVariable is cleared, so it can still be
                    // found, given an empty Owner and removed from the current configuration's
                    // variable list.
                    var variable = GetVariable();

                    if (variable != null)
                    {
                        variable.Owner = string.Empty;
                    }

                    this.MappedVariable = string.Empty;

                    if (variable != null)
                    {
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(variable);
                    }

                    OwnsVariable = false;
                    DurationConstant = 10;
                    Type = TimerType.Recurring;
                }
                else
                {
                    // In this branch Name now writes VariableDescription. Duration = 50 writes the
                    // variable's InitialValueInt and resets DurationConstant to -1.
                    OwnsVariable = true;
                    Type = TimerType.OneShot;
                    Name = "TimerVariable_NewTimer";
                    Duration = 50;
                    DurationConstant = -1;
                }
                RaiseNotifyPropertyChanged("HighSpeedTimer");
            }
        }
        /// <summary>Gets or sets the duration constant.</summary>
        /// <value>
        /// The duration constant.
        /// </value>

        public int DurationConstant
        {
            get
            {
                return GetValue<int>(DurationConstantProperty);
            }
            set
            {
                SetValue(DurationConstantProperty, value);
            }
        }

        /// <summary>Gets or sets the duration.</summary>
        /// <value>
        /// The duration.
        /// </value>
        public int Duration
        {
            get
            {
                // A high-speed timer returns DurationConstant (10 right after switching).
                // Otherwise the getter returns the mapped variable's InitialValueInt, or 0 when no
                // variable is found.
                if (HighSpeedTimer)
                {
                    return DurationConstant;
                }

                if (GetVariable() != null)
                {
                    return GetVariable().InitialValueInt;
                }

                return 0;
            }

            set
            {
                if (HighSpeedTimer)
                {
                    DurationConstant = value;
                }
                else
                {
                    // -1 is stored whenever the duration lives in the variable. The next line
                    // writes through GetVariable() with no null check, so a variable must be found
                    // at this point.
                    DurationConstant = -1;
                    GetVariable().InitialValueInt = value;                 
                }
               
                RaiseNotifyPropertyChanged("Duration");
               
            }
        }

        #endregion

        #region ___Constructors___
        public EventTimer()
        {
            // A new timer starts as a one-shot with DurationConstant -1, the same values the
            // non-high-speed branch of HighSpeedTimer sets.
            Type = TimerType.OneShot;
            DurationConstant = -1;
        }

        #endregion

        #region ___Overrides___

        /// <summary>Creates the default variable.</summary>
        /// <returns>A simply new variable with a new guid.</returns>
        protected override Variable CreateDefaultVariable()
        {
            // When a parent exists, the default group is the GroupName of
            // GetParent<ConfigurationEventBase>().
            if (Parent != null)
            {
                DefaultGroupName = GetParent<ConfigurationEventBase>().GroupName;
            }

            // These defaults are assigned before the base call, with DefaultInitialValue 1000. The
            // variable it returns is then set to Int32.
            DefaultInitialValue = 1000;
            DefaultIsTimerVariable = true;
            DefaultInitiallyInvalid = false;

            var returnValue = base.CreateDefaultVariable();

            returnValue.DataTypeEnum = VariableDataType.Int32;

            return returnValue;
        }

        /// <summary>Called when [validate].</summary>
        /// <param name="validationItems">The validation items.</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // The checks are exclusive and run in order, so only the first failure is reported.
            // The null check must come before the AllowInvalid check, which reads the variable.
            // For a high-speed timer, the empty-name check is the only one that runs.
            if (!HighSpeedTimer && GetVariable() == null)
            {
                validationItems.Add(new ValidationError("Timer variables must be mapped \"" + Name + "\". Delete the invalid and add a valid variable.", "Compile Validation", ErrorLevel.Critical, this));
            }
            else if (!HighSpeedTimer && GetVariable().AllowInvalid)
            {
                validationItems.Add(new ValidationError("Timer variables cannot be invalid \"" + GetVariable().Name + "\".  Uncheck Allow Invalid.", "Compile Validation", ErrorLevel.Critical, this));
            }
            else if (string.IsNullOrWhiteSpace(Name))
            {
                validationItems.Add(new ValidationError("The Timer name can not be empty or all white space.", "Compile Validation", ErrorLevel.Critical, this));
            }
        }

        #endregion
    }
}
