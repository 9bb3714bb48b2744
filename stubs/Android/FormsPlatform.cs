// Stand-in for the Forms Android platform (Xamarin.Forms.Platform.Android): Forms.Init, the
// activity that loads the app, and what the platform does for the shared code: the UI thread,
// Device.OpenUri, dialogs, attaching the page that comes on top, WebView loads and the back key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static bool dialogsSubscribed;

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices(Looper.MainLooper);
            Device.Info = new PhoneDeviceInfo();
            // Always Phone here; on Android, Forms picks Phone or Tablet from the screen's size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<SystemResourcesProvider>();
            if (!dialogsSubscribed)
            {
                dialogsSubscribed = true;
                // Dialogs are written to the output and answered at once with their first button.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, args) =>
                {
                    Console.WriteLine($"alert: {args.Title} - {args.Message} [{string.Join("|", new[] { args.Accept, args.Cancel }.Where(b => b != null))}]");
                    args.SetResult(args.Accept != null);
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Forms), Page.ActionSheetSignalName, (page, args) =>
                {
                    var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToList();
                    Console.WriteLine($"action sheet: {args.Title} [{string.Join("|", buttons)}]");
                    args.SetResult(buttons.FirstOrDefault());
                });
            }
        }
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(AndroidPlatform.ScreenWidth * ScalingFactor, AndroidPlatform.ScreenHeight * ScalingFactor);
        public override Size ScaledScreenSize => new Size(AndroidPlatform.ScreenWidth, AndroidPlatform.ScreenHeight);
        /// <summary>
        /// Fixed at 2 on a fixed 360 by 640 screen, where Forms reads the size and density from the
        /// device's display.
        /// </summary>
        public override double ScalingFactor => 2;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly Looper looper;

        public AndroidPlatformServices(Looper looper)
        {
            this.looper = looper;
        }

        public bool IsInvokeRequired => !looper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, where Forms on Android follows the system's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => looper.Post(action);

        public Ticker CreateTicker() => new LooperTicker(looper);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// A fixed table that ignores the element type and useOldSizes; Forms on Android takes both
        /// into account.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here; Forms on Android looks up the system color of that
        /// name.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// Only writes the address to the console; Forms on Android starts an activity to view the
        /// URI.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri.OriginalString);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => looper.Post(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => AndroidPlatform.Measure(view, widthConstraint, heightConstraint);
    }

    /// <summary>The app's private storage: a folder of the phone's.</summary>
    sealed class AppStorage : IIsolatedStorageFile
    {
        /// <summary>
        /// Rooted in the host's temporary folder, not in the app's own storage as on a device.
        /// </summary>
        static readonly string root = Path.Combine(Path.GetTempPath(), "caldevik-phone", "files");

        static string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    sealed class LooperTicker : Ticker
    {
        readonly Looper looper;
        Timer timer;

        public LooperTicker(Looper looper)
        {
            this.looper = looper;
        }

        /// <summary>
        /// A plain 16 ms timer posted to the looper, where Forms on Android ticks with the
        /// display's frame animation.
        /// </summary>
        protected override void EnableTimer() => timer = new Timer(_ => looper.Post(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        internal AndroidPlatform Platform { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            // No native views are built: pages stay Forms objects that AndroidPlatform lays out
            // and signals, where Forms would create renderers and set the content view.
            Platform = new AndroidPlatform(application);
            application.SendStart();
        }

        /// <summary>The back key goes to the top modal page, which is popped when it doesn't handle it, else to the main page.</summary>
        public override void OnBackPressed()
        {
            var application = Platform?.Application;
            if (application?.MainPage == null)
            {
                base.OnBackPressed();
                return;
            }
            var modal = application.MainPage.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    modal.Navigation.PopModalAsync();
                }
                return;
            }
            if (!application.MainPage.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }

        /// <summary>The page on top: the last modal page, else the main page's current page.</summary>
        public Page TopPage => Platform?.TopPage;
    }

    /// <summary>
    /// Attaches the page that comes on top as a renderer would: Appearing and Disappearing sent,
    /// its tree platform-enabled and laid out at a phone's size, and WebView sources "loaded".
    /// </summary>
    sealed class AndroidPlatform : IPlatform
    {
        public const double ScreenWidth = 360;
        public const double ScreenHeight = 640;

        static readonly ConditionalWeakTable<Element, object> attached = new ConditionalWeakTable<Element, object>();

        public AndroidPlatform(Application application)
        {
            Application = application;
            application.ModalPushed += (sender, e) =>
            {
                var stack = application.MainPage.Navigation.ModalStack;
                Page below = stack.Count > 1 ? stack[stack.Count - 2] : application.MainPage;
                below?.SendDisappearing();
                Show(e.Modal);
            };
            application.ModalPopped += (sender, e) =>
            {
                e.Modal.SendDisappearing();
                var stack = application.MainPage.Navigation.ModalStack;
                Show(stack.Count > 0 ? stack[stack.Count - 1] : application.MainPage);
            };
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && application.MainPage != null)
                {
                    Show(application.MainPage);
                }
            };
            if (application.MainPage != null)
            {
                Show(application.MainPage);
            }
        }

        public Application Application { get; }

        public Page TopPage
        {
            get
            {
                var main = Application.MainPage;
                Page top = main?.Navigation.ModalStack.LastOrDefault() ?? main;
                while (top is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    top = container.CurrentPage;
                }
                return top;
            }
        }

        void Show(Page page)
        {
            if (page == null)
            {
                return;
            }
            if (!attached.TryGetValue(page, out _))
            {
                attached.Add(page, null);
                page.Platform = this;
                page.DescendantAdded += (sender, e) => Enable(e.Element);
            }
            Enable(page);
            // Every page is laid out at the fixed 360 by 640 size rather than the size of a real
            // window.
            page.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
            page.SendAppearing();
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            if (element is WebView webView && !attached.TryGetValue(webView, out _))
            {
                attached.Add(webView, null);
                webView.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    {
                        Load(webView);
                    }
                };
                Load(webView);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Enable(child);
            }
        }

        /// <summary>A source that is set is "loaded": Navigating, then Navigated, are sent.</summary>
        static void Load(WebView webView)
        {
            var source = webView.Source;
            if (source == null)
            {
                return;
            }
            string url = (source as UrlWebViewSource)?.Url ?? "about:blank";
            // Nothing is fetched, so the result is always Success, unless a Navigating handler
            // sets Cancel, which suppresses Navigated.
            Device.BeginInvokeOnMainThread(() =>
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
                webView.SendNavigating(navigating);
                if (!navigating.Cancel)
                {
                    webView.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
                }
            });
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => Measure(view, widthConstraint, heightConstraint);

        /// <summary>A rough measure: text takes 8 units a character on 20-unit lines; other views fill what they are given.</summary>
        internal static SizeRequest Measure(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Entry)?.Placeholder;
            double maxWidth = double.IsInfinity(widthConstraint) ? ScreenWidth : widthConstraint;
            // Forms on Android measures the native control; this estimate gives a 10-character
            // label under a 60 constraint 96 units capped to 60, ceil(96/60) = 2 lines, 48 high.
            if (text != null || view is Label || view is Button || view is Entry)
            {
                double full = (text ?? "").Length * 8 + 16;
                double width = Math.Min(full, maxWidth);
                double lines = Math.Max(1, Math.Ceiling(full / Math.Max(width, 1)));
                return new SizeRequest(new Size(width, lines * 20 + 8));
            }
            if (view is Image)
            {
                return new SizeRequest(new Size(40, 40));
            }
            double height = double.IsInfinity(heightConstraint) ? 200 : heightConstraint;
            return new SizeRequest(new Size(maxWidth, height));
        }
    }
}
