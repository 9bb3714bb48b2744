// Stand-in for Mono.Android's Android.OS, Android.Util and Android.Views: bundles, the process,
// the main looper (the UI thread), the log and the soft keyboard.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> KeySet() => values.Keys;

        /// <summary>The string under key; null for a value that is not a string.</summary>
        public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;
    }

    public interface IBinder
    {
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Ends the process at once, as Android does.</summary>
        public static void KillProcess(int pid)
        {
            Console.Out.Flush();
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        }
    }

    /// <summary>
    /// The UI thread's message loop: one thread with its own SynchronizationContext, so that
    /// posted work and awaited continuations come back to it.
    /// </summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int busy;
        long lastWorkTicks = DateTime.UtcNow.Ticks;

        Looper()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        }

        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; }

        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        /// <summary>Starts a new main looper on its own thread.</summary>
        public static Looper PrepareMainLooper()
        {
            var looper = new Looper();
            MainLooper = looper;
            looper.Thread.Start();
            return looper;
        }

        /// <summary>How long no work has run or waited on the loop.</summary>
        public TimeSpan IdleTime => Volatile.Read(ref busy) > 0 || queue.Count > 0
            ? TimeSpan.Zero
            : TimeSpan.FromTicks(DateTime.UtcNow.Ticks - Interlocked.Read(ref lastWorkTicks));

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Exchange(ref lastWorkTicks, DateTime.UtcNow.Ticks);
            queue.Add((d, state));
        }

        public void Post(Action action) => Post(_ => action(), null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread)
            {
                d(state);
                return;
            }
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
            }
            if (failure != null)
            {
                throw failure;
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    // An exception that nothing caught on the UI thread: Android would end the app.
                    Console.WriteLine("FATAL EXCEPTION: main " + e);
                }
                finally
                {
                    Interlocked.Exchange(ref lastWorkTicks, DateTime.UtcNow.Ticks);
                    Interlocked.Decrement(ref busy);
                }
            }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Views
{
    public class View
    {
        public Android.OS.IBinder WindowToken { get; } = new WindowBinder();

        sealed class WindowBinder : Android.OS.IBinder
        {
        }
    }

    public class Window
    {
        public View DecorView { get; } = new View();
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public sealed class InputMethodManager
    {
        static readonly InputMethodManager instance = new InputMethodManager();

        public static InputMethodManager FromContext(Android.Content.Context context) => instance;

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            Console.WriteLine("keyboard: hidden");
            return true;
        }
    }
}
