/*
 * Gives each registered adapter id one ESPInterop and one named mutex, and hands out locks that
 * serialize use of them. Add must run for an id before AquireInterop returns anything;
 * AquireInterop blocks in WaitOne until the mutex is free, and disposing the returned lock
 * releases it, which must happen on the acquiring thread because a Mutex is owned per thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Ahsoka.ServiceFramework;
using Ahsoka.Services.Network.ESPWifi;

namespace Ahsoka.Services.Network.Platform.ESPWifi
{
    internal static class InteropList
    {
        /// <summary>
        /// Keyed by adapter id; calling Add again for an id replaces its entry with a fresh
        /// ESPInterop and mutex.
        /// </summary>
        static Dictionary<string, InteropData> interfaceList = new();
        internal static void Add(string adapterId)
        {
            interfaceList[adapterId] = new InteropData(adapterId);
        }

        internal static InteropLock AquireInterop( string adapterId)
        {
            // An unknown id leaves interopData null, so the method returns null without blocking.
            interfaceList.TryGetValue(adapterId, out var interopData);

            if( interopData != null)
            {
               var locker = interopData.CreateLock();
                locker.Lock();
                return locker;
            }

            return null;
        }
    }

    internal class InteropData
    {
        internal ESPInterop ESPInterop { get; set; }
        protected Mutex Mutex { get; set; }
        protected string AdapterID { get; set; }

        protected InteropData()
        {

        }

        internal InteropData(string adapterId)
        {
            ESPInterop = new ESPInterop();
            AdapterID = adapterId;
            // A named mutex, so every entry for the same id, in this process or another on the
            // machine, contends for one lock; false means construction never blocks.
            Mutex = new Mutex(false, "ESPMutex_" + AdapterID);
        }

        public InteropLock CreateLock()
        {
            // Copies references, so every lock from one entry shares its ESPInterop and mutex.
            return new InteropLock()
            {
                AdapterID = AdapterID,
                ESPInterop = ESPInterop,
                Mutex = Mutex
            };
        }

    }

    internal class InteropLock : InteropData, IDisposable
    {
        internal void Lock()
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Acquiring Lock on " + AdapterID);
            Mutex.WaitOne();
        }

        /// <summary>
        /// Reachable only through IDisposable, as in a using block; ReleaseMutex throws if the
        /// calling thread doesn't own the mutex.
        /// </summary>
        void IDisposable.Dispose()
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Releasing Lock on " + AdapterID);
            Mutex.ReleaseMutex();
        }
    }
}
