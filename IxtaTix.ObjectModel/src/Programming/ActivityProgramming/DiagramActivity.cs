/*
 * Adds a diagram position and transition bookkeeping to Activity. AllTransitions lists the
 * outgoing transitions, RemoveTransition detaches one, and GetOutputActivity turns a transition's
 * destination key into the sibling activity it names.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using IxtaTix.ObjectModel.Framework;

#endregion

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public abstract class DiagramActivity : Activity, IDiagramShapeEntity
    {
        #region Public static entity classes

        #endregion

        #region Public static entity properties

        public static readonly EntityProperty LocationProperty = new EntityProperty(201, "Location", SerializerFormats.ConfigToolFormat);


        #endregion

        #region Protected static entity properties

        #endregion

        #region Public static operations

        #endregion

        #region Protected static operations

        #endregion

        #region Public properties

        /// <summary>
        /// Builds a new list on each read, so callers and overrides can add to it without changing
        /// the activity.
        /// </summary>
        public virtual IList AllTransitions
        {
            get
            {
                List<ActivityTransitionBase> transitions = new List<ActivityTransitionBase>();

                if (DefaultOutput != null)
                {
                    transitions.Add(DefaultOutput);
                }

                return transitions;
            }
        }

        public PointF Location
        {
            get { return GetValue<PointF>(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }
        #endregion

        #region Public constructors and finalizers

        public DiagramActivity()
        {
            // ComponentType is an override evaluated during base construction. Subclass versions
            // return constant text, so a new StartActivity is named "Start".
            Name = ComponentType;
        }

        #endregion        

        #region Public operations

        public virtual void RemoveTransition(Object data)
        {
            if (DefaultOutput == data)
            {
                DefaultOutput = null;
            }
        }

        #endregion

        #region Protected operations

        #endregion

        #region Private methods and operators
        /// <summary>
        /// Searches the parent's children for nodeKey; a missing key, or a child that is not an
        /// Activity, gives null.
        /// </summary>
        public Activity GetOutputActivity(string nodeKey, SequentialActivityContext context)
        {
            return Parent.FindChildEntity(nodeKey) as Activity;
        }
        
        #endregion
    }

}
