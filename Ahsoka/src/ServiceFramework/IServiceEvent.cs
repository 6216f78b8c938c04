using System;

namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// Interface to support local event sending using the generated classes
    /// </summary>
    public interface IServiceEvent
    {
        private static IServiceEvent defaultEvent;

        /// <summary>
        /// Object to fulfill calls on the event sender in generated classes
        /// </summary>
        public static IServiceEvent Default
        {
            get => defaultEvent;
            
            set
            {
                // Set once only; assigning null clears it, which RemoveEndPointInternal does for
                // the owning endpoint.
                if (defaultEvent != null && value != null)
                {
                    throw new InvalidOperationException("The Default Event has been set and can not be re-assigned");
                }
                
                defaultEvent = value;
            }
        }
        
        /// <summary>
        /// Sends an Event
        /// </summary>
        /// <param name="eventData">The Event meta data</param>
        /// <param name="state">THe Event State</param>
        /// <returns>The Event Id</returns>
        int SendEvent(EventData eventData, EventState state);
    }
}
