/*
 * Defines the common base for every activity in an activity diagram: a name, a description and one
 * default control-flow output, all stored through entity properties. Validation warns when the
 * default output is missing, except on stop, sequential and note activities. Execution is a
 * template method in which ExecuteToNextNode forwards to OnExecuteToNextNode; subclasses override
 * that method to walk the diagram, and here it returns null. FlowTransitionProperty serializes a
 * transition as the object id of its destination.
 */
#region Using directives

using IxtaTix.ObjectModel.Framework;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading;

#endregion

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public abstract class Activity : EntityBase, IHasName, IHasDescription
    {
        #region Public static entity classes

        #endregion

        #region Public static entity properties

        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name", SerializerFormats.ConfigToolFormat );

        public static readonly FlowTransitionProperty DefaultOutputProperty = new FlowTransitionProperty(102, "DefaultOutput");

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(103, "Description", SerializerFormats.ConfigToolFormat);

        #endregion

        #region Protected static entity properties

        #endregion

        #region Public static operations

        #endregion

        #region Protected static operations

        #endregion

        #region Public properties


        public abstract string ComponentType { get; }

        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string Description
        {
            get { return GetValue<string>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }


        public FlowTransition DefaultOutput
        {
            get
            {
                return GetValue<FlowTransition>(DefaultOutputProperty);
            }
            set
            {
                SetValue(DefaultOutputProperty, value);
            }
        }

        #endregion

        #region Public constructors and finalizers

        public Activity()
        {
        }

        #endregion        

        #region Public operations


        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // Stop, sequential and note activities are exempt; any other type without a
            // DefaultOutput gets one warning, not an error.
            if ((DefaultOutput == null) && (!(this is StopActivity)) && (!(this is SequentialActivity)) && (!(this is NoteActivity)))
            {
                validationItems.Add(new ValidationError("Activity must have control flow output", "Activity Diagram Validation", ErrorLevel.Warning, this));
            }

        }

        /// <summary>
        /// Single public entry point for the walk. Overrides call the next activity's
        /// ExecuteToNextNode, so the value returned here is whatever the last activity in the chain
        /// returns.
        /// </summary>
        public Activity ExecuteToNextNode(SequentialActivityContext context)
        {
            return OnExecuteToNextNode(context);
        }

        protected virtual Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            return null;
        }
        #endregion

        #region Protected operations

        #endregion

        #region Private methods and operators

        #endregion
    }

    public class FlowTransitionProperty : EntityProperty
    {
        /// <summary>
        /// Declared as not an object pointer even though a transition leads to another activity.
        /// </summary>
        public override bool IsObjectPointer => false;

        public FlowTransitionProperty(int ordinal, string propertyName) : base(ordinal, propertyName)
        {
        }

        public FlowTransitionProperty(int ordinal, string propertyName, string label, string group) : base(ordinal, propertyName, label, @group)
        {
        }

        /// <summary>
        /// Converts the stored transition to the serializer's object id for its Destination and
        /// returns that id's bytes. When the value is not a FlowTransition, including null, it
        /// returns the four bytes of the int -1 instead.
        /// </summary>
        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            var o = GetValue(entity, serializer);
            if (o is FlowTransition channelTransition)
            {
                return BitConverter.GetBytes(serializer.GetObjectIdFromGuid(channelTransition.Destination));
            }
            return BitConverter.GetBytes(-1);
        }
    }
}
