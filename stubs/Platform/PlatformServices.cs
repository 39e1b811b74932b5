// Stands in for Forms.Init on the phone (Xamarin.Forms.Platform.Android): the platform services Forms calls
// (Device.PlatformServices, Device.Info, the ISystemResourcesProvider that Application wants, the animation
// ticker) on this machine, and the phone's own messages ("open: <uri>", "share: ...") printed as lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Platform
{
    /// <summary>The phone: call Init once before `new App()`; everything Forms runs on Loop's thread.</summary>
    public static class Phone
    {
        static readonly object gate = new object();
        static readonly StringBuilder printed = new StringBuilder();

        public static MainLoop Loop { get; private set; }

        /// <summary>Where Forms keeps its own files (image cache); a folder under the temp folder unless set.</summary>
        public static string DataFolder { get; set; } = Path.Combine(Path.GetTempPath(), "forms-phone");

        /// <summary>What Forms.Init does on the phone; called again, the app starts afresh on the same loop
        /// (the old app's queued work and timers are dropped, as when a phone starts the app anew).</summary>
        public static void Init()
        {
            lock (gate)
            {
                if (Loop != null)
                {
                    Loop.Reset();
                    return;
                }
                Loop = new MainLoop();
                Device.PlatformServices = new PlatformServices(Loop);
                Device.Info = new PhoneInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(new List<string>());
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            }
        }

        /// <summary>A line the phone shows outside the page (a browser opened, a share sheet...); the text screen prints it next.</summary>
        public static void Print(string line)
        {
            lock (printed)
                printed.AppendLine(line);
        }

        internal static string TakePrinted()
        {
            lock (printed)
            {
                var text = printed.ToString();
                printed.Clear();
                return text;
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop) { this.loop = loop; }

        public bool IsInvokeRequired => !loop.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
        public Ticker CreateTicker() => new JumpTicker(loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public void OpenUriAction(Uri uri) => Phone.Print("open: " + uri);
        public void QuitApplication() => Phone.Print("quit");
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(Phone.DataFolder);

        // Android's sizes in scaled pixels.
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
                case NamedSize.Header: return 14;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        // No layout engine measures text here: a view asks for no space of its own.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>Animations are off: each one jumps to its end on the main loop's next turn. One started while
    /// others finish (a repeating one) jumps on the next frame, 16 ms later, so a repeat never keeps the loop busy.</summary>
    class JumpTicker : Ticker
    {
        readonly MainLoop loop;
        bool enabled;

        public JumpTicker(MainLoop loop) { this.loop = loop; }

        protected override void EnableTimer()
        {
            enabled = true;
            loop.Post(_ => Finish(), null);
        }

        protected override void DisableTimer() => enabled = false;

        bool Finish()
        {
            if (enabled)
                SendFinish();
            if (enabled)
                loop.StartTimer(TimeSpan.FromMilliseconds(16), Finish);
            return false;
        }
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(411, 731);
        public override double ScalingFactor => 2.625;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The app's private storage, kept in a folder.</summary>
    class FolderStore : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStore(string root) { this.root = root; Directory.CreateDirectory(root); }

        string Full(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
