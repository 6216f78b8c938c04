/*
 * Describes one argument of a call-activity step: a variable in the calling activity, a variable
 * in the called activity, and whether the value is passed in, out or both. The name properties
 * turn stored guids into display names by searching local variables, falling back to the mapping's
 * own description. Validation requires both sides to be mapped.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class CallActivityItem : EntityBase
    {
        #region Entity Class
        public static readonly EntityClass CallActivityItemClass = new EntityClass("CallActivityItem");
        #endregion

        #region Entity Property Fields
        public static readonly VariableMappingProperty MappedVariableProperty = new VariableMappingProperty(302, "MappedVariable"); //Type: VariableMapping
        public static readonly VariableMappingProperty ChildMappedVariableProperty = new VariableMappingProperty(303, "ChildMappedVariable"); //Type: VariableMapping
        public static readonly EntityProperty PassInProperty = new EntityProperty(304, "PassIn"); //Type: bool
        public static readonly EntityProperty PassOutProperty = new EntityProperty(305, "PassOut"); //Type: bool
        #endregion
        #region Properties
        /// <summary>
        /// When true, the simulation copies the caller's value into the called activity's variable
        /// before it runs.
        /// </summary>
        public bool PassIn
        {
            get
            {
                return GetValue<bool>(PassInProperty);
            }
            set
            {
                SetValue(PassInProperty, value);
            }
        }
        /// <summary>
        /// When true, the simulation copies the called activity's value back to the caller's
        /// variable after it returns.
        /// </summary>
        public bool PassOut
        {
            get
            {
                return GetValue<bool>(PassOutProperty);
            }
            set
            {
                SetValue(PassOutProperty, value);
            }
        }
        public string ChildMappedVariableName
        {
            get
            {
                // Finds the called activity by the guid held on the parent call activity, then the
                // local variable whose guid matches; if either search fails, the mapping's
                // description is returned instead.
                foreach(var sa in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Activities)
                {
                    if (sa.GuidAsString == (Parent as CallActivityActivity).ChildActivity)
                    {
                        foreach(var var in sa.LocalVariables)
                        {
                            if(var.GuidAsString == ChildMappedVariable.MappedVariable)
                            {
                                return var.Name;
                            }
                        }
                    }
                }
                return ChildMappedVariable.VariableDescription;
            }
        }
        public VariableMappingEntityBaseSingle ChildMappedVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(ChildMappedVariableProperty);
            }
            set
            {
                SetValue(ChildMappedVariableProperty, value);
            }
        }
        public string MappedVariableName
        {
            get
            {
                // Uses the nearest SequentialActivity ancestor, the calling activity; with no such
                // ancestor the name is empty rather than the description.
                var parent = GetParent<SequentialActivity>();
                if (parent != null)
                {
                    foreach (var var in parent.LocalVariables)
                    {
                        if (var.GuidAsString == MappedVariable.MappedVariable)
                        {
                            return var.Name;
                        }
                    }
                    return MappedVariable.VariableDescription;
                }
                return string.Empty;
            }
        }
        public VariableMappingEntityBaseSingle MappedVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(MappedVariableProperty);
            }
            set
            {
                SetValue(MappedVariableProperty, value);
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Both mappings are created at once so the name properties and validation can read
        /// MappedVariable from them.
        /// </summary>
        public CallActivityItem()
        {
            ChildMappedVariable = new VariableMappingEntityBaseSingle();
            MappedVariable = new VariableMappingEntityBaseSingle();
        }
        #endregion

        #region Validation
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            // A null or empty guid on either side is an error, and it is reported against the
            // parent rather than this item.
            if (string.IsNullOrEmpty(MappedVariable.MappedVariable) || string.IsNullOrEmpty(ChildMappedVariable.MappedVariable))
            {
                validationItems.Add(new ValidationError(
                        "Activity Arguements must be mapped to a value",
                        "Call Activity",
                        ErrorLevel.Error,
                        Parent));
            }
        }
        #endregion
    }
}
