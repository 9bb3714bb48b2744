// Stand-in for the phone: launches the app as Android does (the launcher activity, then the token
// refresh), runs all UI work on one UI thread, and after each command, once the UI thread and the
// network have been quiet for a moment, prints the top page as text. Tests drive it in-process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace PhoneStandIn
{
    public sealed class Phone
    {
        const string InstanceIdEvent = "com.google.firebase.INSTANCE_ID_EVENT";
        const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";
        static readonly TimeSpan QuietTime = TimeSpan.FromMilliseconds(300);
        static readonly TimeSpan MostWait = TimeSpan.FromSeconds(20);

        readonly Assembly head;
        readonly PhoneOutput output;
        Looper looper;
        FormsAppCompatActivity activity;

        /// <param name="echo">Where the phone's output is also written; null for nowhere.</param>
        public Phone(TextWriter echo = null, Assembly headAssembly = null)
        {
            head = headAssembly ?? Assembly.Load("caldevik.Droid");
            output = new PhoneOutput(echo);
            Console.SetOut(output);
            NetworkActivity.Start();
        }

        /// <summary>The page on top now.</summary>
        public Page TopPage => Ui(() => activity.TopPage);

        /// <summary>Starts the app as the launcher does; returns what it showed.</summary>
        public string Launch()
        {
            int mark = output.Count;
            looper = Looper.PrepareMainLooper();
            Type launcher = head.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Ui(() =>
            {
                activity = (FormsAppCompatActivity)Activator.CreateInstance(launcher);
                activity.PerformCreate(null);
            });
            var service = (FirebaseInstanceIdService)CreateService(InstanceIdEvent);
            Task.Run(() => service?.OnTokenRefresh()).Wait();
            return Settle(mark);
        }

        /// <summary>Runs one command; returns what the phone showed meanwhile and the screen after it.</summary>
        public string Send(string command)
        {
            int mark = output.Count;
            string verb = command.Split(' ')[0];
            string rest = command.Length > verb.Length ? command.Substring(verb.Length + 1) : "";
            switch (verb)
            {
                case "tap":
                    Ui(() => Tap(rest));
                    break;
                case "type":
                    Ui(() => Type(rest));
                    break;
                case "back":
                    Ui(() => activity.OnBackPressed());
                    break;
                case "photo":
                    Plugin.Media.CrossMedia.NextPickedPhoto = rest;
                    break;
                case "push":
                    Push(rest);
                    break;
                default:
                    Console.WriteLine("phone: unknown command " + command);
                    break;
            }
            return Settle(mark);
        }

        /// <summary>Waits until the phone is quiet; returns what it showed meanwhile and the screen.</summary>
        public string Look() => Settle(output.Count);

        /// <summary>Runs f on the UI thread and returns its result.</summary>
        public T Ui<T>(Func<T> f)
        {
            T result = default;
            looper.Send(_ => result = f(), null);
            return result;
        }

        public void Ui(Action action) => looper.Send(_ => action(), null);

        /// <summary>Waits until the UI thread and the network are quiet, then prints the screen.</summary>
        string Settle(int mark)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < MostWait && (looper.IdleTime < QuietTime || !NetworkActivity.IsQuiet))
            {
                Thread.Sleep(20);
            }
            foreach (var line in Ui(() => Screen.Render(activity.TopPage)))
            {
                Console.WriteLine(line);
            }
            return string.Join("\n", output.Snapshot().Skip(mark));
        }

        object CreateService(string action)
        {
            Type type = head.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ServiceAttribute>() != null
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
            return type == null ? null : Activator.CreateInstance(type, nonPublic: true);
        }

        void Push(string json)
        {
            var data = new Dictionary<string, string>();
            foreach (var property in JObject.Parse(json).Properties())
            {
                data[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString(Newtonsoft.Json.Formatting.None);
            }
            var service = (FirebaseMessagingService)CreateService(MessagingEvent);
            // Android delivers a data message to the service off the UI thread.
            Task.Run(() => service?.OnMessageReceived(new RemoteMessage(data))).Wait();
        }

        void Tap(string text)
        {
            var targets = Screen.Items(activity.TopPage).Where(item => item.Tappable).ToList();
            var target = targets.FirstOrDefault(item => item.Text == text)
                ?? targets.FirstOrDefault(item => item.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (target == null)
            {
                Console.WriteLine("phone: nothing to tap for '" + text + "'");
                return;
            }
            if (!target.Tap())
            {
                Console.WriteLine("phone: '" + text + "' does not respond");
            }
        }

        void Type(string rest)
        {
            var entries = Screen.Items(activity.TopPage).Select(item => item.Element).OfType<Entry>()
                .Where(entry => !string.IsNullOrEmpty(entry.Placeholder)).OrderByDescending(entry => entry.Placeholder.Length);
            var target = entries.FirstOrDefault(entry => rest == entry.Placeholder || rest.StartsWith(entry.Placeholder + " ", StringComparison.Ordinal));
            if (target == null)
            {
                Console.WriteLine("phone: no entry for '" + rest + "'");
                return;
            }
            target.Text = rest.Length > target.Placeholder.Length ? rest.Substring(target.Placeholder.Length + 1) : "";
        }

        /// <summary>Records every line written to the console, and echoes it.</summary>
        sealed class PhoneOutput : TextWriter
        {
            readonly TextWriter echo;
            readonly List<string> lines = new List<string>();
            readonly StringBuilder current = new StringBuilder();

            public PhoneOutput(TextWriter echo)
            {
                this.echo = echo;
            }

            public override Encoding Encoding => Encoding.UTF8;

            public int Count
            {
                get
                {
                    lock (lines)
                    {
                        return lines.Count;
                    }
                }
            }

            public List<string> Snapshot()
            {
                lock (lines)
                {
                    return lines.ToList();
                }
            }

            public override void Write(char value)
            {
                lock (lines)
                {
                    if (value == '\n')
                    {
                        var line = current.ToString().TrimEnd('\r');
                        current.Clear();
                        lines.Add(line);
                        echo?.WriteLine(line);
                        echo?.Flush();
                    }
                    else
                    {
                        current.Append(value);
                    }
                }
            }
        }
    }
}
