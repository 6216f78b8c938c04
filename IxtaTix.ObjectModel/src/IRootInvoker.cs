/*
 * Runs a callback on the main thread and, by default, waits for it to complete.
 */
namespace IxtaTix.ObjectModel
{
    public interface IRootInvoker
    {
        void InvokeOnMainThread(System.Action callback, bool waitForComplete = true);
    }
}
