/*
 * Passes validation errors to a static event's subscribers, but only while a global switch is on.
 */
using System;

namespace IxtaTix.ObjectModel.Framework
{
    public static class RecentEvents
    {
        public static event EventHandler<ValidationErrorEventArgs> RecentEventAdded;
        public static bool IsActive { get; set; }
        public static void EnqueueItem(ValidationError item)
        {
            // Otherwise the item is dropped; the sender is the error's entity.
            if ((IsActive) && (item != null))
                if (RecentEventAdded != null)
                    RecentEventAdded(item.Entity, new ValidationErrorEventArgs(item));
        }
    }
}
