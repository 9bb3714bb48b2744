// Stand-in for the phone's network indicator: counts the HTTP requests in flight, from the
// runtime's own HTTP diagnostics, so that the phone waits for answers before it prints.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace PhoneStandIn
{
    static class NetworkActivity
    {
        // A request is handed to the network from the thread pool, and its answer is read and
        // handed back to the UI thread from there a little after the request ends.
        static readonly TimeSpan AnswerTime = TimeSpan.FromMilliseconds(1000);
        static int inFlight;
        static int started;
        static long lastEventTicks;

        /// <summary>No request in flight, none waiting to be sent, and none just answered.</summary>
        public static bool IsQuiet => Volatile.Read(ref inFlight) == 0
            && ThreadPool.PendingWorkItemCount == 0
            && DateTime.UtcNow.Ticks - Interlocked.Read(ref lastEventTicks) >= AnswerTime.Ticks;

        public static void Start()
        {
            if (Interlocked.Exchange(ref started, 1) == 0)
            {
                DiagnosticListener.AllListeners.Subscribe(new ListenerObserver());
            }
        }

        sealed class ListenerObserver : IObserver<DiagnosticListener>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new RequestObserver(), name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        sealed class RequestObserver : IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(KeyValuePair<string, object> value)
            {
                Interlocked.Exchange(ref lastEventTicks, DateTime.UtcNow.Ticks);
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref inFlight);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref inFlight);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
