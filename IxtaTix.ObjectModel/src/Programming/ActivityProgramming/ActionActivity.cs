/*
 * Represents a diagram step that holds a list of configured event actions. During validation it
 * warns about actions that point at the disabled event or whose description is blank or marked as
 * not found. For every serializer format other than ConfigToolFormat it packs the actions into one
 * byte array. SerializationStarted builds that array from EventActions before writing, and
 * SerializationCompleted sets it back to null afterwards, so the packed copy exists only between
 * those two calls. EventActions stays the editable source of the data, and the packed array is
 * rebuilt on each export.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

#endregion

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class ActionActivity : DiagramActivity
    {
        #region Public static entity classes

        public static readonly EntityClass ActionActivityClass = new EntityClass("ActionActivity");

        #endregion

        #region Public static entity properties

        public static readonly EntityProperty ActionsProperty = new EntityProperty(301, "EventActions", SerializerFormats.ConfigToolFormat);
        /// <summary>
        /// Binary-only copy of the actions, filled just for a non-IxtaTix export.
        /// </summary>
        public static readonly EntityProperty ActionsPackedProperty = new EntityProperty(302, "EventActionsPacked", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        #endregion

        #region Protected static entity properties

        #endregion

        #region Public static operations

        #endregion

        #region Protected static operations

        #endregion

        #region Public properties

        public override string ComponentType => @"Fire Actions";
        public EntityCollection<ConfigurationEventAction> EventActions
        {
            get { return GetValue<EntityCollection<ConfigurationEventAction>>(ActionsProperty); }
            set { SetValue(ActionsProperty, value); }
        }

        public byte[] EventActionsPacked
        {
            get { return GetValue<byte[]>(ActionsPackedProperty); }
            set { SetValue(ActionsPackedProperty, value); }
        }


        #endregion

        #region Public constructors and finalizers

        /// <summary>
        /// Starts with an empty collection so OnValidate and SerializationStarted can enumerate
        /// EventActions on a new activity without a null check.
        /// </summary>
        public ActionActivity()
        {
            EventActions = new EntityCollection<ConfigurationEventAction>();
        }

        #endregion        

        #region Public operations
        /// <summary>
        /// Each action can add up to two warnings. The disabled-event check is independent, while
        /// the not-found and blank checks never both fire, because a description containing the
        /// marker text is not empty. A null description skips the not-found check through the
        /// null-conditional and is then reported as blank.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            
            foreach(var action in EventActions)
            {
                if (action.ActionData == ConfigurationEventBase.DISABLED_EVENT_GUID)
                {                    
                    validationItems.Add(new ValidationError("Action is calling 'Disabled' Consider removing this action", "Compile Validation", ErrorLevel.Warning, this));
                }

                if (action.ActionDescription?.Contains("(Data Not Found)") == true)
                {
                    validationItems.Add(new ValidationError("Action appears be invalid as its data is not found.   Please review this action.", "Compile Validation", ErrorLevel.Warning, this));
                }

                if (string.IsNullOrEmpty(action.ActionDescription))
                {
                    validationItems.Add(new ValidationError("Action appears be invalid as its data is blank.   Please review this action.", "Compile Validation", ErrorLevel.Warning, this));
                }

            }

        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            Framework.Utility.Arg.ValidateNotNull("serializer", serializer);

            base.SerializationStarted(serializer);

            // The ConfigToolFormat (XML) stores EventActions directly, so no packing is needed.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
                return;

            // One inner serializer, built from the outer serializer's format and optimized flag,
            // is shared by every action packed below.
            var binarySerializer = new EntityDataSerializer(serializer.Format, serializer.OptimizedFormat) { ClearAllEntitiesOnSerialize = false };
            var buffer = new List<byte>();
            // Actions are written in ascending Order, and OrderBy is stable, so actions with equal
            // Order keep their collection order. Each entry is the bytes of the action class's
            // BinaryIdentifier followed by whatever State.PackActionData appends for that action.
            // With no actions the result is an empty array, not null.
            foreach (var action in System.Linq.Enumerable.OrderBy(EventActions, x => x.Order))
            {
                buffer.AddRange(BitConverter.GetBytes(ConfigurationEventAction.ConfigurationEventActionClass.BinaryIdentifier));

                State.PackActionData(serializer, buffer, action.ActionApplication, action.ActionName, action.ActionData, action.ActionDataEntity, binarySerializer);
            }
            EventActionsPacked = buffer.ToArray();

        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);

            if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat)
                return;

            // The packed buffer exists only for the length of one export, so it is never kept in
            // memory or saved with the ConfigToolFormat (XML).
            EventActionsPacked = null;
        }

        #endregion

        #region Private methods and operators
        #endregion
    }


}
