// Stand-in for the phone's Xamarin.Forms platform (the Android head and its renderers): it gives
// Forms its platform services, a main thread with a message queue, timers and a ticker, and an empty
// system resource dictionary. Nothing is drawn and nothing is measured.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace HeadlessForms
{
    public class HeadlessPlatform : IPlatformServices, ISystemResourcesProvider
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread mainThread;
        private readonly string storeFolder;

        private HeadlessPlatform(string storeFolder)
        {
            this.mainThread = Thread.CurrentThread;
            this.storeFolder = storeFolder;
        }

        public static HeadlessPlatform Current { get; private set; }

        /// <summary>Makes the calling thread the main thread and installs the platform into Forms.</summary>
        public static HeadlessPlatform Install(string storeFolder)
        {
            var platform = new HeadlessPlatform(storeFolder);
            Current = platform;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(platform));
            Device.PlatformServices = platform;
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            Ticker.SetDefault(new HeadlessTicker());
            return platform;
        }

        /// <summary>Runs the main thread's queued work until the queue stays empty for the given time.</summary>
        public void RunPending(TimeSpan idle)
        {
            while (queue.TryTake(out var action, idle))
            {
                action();
            }
        }

        /// <summary>Runs the main thread's loop until the token is cancelled.</summary>
        public void Run(CancellationToken token)
        {
            try
            {
                foreach (var action in queue.GetConsumingEnumerable(token))
                {
                    action();
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public event EventHandler QuitRequested;

        public Uri LastOpenedUri { get; private set; }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, whereas Xamarin.Forms on Android takes the theme from the system's
        /// night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => queue.Add(action);

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var client = new HttpClient();
            var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(storeFolder);

        /// <summary>
        /// Only records the URI, whereas Xamarin.Forms on Android starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => LastOpenedUri = uri;

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => QuitRequested?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Every view measures as zero, whereas Xamarin.Forms on Android measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        private class MainThreadContext : SynchronizationContext
        {
            private readonly HeadlessPlatform platform;

            public MainThreadContext(HeadlessPlatform platform) => this.platform = platform;

            public override void Post(SendOrPostCallback d, object state) => platform.BeginInvokeOnMainThread(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (!platform.IsInvokeRequired)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    platform.BeginInvokeOnMainThread(() => { d(state); done.Set(); });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        private class HeadlessDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// Fixed phone-sized figures, whereas Xamarin.Forms on Android reads them from the real
            /// display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        private class HeadlessTicker : Ticker
        {
            private Timer timer;

            protected override void EnableTimer() =>
                timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16);

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        private class FolderStorage : IIsolatedStorageFile
        {
            private readonly string root;

            public FolderStorage(string root) => this.root = root;

            private string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(root);
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
