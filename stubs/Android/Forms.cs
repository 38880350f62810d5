// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android), headless: no
// renderer draws anything. It gives Forms the services it needs off the phone and does for the
// app's pages what Android's renderers do: pages shown are platform-enabled, Appearing and
// Disappearing are sent as pages come and go, the back button goes to the top page, and every
// alert goes to one handler that the stand-in device (or a test) sets.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices(SynchronizationContext.Current);
            Device.Info = new HeadlessDeviceInfo();
            if (DependencyService.Get<ISystemResourcesProvider>() == null)
                DependencyService.Register<ISystemResourcesProvider, HeadlessResources>();
        }

        class HeadlessResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// The screen sizes and scale are fixed here, whereas Android reads them from the display.
        /// </summary>
        class HeadlessDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        /// <summary>
        /// Both timer hooks are empty, so this ticker never fires and Forms animations get no
        /// frames, unlike Android, where the ticker fires on each frame.
        /// </summary>
        class HeadlessTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        class HeadlessPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();
            readonly SynchronizationContext mainThread;

            public HeadlessPlatformServices(SynchronizationContext mainThread)
            {
                this.mainThread = mainThread;
            }

            public bool IsInvokeRequired => SynchronizationContext.Current != mainThread;
            /// <summary>
            /// This is always Light, whereas Android reports the system's theme setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                // With no SynchronizationContext at Init, the work runs on the thread pool, unlike
                // Android, which always posts it to the UI thread.
                if (mainThread == null)
                    Task.Run(action);
                else
                    mainThread.Post(_ => action(), null);
            }

            public Ticker CreateTicker() => new HeadlessTicker();
            public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => GetHash(input);
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
            /// <summary>
            /// Isolated storage and opening a URI throw here, whereas Android gives the app's
            /// isolated storage and opens the URI through an intent.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            /// <summary>
            /// Every view measures as zero size here, whereas Android measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Title: return 24;
                    case NamedSize.Header: return 96;
                    default: return 16;
                }
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                BeginInvokeOnMainThread(async () =>
                {
                    do
                        await Task.Delay(interval);
                    while (callback());
                });
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        static readonly object alertSubscriber = new object();

        /// <summary>
        /// Receives every alert a page shows; the alert's answer is given with SetResult.
        /// </summary>
        public static Action<AlertArguments> AlertHandler { get; set; }

        public Application Application { get; private set; }

        /// <summary>
        /// No renderers are made here: alerts go to AlertHandler instead of an Android dialog, and
        /// pages only get IsPlatformEnabled, Appearing and Disappearing.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Application = application;
            Application.Current = application;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, (page, args) => AlertHandler?.Invoke(args));

            application.ModalPushing += (sender, e) => TopPage().SendDisappearing();
            application.ModalPushed += (sender, e) => Show(e.Modal);
            application.ModalPopped += (sender, e) =>
            {
                e.Modal.SendDisappearing();
                TopPage().SendAppearing();
            };

            Show(application.MainPage);
            if (application.MainPage is FlyoutPage flyoutPage)
            {
                flyoutPage.PropertyChanging += (sender, e) =>
                {
                    if (e.PropertyName == nameof(FlyoutPage.Detail))
                        flyoutPage.Detail.SendDisappearing();
                };
                flyoutPage.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(FlyoutPage.Detail))
                        Show(flyoutPage.Detail);
                };
                Show(flyoutPage.Detail);
            }
        }

        /// <summary>
        /// The top modal page, else the FlyoutPage's Detail, else the main page.
        /// </summary>
        public Page TopPage()
        {
            return Application.NavigationProxy.ModalStack.LastOrDefault()
                ?? (Application.MainPage as FlyoutPage)?.Detail
                ?? Application.MainPage;
        }

        public override void OnBackPressed()
        {
            (Application.NavigationProxy.ModalStack.LastOrDefault() ?? Application.MainPage).SendBackButtonPressed();
        }

        static void Show(Page page)
        {
            page.IsPlatformEnabled = true;
            foreach (var child in page.Descendants().OfType<Page>())
                child.IsPlatformEnabled = true;
            page.SendAppearing();
        }
    }
}
