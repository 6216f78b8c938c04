/*
 * A diagram step that evaluates each mapping's expression into its variable, then passes control
 * straight to the next activity. The mappings are stored only in ConfigToolFormat. For other
 * formats, SerializationStarted packs them into a byte array and SerializationCompleted clears it.
 */
using Newtonsoft.Json;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using System;
using System.Linq;
using System.Threading;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class SetVariableActivity : DiagramActivity
    {
        public static readonly EntityClass SetVariableActivityClass = new("SetVariableActivity");

        public static readonly VariableMappingProperty MappedVariablesProperty = new(303, "MappedVariables")
        {
            SerializationType = SerializerFormats.ConfigToolFormat
        };

        /// <summary>
        /// Holds the packed mappings between the two serialization callbacks, for formats other
        /// than ConfigToolFormat.
        /// </summary>
        public static readonly EntityProperty MappedVariablesPackedProperty = new(304, "MappedVariablesPacked");

        public override string ComponentType => "Set Variable";

        public SetVariableActivity()
        {
            MappedVariables = new EntityCollection<SetVariableActivityItem>();
        }

        public byte[] MappedVariablesPacked 
        {
            get { return GetValue<byte[]>(MappedVariablesPackedProperty); }
            set { SetValue(MappedVariablesPackedProperty, value); }
        }

        public EntityCollection<SetVariableActivityItem> MappedVariables
        {
            get => GetValue<EntityCollection<SetVariableActivityItem>>(MappedVariablesProperty);
            set => SetValue(MappedVariablesProperty, value);
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                var buffer = new ByteBuilder();

                // Each record is the variable's ObjectId, or -1 when the mapped variable is not
                // found, followed by the expression bytes that ExpressionProperty produces for
                // this serializer.
                foreach (var item in MappedVariables)
                {
                    var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(item.MappedVariable);
                    ExpressionManagement.CreateExpressionEvaluator(item.Expression, true);

                    buffer.AddBytes(BitConverter.GetBytes(variable != null ? variable.ObjectId : -1));
                    buffer.AddBytes(SetVariableActivityItem.ExpressionProperty.GetByteValue(
                       serializer,
                       item.Expression));
                }

                MappedVariablesPacked = buffer.GetBytes();
            }
        }
       public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            // Clear out packed variables if not ConfigToolFormat

            base.SerializationCompleted(entityDataSerializer);
            if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }

            MappedVariablesPacked = null;
        }

        /// <summary>
        /// Each mapping item validates into the same collection, so an unmapped item shows up as an
        /// error here.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            foreach (var activity in MappedVariables)
            {
                activity.Validate(validationItems);
            }
        }

        /// <summary>
        /// Executes set variables
        ///    Assigns each mapped variable the value of its expression
        ///    continues with the next activity
        /// </summary>
        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
           
            foreach (var item in MappedVariables)
            {
                // The variable list is gathered again for every item and matched by GuidAsString.
                // An item whose variable is not found is skipped without an error.
                var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<Variable>(false, false)
                    .FirstOrDefault(x => x.GuidAsString == item.MappedVariable);

                if (variable is not null)
                {
                    // Both the simulation value and the initial value receive the result. Items
                    // are applied in list order, so a later item mapped to the same variable wins.
                    variable.StaticSimulationValue = variable.InitialValue = ExpressionManagement.EvaluateExpression(item.Expression);
                }
            }
            // The next activity runs immediately and its result is returned, so the caller
            // receives what the following activity returns, not this activity.
            return GetOutputActivity(DefaultOutput.Destination, context).ExecuteToNextNode(context);
        }
    }
}
