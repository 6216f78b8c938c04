using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
    {
    /// <summary>
    /// Base class for process state
    /// </summary>
    abstract class CANProcessState
        {
        #region Public Properties
        /// <summary>
        /// Whether or not this state is done
        /// </summary>
        public bool StateWorkComplete { get; set; }
        #endregion

        #region Protected Property
        /// <summary>
        /// Holds the messages used in this state
        /// </summary>
        protected List<EFFMessage> WorkItems { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CANProcessState()
            {
            // Each state owns its own list. States reuse it and append to it, so GetWorkItems
            // should run once per state.
            WorkItems = new List<EFFMessage>();
            }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the next process state
        /// </summary>
        /// <param name="canProcessContext">the current context</param>
        /// <returns>The next state</returns>
        public abstract CANProcessState GetNextState(CANProcessContext canProcessContext);

        /// <summary>
        /// Gets the process state work items
        /// </summary>
        /// <param name="canProcessContext">the current context</param>
        /// <returns>the work items</returns>
        public abstract List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext);

        /// <summary>
        /// Verifies the work item
        /// </summary>
        /// <param name="context">the current context</param>
        /// <param name="message">The work item to verify</param>
        /// <returns>Whether or not the item succeedded</returns>
        public abstract bool VerifyWorkItem(CANProcessContext context, EFFMessage message);
        #endregion
        }
    }
