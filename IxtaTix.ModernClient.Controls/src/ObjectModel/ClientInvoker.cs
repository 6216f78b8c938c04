/*
 * Runs callbacks on the dispatcher of the thread that built it, either waiting through Invoke or
 * queued through BeginInvoke.
 */
using System;
using System.Windows.Threading;

using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel
    {
    public class ClientInvoker : IRootInvoker
        {

        private Dispatcher current;
        /// <summary>
        /// Falls back to the calling thread's dispatcher if the field is null. The constructor
        /// already fills it.
        /// </summary>
        private Dispatcher Current
            {
            get
                {
                if (current == null)
                    {
                    current = Dispatcher.CurrentDispatcher;
                    }

                return current;
                }
            set { current = value; }
            }
        public ClientInvoker()
            {
            current = Dispatcher.CurrentDispatcher;
            }
        /// <summary>
        /// True blocks the caller until the callback has run. False returns at once and the
        /// callback runs later.
        /// </summary>
        public void InvokeOnMainThread(Action callback, bool waitForComplete = true)
            {
            if (waitForComplete)
                {
                Current.Invoke(callback);
                }
            else
                Current.BeginInvoke(callback);
            }
        }
    }
