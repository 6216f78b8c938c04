using System;
using System.Windows.Threading;
using IxtaTix.ObjectModel;

namespace VRUStringEditor
{
    /// <summary>
    /// Runs the object model's callbacks on the dispatcher of the thread that made it (the UI
    /// thread).
    /// </summary>
    public class ClientInvoker : IRootInvoker
    {
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        public void InvokeOnMainThread(Action callback, bool waitForComplete = true)
        {
            if (waitForComplete)
                dispatcher.Invoke(callback);
            else
                dispatcher.BeginInvoke(callback);
        }
    }
}
