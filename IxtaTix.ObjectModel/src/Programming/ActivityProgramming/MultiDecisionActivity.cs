/*
 * Implements a multi-way branch in which each item in Outputs pairs a transition with a constant
 * and an expression. When the step runs and SwitchVariable maps to a known variable, the first
 * item whose constant equals that variable's initial integer value is followed. Otherwise the
 * first item whose expression evaluates to 1 is followed, and if nothing matches the default
 * output is taken. Before serializing to any format other than the config tool format, the items
 * are flattened into OutputsPacked and the switch variable's object id is stored in
 * SwitchVariableEmbedded. SerializationCompleted clears the packed bytes again.
 */
namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    using IxtaTix.ObjectModel.Framework;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// An action in a Activity Diagram.
    /// </summary>
    public class MultiDecisionActivity : DiagramActivity
    {
        /// <summary>
        ///     The component name.
        /// </summary>
        public static readonly EntityClass MultiDecisionActivityClass = new EntityClass("MultiDecisionActivity");

        /// <summary>
        /// The collection of outputs
        /// </summary>
        public static readonly EntityProperty OutputsProperty = new EntityProperty(301, "Outputs", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The implementation packed bytes.
        /// </summary>
        public static readonly EntityProperty OutputsPackedProperty = new EntityProperty(302, "OutputsPacked");


        /// <summary>
        /// The switch variable's index in Variable Entry.
        /// </summary>
        public static readonly VariableMappingProperty SwitchVariableProperty = new VariableMappingProperty(303, "SwitchVariable") { SerializationType = SerializerFormats.ConfigToolFormat };
        public override string ComponentType
        {
            get
            {
                return "MultiDecision";
            }
        }

        /// <summary>
        ///     The implementation packed bytes.
        /// </summary>
        public byte[] OutputsPacked
        {
            get
            {
                return GetValue<byte[]>(OutputsPackedProperty);
            }
            set
            {
                SetValue(OutputsPackedProperty, value);
            }
        }

        /// <summary>
        ///     The implementation packed bytes.
        /// </summary>
        public VariableMappingEntityBaseSingle SwitchVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(SwitchVariableProperty);
            }
            set
            {
                SetValue(SwitchVariableProperty, value);
            }
        }

        /// <summary>
        /// The embedded SwitchVariable object
        /// </summary>
        public static readonly EntityProperty SwitchVariableEmbeddedProperty = new EntityProperty(304, "SwitchVariableEmbedded") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        ///     The implementation packed bytes.
        /// </summary>
        public int SwitchVariableEmbedded
        {
            get
            {
                return GetValue<int>(SwitchVariableEmbeddedProperty);
            }
            set
            {
                SetValue(SwitchVariableEmbeddedProperty, value);
            }
        }

        /// <summary>
        ///     The decisions this transition act on.
        /// </summary>
        public EntityCollection<MultiDecisionActivityItem> Outputs
        {
            get
            {
                return GetValue<EntityCollection<MultiDecisionActivityItem>>(OutputsProperty);
            }
            set
            {
                SetValue(OutputsProperty, value);
            }
        }

        /// <summary>
        ///     The other transitions.
        /// </summary>
        public override IList AllTransitions
        {
            get
            {
                // Each item's transition is appended to the list the base returns, so code that
                // walks all transitions also sees the per-item outputs.
                IList transitions = base.AllTransitions;
                foreach (MultiDecisionActivityItem action in Outputs)
                {
                    transitions.Add(action.Output);
                }
                return transitions;
            }
        }

        public MultiDecisionActivity()
        {
            Outputs = new EntityCollection<MultiDecisionActivityItem>();
            SwitchVariable = new VariableMappingEntityBaseSingle();
        }

        /// <summary>
        ///     The notify property changed.
        /// </summary>
        /// <param name="entityProperty">
        ///     The entity property.
        /// </param>
        /// <param name="value">
        ///     The value.
        /// </param>
        /// <param name="previousValue">
        ///     The previous value.
        /// </param>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            // Whenever the switch variable mapping is set, including by the constructor, the
            // mapping SwitchVariable then returns is marked not persisted and not initially
            // invalid and given the default name "SwitchVariable", before the base raises the
            // change.
            if (entityProperty == SwitchVariableProperty)
            {
                SwitchVariable.DefaultPersisted = false;
                SwitchVariable.DefaultInitiallyInvalid = false;
                SwitchVariable.DefaultVariableName = "SwitchVariable";
            }

            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
        }
		#region Serialization Methods

		public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // Only formats other than ConfigToolFormat get the packed table; the ConfigToolFormat
            // (XML) keeps the structured Outputs and mapping.
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                // With no mapped variable, the embedded id is 0.
                var var = SwitchVariable.GetVariable();
                if (var != null)
                {
                    SwitchVariableEmbedded = var.ObjectId;
                }
                else
                {
                    SwitchVariableEmbedded = 0;
                }

                // Outputs which are not FlowTransition will not be serialized, therefore the relationship between transition
                // and action item will get to be wrong after deserialization
                ByteBuilder builder = new ByteBuilder();
                {
                    // Each item with a transition adds one entry. The entry begins with the
                    // destination's object id, looked up by key among the parent's children, which
                    // requires Parent to be a SequentialActivity. It continues with the expression
                    // bytes when no switch variable is mapped, or the constant's bytes when one
                    // is. Items without a transition add nothing: with three items where the
                    // second lacks an output, the table holds entries for the first and third
                    // only.
                    foreach (MultiDecisionActivityItem action in Outputs)
                    {
                        if (action.Output != null)
                        {
                            var entityBase = ((SequentialActivity)Parent).Children.FindByKey(action.Output.Destination);
                            builder.AddBytes(BitConverter.GetBytes(entityBase.ObjectId));
                            if (SwitchVariable.GetVariable() == null)
                            {
                                // An evaluator is created for the expression before its byte value
                                // is taken through SetVariableActivityItem's expression property.
                                Framework.ExpressionEngine.ExpressionManagement.CreateExpressionEvaluator(action.Expression, true);
                                builder.AddBytes(SetVariableActivityItem.ExpressionProperty.GetByteValue(serializer, action.Expression));
                            }
                            else
                            {
                                builder.AddBytes(BitConverter.GetBytes(action.ConstantValue));
                            }
                        }
                    }
                }
                // The packed table replaces any earlier value.
                OutputsPacked = builder.GetBytes();
            }
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            // Runs after the base completes, so the packed bytes exist only while a serialization
            // is in progress.
            OutputsPacked = null;
        }
        #endregion

        public override void RemoveTransition(object data)
        {
            base.RemoveTransition(data);
            // Only the first item pointing at the removed transition is cleared. That item stays
            // in Outputs with no output, which validation then reports.
            foreach (var output in Outputs)
            {
                if (output.Output == data)
                {
                    output.Output = null;
                    break;
                }
            }
        }

		/// <summary>
		/// The switch variable mapping is deleted along with the activity.
		/// </summary>
		protected override void OnDelete()
		{
			base.OnDelete();
			((IEntity)this.SwitchVariable).Delete();
		}

		/// <summary>
		/// Validate the outputs.
		/// </summary>
		/// <param name="validationItems">
		///     The validation items.
		/// </param>
		/// <param name="cancellationTokenSource">
		/// The cancellation Token Source.
		/// </param>
		protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            foreach (MultiDecisionActivityItem item in this.Outputs)
            {
                if (item.Output == null)
                {
                    // Positions are 1-based, so a third item with no transition is reported as
                    // "out 3".
                    validationItems.Add(
                        new ValidationError(
                            "Switch Activity is missing an output on out " + (this.Outputs.IndexOf(item) + 1).ToString(),
                            "Activity Diagram Validation",
                            ErrorLevel.Error,
                            this));
                }
            }

            // Grouping by constant yields each repeated value once: constants 1, 2, 2, 2 give a
            // single key, 2. The query is deferred and runs only when it is iterated below.
            var SwitchDuplicated = from i in this.Outputs
                                   group i by i.ConstantValue
                                   into g
                                   where g.Count() > 1
                                   select g.Key;

            // Duplicates are reported only when a switch variable is mapped, since only then are
            // the constants compared at run time.
            if (SwitchVariable.GetVariable() != null)
            {
                foreach (var variable in SwitchDuplicated)
                {
                    validationItems.Add(
                            new ValidationError(
                                $"Switch Activity contains duplicate constant value of {variable}",
                                "Activity Diagram Validation",
                                ErrorLevel.Error,
                                this));
                }
            }
        }

        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            // The variable is resolved once by its mapped name; a null result selects expression
            // matching for every item.
            Variable variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(SwitchVariable.MappedVariable);

            foreach (MultiDecisionActivityItem item in Outputs)
            {
                if (variable != null)
                {
                    // Items are compared in collection order and the first equal constant wins, so
                    // later items sharing that constant are never reached.
                    if (item.ConstantValue != variable.InitialValueInt)
                    {
                        continue;
                    }

                    return GetOutputActivity(item.Output.Destination, context).ExecuteToNextNode(context);
                }
                else
                {
                    // The result must equal exactly 1; any other value moves on to the next item.
                    if (Framework.ExpressionEngine.ExpressionManagement.EvaluateExpression(item.Expression) == 1)
                    {
                        return GetOutputActivity(item.Output.Destination, context).ExecuteToNextNode(context);
                    }
                }
            }

            // Reached when no item matches, including when Outputs is empty.
            return GetOutputActivity(DefaultOutput.Destination, context).ExecuteToNextNode(context);
        }
    }
}
