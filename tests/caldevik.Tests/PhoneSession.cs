using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using PhoneStandIn;
using SchoolServer;
using Xamarin.Forms;
using Xunit;

namespace caldevik.Tests
{
    [CollectionDefinition("Phone", DisableParallelization = true)]
    public class PhoneCollection
    {
    }

    /// <summary>
    /// The stub server on a free loopback port, with its data file (edited by the test where it
    /// asks), and the phone launched against it in-process.
    /// </summary>
    public sealed class PhoneSession : IDisposable
    {
        readonly WebApplication server;
        readonly string dataFile;

        public PhoneSession(Action<JsonObject> editData = null, string location = "40.75,-73.99")
        {
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();
            editData?.Invoke(data);
            dataFile = Path.Combine(Path.GetTempPath(), "caldevik-test-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(dataFile, data.ToJsonString());
            server = SchoolService.Build(new[] { "--urls", "http://127.0.0.1:0" }, dataFile);
            server.StartAsync().GetAwaiter().GetResult();
            State = (SchoolState)server.Services.GetService(typeof(SchoolState));

            Environment.SetEnvironmentVariable("DEVICE_LOCATION", location);
            Global.APIBaseURL = server.Urls.First();
            Global.WelcomeMessage = null;
            Global.DeviceToken = null;
            Global.Gl_DeviceLatitude = 0;
            Global.Gl_DeviceLongitude = 0;
            Global.Gl_VimeoPage = null;
            Global.Gl_EventsTabPage = null;
            Global.Gl_NotifyTabPage = null;
            Global.Gl_ContactUsTabPage = null;
            Global.Gl_MoreTabPage = null;

            Phone = new Phone();
            LaunchOutput = Phone.Launch();
        }

        public Phone Phone { get; }

        public SchoolState State { get; }

        public string LaunchOutput { get; }

        public string Send(string command) => Phone.Send(command);

        /// <summary>The web service goes away: its port refuses connections from now on.</summary>
        public void StopServer() => server.StopAsync().GetAwaiter().GetResult();

        public T Find<T>(string name) where T : Element => Phone.Ui(() => Phone.TopPage.FindByName<T>(name));

        /// <summary>The lines of an output that start with prefix.</summary>
        public static List<string> Lines(string output, string prefix) => output.Split('\n').Where(line => line.StartsWith(prefix, StringComparison.Ordinal)).ToList();

        public void Dispose()
        {
            // The app is gone: its welcome screen stops rotating the carousel.
            Phone.Ui(() => ((NavigationPage)Application.Current.MainPage).RootPage.IsVisible = false);
            server.StopAsync().GetAwaiter().GetResult();
            File.Delete(dataFile);
        }
    }
}
