/*
 * Runs an event loop. Timers, dispatch-source events, direct invoke calls and background results
 * all become EventItem objects in one blocking queue, which RunInvokerCore drains in order, either
 * running each item itself or handing it to a caller-supplied invoker delegate. Slow work given to
 * InvokeDispatcherAsync goes to a second queue drained by a background task. Its result is posted
 * back to the event queue, so completion callbacks run on the invoker side too. Sources registered
 * along the way are collected so StartAndRun can start them and the end of the loop can stop them.
 * Stop disposes the timers and cancels the shared token that ends both loops.
 */
using System.Collections.Concurrent;
using Ahsoka.ServiceFramework;

namespace Ahsoka.Dispatch
{
    /// <summary>
    /// Each instance holds its own queues, timers and registered sources; only the Default instance
    /// is shared through a static field.
    /// </summary>
    public class Dispatcher
    {
        #region Inner Classes and Structures
        /// <summary>
        /// One queued unit for the invoker loop; RunInvokerCore calls Execute either directly or
        /// through the alternative invoker.
        /// </summary>
        private abstract class EventItem
        {
            internal object? Source;

            internal abstract void Execute(Dispatcher dispatcher);
        }

        /// <summary>
        /// Callback receives Source and EventArgs as stored, and either may be null despite the
        /// null-forgiving operators; for example, InvokeDispatcher(Action) sets neither.
        /// </summary>
        private class EventItem<T> : EventItem
        {
            internal Action<object, T>? Callback;

            internal T? EventArgs;

            internal override void Execute(Dispatcher dispatcher)
            {
                Callback?.Invoke(Source!, EventArgs!);
            }
        }

        /// <summary>
        /// There is one tracker per distinct interval. Callbacks is the same list object handed to
        /// the Timer as its state, so a callback added later is seen on the next tick.
        /// </summary>
        private class TimerTracker
        {
            internal Timer? Timer;
            internal List<TimerTrackerCallback>? Callbacks;
        }

        private abstract class TimerTrackerCallback
        {
            /// <summary>
            /// The source object given at registration, passed to the user callback as its first
            /// argument.
            /// </summary>
            internal object? Sender;

            internal abstract void Execute(Dispatcher dispatcher);
        }

        private class TimerTrackerCallback<T> : TimerTrackerCallback where T:class
        {
            internal Action<object, T>? Callback;

            /// <summary>
            /// This does not call the user callback directly; it enqueues another item. A timer
            /// tick therefore reaches user code after two passes through the event queue: the timer
            /// thread queues this Execute call, and this call queues the user call.
            /// </summary>
            internal override void Execute(Dispatcher dispatcher)
            { 
                dispatcher.eventQueue.Add(new EventItem<EventArgs>
                {
                    Callback = (o, e) =>
                   {
                       Callback!.Invoke(Sender!, (e as T)!);
                   }
                });

            }
        }

        /// <summary>
        /// Work run on the background loop thread. Each subclass posts its callback to the event
        /// queue, so completion code runs on the invoker side rather than on the background thread.
        /// </summary>
        private abstract class BackgroundWorkItem
        {
            internal object? EventArgs { get; set; }

            internal abstract void Execute(Dispatcher dispatcher);
        }

        /// <summary>
        /// A true result from Action queues DefaultCallback; a false result queues ErrorCallback,
        /// or nothing when none was given.
        /// </summary>
        private class BoolBackgroundWorkItem : BackgroundWorkItem
        {

           internal Func<bool>? Action;

            internal Action? DefaultCallback;

            internal Action? ErrorCallback;

            internal override void Execute(Dispatcher dispatcher)
            {
                // An exception thrown here escapes to the background loop, which logs it and
                // continues with the next queued work.
                if(Action!.Invoke())
                {
                    dispatcher.eventQueue.Add(new EventItem<EventArgs>
                    {
                        Callback = (o, e) =>
                        {
                            DefaultCallback!.Invoke();
                        }
                    });
                }
                else
                {
                    if(ErrorCallback != null)
                    {
                        dispatcher.eventQueue.Add(new EventItem<EventArgs>
                        {
                            Callback = (o, e) =>
                            {
                                ErrorCallback!.Invoke();
                            }
                        });
                    }
                }
            }
        }

        private class BackgroundWorkItem<T> : BackgroundWorkItem
        {

            internal Func<T>? Action;

            internal Action<T>? Callback;

            internal override void Execute(Dispatcher dispatcher)
            {
                // Action runs here on the background thread. The result is captured in the closure
                // and passed to Callback later on the invoker side.
                var result = Action!.Invoke();
                dispatcher.eventQueue.Add(new EventItem<EventArgs>
                {
                    Callback = (o, e) =>
                    {
                        Callback!.Invoke(result);
                    }
                });
            }
        }

        private class BackgroundWorkItem<T, ContextType> : BackgroundWorkItem
        {
              
            /// <summary>
            /// Handed back unchanged to Callback together with the result.
            /// </summary>
            internal ContextType? Context;

            internal Func<T>? Action;

            internal Action<T, ContextType>? Callback;

            internal override void Execute(Dispatcher dispatcher)
            {
                var result = Action!.Invoke();
                dispatcher.eventQueue.Add(new EventItem<EventArgs>
                {
                    Callback = (o, e) =>
                    {
                        Callback!.Invoke(result, Context!);
                    }
                });
            }
        }
        #endregion

        #region Fields and Properties
        /// <summary>
        /// Set by StartAndRun. Before that, StartBackgroundIfNotRunning creates no loop, so
        /// background work only accumulates in backgroundQueue.
        /// </summary>
        bool isStarted = false;

        /// <summary>
        /// Created in StartAndRun, and its token ends both loops when Stop cancels it; Stop and
        /// both loops dereference it, so StartAndRun must run first.
        /// </summary>
        CancellationTokenSource? tokenSource;
        /// <summary>
        /// Set only when StartAndRun is given an invoker; RunInvokerCore then hands each item to it
        /// instead of running the item in the loop.
        /// </summary>
        Action<EventHandler>? alternativeInvoker;
        Task? backgroundWorkLoop;

        /// <summary>
        /// Keyed by interval in milliseconds, so registrations with an equal interval share one
        /// Timer: two callbacks registered at 500 ms use one tracker, whose tick queues both.
        /// </summary>
        readonly Dictionary<double, TimerTracker> timers = new();
        readonly List<ICanAutoStart> startupObjects = new();
        readonly List<IAhsokaClientEndPoint> endpoints = new();

        /// <summary>
        /// Filled from timer threads, source event handlers, the background loop and
        /// InvokeDispatcher calls; drained only by RunInvokerCore.
        /// </summary>
        readonly BlockingCollection<EventItem> eventQueue = new();
        readonly BlockingCollection<BackgroundWorkItem> backgroundQueue = new();

        private static Dispatcher? defaultDispatcher;

        public static Dispatcher Default
        {
            get
            {
                // Created on first read; after that, InitDefaultDispatcher can no longer replace
                // it.
                return defaultDispatcher ??= new Dispatcher();
            }
        }

        /// <summary>
        /// This must run before anything reads Default, because that read creates the instance and
        /// this call then throws.
        /// </summary>
        public void InitDefaultDispatcher(Dispatcher dispatcher)
        {
            if(defaultDispatcher != null)
            {
                throw new InvalidOperationException("Custom Dispatcher must be set prior to accessing the default Dispatcher");
            }

            defaultDispatcher = dispatcher;
        }

        #endregion
        public Dispatcher() { }

        /// <summary>
        /// Starts registered sources, starts the background loop if work is already waiting,
        /// releases application startup, then runs the event loop. Without an invoker, this call
        /// blocks until Stop cancels the token; with one, the loop runs on a thread-pool task and
        /// this call returns.
        /// </summary>
        public void StartAndRun(Action<EventHandler>? alternativeInvoker = null,
            bool autoStartDispatcherSources = true,
            bool autoStopDispatcherSources = true)
        {
            // Set before the background check, because StartBackgroundIfNotRunning creates no loop
            // while isStarted is false.
            isStarted = true;
            tokenSource = new CancellationTokenSource();

            if (autoStartDispatcherSources)
                AutoStartSources();

            // Work queued through InvokeDispatcherAsync before this call has been waiting without
            // a loop, since none could be created earlier.
            if (backgroundQueue.Count > 0)
            {
                // This will quickly process through all of the tasks this is used in before ApplicationContext completes.
                this.StartBackgroundIfNotRunning(); 
            }

            System.ApplicationContext.ReleaseStartup();

            if (alternativeInvoker == null)
            {
                RunInvokerCore(autoStopDispatcherSources);
            }
            else
            {
                // Stored before the loop task starts, so RunInvokerCore sees it from the first
                // item.
                this.alternativeInvoker = alternativeInvoker;
                Task.Run(() =>
                {
                    this.RunInvokerCore(autoStopDispatcherSources);
                });
            }
        }

        /// <summary>
        /// Disposes every timer, then cancels the token, which makes each loop's blocking take
        /// throw and end. It waits only for the background loop, not for the invoker loop.
        /// </summary>
        public void Stop()
        {
            lock (timers)
            {
                foreach (var timer in timers)
                {
                    timer.Value.Timer?.Dispose(tokenSource!.Token.WaitHandle);
                }
            }
            tokenSource?.Cancel();
            backgroundWorkLoop?.Wait();
        }

        public void RegisterTimerCallback(Action<object, EventArgs> timeElapsedCallback, TimeSpan interval, object? source = null)
        {
            RegisterTimerCallback<EventArgs>(timeElapsedCallback, interval, source);
        }

        public void RegisterTimerCallback<T>(Action<object, T> timeElapsedCallback, TimeSpan interval, object? source = null) where T:class
        {
            // A source that can auto start, or is an endpoint, is recorded so StartAndRun starts
            // it and the end of the loop stops it; null and other sources are ignored.
            AddAutoStartInternal(source as IDispatchSource);

            // An existing timer for this interval gets the new callback added to its list instead
            // of a second Timer.
            if (timers.TryGetValue(interval.TotalMilliseconds, out var tracker))
            {
                lock (timers)
                {
                    tracker.Callbacks!.Add(new TimerTrackerCallback<T> { Callback = timeElapsedCallback, Sender = source });
                }
            }
            else
            {
                // Runs on a timer thread on each tick. o is the shared callbacks list, and it is
                // locked so an addition made while it is being enumerated can't break the foreach.
                TimerCallback timerCallback = o =>
                {
                    lock (timers)
                    {
                        if (o is List<TimerTrackerCallback> cbs)
                        {
                            foreach (var cb in cbs)
                            {
                                eventQueue.Add(new EventItem<T>
                                {
                                    Callback = (c, e) =>
                                    {
                                        cb.Execute(this);
                                    },
                                    Source = cb.Sender
                                });
                            }
                        }
                    }
                };

                List<TimerTrackerCallback> callbacks = new()
                {
                    new TimerTrackerCallback<T>
                    {
                        Callback = timeElapsedCallback,
                        Sender = source
                    }
                };

                // Due time and period are both the interval, so the first tick comes one interval
                // after registration. The int cast drops fractions: 2.5 ms becomes a 2 ms timer,
                // yet it is stored under key 2.5, separate from a 2 ms registration.
                timers[interval.TotalMilliseconds] = new TimerTracker
                {
                    Timer = new Timer(timerCallback, callbacks, (int)interval.TotalMilliseconds, (int)interval.TotalMilliseconds),
                    Callbacks = callbacks
                };
            }
        }

        public void RegisterCallback(Action<object, EventArgs> callback, IDispatchSource dispatchSource)
        {
            RegisterCallback<EventArgs>(callback, dispatchSource);
        }

        public void RegisterCallback<T>(Action<object, T> callback, IDispatchSource dispatchSource) where T : class
        {
            AddAutoStartInternal(dispatchSource);

            // The handler runs on whatever thread raises the event and only queues an item. e as T
            // gives null when the arguments aren't a T, and the callback still runs.
            dispatchSource.HandleDispatchMessage += (o, e) =>
            {
                eventQueue.Add(new EventItem<T>
                {
                    Callback = callback,
                    Source = dispatchSource,
                    EventArgs = e as T
                });

            };
        }

        /// <summary>
        /// Queues the action for the invoker loop; it runs after items already queued, with no
        /// source or arguments.
        /// </summary>
        public void InvokeDispatcher(Action value)
        {
            eventQueue.Add(new EventItem<Task>
            {
                Callback = (o, e) =>
                {
                    value();
                }
            });
        }

        public void InvokeDispatcher(Action<object, EventArgs> callback)
        {
            eventQueue.Add(new EventItem<EventArgs>
            {
                Callback = callback
            });
        }

        public void InvokeDispatcher(Action<object, EventArgs> callback, EventArgs args, IDispatchSource? source = null)
        {
            eventQueue.Add(new EventItem<EventArgs>
            {
                Source = source,
                EventArgs = args,
                Callback = callback

            });
        }

        /// <summary>
        /// Queues the action for the background loop; the matching success or failure callback is
        /// queued to the event loop afterwards (see BoolBackgroundWorkItem).
        /// </summary>
        public void InvokeDispatcherAsync(Func<bool> action, Action successCallback, Action? failCallback = null)
        {
            StartBackgroundIfNotRunning();

            backgroundQueue.Add(new BoolBackgroundWorkItem
            {
                Action = action,
                DefaultCallback = successCallback,
                ErrorCallback = failCallback
            });
        }

        public void InvokeDispatcherAsync<T>(Func<T> action, Action<T> resultCallback)
        {
            StartBackgroundIfNotRunning();

            backgroundQueue.Add(new BackgroundWorkItem< T>
            {
                Action = action,
                Callback = resultCallback
            });
        }

        public void InvokeDispatcherAsync<T, Context>(Func<T> action, Action<T, Context> resultCallback, Context context)
        {
            StartBackgroundIfNotRunning();

            backgroundQueue.Add(new BackgroundWorkItem<T, Context>
            {
                Action = action,
                Callback = resultCallback,
                Context = context
            });
        }

        #region Private Methods
        /// <summary>
        /// Endpoints are started first, then the auto-start objects, each of which is given this
        /// dispatcher.
        /// </summary>
        private void AutoStartSources()
        {
            foreach(var endpoint in endpoints)
            {
                endpoint.Start();
            }

            // Iterates a copy because AutoStart may register callbacks, which add to
            // startupObjects, and changing a List during foreach throws. Items added this way are
            // not started in this pass.
            List<ICanAutoStart> ss = startupObjects.ToList();

            foreach (var s in ss)
            {
                s.AutoStart(this);
            }
        }

        /// <summary>
        /// If the Background task runner isn't running, start it.
        /// </summary>
        private void StartBackgroundIfNotRunning()
        {
            // The loop is created at most once. It exits only on cancellation.
            if (backgroundWorkLoop == null && isStarted)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Dispatcher: Starting Background Loop");

                backgroundWorkLoop = Task.Run(() =>
                {
                    try
                    {
                        var threadName = Thread.CurrentThread.Name;
                        Thread.CurrentThread.Name = $"Dispatcher Background Loop";

                        while (true)
                        {
                            BackgroundWorkItem? messageData;

                            // Waits with no timeout. Cancellation throws
                            // OperationCanceledException, which the outer catch absorbs; a false
                            // result occurs only if the collection is marked complete.
                            if (!(backgroundQueue.TryTake(out messageData, -1, tokenSource!.Token)))
                                break;

                            try
                            {
                                messageData.Execute(this);
                            }
                            catch (Exception ex)
                            {
                                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"Dispatcher: Background work item failed: {ex.Message}");
                            }
                        }

                        Thread.CurrentThread.Name = threadName;

                    }
                    catch (OperationCanceledException)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Drains eventQueue in order until the token is cancelled, then, if asked, stops every
        /// auto-start object and endpoint.
        /// </summary>
        private void RunInvokerCore(bool autoStopDispatcherSources)
        {
            try
            {
                var threadName = Thread.CurrentThread.Name;
                Thread.CurrentThread.Name = $"Dispatcher Invoker Core";

                while (true)
                {
                    // Declared inside the loop, so each closure given to the alternative invoker
                    // captures its own item rather than a variable that later iterations
                    // overwrite.
                    EventItem? messageData;

                    if (!(eventQueue.TryTake(out messageData, -1, tokenSource!.Token)))
                        break;

                    // With an invoker, the item runs when and where the invoker calls the handler,
                    // and the loop goes on to the next item once the invoker returns.
                    if (alternativeInvoker != null)
                    {
                        alternativeInvoker(new EventHandler((o, e) =>
                        {
                            InvokeEventItem(messageData);
                        }));
                    }
                    else
                    {
                        InvokeEventItem(messageData);
                    }
                }

                Thread.CurrentThread.Name = threadName;
            }
            catch (OperationCanceledException)
            {
            }

            // Reached after cancellation as well, because the catch swallows
            // OperationCanceledException; AutoStop runs before the endpoints are stopped.
            if (autoStopDispatcherSources == true)
            {
                foreach (var r in startupObjects)
                    r.AutoStop(this);

                foreach (var r in endpoints)
                    r.Stop();
            }
        }

        private void InvokeEventItem(EventItem messageData)
        {
            messageData.Execute(this);
        }
        #endregion

        /// <summary>
        /// ICanAutoStart is tested first, so an object that is also an endpoint goes only into
        /// startupObjects. Duplicates are skipped, and null matches neither branch.
        /// </summary>
        internal void AddAutoStartInternal(IDispatchSource? autoStartClient)
        {
            if (autoStartClient is ICanAutoStart)
            {
                if (!startupObjects.Contains((ICanAutoStart)autoStartClient))
                {
                    startupObjects.Add((ICanAutoStart)autoStartClient);
                }
            }
            else if(autoStartClient is IAhsokaClientEndPoint clientEndPoint)
            {
                if (!endpoints.Contains(clientEndPoint))
                {
                    endpoints.Add(clientEndPoint);
                }
            }
        }

        /// <summary>
        /// Adding Dispatcher Sources (Sockets, Client Connections, etc) that will be cleaned up when Dispatcher shuts down.
        /// </summary>
        /// <param name="startupItem"></param>
        public void AddStartupItem(IDispatchSource startupItem)
        {
            AddAutoStartInternal(startupItem);
        }
    }
}
